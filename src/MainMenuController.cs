/*
 * Drives the main menu's locale list. It sends requests for public mode, private mode, search and
 * paging, then redraws the scroll view when GameDataController announces through MessageDispatcher
 * that GameData has changed. Paging uses its own callback, which rebroadcasts the reply as
 * PAGING_COMPLETED_ plus the reply's cmd field. Scroll inertia and item clicks are switched off
 * while new data lands and are turned back on by delayed Invoke calls.
 */
using com.ootii.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public Data.GameData gameData;

    public ScrollView scrollView;
    public Canvas mainMenuCanvas;
    public GameObject downloadingScreen;
    public Text downloadingTitle;

    void Awake()
    {
        MessageDispatcher.AddListener("LOCALE_SCROLL_VIEW_PAGING_READY", OnLocalePagingUpdated);
        MessageDispatcher.AddListener("LOCALE_SCROLL_VIEW_DATA_READY", OnLocaleDataUpdated);
    }

    void OnDestroy()
    {
        MessageDispatcher.RemoveListener("LOCALE_SCROLL_VIEW_PAGING_READY", OnLocalePagingUpdated);
        MessageDispatcher.RemoveListener("LOCALE_SCROLL_VIEW_DATA_READY", OnLocaleDataUpdated);
    }

    // Use this for initialization
    void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }
    }

    /// <summary>
    /// Adds only newLocaleList, passing false, while full redraws pass the whole display list with
    /// true. Inertia returns after 0.5 seconds and clicks after 1 second, which undoes the block
    /// set in loadNextPage.
    /// </summary>
    private void OnLocalePagingUpdated(IMessage rMessage)
    {
        scrollView.displayLocaleList(gameData.newLocaleList, false);
        scrollView.hideLoading();
        turnOffScrollViewInertia();
        Invoke("turnOnScrollViewInertia", 0.5f);
        Invoke("turnOnLocaleItemViewClick", 1);
    }

    /// <summary>
    /// Redraws from the full displayLocaleList and shows the not-found screen when it is empty. The
    /// content position is restored from getCurrentMenuPos, with inertia off for one second.
    /// </summary>
    private void OnLocaleDataUpdated(IMessage rMessage)
    {
        scrollView.displayLocaleList(gameData.displayLocaleList, true);
        scrollView.hideLoading();

        if (gameData.displayLocaleList.Count <= 0)
        {
            scrollView.showNotFoundScreen();
        }
        else
        {
            scrollView.hideNotFoundScreen();
        }

        scrollView.content.transform.localPosition = gameData.getCurrentMenuPos();
        turnOffScrollViewInertia();
        Invoke("turnOnScrollViewInertia", 1f);
    }

    /// <summary>
    /// With no connection, only a warning is shown. Paging needs a non-zero onOfflineState. The
    /// offset becomes the loaded count of public state 1 or private state 0 unless that state is at
    /// its maximum, in which case the previous offset is sent. Example: public state with
    /// publicLoadedCount 20 and not at max sends offset 20.
    /// </summary>
    public void loadNextPage()
    {
        if (!InternetManager.isInternetConnected())
        {
            ModalBoxView.popWarningModalBox(mainMenuCanvas.transform, "Check your Internet connection!");
            return;
        }

        if (gameData.onOfflineState != 0)
        {
            turnOffLocaleItemViewClick(); //prevent keeping holding on clicking paging button and go to other scene!
            scrollView.showLoadingMoreImageAtBottom();

            if (gameData.publicPrivateState == 1 && !gameData.publicLoadedMax)
            {
                gameData.searchData.offset = gameData.publicLoadedCount;
            }
            else if (gameData.publicPrivateState == 0 && !gameData.privateLoadedMax)
            {
                gameData.searchData.offset = gameData.privateLoadedCount;
            }

            String newJsonData = LitJson.JsonMapper.ToJson(gameData.searchData);
            Debug.Log("PAGING JSON: " + newJsonData);
            APIController.POSTRequest("get_locale_list", newJsonData, new APIController.callbackDelegate(getLocaleListForPagingOK));
        }
    }

    /// <summary>
    /// Decodes the reply as UTF-8 JSON and rebroadcasts it, for example as
    /// PAGING_COMPLETED_get_locale_list, which GameDataController treats as a new page.
    /// transactionId is not read.
    /// </summary>
    public void getLocaleListForPagingOK(byte[] bytes, String transactionId)
    {
        String jsonString = System.Text.Encoding.UTF8.GetString(bytes);
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(jsonString);
        String cmd = Helper.Convertor.JSONData2String(jsonData["cmd"]);
        String messageType = "PAGING_COMPLETED_" + cmd;
        MessageDispatcher.SendMessageData(messageType, jsonData, 0);
    }

    public void toRemote()
    {
        gameData.displayLocaleList = new List<Data.LocaleData>(); //clear.
        scrollView.showLoading(); //show Loading - activate it forcefully.
        scrollView.hideNothingScreen(); //of local data
        gameData.fetchRemoteLocaleList();
        gameData.fetchAllLocaleList();
    }

    /// <summary>
    /// Shows a copy of localLocaleList at once, with no request. An empty local list shows the
    /// nothing screen.
    /// </summary>
    public void toLocal()
    {
        gameData.displayLocaleList = new List<Data.LocaleData>(gameData.localLocaleList);
        scrollView.displayLocaleList(gameData.displayLocaleList, true);
        scrollView.hideLoading(); //hide Loading - deactivate it forcefully.
        scrollView.hideNotFoundScreen();

        if (gameData.localLocaleList.Count <= 0)
        {
            scrollView.showNothingScreen();
        }
    }

    /// <summary>
    /// Any publicPrivateState other than 1 or 0 leaves only the loading indicator showing.
    /// </summary>
    public void refreshDisplay()
    {
        scrollView.showLoading();

        if (gameData.publicPrivateState == 1)
        {
            toPublic();
        }
        else if (gameData.publicPrivateState == 0)
        {
            toPrivate();
        }
    }

    /// <summary>
    /// The true-variant JSON goes to POSTRequestForAll and the false variant to the good-list
    /// request. The good-list reply then triggers the ordinary list request.
    /// </summary>
    public void toPublic()
    {
        gameData.publicLoadedMax = false;
        gameData.displayLocaleList = new List<Data.LocaleData>();
        gameData.setSearchData(1);
        String allJson = gameData.getPublicSearchJson(true);
        Debug.Log("ALL JSON: " + allJson);
        String json = gameData.getPublicSearchJson(false);
        Debug.Log("TO PUBLIC JSON: " + json);
        scrollView.showLoading();
        APIController.POSTRequest("get_good_locale_list", json); //for the top separator
        APIController.POSTRequestForAll("get_locale_list", allJson);
    }

    /// <summary>
    /// Clearing goodLocaleList means OnLocaleDataArrived puts nothing ahead of the results, and the
    /// ordinary list is requested directly.
    /// </summary>
    public void toPrivate()
    {
        gameData.privateLoadedMax = false;
        gameData.displayLocaleList = new List<Data.LocaleData>();
        gameData.setSearchData(0);
        String allJson = gameData.getPrivateSearchJson(true);
        Debug.Log("ALL JSON: " + allJson);
        String json = gameData.getPrivateSearchJson(false);
        Debug.Log("TO PRIVATE JSON: " + json);
        scrollView.showLoading();
        gameData.goodLocaleList.Clear(); //no top good separator in private mode
        APIController.POSTRequestForAll("get_locale_list", allJson);
        APIController.POSTRequest("get_locale_list", json);
    }

    /// <summary>
    /// Restarts from offset 0 with a page size of 10 and keeps the other searchData fields. An
    /// empty keyword keeps good locales ahead of the results.
    /// </summary>
    public void search(String keyword, String kla)
    {
        gameData.displayLocaleList = new List<Data.LocaleData>();
        gameData.searchData.filter["keyword"] = keyword;
        gameData.searchData.filter["kla"] = kla;
        gameData.searchData.offset = 0;
        gameData.searchData.count = 10;
        String json = LitJson.JsonMapper.ToJson(gameData.searchData);
        scrollView.showLoading();

        if (keyword != String.Empty)
        {
            gameData.goodLocaleList.Clear(); //clear to prevent duplication.
        }

        APIController.POSTRequest("get_locale_list", json);
        Debug.Log("SEARCH JSON: " + json);
    }

    public void showDownloadingScreen()
    {
        downloadingScreen.SetActive(true);
    }

    /// <summary>
    /// Invoke finds hideDownloadingScreenRoutine by name after 0.25 seconds, so renaming that
    /// method stops the screen from hiding.
    /// </summary>
    public void hideDownloadingScreen()
    {
        Invoke("hideDownloadingScreenRoutine", 0.25f);
    }

    public void hideDownloadingScreenRoutine()
    {
        downloadingScreen.SetActive(false);
    }

    public void setDownloadingTitle(String title)
    {
        downloadingTitle.text = title;
    }

    private void turnOffScrollViewInertia()
    {
        scrollView.scrollRect.inertia = false;
    }

    private void turnOnScrollViewInertia()
    {
        scrollView.scrollRect.inertia = true;
    }

    private void turnOffLocaleItemViewClick()
    {
        scrollView.isLoadingMore = true;
    }

    private void turnOnLocaleItemViewClick()
    {
        scrollView.isLoadingMore = false;
    }
}
