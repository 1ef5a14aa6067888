/*
 * Receives server replies that MessageDispatcher delivers and writes them into the shared GameData
 * component. Listeners are added in Awake and removed in OnDestroy. Locale replies go through
 * addLocaleDataToTmpList. Depending on the message, the result replaces allLocaleList, appends a
 * page to displayLocaleList, or rebuilds displayLocaleList with good locales first. In public
 * mode, the ordinary list is requested only after the good list arrives. File list replies start a
 * download, stage list replies attach stages to the local locale and flush GameData, and school
 * replies store the school and show a modal box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using com.ootii.Messages;

public class GameDataController : MonoBehaviour
{
    public Data.GameData gameData;

    public LocaleItemView targetLocaleItemView;
    public SchoolKeyView schoolKeyView;
    public MainMenuController mainMenuController;
    public DownloadController downloadController;

    /// <summary>
    /// Set on the first locale list reply, so the short microphone start and stop in
    /// OnLocaleDataArrived runs once per instance of this component.
    /// </summary>
    private Boolean microphonePermissionAsked = false;

    void Awake()
    {
        // The PAGING_COMPLETED_ message comes from MainMenuController.getLocaleListForPagingOK,
        // which adds that prefix to the reply's cmd field. Every handler here casts the message
        // Data to JsonData.
        MessageDispatcher.AddListener("ALL_COMPLETED_get_locale_list", OnLocaleDataArrivedForAll);
        MessageDispatcher.AddListener("PAGING_COMPLETED_get_locale_list", OnLocaleDataArrivedForPaging);
        MessageDispatcher.AddListener("POST_COMPLETED_get_locale_list", OnLocaleDataArrived);
        MessageDispatcher.AddListener("POST_COMPLETED_get_good_locale_list", OnGoodLocaleDataArrived);
        MessageDispatcher.AddListener("POST_COMPLETED_get_file_list_by_locale_id", OnFileListArrived);
        MessageDispatcher.AddListener("POST_COMPLETED_get_stage_list_by_locale_id", OnStageListArrived);
        MessageDispatcher.AddListener("POST_COMPLETED_get_school_by_key", OnSchoolDataArrived);
    }

    void OnDestroy()
    {
        // Removes exactly the seven listeners added in Awake, so no handler runs against this
        // object after it is destroyed.
        MessageDispatcher.RemoveListener("ALL_COMPLETED_get_locale_list", OnLocaleDataArrivedForAll);
        MessageDispatcher.RemoveListener("PAGING_COMPLETED_get_locale_list", OnLocaleDataArrivedForPaging);
        MessageDispatcher.RemoveListener("POST_COMPLETED_get_locale_list", OnLocaleDataArrived);
        MessageDispatcher.RemoveListener("POST_COMPLETED_get_good_locale_list", OnGoodLocaleDataArrived);
        MessageDispatcher.RemoveListener("POST_COMPLETED_get_file_list_by_locale_id", OnFileListArrived);
        MessageDispatcher.RemoveListener("POST_COMPLETED_get_stage_list_by_locale_id", OnStageListArrived);
        MessageDispatcher.RemoveListener("POST_COMPLETED_get_school_by_key", OnSchoolDataArrived);
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("PERSISTENT DATA PATH: " + Application.persistentDataPath);
        Application.runInBackground = true;

        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }
    }

    /// <summary>
    /// Builds a new list with one LocaleData per element of the JSON array, in array order,
    /// converting each key through Helper.Convertor. An empty array gives an empty list, and each
    /// caller decides where the list goes.
    /// </summary>
    private List<Data.LocaleData> addLocaleDataToTmpList(JsonData remoteLocaleListJsonData)
    {
        List<Data.LocaleData> tmpLocaleList = new List<Data.LocaleData>();

        for (int i = 0; i < remoteLocaleListJsonData.Count; i++)
        {
            JsonData tmpJsonData = remoteLocaleListJsonData[i];
            Data.LocaleData locale = new Data.LocaleData(
                                         Helper.Convertor.JSONData2Long(tmpJsonData["id"]),
                                         Helper.Convertor.JSONData2String(tmpJsonData["locale_name"])
                                     );
            locale.school_id = Helper.Convertor.JSONData2Long(tmpJsonData["school_id"]);
            locale.user_id = Helper.Convertor.JSONData2Long(tmpJsonData["user_id"]);
            locale.description = Helper.Convertor.JSONData2String(tmpJsonData["description"]);
            locale.kla = Helper.Convertor.JSONData2Int(tmpJsonData["kla"]);
            locale.subject = Helper.Convertor.JSONData2Int(tmpJsonData["subject"]);
            locale.color = Helper.Convertor.JSONData2Int(tmpJsonData["color"]);
            locale.lang = Helper.Convertor.JSONData2String(tmpJsonData["lang"]);
            locale.is_share = Helper.Convertor.JSONData2Int(tmpJsonData["is_share"]);
            locale.is_ready = Helper.Convertor.JSONData2Int(tmpJsonData["is_ready"]);
            locale.is_hidden = Helper.Convertor.JSONData2Int(tmpJsonData["is_hidden"]);
            locale.is_manual_play = Helper.Convertor.JSONData2Int(tmpJsonData["is_manual_play"]);
            locale.ul_lon = Helper.Convertor.JSONData2Double(tmpJsonData["ul_lon"]);
            locale.ul_lat = Helper.Convertor.JSONData2Double(tmpJsonData["ul_lat"]);
            locale.mid_lon = Helper.Convertor.JSONData2Double(tmpJsonData["mid_lon"]);
            locale.mid_lat = Helper.Convertor.JSONData2Double(tmpJsonData["mid_lat"]);
            locale.br_lon = Helper.Convertor.JSONData2Double(tmpJsonData["br_lon"]);
            locale.br_lat = Helper.Convertor.JSONData2Double(tmpJsonData["br_lat"]);
            locale.date_created = Helper.Convertor.JSONData2DateTimeString(tmpJsonData["date_created"]);
            locale.date_update = Helper.Convertor.JSONData2DateTimeString(tmpJsonData["date_update"]);
            locale.download_count = Helper.Convertor.JSONData2Int(tmpJsonData["download_count"]);
            locale.rating = Helper.Convertor.JSONData2Int(tmpJsonData["rating"]);
            locale.is_recommended = Helper.Convertor.JSONData2Int(tmpJsonData["is_recommended"]);
            locale.tn_file_id = Helper.Convertor.JSONData2Long(tmpJsonData["tn_file_id"]);
            locale.intro_file_id = Helper.Convertor.JSONData2Long(tmpJsonData["intro_file_id"]);
            locale.school_name = Helper.Convertor.JSONData2String(tmpJsonData["school_name"]);
            locale.school_name_eng = Helper.Convertor.JSONData2String(tmpJsonData["school_name_eng"]);
            locale.user_display_name = Helper.Convertor.JSONData2String(tmpJsonData["user_display_name"]);
            locale.path = Helper.Convertor.JSONData2String(tmpJsonData["path"]);
            locale.file_display_name = Helper.Convertor.JSONData2String(tmpJsonData["file_display_name"]);
            locale.file_tn_path = Helper.Convertor.JSONData2String(tmpJsonData["file_tn_path"]);
            locale.file_size = Helper.Convertor.JSONData2Int(tmpJsonData["file_size"]);
            tmpLocaleList.Add(locale);
        }
        return tmpLocaleList;
    }

    /// <summary>
    /// A null result returns early and keeps the previous allLocaleList. Otherwise the list is
    /// replaced outright, and nothing displayed is touched.
    /// </summary>
    private void OnLocaleDataArrivedForAll(IMessage rMessage)
    {
        JsonData remoteJsonData = (JsonData)rMessage.Data;

        JsonData remoteLocaleListJsonData = remoteJsonData["result"];
        if (remoteLocaleListJsonData == null)
        {
            return;
        }

        gameData.allLocaleList = addLocaleDataToTmpList(remoteLocaleListJsonData);
    }

    /// <summary>
    /// Handles one more page. The page becomes newLocaleList and is appended to displayLocaleList,
    /// then remoteLocaleList is rebuilt as a copy of the whole display list before checkLoadedMax
    /// runs. Example: with 12 items shown, a 10-item page leaves 22 items in both lists, while
    /// newLocaleList holds only the 10 that MainMenuController adds to the scroll view.
    /// </summary>
    private void OnLocaleDataArrivedForPaging(IMessage rMessage)
    {
        JsonData remoteJsonData = (JsonData)rMessage.Data;

        JsonData remoteLocaleListJsonData = remoteJsonData["result"];
        if (remoteLocaleListJsonData == null)
        {
            return;
        }

        gameData.newLocaleList = addLocaleDataToTmpList(remoteLocaleListJsonData);

        gameData.displayLocaleList.AddRange(gameData.newLocaleList);
        gameData.remoteLocaleList = new List<Data.LocaleData>(gameData.displayLocaleList);
        gameData.checkLoadedMax();
        // Sent only after GameData is updated, because the listener reads newLocaleList.
        MessageDispatcher.SendMessage("LOCALE_SCROLL_VIEW_PAGING_READY", 0);
    }

    /// <summary>
    /// Stores the good list and only then requests the ordinary get_locale_list with the current
    /// searchData. This way goodLocaleList is already filled when OnLocaleDataArrived puts it in
    /// front of the results.
    /// </summary>
    private void OnGoodLocaleDataArrived(IMessage rMessage)
    {
        JsonData remoteJsonData = (JsonData)rMessage.Data;

        JsonData remoteLocaleListJsonData = remoteJsonData["result"];
        if (remoteLocaleListJsonData == null)
        {
            return;
        }

        gameData.goodLocaleList = addLocaleDataToTmpList(remoteLocaleListJsonData);

        String newJsonData = LitJson.JsonMapper.ToJson(gameData.searchData);
        APIController.POSTRequest("get_locale_list", newJsonData);
    }

    private void OnLocaleDataArrived(IMessage rMessage)
    {
        // This check comes before the result check, so it runs even on a reply with a null result.
        // It starts a one-second, 12000 Hz recording on the default device and stops it at once.
        if (!microphonePermissionAsked)
        {
            Microphone.Start (null, false, 1, 12000); //Start recording
            Microphone.End (null); //Stop recording
            microphonePermissionAsked = true;
        }

        JsonData remoteJsonData = (JsonData)rMessage.Data;

        JsonData remoteLocaleListJsonData = remoteJsonData["result"];
        if (remoteLocaleListJsonData == null)
        {
            return;
        }

        //Receive and prepare latest data set.
        List<Data.LocaleData> tmpLocaleList = addLocaleDataToTmpList(remoteLocaleListJsonData);
        // A new list is created rather than cleared, and good locales go first. Example: with 2
        // good locales and 10 results, indices 0 and 1 hold the good ones and 2 to 11 the results.
        gameData.displayLocaleList = new List<Data.LocaleData>();
        gameData.displayLocaleList.AddRange(gameData.goodLocaleList);
        gameData.displayLocaleList.AddRange(tmpLocaleList);

        gameData.remoteLocaleList = new List<Data.LocaleData>(gameData.displayLocaleList);
        gameData.checkLoadedMax();

        MessageDispatcher.SendMessage("LOCALE_SCROLL_VIEW_DATA_READY", 0);
    }

    /// <summary>
    /// A non-empty result hands the whole file array to downloadController, taking the locale id
    /// from the first entry only. It then sets the info and starts the download, in that order. A
    /// null or empty result hides the downloading screen and shows a warning on the main menu
    /// canvas.
    /// </summary>
    private void OnFileListArrived(IMessage rMessage)
    {
        Debug.Log("onFileListArrived");
        JsonData jsonData = (JsonData)rMessage.Data;

        JsonData fileListJsonData = jsonData["result"];

        if (fileListJsonData != null && fileListJsonData.Count > 0)
        {
            long localeId = Helper.Convertor.JSONData2Long(fileListJsonData[0]["locale_id"]);
            downloadController.setDownloadingLocaleId(localeId);
            downloadController.setDownloadingJsonData(fileListJsonData);
            downloadController.setDownloadingInfo();
            downloadController.startDownloading();
        }
        else
        {
            mainMenuController.hideDownloadingScreen();
            ModalBoxView.popWarningModalBox(mainMenuController.mainMenuCanvas.transform, "No file list is found!");
        }
   
    }

    /// <summary>
    /// The current locale is moved from remote to local data first and then read back from the
    /// local side. Stages are attached and the update status set to 0 only when the result is
    /// non-empty and that locale exists. The screen is hidden, the item view refreshed and GameData
    /// flushed in every case.
    /// </summary>
    private void OnStageListArrived(IMessage rMessage)
    {
        Debug.Log("onStageListArrived");
        gameData.moveLocaleDataFromRemoteToLocal();
        Data.LocaleData targetLocaleData = gameData.getLocalLocaleDataOfCurrent();

        JsonData jsonData = (JsonData)rMessage.Data;        
        JsonData stageListJsonData = jsonData["result"];

        if (stageListJsonData != null && stageListJsonData.Count > 0 && targetLocaleData != null)
        {            
            targetLocaleData.stage_list = gameData.setStageList(stageListJsonData);
            gameData.setUpdateStatusField(targetLocaleData.id, 0); //set update status on filed to 0.
        }

        mainMenuController.hideDownloadingScreen();
        targetLocaleItemView.refreshDisplay();

        //Save to game data
        gameData.flush();
    }

    /// <summary>
    /// Only the first element of result is used. A null or empty result, or a first element with no
    /// fields, gives the same not-found warning. On success the school is stored in GameData, saved
    /// to PlayerPrefs as JSON under localSchoolData and shown with a success icon, and the key
    /// input box is destroyed.
    /// </summary>
    private void OnSchoolDataArrived(IMessage rMessage)
    {
        Debug.Log("onSchoolDataArrived");
        JsonData jsonData = (JsonData)rMessage.Data;
        JsonData schoolJsonData = jsonData["result"];

        if (schoolJsonData != null && schoolJsonData.Count > 0)
        {
            if (schoolJsonData[0].Count > 0)
            {
                Data.SchoolData tmpSchoolData = new Data.SchoolData(Helper.Convertor.JSONData2Long(schoolJsonData[0]["id"]));
                tmpSchoolData.name = Helper.Convertor.JSONData2String(schoolJsonData[0]["name"]);
                tmpSchoolData.name_eng = Helper.Convertor.JSONData2String(schoolJsonData[0]["name_eng"]);
                tmpSchoolData.locale = Helper.Convertor.JSONData2String(schoolJsonData[0]["locale"]);
                tmpSchoolData.key = Helper.Convertor.JSONData2String(schoolJsonData[0]["key"]);
                tmpSchoolData.school_type = Helper.Convertor.JSONData2Int(schoolJsonData[0]["school_type"]);
                gameData.schoolData = tmpSchoolData;
                Config.setPlayerPrefsInJsonStr<Data.SchoolData>(ref gameData.schoolData, "localSchoolData");
                schoolKeyView.showRegisteredSchoolName(); //show the current registered school name (it could be new value downloaded or same value in playerprefs).
                GameObject popUp = ModalBoxView.popWarningModalBox(schoolKeyView.schoolKeyPage.transform, "Registered " + gameData.schoolData.name + " !");
                ModalBoxView.setIcon(popUp, schoolKeyView.successImage);
                Destroy(schoolKeyView.schoolKeyInputModalBox);
            }
            else
            {
                ModalBoxView.popWarningModalBox(schoolKeyView.schoolKeyPage.transform, "Sorry, school key not found!");
            }
        }
        else
        {
            ModalBoxView.popWarningModalBox(schoolKeyView.schoolKeyPage.transform, "Sorry, school key not found!");
        }
    }

    /// <summary>
    /// Flushes GameData on quit as well as after each stage list reply.
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.Log("END");
        gameData.flush();
    }
}
