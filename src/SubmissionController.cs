/*
 * Sends an answer set to the server in stages driven by message callbacks: create the submission,
 * upload each recorded file one at a time, post the answer list, then mark the submission
 * finished. answerList and localeId must be filled before createSubmission is called.
 * submissionId, fileIndexList and currentFileIndex carry the progress between callbacks.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using Data;
using com.ootii.Messages;
using Ucss;

public class SubmissionController : MonoBehaviour {
    public GameData gameData;
    public ScrollView scrollView;
    public LocaleItemView targetLocaleItemView;
    public Canvas mainMenuCanvas;
    public Sprite submittedImage;
	public long localeId;
    public long submissionId;
    public List<AnswerData> answerList = new List<AnswerData>();
	public List<int> fileIndexList = new List<int>();
    public int deviceType;
	public int currentFileIndex;

	void Awake(){
		// The component is kept across scene loads so pending replies still reach it; the
		// listeners are added before any request is sent.
		DontDestroyOnLoad (this);
		MessageDispatcher.AddListener ("POST_COMPLETED_create_submission", OnCreatedSubmission);
		MessageDispatcher.AddListener ("POST_COMPLETED_submit_answer_list", OnSubmittedAnswerList);
	}
	
	// Use this for initialization
	void Start () {
        GameObject auxGameObject = GameObject.Find("GameData");
        if (auxGameObject != null){
            gameData = auxGameObject.GetComponent<GameData>();
        }
    }
	
	/// <summary>
	/// Returns positions in answerList of answers with a non-empty file_path. Example: the paths
	/// "", "a.wav", "", "b.wav" give [1, 3].
	/// </summary>
	List<int> getFileIndexList(){
		List<int> result = new List<int> ();
		for (int i=0;i<answerList.Count;i++) {
			if (answerList[i].file_path != string.Empty) {
				result.Add(i);
			}
		}
		return result;
	}

    public void createSubmission(SubmissionData submissionData)
    {
		scrollView.showLoading ();
		// The list is rebuilt for each submission so uploading restarts from the first file.
		fileIndexList = getFileIndexList ();
		currentFileIndex = 0;
        string jsonPostString = JsonMapper.ToJson(submissionData);
        Debug.Log(jsonPostString);
        APIController.POSTRequest("create_submission", jsonPostString);
    }

    public void OnCreatedSubmission(IMessage rMessage)
    {
        JsonData jsonData = (JsonData)rMessage.Data;
        // The id comes from the reply's result field, and every later step is stamped with it.
        submissionId = long.Parse(jsonData["result"].ToString());
		StartCoroutine (uploadFilesRoutine ());
		
    }
	
	/// <summary>
	/// Uploads only the file at currentFileIndex. OnSubmitFileFinished starts the next upload, so
	/// files go up strictly one after another. With no files, it goes straight to submitting the
	/// answer list.
	/// </summary>
	public IEnumerator uploadFilesRoutine()
	{
		if (fileIndexList.Count > 0) {
			string filePath = "file://" + answerList[fileIndexList[currentFileIndex]].file_path;
			WWW recordingFile = new WWW (filePath);
			yield return recordingFile;
			// A load error is only logged; the form is still posted with whatever bytes were read.
			if (recordingFile.error == null) {
				Debug.Log("Loaded file successfully");
			} else {
				Debug.Log("Open file error: " + recordingFile.error);
			}
			WWWForm postForm = new WWWForm();
			postForm.AddField("locale_id", (int)localeId);
			postForm.AddField("user_id", -1);
			// The uploaded file is named after the answer's update_time with a .wav extension.
			postForm.AddBinaryData("selectedFile", recordingFile.bytes, answerList[fileIndexList[currentFileIndex]].update_time.ToString() + ".wav");
			UCSS.HTTP.PostForm("http://uploads.example/api/upload.php", postForm, OnSubmitFileFinished, Config.OnHTTPError, Config.OnHTTPTimeout, 10);
		}
		else {
			submitAnswerList();
		}
	}
	
	public void OnSubmitFileFinished(byte[] bytes, string transactionId){
		string result = System.Text.Encoding.UTF8.GetString(bytes);
		JsonData jsonResult = JsonMapper.ToObject(result);
		Debug.Log(result);
		long fileId = Helper.Convertor.JSONData2Long(jsonResult["file_id"]);
		string relativePath = Helper.Convertor.JSONData2String(jsonResult["relative_path"]);
		// The answer now points to the server's copy, so the answer list posted later refers to
		// the uploaded file.
		answerList[fileIndexList[currentFileIndex]].file_id = fileId;
		answerList[fileIndexList[currentFileIndex]].file_path = relativePath;
		currentFileIndex++;
		if (currentFileIndex >= fileIndexList.Count) {
			submitAnswerList ();
		}
		else {
			StartCoroutine(uploadFilesRoutine ());
		}
	}

	public void submitAnswerList(){
		// answerList is filled before the server assigns an id, so each answer is given that id
		// here.
		for (int i=0;i<answerList.Count;i++) {
			answerList[i].submission_id = submissionId;
		}
		string jsonPostString = JsonMapper.ToJson(answerList);
		Debug.Log(jsonPostString);
		APIController.POSTRequest("submit_answer_list", jsonPostString);
	}
	
	public void OnSubmittedAnswerList(IMessage rMessage)
    {
		finishSubmission ();
    }

	/// <summary>
	/// Posts finish_submission without waiting for its reply, then drops the locale's local answers
	/// and updates the UI.
	/// </summary>
	public void finishSubmission()
	{
		Dictionary<string,string> tempDictionary = new Dictionary<string, string>{
			{ "submission_id", submissionId.ToString() }
		};
		string jsonPostString = JsonMapper.ToJson(tempDictionary);
		Debug.Log(jsonPostString);
		APIController.POSTRequest("finish_submission", jsonPostString);

		gameData.removeLocalAnswerListItem (localeId);
        GameObject tempModalBoxView = ModalBoxView.popWarningModalBox(mainMenuCanvas.transform, "Submitted Successfully!");
        ModalBoxView.setIcon(tempModalBoxView, submittedImage);

        scrollView.hideLoading ();
		targetLocaleItemView.refreshDisplay ();
	}

	/// <summary>
	/// Uploads one fixed recording from persistentDataPath with the same form layout as
	/// uploadFilesRoutine; OnTestCompleted only logs the reply.
	/// </summary>
	public IEnumerator testUploadFiles()
	{
		string filePath = "file://" + Application.persistentDataPath + "/recordingFiles/ccheer.wav";
			WWW recordingFile = new WWW (filePath);
			yield return recordingFile;
			if (recordingFile.error == null) {
				Debug.Log("Loaded file successfully");
			} else {
				Debug.Log("Open file error: " + recordingFile.error);
			}
			WWWForm postForm = new WWWForm();
			postForm.AddField("locale_id", (int)localeId);
			postForm.AddField("user_id", -1);
			postForm.AddBinaryData("selectedFile", recordingFile.bytes, "ccheers.wav");
			UCSS.HTTP.PostForm("http://uploads.example/api/upload.php", postForm, OnTestCompleted, Config.OnHTTPError, Config.OnHTTPTimeout, 10);
	}

	public static void OnTestCompleted(byte[] bytes, string transactionId){
		string result = System.Text.Encoding.UTF8.GetString(bytes);
		Debug.Log(result);
	}
}
