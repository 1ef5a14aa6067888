/*
 * Holds search parameters: a string filter map, an ordering and a paging window.
 */
using System.Collections.Generic;

namespace Data{

	public class SearchData{

		public Dictionary<string,string> filter;
		public  string order_by;
		public  int offset;
		public   int count;

		/// <summary>
		/// Seeds keyword, kla and school_id with empty strings, leaves order_by null, and starts at
		/// offset 0 with count 10.
		/// </summary>
		public SearchData () {
			this.filter= new Dictionary<string, string> ();
			this.filter ["keyword"] = string.Empty;
			this.filter ["kla"] = string.Empty;
			this.filter ["school_id"] = string.Empty;
			this.order_by = null;
			this.offset = 0;
			this.count = 10;
		}
	}
}
