/*
 * Holds one playback record as public fields, keyed by id and attached to a stage through
 * stage_id.
 */
using UnityEngine;

namespace Data{
	public class PlaybackData{
		public System.Int64 id,stage_id;
		public int kind,trigger_mode;
		public double trigger_time;
		public int trigger_after_stage,should_pause_video;
		public System.Int64 next_playback_id;
		public string title,content;
		public System.Int64 file_id;
		public string img_path,payload;
		public double pos_x,pos_y;
		public double countdown_limit;
		public int is_hidden;
		
		/// <summary>
		/// Sets id, stage_id and kind; title, content, payload and the trigger fields stay null or
		/// zero.
		/// </summary>
		public PlaybackData(System.Int64 id,System.Int64 stageId,int kind){
			this.id = id;
			this.stage_id = stageId;
			this.kind=kind;		
		}
	}
}
