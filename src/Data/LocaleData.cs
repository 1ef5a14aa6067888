/*
 * Holds one locale record as public fields; stage_list nests its StageData entries, which in turn
 * carry movie and playback lists.
 */
using System.Collections.Generic;

namespace Data{
	// Locale data structure
	public class LocaleData{	
		
		public System.Int64 id,school_id,user_id,tn_file_id,intro_file_id;
		public string locale_name,description;
		public int kla,subject,color;
		public string lang;
		public int is_share,is_ready,is_hidden,is_manual_play;
		public double ul_lon,ul_lat,mid_lon,mid_lat,br_lon,br_lat;
		public string date_created,date_update;
		public int download_count,rating,is_recommended;
		public string school_name,school_name_eng,user_display_name;
		public string path,file_display_name,file_tn_path;
		public int file_size,is_all_files_downloaded,update_status;
		public List<StageData> stage_list;

		/// <summary>
		/// Sets only id and locale_name. Every other field keeps its default (null strings and
		/// list, zero numbers), so stage_list must be assigned before anything is added to it.
		/// </summary>
		public LocaleData(System.Int64 id,string localeName)
		{
			this.id = id;
			this.locale_name = localeName;
		}
	}
}
