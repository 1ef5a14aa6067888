// The host's part: the four scenes and the prefabs, built as the editor would have wired them,
// with the names, tags, children and public fields that the scripts look up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using Data;

public static class Scenes
{
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static GameObject tag, mc, portal, voiceQuestion, treasure, teleport, endPanel, replayPanel, continuePanel, confirmBox, warningBox, schoolKeyBox, localeItem;

    static Sprite sprite(string name)
    {
        if (!sprites.ContainsKey(name)) sprites[name] = new Sprite(name);
        return sprites[name];
    }

    static GameObject make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject g = new GameObject(name);
        g.tag = tag;
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    static Text text(string name, GameObject parent, string value = "")
    {
        Text t = make(name, parent).AddComponent<Text>();
        t.text = value;
        return t;
    }

    static Image image(string name, GameObject parent, string spriteName = null, bool active = true)
    {
        Image i = make(name, parent, active).AddComponent<Image>();
        if (spriteName != null) i.sprite = sprite(spriteName);
        return i;
    }

    // A gaze button: a collider with its slider child.
    static GameObject button(string name, string sliderName, GameObject parent, string tag = "Untagged")
    {
        GameObject b = make(name, parent, true, tag);
        b.AddComponent<BoxCollider>();
        b.AddComponent<Image>().color = new Color(0.3f, 0.2f, 0.3f, 0.5f);
        make(sliderName, b).AddComponent<Slider>();
        return b;
    }

    static T one<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return make(name, parent).AddComponent<T>();
    }

    static GameObject reticle()
    {
        GameObject camera = make("Main Camera");
        camera.AddComponent<Camera>();
        // The camera follows the head pose.
        camera.transform.rotation = GvrViewer.Instance.HeadPose.Orientation;
        GameObject r = make("Reticle", camera);
        r.AddComponent<BoxCollider>();
        return r;
    }

    public static void register()
    {
        Host.registerScene("MainMenuScene", mainMenuScene);
        Host.registerScene("StartButtonScene", startButtonScene);
        Host.registerScene("PlayerScene", playerScene);
        Host.registerScene("TransitionScene", transitionScene);
        registerPrefabs();
    }

    static void mainMenuScene()
    {
        GameData gameData = one<GameData>("GameData");
        one<SceneManager>("SceneManager");
        Canvas canvas = one<Canvas>("MainMenuCanvas");
        GameObject c = canvas.gameObject;

        MainMenuController mainMenu = one<MainMenuController>("MainMenuController");
        GameDataController gameDataController = one<GameDataController>("GameDataController");
        DownloadController download = one<DownloadController>("DownloadController");
        DownloadWorker worker = one<DownloadWorker>("DownloadWorker");
        SubmissionController submission = one<SubmissionController>("SubmissionController");
        one<CacheController>("CacheController");

        ScrollView scroll = one<ScrollView>("ScrollView", c);
        GameObject s = scroll.gameObject;
        scroll.scrollRect = s.AddComponent<ScrollRect>();
        scroll.content = make("Content", s).AddComponent<RectTransform>();
        scroll.loadingScreen = text("Loading", s, "Loading...").gameObject;
        scroll.notFoundScreen = text("NotFoundScreen", s, "No lesson is found.").gameObject;
        scroll.nothingScreen = text("NothingScreen", s, "No lesson is downloaded.").gameObject;
        scroll.loadingMoreImage = image("LoadingMoreImage", s, "loading_more").gameObject;
        scroll.notFoundScreen.SetActive(false);
        scroll.nothingScreen.SetActive(false);
        scroll.loadingMoreImage.SetActive(false);
        scroll.localeItemViewPrefab = localeItem;
        scroll.gameDataController = gameDataController;
        scroll.downloadController = download;
        scroll.submissionController = submission;
        scroll.mainMenuController = mainMenu;

        GameObject downloading = make("DownloadingScreen", c, false);
        mainMenu.gameData = gameData;
        mainMenu.scrollView = scroll;
        mainMenu.mainMenuCanvas = canvas;
        mainMenu.downloadingScreen = downloading;
        mainMenu.downloadingTitle = text("DownloadingTitle", downloading);
        download.progressBar = image("ProgressBar", downloading);
        download.percentageText = text("PercentageText", downloading);
        download.mainMenuController = mainMenu;
        download.downloadWorker = worker;

        TitleBarViewController titleBar = one<TitleBarViewController>("TitleBar", c);
        titleBar.gameData = gameData;
        GameObject t = titleBar.gameObject;
        titleBar.mainMenuController = mainMenu;
        titleBar.onlineButtonSprite = sprite("online");
        titleBar.offlineButtonSprite = sprite("offline");
        titleBar.publicButtonSprite = sprite("public");
        titleBar.privateButtonSprite = sprite("private");
        titleBar.onOfflineBtn = image("OnOfflineButton", t).gameObject;
        titleBar.refreshBtn = image("RefreshButton", t, "refresh").gameObject;
        titleBar.searchBtn = image("SearchButton", t, "search").gameObject;
        titleBar.publicPrivateBtn = image("PublicPrivateButton", t).gameObject;
        titleBar.settingBtn = image("SettingButton", t, "settings").gameObject;
        titleBar.searchPage = make("SearchPage", c, false);
        titleBar.settingsPageTitleBar = text("SettingsPageTitleBar", c, "Settings").gameObject;
        titleBar.settingsPageTitleBar.SetActive(false);

        SettingView setting = one<SettingView>("SettingsPage", c);
        setting.gameData = gameData;
        GameObject p = setting.gameObject;
        titleBar.settingsPage = p;
        titleBar.settingView = setting;
        setting.mainMenuCanvas = canvas;
        setting.viewModeImage = image("ViewModeImage", p);
        setting.VR_ON = sprite("vr_on");
        setting.VR_OFF = sprite("vr_off");
        setting.aboutUsPage = text("AboutUsPage", p, "VR lessons: 360-degree video stages for cardboard viewers.").gameObject;
        setting.FOVPage = text("FOVPage", p, "Field of view").gameObject;
        setting.aboutUsPage.SetActive(false);
        setting.FOVPage.SetActive(false);

        SchoolKeyView schoolKey = one<SchoolKeyView>("SchoolKeyPage", p);
        schoolKey.schoolKeyPage = schoolKey.gameObject;
        schoolKey.gameData = gameData;
        schoolKey.successImage = sprite("success");
        schoolKey.registeredSchoolName = text("RegisteredSchoolName", schoolKey.gameObject);
        schoolKey.schoolKeyInputModalBoxPrefab = schoolKeyBox;
        setting.schoolKeyPage = schoolKey.gameObject;
        gameDataController.schoolKeyView = schoolKey;
        gameDataController.gameData = gameData;
        download.gameData = gameData;
        submission.gameData = gameData;
        gameDataController.mainMenuController = mainMenu;
        gameDataController.downloadController = download;

        UserNameView userName = one<UserNameView>("UserNamePage", p);
        GameObject u = userName.gameObject;
        userName.userNamePage = u;
        userName.gameData = gameData;
        userName.mainMenuCanvas = canvas;
        userName.inputField = one<InputField>("UserNameInput", u);
        userName.userName = text("UserNameText", userName.inputField.gameObject);
        userName.inputField.textComponent = userName.userName;
        userName.warningMessage = text("WarningMessage", u);
        userName.goAheadSubmitImage = sprite("go_ahead_submit");
        setting.userNamePage = u;

        submission.scrollView = scroll;
        submission.mainMenuCanvas = canvas;
        submission.submittedImage = sprite("submitted");
        // Pages start closed, as saved in the scene.
        p.SetActive(false);
        schoolKey.gameObject.SetActive(false);
        u.SetActive(false);
    }

    static void startButtonScene()
    {
        OrientationMonitor monitor = one<OrientationMonitor>("OrientationMonitor");
        Image canvas = image("PhoneToCardboardCanvas", null, "phone_to_cardboard");
        monitor.phoneToCardboardCanvas = canvas.gameObject;
        monitor.instructionImage = image("InstructionImage", canvas.gameObject, "put_in_cardboard");
        monitor.instructionText = text("InstructionText", canvas.gameObject, "Put the phone in the viewer");
        monitor.backButton = make("BackButton", null, false);
        monitor.backButton.AddComponent<Button>().onClick.AddListener(() => GameObject.Find("SceneManager").GetComponent<SceneManager>().toMenuScene());
        GameObject[] startButtons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            startButtons[i] = make("StartButton" + (i + 1), null, false);
            startButtons[i].AddComponent<Button>().onClick.AddListener(() => GameObject.Find("SceneManager").GetComponent<SceneManager>().toCurrentStageScene());
        }
        monitor.startButton1 = startButtons[0];
        monitor.startButton2 = startButtons[1];
        monitor.startButton3 = startButtons[2];
    }

    static void playerScene()
    {
        GameObject r = reticle();
        r.transform.parent.gameObject.AddComponent<FOV_Controller>();
        ControlPanelCollider controlPanelCollider = r.AddComponent<ControlPanelCollider>();
        r.AddComponent<MCCollider>();
        r.AddComponent<PortalCollider>();
        BigVideoPlayerCollider bigVideo = r.AddComponent<BigVideoPlayerCollider>();
        bigVideo.playSprite = sprite("play");
        bigVideo.pauseSprite = sprite("pause");
        bigVideo.stopSprite = sprite("stop");
        r.AddComponent<EndPanelCollider>();

        one<Player>("Player");
        one<MediaPlayer>("AVPro Video Media Player");
        one<AudioPlayer>("AudioPlayer");
        one<PlaybackItemSpawner>("PlaybackItemSpawner").transform.position = new Vector3(0, 0, 3);
        make("PanelPosition").transform.position = new Vector3(0, -1.5f, 1.5f);

        GameObject panel = make("ControlPanel");
        panel.AddComponent<ControlPanelPositionController>();
        button("Button_Reverse", "Slider_Reverse", panel).GetComponent<Image>().sprite = sprite("reverse");
        controlPanelCollider.buttonPlayOrPause = button("Button_PlayOrPause", "Slider_PlayOrPause", panel);
        controlPanelCollider.buttonPlayOrPause.GetComponent<Image>().sprite = sprite("pause");
        button("Button_Stop", "Slider_Stop", panel).GetComponent<Image>().sprite = sprite("stop");
        controlPanelCollider.endControlPanel = endPanel;
        controlPanelCollider.playButtonSprite = sprite("play");
        controlPanelCollider.pauseButtonSprite = sprite("pause");

        one<EndController>("EndController");
        ReturnSceneManager returnScene = one<ReturnSceneManager>("ReturnSceneManager");
        returnScene.backButton = make("BackButton", null, false);
        returnScene.backButton.AddComponent<Button>().onClick.AddListener(returnScene.toMenuScene);
        one<GarbageCollector>("GarbageCollector");
    }

    static void transitionScene()
    {
        reticle().AddComponent<EndPanelCollider>();
        EndPanelSpawner spawner = one<EndPanelSpawner>("EndPanelSpawner");
        spawner.transform.position = new Vector3(0, 0, 3);
        spawner.endControlPanel = endPanel;
        spawner.replayControlPanel = replayPanel;
        spawner.continueControlPanel = continuePanel;
    }

    static GameObject panelOf(string name, params string[] answers)
    {
        GameObject root = make(name, null, true, "ControlPanel");
        foreach (string answer in answers) button("Ans_" + answer, "Slider_" + answer, root);
        return root;
    }

    static ModalBoxView modalBox(string name)
    {
        ModalBoxView box = one<ModalBoxView>(name);
        box.messageText = text("Message", box.gameObject);
        box.iconImage = image("Icon", box.gameObject, null, false);
        return box;
    }

    static void registerPrefabs()
    {
        tag = Host.prefab("Tag", () =>
        {
            TagController c = one<TagController>("Tag");
            GameObject holder = make("Holder", c.gameObject);
            c.holder = holder.AddComponent<RectTransform>();
            c.descText = text("DescText", holder);
            c.mediaPanel = make("MediaPanel", holder);
            c.tagButton = make("TagButton", c.mediaPanel);
            c.tagButton.AddComponent<BoxCollider>();
            TagCollider collider = c.tagButton.AddComponent<TagCollider>();
            collider.tagController = c;
            collider.mediaPanel = c.mediaPanel;
            collider.tagButtonImage = c.tagButton.AddComponent<Image>();
            collider.audioSource = c.tagButton.AddComponent<AudioSource>();
            collider.playSprite = sprite("play");
            collider.stopSprite = sprite("stop");
            collider.Slider_MediaPanel = make("Slider_MediaPanel", c.tagButton, false);
            collider.Slider_MediaPanel.AddComponent<Slider>();

            collider.bigImagePanel = make("BigImagePanel", c.gameObject, false);
            collider.bigImagePanel.AddComponent<BoxCollider>();
            collider.bigImagePanel.AddComponent<BigImageCollider>().bigImagePanel = collider.bigImagePanel;
            collider.bigImage = image("BigImage", collider.bigImagePanel).gameObject;

            collider.bigVideoPanel = make("BigVideoPanel", c.gameObject, false);
            collider.bigVideoPanel.AddComponent<MediaPlayer>();
            button("Button_PlayOrPause_Tag", "Slider_PlayOrPause_Tag", collider.bigVideoPanel).GetComponent<Image>().sprite = sprite("pause");
            GameObject close = make("CloseButton", collider.bigVideoPanel);
            close.AddComponent<BoxCollider>();
            CloseButtonCollider closeCollider = close.AddComponent<CloseButtonCollider>();
            closeCollider.popUpPanel = collider.bigVideoPanel;
            closeCollider.Slider_Close = make("Slider_Close", close);
            closeCollider.Slider_Close.AddComponent<Slider>();
            return c.gameObject;
        });

        mc = Host.prefab("MC", () =>
        {
            MCController c = one<MCController>("MC");
            c.gameObject.tag = "PlaybackItem";
            c.audio = c.gameObject.AddComponent<AudioSource>();
            c.correctSound = new AudioClip { name = "correct" };
            c.wrongSound = new AudioClip { name = "wrong" };
            c.question = text("Question", c.gameObject);
            c.chances = text("Chances", c.gameObject);
            c.mcBox = new Transform[4];
            c.ansBox = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                string letter = "ABCD".Substring(i, 1);
                GameObject box = button("MC_" + letter, "MC_Slider", c.gameObject, "MC");
                c.mcBox[i] = box.transform;
                c.ansBox[i] = text("Text_" + letter, box).transform;
            }
            return c.gameObject;
        });

        portal = Host.prefab("Portal", () =>
        {
            PortalController c = one<PortalController>("Portal");
            c.gameObject.tag = "PlaybackItem";
            c.portalTitle = text("PortalTitle", c.gameObject);
            c.forbiddenIcon = sprite("forbidden");
            c.stageNameBox = new Transform[4];
            c.tnBox = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                string letter = "ABCD".Substring(i, 1);
                GameObject box = button("Portal_" + letter, "Portal_Slider", c.gameObject, "Portal");
                c.stageNameBox[i] = text("StageName_" + letter, box).transform;
                c.tnBox[i] = image("Thumbnail_" + letter, box).transform;
            }
            GameObject close = make("PortalCloseButton", c.gameObject);
            close.AddComponent<BoxCollider>();
            image("PortalCloseSlider", close).fillAmount = 0;
            return c.gameObject;
        });

        voiceQuestion = Host.prefab("VoiceQuestion", () =>
        {
            VoiceQuestionController c = one<VoiceQuestionController>("VoiceQuestion");
            c.gameObject.tag = "PlaybackItem";
            c.question = text("Question", c.gameObject);
            return c.gameObject;
        });

        treasure = Host.prefab("Treasure", () =>
        {
            TreasureController c = one<TreasureController>("Treasure");
            GameObject holder = make("Holder", c.gameObject);
            c.holder = holder.AddComponent<RectTransform>();
            c.content = text("Content", holder);
            c.picture = image("Picture", holder);
            return c.gameObject;
        });

        teleport = Host.prefab("Teleport", () =>
        {
            TeleportController c = one<TeleportController>("Teleport");
            GameObject holder = make("Holder", c.gameObject);
            c.holder = holder.AddComponent<RectTransform>();
            c.title = text("Title", holder);
            GameObject b = make("TeleportButton", holder);
            b.AddComponent<BoxCollider>();
            TeleportCollider collider = b.AddComponent<TeleportCollider>();
            collider.teleportController = c;
            collider.progress = image("Progress", b);
            collider.progress.fillAmount = 0;
            return c.gameObject;
        });

        endPanel = Host.prefab("EndPanel", () => panelOf("EndPanel", "Restart", "Quit"));
        replayPanel = Host.prefab("ReplayPanel", () => panelOf("ReplayPanel", "Replay", "Quit"));
        continuePanel = Host.prefab("ContinuePanel", () =>
        {
            GameObject root = panelOf("ContinuePanel", "Continue", "Replay", "Quit");
            text("Dialogue", make("DialogueBackground", make("Background", root)));
            return root;
        });

        confirmBox = Host.prefab("ConfirmModalBox", () => modalBox("ConfirmModalBox").gameObject);
        warningBox = Host.prefab("WarningModalBox", () => modalBox("WarningModalBox").gameObject);
        schoolKeyBox = Host.prefab("SchoolKeyInputModalBox", () =>
        {
            GameObject box = make("SchoolKeyInputModalBox");
            InputField input = one<InputField>("SchoolKeyInput", box);
            input.textComponent = text("SchoolKeyText", input.gameObject);
            return box;
        });

        localeItem = Host.prefab("LocaleItemView", () =>
        {
            LocaleItemView c = one<LocaleItemView>("LocaleItemView");
            c.gameObject.tag = "LocaleItemView";
            c.nameText = text("NameText", c.gameObject);
            c.statusText = text("StatusText", c.gameObject);
            c.downloadBtn = image("DownloadButton", c.gameObject, "download").gameObject;
            c.playBtn = image("PlayButton", c.gameObject, "play").gameObject;
            c.submitBtn = image("SubmitButton", c.gameObject, "submit").gameObject;
            return c.gameObject;
        });

        foreach (GameObject prefab in new[] { tag, mc, portal, voiceQuestion, treasure, teleport, confirmBox, warningBox })
        {
            Host.registerResource(prefab.name, prefab);
        }
    }
}
