/*
 * Holds one answer of a submission. SubmissionController serializes lists of these to JSON, so the
 * snake_case field names become the keys sent to the server.
 */
namespace Data
{
public class AnswerData {
    public long submission_id;
    public long locale_id;
    public long stage_id;
    public long playback_id;
    public string answer;
    public string locale_enter_time;
    public string update_time;
	public long file_id;
	/// <summary>
	/// Holds the local file path before upload; a successful upload replaces it with the server's
	/// relative path and fills file_id.
	/// </summary>
	public string file_path;
    public AnswerData(long submissionId)
    {
        submission_id = submissionId;
    }

    public AnswerData(long submissionId, long localeId, long stageId, long playbackId, string answer, string updateTime, string localeEnterTime, long fileId, string filePath)
    {
		submission_id = submissionId;
        locale_id = localeId;
        stage_id = stageId;
        playback_id = playbackId;
        this.answer = answer;
        update_time = updateTime;
        locale_enter_time = localeEnterTime;
		file_id = fileId;
		file_path = filePath;
    }
}
}
