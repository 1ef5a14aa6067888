/*
 * Bundles a locale_id with a user name, device id and device type; the constructor fills all four
 * fields.
 */
using UnityEngine;

namespace Data{
	public class SubmissionData {
		public System.Int64 locale_id;
		public string user_name,device_id;
		public int device_type;

		public SubmissionData(System.Int64 localeId, string userName, string deviceId, int deviceType){
			this.locale_id = localeId;
			this.user_name = userName;
			this.device_id = deviceId;
			this.device_type = deviceType;
		}
	}
}
