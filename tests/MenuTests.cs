/*
 * Drives the lesson menu through scripted steps and checks what it shows and keeps: the list and
 * its paging, search, the public, private and offline modes, downloads and updates, stored answers
 * and their submission, settings and the school key. Every test begins with start. The steps given
 * to run click, type, gaze, wait or turn the internet off, while clickItem, download, enterStage
 * and restart each bundle several such steps. A check that depends on a server reply is wrapped in
 * until, and a check that follows a plain click is asserted at once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

// Jobs of the main menu, through the example's scenes against the server stand-in.
public class MenuTests
{
    [Fact]
    public void lessonsOnStartShowRecommendedFirstThenTheFirstPage()
    {
        // Thirteen names are expected: three recommended lessons first, then a first page of ten.
        // Nothing is downloaded yet, so the first item reads as not downloaded. The full list of
        // 24 locales fills in later, so it is awaited rather than asserted.
        start();
        string[] names = items().Select(v => v.nameText.text).ToArray();
        Assert.Equal(new[] { "Ocean Life", "Rainforest Walk", "Volcano Tour" }, names.Take(3));
        Assert.Equal(13, names.Length);
        Assert.Equal("Not downloaded", items()[0].statusText.text);
        until(() => data.allLocaleList.Count == 24);
    }

    [Fact]
    public void nextPageAppendsTenThenStopsAtTheEnd()
    {
        start();
        // Each page is appended to the list: 13 + 10 = 23, and then only one lesson is left,
        // giving 24. A third request finds nothing new, which sets publicLoadedMax and leaves the
        // count at 24.
        run("click MainMenuController loadNextPage");
        until(() => items().Length == 23);
        run("click MainMenuController loadNextPage");
        until(() => items().Length == 24);
        run("click MainMenuController loadNextPage", "wait 1");
        Assert.True(data.publicLoadedMax);
        Assert.Equal(24, items().Length);
    }

    [Fact]
    public void searchShowsOnlyMatchesOrTheNotFoundScreen()
    {
        start();
        // Each search step passes a keyword and then a kla value. The keyword "reef" with an empty
        // kla yields one lesson. An empty keyword with kla 3 yields six lessons, all with kla 3. A
        // word that matches nothing shows the not-found screen and an empty list.
        run("click MainMenuController search reef \"\"");
        until(() => items().Length == 1);
        Assert.Equal("Coral Reef", items()[0].nameText.text);
        // The keyword search cleared the recommended list, so only the kla matches show.
        run("click MainMenuController search \"\" 3");
        until(() => items().Length == 6);
        Assert.All(items(), v => Assert.Equal(3, v.localeData.kla));
        run("click MainMenuController search volcanoes \"\"");
        until(() => GameObject.Find("NotFoundScreen") != null);
        Assert.Empty(items());
    }

    [Fact]
    public void publicPrivateToggleShowsTheSchoolsLessonsAndBack()
    {
        start();
        // After a school is registered, the toggle switches to the school's single lesson with the
        // private icon, and then back to the thirteen public items with the public icon.
        registerSchool("HARBOUR-2026");
        run("click TitleBar backToMenuButton", "click TitleBar togglePublicPrivateButton");
        until(() => items().Length == 1);
        Assert.Equal("Harbour School Science Day", items()[0].nameText.text);
        Assert.Equal("private", find<Image>("PublicPrivateButton").sprite.name);
        run("click TitleBar togglePublicPrivateButton");
        until(() => items().Length == 13);
        Assert.Equal("public", find<Image>("PublicPrivateButton").sprite.name);
    }

    [Fact]
    public void offlineShowsDownloadedLessonsAndOnlineNeedsInternet()
    {
        start();
        // Going offline before anything is downloaded shows the empty screen. Once a lesson is
        // downloaded and the app restarts without internet, only that lesson is listed and the
        // refresh button is gone.
        run("click TitleBar toggleOnOfflineButton");
        Assert.NotNull(GameObject.Find("NothingScreen"));
        Assert.Equal("offline", find<Image>("OnOfflineButton").sprite.name);
        run("click TitleBar toggleOnOfflineButton");
        until(() => items().Length == 13);
        download();
        run("internet off");
        restart();
        until(() => items().Length == 1);
        Assert.Equal("Ocean Life", items()[0].nameText.text);
        Assert.Null(GameObject.Find("RefreshButton"));
        // Asking to go online without a connection only shows a warning and leaves onOfflineState
        // at 0.
        run("click TitleBar toggleOnOfflineButton");
        Assert.Equal("Check your Internet connection!", box());
        Assert.Equal(0, data.onOfflineState);
    }

    [Fact]
    public void refreshReloadsTheListOrWarnsWithoutInternet()
    {
        start();
        // Refresh drops the extra page, going from 23 back to the first 13. With the internet off,
        // it warns instead.
        run("click MainMenuController loadNextPage");
        until(() => items().Length == 23);
        run("click TitleBar refreshButton");
        until(() => items().Length == 13);
        run("internet off", "click TitleBar refreshButton");
        Assert.Equal("Check your Internet connection!", box());
    }

    [Fact]
    public void downloadAsksTheSizeThenFetchesFilesAndStages()
    {
        start();
        // The size prompt comes before any transfer: 16896 bytes / 1024 = 16.5 KB. Confirming
        // fetches eight files into localeFiles/1 and six stages. The item then reads as
        // downloaded, and the saved localLocaleList holds stage names such as Beach.
        clickItem(1, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        Assert.Equal("Total size is 16.5 KB, continue?", box("ConfirmModalBox"));
        run("click ConfirmModalBox confirmButton");
        Assert.Equal("Ocean Life", text("DownloadingTitle"));
        until(() => data.getStageListByLocaleId(1)?.Count == 6);
        run("wait 0.5");
        Assert.Null(GameObject.Find("DownloadingScreen"));
        Assert.Equal("OK!", download_percentage());
        Assert.Equal(8, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "localeFiles", "1")).Length);
        Assert.Equal("Downloaded", items()[0].statusText.text);
        Assert.Contains("Beach", PlayerPrefs.GetString("localLocaleList"));
    }

    /// <summary>
    /// Reads the text of the download controller's percentage label, which shows OK! once a
    /// download has finished.
    /// </summary>
    static string download_percentage() { return find<DownloadController>("DownloadController").percentageText.text; }

    [Fact]
    public void downloadCancelStopEmptyFileListAndFailedFiles()
    {
        start();
        clickItem(1, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        // Cancelling at the size prompt creates no folder. Stopping midway and confirming the stop
        // closes the download screen and leaves fewer than eight files, and the lesson is not
        // counted as local.
        run("click ConfirmModalBox cancelButton", "wait 0.5");
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "localeFiles", "1")));

        clickItem(1, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        run("click ConfirmModalBox confirmButton", "click DownloadController stopDownloadingButton", "click ConfirmModalBox confirmButton", "wait 2");
        Assert.Null(GameObject.Find("DownloadingScreen"));
        Assert.False(data.isLocaleExistInLocal(1));
        Assert.True(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "localeFiles", "1")).Length < 8);

        // The second item has no file list, so it warns instead of asking about the size.
        clickItem(2, "downloadButton");
        until(() => box() != null);
        Assert.Equal("No file list is found!", box());

        // A file that is not found, cut short, or of no told length fails the download.
        foreach (string reply in new[] { "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n", "HTTP/1.1 200 OK\r\nContent-Length: 100\r\n\r\nshort", "HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n5\r\nshort\r\n0\r\n\r\n" })
        {
            // The first pass dismisses the no-file-list warning, and each later pass dismisses the
            // previous download-failed warning, before the first item is retried against a server
            // that sends only the given reply.
            run("click WarningModalBox confirmButton");
            clickItem(1, "downloadButton");
            until(() => box("ConfirmModalBox") != null);
            withBareServer(reply, () => { run("click ConfirmModalBox confirmButton"); until(() => box() != null); });
            Assert.Equal("Download failed!", box());
            Assert.False(data.isLocaleExistInLocal(1));
        }
        // None of these failed downloads may leave an error in Host.errors.
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void updateFetchesStagesOnlyOrDownloadsOtherFilesAgain()
    {
        start();
        download();
        // A later update date marks the downloaded lesson as updatable. When only stage data
        // changed, the prompt asks about the stages alone, and the stage list picks up the new
        // name.
        editServerData("\"locale_name\": \"Ocean Life\"", "\"locale_name\": \"Ocean Life\", \"date_update\": \"2026-12-01 10:00:00\"");
        editServerData("\"stage_name\": \"Harbour\"", "\"stage_name\": \"Old Harbour\"");
        run("click TitleBar refreshButton");
        until(() => items().Length == 13 && items()[0].statusText.text == "Update available");
        clickItem(1, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        Assert.Equal("Update the game stages?", box("ConfirmModalBox"));
        run("click ConfirmModalBox confirmButton");
        until(() => data.getStageListByLocaleId(1).Any(s => s.stage_name == "Old Harbour"));
        Assert.Equal("Downloaded", items()[0].statusText.text);

        // A later date together with an added file record turns the prompt back into a size
        // question. The files are fetched again until the lesson has nine, and localFileList still
        // holds a single group.
        editServerData("2026-12-01 10:00:00", "2026-12-02 10:00:00");
        editServerData("{\n   \"id\": 108,", "{\"id\": 109, \"locale_id\": 1, \"path\": \"2026/shell.png\", \"filename\": \"shell2.png\", \"extension\": \"png\", \"display_name\": \"shell2.png\", \"file_size\": 69},\n  {\n   \"id\": 108,");
        run("click TitleBar refreshButton");
        until(() => items().Length == 13 && items()[0].statusText.text == "Update available");
        clickItem(1, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        Assert.StartsWith("Total size is", box("ConfirmModalBox"));
        run("click ConfirmModalBox confirmButton");
        until(() => data.getFileListByLocaleId(1)?.Count == 9 && data.getStageListByLocaleId(1)?.Count > 0);
        Assert.Single(data.localFileList);
    }

    [Fact]
    public void backToMenuSavesAnswersAndShowsTheListAtTheSavedPlace()
    {
        start();
        download();
        // The list is scrolled to y 240 before the lesson is entered. After one answer and a
        // return, locale 1 keeps that answer, the scroll position is restored and the status notes
        // the waiting answers.
        find<ScrollView>("ScrollView").content.localPosition = new Vector3(0, 240, 0);
        enterStage(12);
        until(() => GameObject.Find("MC_A") != null);
        run("gaze MC_A 2.2", "back");
        until(() => Host.currentScene == "MainMenuScene" && items().Length == 13);
        Assert.Single(data.getAnswerListByLocaleId(1));
        Assert.Equal(240, find<ScrollView>("ScrollView").content.localPosition.y);
        Assert.Equal("Downloaded, answers waiting", items()[0].statusText.text);
    }

    [Fact]
    public void submitUploadsRecordingsThenTheAnswersAndFinishes()
    {
        start();
        download();
        // Stage 14 records a voice answer. Submitting it sends the recording, the answers with
        // submission id 1 and an uploads/1_ path, the submission with this device's id, and a
        // finishing record, and then clears the stored answers.
        enterStage(14);
        until(() => data.answerList.Count == 1);
        run("back");
        until(() => Host.currentScene == "MainMenuScene" && items().Length == 13);
        clickItem(1, "submitButton");
        until(() => box() == "Submitted Successfully!");
        Assert.Equal("submitted", find<ModalBoxView>("WarningModalBox").iconImage.sprite.name);
        until(() => received("finished_*").Length == 1);
        Assert.Single(received("*.wav"));
        string answers = File.ReadAllText(received("answers_*")[0]);
        Assert.Contains("\"submission_id\":1", answers);
        Assert.Contains("uploads/1_", answers);
        Assert.Contains("\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\"", File.ReadAllText(received("submission_*")[0]));
        Assert.False(data.isAnswerListExistInLocal(1));
        Assert.Equal("Downloaded", items()[0].statusText.text);
    }

    [Fact]
    public void settingsViewModeFovUserNameAboutAndBack()
    {
        start();
        // The view mode starts at 1, so one click sets it to 0 and shows the VR-off icon. The FOV
        // set through GameData is stored in PlayerPrefs under FOV.
        run("click TitleBar settingsButton", "click SettingsPage viewModeButton", "wait 0.1");
        Assert.Equal(0, data.viewMode);
        Assert.Equal("vr_off", find<Image>("ViewModeImage").sprite.name);
        run("click SettingsPage FOVButton", "click GameData setFOV 80");
        Assert.Equal(80, PlayerPrefs.GetInt("FOV"));
        // An empty name only warns. A real name is stored, closes the page and shows a prompt to
        // submit.
        run("click SettingsPage userNameButton", "type UserNameInput", "click UserNamePage saveButton");
        Assert.Equal("Please Enter Something", text("WarningMessage"));
        run("type UserNameInput Ann Lee", "click UserNamePage saveButton");
        Assert.Equal("Ann Lee", data.userName);
        Assert.Equal("Please press submit button", box());
        Assert.Null(GameObject.Find("UserNamePage"));
        run("click WarningModalBox confirmButton", "click SettingsPage aboutUsButton");
        Assert.NotNull(GameObject.Find("AboutUsPage"));
        run("click TitleBar backToSettingsButton");
        Assert.Null(GameObject.Find("AboutUsPage"));
        Assert.Null(GameObject.Find("FOVPage"));
        run("click TitleBar backToMenuButton");
        Assert.Null(GameObject.Find("SettingsPage"));
    }

    static void registerSchool(string key)
    {
        // Opens the key input from settings, submits the key and waits for whatever box the reply
        // brings, so each caller checks the message itself.
        run("click TitleBar settingsButton", "click SettingsPage schoolKeyButton", "click SchoolKeyPage openSchoolKeyInputButton", "type SchoolKeyInput " + key, "click SchoolKeyPage submitButton");
        until(() => box() != null);
    }

    [Fact]
    public void schoolKeyRegistersAKnownSchoolOnly()
    {
        start();
        // A wrong key leaves the input box open under the warning. A known key closes it, names
        // the school with a success icon and saves it in localSchoolData.
        registerSchool("WRONG-KEY");
        Assert.Equal("Sorry, school key not found!", box());
        Assert.NotNull(GameObject.Find("SchoolKeyInputModalBox"));
        run("click WarningModalBox confirmButton", "click SchoolKeyPage cancelButton");
        registerSchool("HARBOUR-2026");
        Assert.Equal("Registered Harbour School !", box());
        Assert.Equal("success", find<ModalBoxView>("WarningModalBox").iconImage.sprite.name);
        Assert.Equal("Harbour School", text("RegisteredSchoolName"));
        Assert.Null(GameObject.Find("SchoolKeyInputModalBox"));
        Assert.Contains("Harbour School", PlayerPrefs.GetString("localSchoolData"));
    }

    [Fact]
    public void clearAllDataAndClearAllAnswersAfterConfirming()
    {
        start();
        download();
        // Each clear waits for its confirmation. Clearing answers leaves downloads in place, and
        // clearing data empties the local list, deletes localeFiles and saves an empty JSON array.
        data.localAnswerList.Add(new System.Collections.Generic.List<Data.AnswerData> { new Data.AnswerData(-1, 1, 12, 306, "1", "2026-12-14 10:00:00", "2026-12-14 09:59:00", -1, "") });
        run("click TitleBar settingsButton", "click SettingsPage clearAnsButton");
        Assert.Single(data.localAnswerList);
        run("click ConfirmModalBox confirmButton");
        Assert.Empty(data.localAnswerList);
        run("click SettingsPage clearDataButton");
        Assert.True(data.isLocaleExistInLocal(1));
        run("click ConfirmModalBox confirmButton");
        Assert.Empty(data.localLocaleList);
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "localeFiles")));
        Assert.Equal("Not downloaded", items()[0].statusText.text);
        Assert.Equal("[]", PlayerPrefs.GetString("localLocaleList"));
    }

    [Fact]
    public void restartKeepsLessonsAnswersSchoolAndSettings()
    {
        start();
        download();
        registerSchool("HARBOUR-2026");
        // Settings, a school, a download and an unsent MC_B answer (answer "1") are all set before
        // the quit, and each must survive the restart.
        run("click WarningModalBox confirmButton", "click TitleBar backToSettingsButton", "click SettingsPage viewModeButton", "click GameData setFOV 75");
        run("click SettingsPage userNameButton", "type UserNameInput Ann", "click UserNamePage saveButton", "click TitleBar backToMenuButton");
        enterStage(12);
        until(() => GameObject.Find("MC_A") != null);
        run("gaze MC_B 2.2");
        Host.quit();
        restart();
        Assert.Equal("Downloaded, answers waiting", items()[0].statusText.text);
        Assert.Equal(6, data.getStageListByLocaleId(1).Count);
        Assert.Equal("1", data.getAnswerListByLocaleId(1)[0].answer);
        Assert.Equal("Harbour School", data.schoolData.name);
        Assert.Equal(0, data.viewMode);
        Assert.Equal(75, data.FOV);
        Assert.Equal("Ann", data.userName);
    }

    [Fact]
    public void cacheControllerSavesTheFetchedPicture()
    {
        start();
        // The picture is saved under a new file name and must match the server's copy byte for
        // byte.
        string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".png");
        run("click CacheController saveImage http://content.example/app/uploads/2026/shell.png " + path + " .png");
        until(() => File.Exists(path));
        Assert.Equal(File.ReadAllBytes(Path.Combine(serverDir, "files", "2026", "shell.png")), File.ReadAllBytes(path));
    }
}
