using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Data;
using Helper;

/// <summary>
/// One locale in the menu list, with its state and its download, play and submit buttons.
/// </summary>
public class LocaleItemView : MonoBehaviour
{
    public LocaleData localeData;

    public Text nameText;
    public Text statusText;
    public GameObject downloadBtn;
    public GameObject playBtn;
    public GameObject submitBtn;

    public ScrollView scrollView;
    public GameDataController gameDataController;
    public DownloadController downloadController;
    public SubmissionController submissionController;
    public MainMenuController mainMenuController;

    private GameData gameData;
    private SceneManager sceneManager;

    // Awake runs within Instantiate, before the scroll view's first refreshDisplay.
    void Awake()
    {
        gameData = GameObject.Find("GameData").GetComponent<GameData>();
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
    }

    public void refreshDisplay()
    {
        bool isDownloaded = gameData.isLocaleExistInLocal(localeData.id);
        bool isUpdateNeeded = gameData.isUpdateNeeded(localeData.id);
        bool hasAnswers = gameData.isAnswerListExistInLocal(localeData.id);

        nameText.text = localeData.locale_name;
        if (!isDownloaded)
        {
            statusText.text = "Not downloaded";
        }
        else if (isUpdateNeeded)
        {
            statusText.text = "Update available";
        }
        else
        {
            statusText.text = "Downloaded";
        }
        if (hasAnswers)
        {
            statusText.text += ", answers waiting";
        }

        downloadBtn.SetActive(!isDownloaded || isUpdateNeeded);
        playBtn.SetActive(isDownloaded);
        submitBtn.SetActive(hasAnswers);
    }

    // Clicks are ignored while a page is loading (ScrollView.isLoadingMore).
    public void downloadButton()
    {
        if (scrollView.isLoadingMore)
        {
            return;
        }
        gameData.currentLocaleId = localeData.id;
        gameDataController.targetLocaleItemView = this;
        mainMenuController.setDownloadingTitle(localeData.locale_name);

        Dictionary<string, string> json = new Dictionary<string, string>();
        json["locale_id"] = localeData.id.ToString();
        APIController.POSTRequest("get_file_list_by_locale_id", JsonMapper.ToJson(json));
    }

    public void playButton()
    {
        if (scrollView.isLoadingMore)
        {
            return;
        }
        gameData.currentLocaleId = localeData.id;
        gameData.localeEnterTime = Convertor.DateTime2String(DateTime.Now);
        // The saved list itself is taken, so saveAnswerListToAnswerDict keeps old and new answers.
        gameData.answerList = gameData.getAnswerListByLocaleId(localeData.id) ?? new List<AnswerData>();
        gameData.currentStageId = gameData.getEntryStageIdWithMedia();
        gameData.setCurrentMenuPos(scrollView.content.localPosition);
        sceneManager.toStartButtonScene();
    }

    public void submitButton()
    {
        if (scrollView.isLoadingMore)
        {
            return;
        }
        submissionController.localeId = localeData.id;
        submissionController.answerList = gameData.getAnswerListByLocaleId(localeData.id);
        submissionController.targetLocaleItemView = this;
        submissionController.createSubmission(new SubmissionData(localeData.id, gameData.userName, SystemInfo.deviceUniqueIdentifier, gameData.deviceType));
    }
}
