/*
 * Carries one movie record as public fields, tied to a locale through locale_id.
 */
using UnityEngine;

namespace Data{
	public class MovieData{
		public System.Int64 id,locale_id,user_id;
		public string stage_name;
		public int kind;
		public System.Int64 tn_file_id;
		public int is_entry,is_hidden,display_order;
		public double duration;
		public int allow_enter_next_stage;
		public System.Int64 file_id;
		public string path,filename,tn_path;
		public int file_size;


		/// <summary>
		/// Sets only id and locale_id; path, filename and the other fields stay null or zero until
		/// assigned.
		/// </summary>
		public MovieData(System.Int64 id,System.Int64 localeId){
			this.id=id;
			this.locale_id=localeId;
		}
	}
}
