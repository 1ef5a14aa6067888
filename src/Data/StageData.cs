/*
 * Holds one stage record, grouping its MovieData and PlaybackData lists under locale_id.
 */
using System.Collections.Generic;

namespace Data{
	public class StageData{
        public System.Int64 id,locale_id,user_id,tn_file_id;
        public string stage_name;
        public int kind,is_entry,is_hidden,display_order;
        public double duration;
        public int allow_enter_next_stage;
		public List<MovieData> movie_list;
		public List<PlaybackData> playback_list;
		
		/// <summary>
		/// Sets only id and locale_id; both lists stay null until assigned.
		/// </summary>
		public StageData(System.Int64 newId,System.Int64 newLocaleId){
			this.id=newId;
			this.locale_id = newLocaleId;
		}
	}
}
