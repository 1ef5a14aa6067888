/*
 * Plain record describing a stored file; the constructor sets only the three ids and leaves every
 * other field at its default.
 */
namespace Data
{
	public class FileData
	{
		public long id;
		public long user_id;
		public long locale_id;
		public string path;
		public string filename;
		public string extension;
		public string display_name;
		public long tn_file_id;
		public string tn_path;
		public string create_time;
		public int file_size;
		public string remark;

		public FileData(long id, long userId, long localeId)
		{
			this.id = id;
			this.user_id = userId;
			this.locale_id = localeId;
		}
	}
}
