/*
 * Holds one school record; its constructor sets only id, other fields stay default.
 */
using UnityEngine;

namespace Data{
	public class SchoolData {
		public System.Int64 id;
		public string name,name_eng;
		public string locale;
		public string key;
		public int school_type;

		public SchoolData(System.Int64 newId){
			this.id=newId;
		}
	
	}
}
