/*
 * Downloads one locale's file list file by file through a DownloadWorker and shows combined
 * progress. Callers set the locale id and file list, call setDownloadingInfo to reset counters and
 * sum sizes, then call startDownloading, which asks for confirmation before fetching the first
 * file. The worker answers with DOWNLOAD_ messages; each finished file starts the next one until
 * the list ends, when the list is stored locally and two API requests are posted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using Evereal;
using Data;
using com.ootii.Messages;

public class DownloadController : MonoBehaviour {

	public GameData		  	gameData;

	public LocaleItemView 	localeItemView;
	public Image	      	progressBar;
	public Text		      	percentageText;

	public MainMenuController	mainMenuController;
	public DownloadWorker	  	downloadWorker;

	public long 		downloadingLocaleId;
	public JsonData		currentFileListJsonData;

	public int  		currentFileCount;
	public int  		currentFileIndex;
	public int  		totalFileSize;
	public int  		downloadedBytes;
	public float 		downloadedPercentage;


	// Use this for initialization
	private void Awake () {
		MessageDispatcher.AddListener("DOWNLOAD_PROGRESS" , OnDownloadFileProgress);
		MessageDispatcher.AddListener("DOWNLOAD_FINISHED" , OnDownloadFileFinished);
		MessageDispatcher.AddListener("DOWNLOAD_ERROR" , OnDownloadFileError);
	}

	private void OnDestroy () {
		MessageDispatcher.RemoveListener("DOWNLOAD_PROGRESS" , OnDownloadFileProgress);
		MessageDispatcher.RemoveListener("DOWNLOAD_FINISHED" , OnDownloadFileFinished);
		MessageDispatcher.RemoveListener("DOWNLOAD_ERROR" , OnDownloadFileError);
	}


	// Use this for initialization
	private void Start () {
		GameObject gameData = GameObject.Find("GameData");
		if(gameData != null){
			this.gameData = gameData.GetComponent<Data.GameData>();
		}
	}


	/// <summary>
	/// True only from the start of a list until the index passes its last file; finishDownloading
	/// sets the count back to 0, which makes this false.
	/// </summary>
	public bool isDownloading(){
		if(currentFileCount > 0 && currentFileIndex < currentFileCount){
			return true;
		}
		return false;
	}

	public void setDownloadingLocaleId(long localeId){
		downloadingLocaleId = localeId;
	}

	public void setDownloadingJsonData(JsonData fileListJsonData){
		if(fileListJsonData == null){
			return;
		}
		currentFileListJsonData = fileListJsonData;
		currentFileCount = fileListJsonData.Count;
	}

	public void setDownloadingInfo(){
		if(currentFileListJsonData == null){
			return;
		}

		currentFileIndex = 0;
		totalFileSize = 0;
		downloadedBytes = 0;
		downloadedPercentage = 0;

		// The counters are zeroed first because calculateTotalFileSize adds onto totalFileSize
		// rather than setting it; file sizes of 100 and 300 give 400.
		calculateTotalFileSize();
	}

	public void calculateTotalFileSize(){
		for(int i = 0; i < currentFileCount; ++i){
			totalFileSize += Helper.Convertor.JSONData2Int(currentFileListJsonData[i]["file_size"]);
		}
	}

	public void startDownloading(){

		progressBar.fillAmount = 0;
		percentageText.text = downloadedPercentage.ToString() + "%";
		// Clears a halt left by an earlier stop so the worker's Update does not close the new
		// download at once.
		downloadWorker.haltDownloading = false;


		// When an update is needed and compareFileList returns true, status 1 is stored and
		// accepting only requests the stage list; when it returns false, status 2 is stored and
		// accepting clears the locale's data before downloading; otherwise accepting just
		// downloads.
		if(gameData.isUpdateNeeded(downloadingLocaleId)){
			if(gameData.compareFileList(currentFileListJsonData)){
				gameData.setUpdateStatusField(downloadingLocaleId,1);
				ModalBoxView.popConfirmModalBox(
					mainMenuController.mainMenuCanvas.transform,
					"Update the game stages?", 
					delegate{ 
						Dictionary<string, string> json = new Dictionary<string, string>();
						json["locale_id"] = downloadingLocaleId.ToString();
						string jsonStr = JsonMapper.ToJson(json);
						APIController.POSTRequest("get_stage_list_by_locale_id", jsonStr);
					},
					delegate{}
				);
			}
			else{
				gameData.setUpdateStatusField(downloadingLocaleId,2);
				ModalBoxView.popConfirmModalBox(
					mainMenuController.mainMenuCanvas.transform,
					"Total size is " + Config.getFileSizeString(totalFileSize) + ", continue?", 
					delegate{ 
						gameData.removeLocaleData(downloadingLocaleId);
						mainMenuController.showDownloadingScreen();
						downloadFileAtIndex(currentFileIndex);
					},
					delegate{}
				);
			}
		}
		else{
			ModalBoxView.popConfirmModalBox(
				mainMenuController.mainMenuCanvas.transform,
				"Total size is " + Config.getFileSizeString(totalFileSize) + ", continue?", 
				delegate{ 
					mainMenuController.showDownloadingScreen();
					downloadFileAtIndex(currentFileIndex);
				},
				delegate{}
			);
		}
	}


	public void downloadFileAtIndex(int index){
	    

	    JsonData fileJsonData = currentFileListJsonData[index];
	    string filePath = Helper.Convertor.JSONData2String(fileJsonData["path"]);


	   	// The worker saves the file in the per-locale folder under the last part of this URL.
	   	string uri = "http://content.example/app/uploads/" + filePath;
	    string dir = Application.persistentDataPath + "/localeFiles/" + downloadingLocaleId;
	    
	   
	   	if(!System.IO.Directory.Exists(dir)){
	        System.IO.Directory.CreateDirectory(dir);
	    }


	    // The coroutine only sends the request and reads the header; the worker's Update copies
	    // the body and reports back.
	    StartCoroutine(downloadWorker.StartDownload(uri, dir));

	}


	public void stopDownloadingButton(){
		ModalBoxView.popConfirmModalBox(
			mainMenuController.downloadingScreen.transform,
			"Stop Downloading??", 
			delegate{ 
				haltDownloading();
			},
			delegate{}
		);
	}

	public void haltDownloading(){
		// Only raises the worker's flag; the worker closes its file and socket on its next Update,
		// or after reading the header.
		downloadWorker.haltDownloading = true;
		mainMenuController.hideDownloadingScreen();
	}

	public void finishDownloading(){
		gameData.removeLocalFileListItem(downloadingLocaleId);
		gameData.setLocalFileList(currentFileListJsonData);

		Dictionary<string, string> json = new Dictionary<string, string>();
		json["locale_id"] = downloadingLocaleId.ToString();

		string jsonStr = JsonMapper.ToJson(json);

		APIController.POSTRequest("add_download_count", jsonStr);
		APIController.POSTRequest("get_stage_list_by_locale_id", jsonStr);

		currentFileCount = 0;
		currentFileIndex = 0;
		totalFileSize = 0;
		downloadedBytes = 0;
		downloadedPercentage = 0;

		progressBar.fillAmount = 100;
		percentageText.text = "OK!";
		
	}

	private void OnDownloadFileProgress(IMessage rMessage) {
		// Counts finished files plus the current one: with files of 100 and 300 bytes and 150
		// bytes of the second loaded, (150 + 100) / 400 gives 62.5%.
		downloadedPercentage = (((float)downloadWorker.bytesLoaded + downloadedBytes)/totalFileSize)*100;
		percentageText.text = ((int)downloadedPercentage).ToString() + "%";
		progressBar.fillAmount = downloadedPercentage/100;

		// The tint moves in three linear stages: white at 0% to about (1, 0.8, 0.8) at 33.3%,
		// green rising to about (1, 1, 0.8) at 66.7%, then red falling to about (0.8, 1, 0.8) at
		// 100%. At exactly 0% no branch matches.
		if(downloadedPercentage > 0 && downloadedPercentage <= 33.3f){
			progressBar.color = new Color(255/255f, ( -0.006006006f * (downloadedPercentage) + 1f ), ( -0.006006006f * (downloadedPercentage) + 1f ));
		}
		else if(downloadedPercentage > 33.3f && downloadedPercentage <= 66.7f){
			progressBar.color = new Color(255/255f, ( 0.005988024f * (downloadedPercentage) + 0.6005988f ), (204/255f));
		}
		else if(downloadedPercentage > 66.7f){
			progressBar.color = new Color(( -0.006006006f * (downloadedPercentage) + 1.4006006f ), 255/255f, (204/255f));
		}

	}

	private void OnDownloadFileFinished(IMessage rMessage) {
		currentFileIndex++;
		if(currentFileIndex >= currentFileCount){
			finishDownloading();
		}
		else{
			// The finished file's size is added before moving on, so the next file's progress
			// starts from the total so far; after the last file finishDownloading zeroes the
			// counters instead.
			downloadedBytes += downloadWorker.bytesTotal;
			downloadFileAtIndex(currentFileIndex);
		}
		
	}

	private void OnDownloadFileError(IMessage rMessage) {
		haltDownloading();
		ModalBoxView.popWarningModalBox(mainMenuController.mainMenuCanvas.transform, "Download failed!");
	}


}
