/*
 * Downloads lessons, opens their stages and checks the stage flow and each interactive element:
 * the start buttons, the control panel, tags, multiple choice, portals, teleports, voice
 * questions, treasures and the end-of-stage panels. enterStage opens a stage by its id, look sets
 * the head angles, and each gaze step names the object being looked at and for how long. videoTime
 * and mainVideoPlaying read the lesson video. Timing checks compare videoTime or Time.time with
 * the waits the steps made.
 */
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

// Jobs of the cardboard player, through the example's scenes against the server stand-in.
public class PlayerTests
{
    /// <summary>
    /// GameObject.Find sees only active objects, so this tells whether an object is currently
    /// shown.
    /// </summary>
    static bool active(string name) { return GameObject.Find(name) != null; }

    static bool mainVideoPlaying { get { return find<MediaPlayer>("AVPro Video Media Player").Control.IsPlaying(); } }

    [Fact]
    public void enteringALessonShowsStartButtonsWhenTheHeadIsLevel()
    {
        start();
        download();
        // With the head pitched 40 degrees, the start button stays hidden even though the entry
        // stage 11 is already chosen. Levelling the head shows the start and back buttons.
        run("look 40 0 0");
        // A reply that comes after the menu is left reaches none of its destroyed handlers.
        find<TitleBarViewController>("TitleBar").refreshButton();
        clickItem(1, "playButton");
        until(() => Host.currentScene == "StartButtonScene");
        run("wait 0.5");
        Assert.Empty(items());
        Assert.False(active("StartButton1"));
        Assert.Equal(11, data.currentStageId);
        run("look 0 0 0");
        Assert.True(active("StartButton1") && active("BackButton"));
        run("click StartButton1 toCurrentStageScene");
        until(() => Host.currentScene == "PlayerScene");
        run("wait 0.1");
        // Starting the stage plays its video, which shows as the video time passing half a second.
        until(() => videoTime > 0.5f);
    }

    [Fact]
    public void watchingAStageRewindsPausesStopsAndUsesTheFov()
    {
        start();
        download();
        // The stored FOV of 80 reaches the main camera. After the head looks 60 degrees down, the
        // control panel sits at PanelPosition.
        run("click GameData setFOV 80");
        enterStage(11);
        Assert.Equal(80, find<Camera>("Main Camera").fieldOfView);
        run("wait 3", "look 60 0 0");
        Assert.Equal(GameObject.Find("PanelPosition").transform.position, GameObject.Find("ControlPanel").transform.position);
        // Reverse brings the time under 1.5 seconds. Pause shows the play icon and holds the time
        // through the half-second wait, and play moves the time past that point again.
        run("gaze Button_Reverse 2.1");
        Assert.True(videoTime < 1.5f);
        run("gaze Button_PlayOrPause 2.1");
        float pausedAt = videoTime;
        Assert.Equal("play", find<Image>("Button_PlayOrPause").sprite.name);
        run("wait 0.5");
        Assert.Equal(pausedAt, videoTime);
        run("gaze Button_PlayOrPause 2.1");
        Assert.Equal("pause", find<Image>("Button_PlayOrPause").sprite.name);
        Assert.True(videoTime > pausedAt);
        // Stop keeps the player scene but shows the end panel, halts the video and moves the
        // control panel to y -1000.
        run("gaze Button_Stop 2.1", "wait 0.5");
        Assert.True(active("EndPanel") && !mainVideoPlaying);
        Assert.Equal(-1000, GameObject.Find("ControlPanel").transform.position.y);
        Assert.Equal("PlayerScene", Host.currentScene);
    }

    [Fact]
    public void tagsShowTextPlayAudioAndOpenImagesAndVideos()
    {
        start();
        download();
        enterStage(11);
        // Past 1.1 seconds the text tag shows its line and the audio tag starts. After 1.2 more
        // seconds its icon shows play, and gazing at the tag leaves the audio playing.
        until(() => videoTime > 1.1f);
        Assert.True(active("DescText"));
        Assert.Equal("Welcome to the beach", text("DescText"));
        TagCollider audio = GameObject.Find("TagButton").GetComponent<TagCollider>();
        until(() => audio.audioSource.isPlaying);
        run("wait 1.2");
        Assert.Equal("play", audio.tagButtonImage.overrideSprite.name);
        run("gaze TagButton 2.1");
        Assert.True(audio.audioSource.isPlaying);

        // The image tag loads its picture into BigImage. The moment the gaze leaves the panel is
        // kept to time its closing.
        run("gaze TagButton#2 2.1");
        Assert.Equal("texture 1x1", find<Image>("BigImage").sprite.name);
        run("gaze BigImagePanel 0.2");
        float lookedAway = Time.time;

        // The video tag pauses the lesson video, its own button pauses the tag video, and closing
        // the panel resumes the lesson video.
        run("gaze TagButton#3 2.1");
        MediaPlayer tagVideo = find<MediaPlayer>("BigVideoPanel");
        Assert.True(tagVideo.Control.IsPlaying() && !mainVideoPlaying);
        run("gaze Button_PlayOrPause_Tag 2.1");
        Assert.False(tagVideo.Control.IsPlaying());
        Assert.Equal("play", find<Image>("Button_PlayOrPause_Tag").sprite.name);
        run("gaze CloseButton 2.1");
        Assert.False(active("BigVideoPanel"));
        Assert.True(mainVideoPlaying);

        // The big image closes by itself 9.9 to 10.5 seconds after the gaze left it, and by then
        // no active text shows the tag's line.
        until(() => !active("BigImagePanel"));
        Assert.InRange(Time.time - lookedAway, 9.9f, 10.5f);
        Assert.DoesNotContain("Welcome to the beach", Host.allObjects.Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null).Select(g => g.GetComponent<Text>().text));
    }

    [Fact]
    public void multipleChoiceCountsChancesAndLogsEachAttempt()
    {
        start();
        download();
        enterStage(12);
        // The question pauses the video and gives two chances. A wrong choice uses one chance and
        // turns WRONG_COLOR, and the right choice turns CORRECT_COLOR. Both attempts are logged
        // against playback 306 before the video resumes.
        until(() => active("MC_A"));
        Assert.False(mainVideoPlaying);
        Assert.Equal("Remaining Chances: 2", text("Chances"));
        run("gaze MC_A 2.1");
        Assert.Equal("Remaining Chances: 1", text("Chances"));
        Assert.Equal(Config.WRONG_COLOR, find<Image>("MC_A").color);
        run("gaze MC_B 2.1");
        Assert.Equal(Config.CORRECT_COLOR, find<Image>("MC_B").color);
        Assert.Equal(new[] { "0", "1" }, data.answerList.Select(a => a.answer));
        Assert.All(data.answerList, a => Assert.Equal(306, a.playback_id));
        Assert.True(mainVideoPlaying);
        // The control panel can pause while the answered question is still shown.
        run("gaze Button_PlayOrPause 2.1");
        Assert.False(mainVideoPlaying);
        // 3.2 seconds after the answer, the question is gone.
        run("wait 3.2");
        Assert.False(active("MC"));
    }

    [Fact]
    public void portalNamesStagesAndPlaysTheChosenOne()
    {
        start();
        download();
        enterStage(13);
        until(() => active("Portal"));
        // The portal names four stages. D shows the forbidden thumbnail and its collider is off,
        // so it cannot be chosen, while C leads to stage 14.
        Assert.Equal(new[] { "Beach", "Reef", "Cave", "Harbour" }, new[] { "A", "B", "C", "D" }.Select(l => text("StageName_" + l)));
        Assert.Equal("texture 1x1", find<Image>("Thumbnail_A").sprite.name);
        Assert.Equal("forbidden", find<Image>("Thumbnail_D").sprite.name);
        Assert.False(find<BoxCollider>("Portal_D").enabled);
        run("gaze Portal_C 2.1");
        until(() => Host.currentScene == "PlayerScene" && data.currentStageId == 14 && active("Player"));
    }

    [Fact]
    public void portalCloseButtonResumesTheVideo()
    {
        start();
        // A portal may offer fewer than four stages.
        editServerData(",\n       {\n        \"stage_id\": 15,\n        \"tn_id\": -1\n       }", "");
        download();
        enterStage(13);
        until(() => active("Portal"));
        Assert.Equal(new[] { "Beach", "Reef", "Cave", "" }, new[] { "A", "B", "C", "D" }.Select(l => text("StageName_" + l)));
        Assert.False(mainVideoPlaying);
        run("gaze PortalCloseButton 2.1");
        Assert.False(active("Portal"));
        Assert.True(mainVideoPlaying);
    }

    [Fact]
    public void teleportPlaysItsStage()
    {
        start();
        download();
        enterStage(14);
        until(() => active("TeleportButton"));
        // The spawner fires a teleport on the whole second of its trigger time.
        Assert.True(videoTime < 1.5f);
        Assert.Equal("To the harbour", text("Title"));
        // The teleport button leads to stage 15.
        run("gaze TeleportButton 2.1");
        until(() => Host.currentScene == "PlayerScene" && data.currentStageId == 15 && active("Player"));
    }

    [Fact]
    public void voiceQuestionRecordsAWavAndKeepsItAsAnAnswer()
    {
        start();
        download();
        enterStage(14);
        until(() => active("VoiceQuestion"));
        // The question pauses the video. The recording is saved under recordingFiles as a 44-byte
        // RIFF header plus 2 × 16000 × 2 = 64000 bytes, 64044 in all, and is logged against
        // playback 309. The video then resumes.
        Assert.Equal("What did you see in the cave?", text("Question"));
        Assert.False(mainVideoPlaying);
        until(() => data.answerList.Count == 1);
        string file = data.answerList[0].file_path;
        Assert.StartsWith(Path.Combine(Application.persistentDataPath, "recordingFiles") + "/", file);
        byte[] wav = File.ReadAllBytes(file);
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        Assert.Equal(44 + 2 * 16000 * 2, wav.Length);
        Assert.Equal(309, data.answerList[0].playback_id);
        run("wait 0.1");
        Assert.True(mainVideoPlaying && !active("VoiceQuestion"));
    }

    [Fact]
    public void treasureShowsAtItsPlaceForItsTime()
    {
        start();
        download();
        enterStage(11);
        until(() => active("Treasure"));
        Assert.Equal("You found a shell!", text("Content"));
        Assert.Equal("texture 1x1", find<Image>("Picture").sprite.name);
        // The holder's rotation is x 351, that is -9, and y 45. The treasure is still shown past
        // 3.9 seconds and is gone only from 4 seconds on.
        Vector3 place = GameObject.Find("Treasure").transform.Find("Holder").rotation.eulerAngles;
        Assert.Equal(351, place.x, 3);
        Assert.Equal(45, place.y, 3);
        until(() => videoTime > 3.9f);
        Assert.True(active("Treasure"));
        until(() => !active("Treasure"));
        Assert.True(videoTime >= 4f);
    }

    [Fact]
    public void endOfStagePanelsByCase()
    {
        start();
        download();
        enterStage(15);
        // Stage 15 ends into the transition scene within six seconds, and its restart panel goes
        // back to stage 11.
        until(() => Host.currentScene == "TransitionScene", 6);
        run("wait 0.1");
        Assert.True(active("EndPanel") && active("Ans_Restart"));
        run("gaze Ans_Restart 2.1");
        until(() => Host.currentScene == "PlayerScene" && data.currentStageId == 11);

        // The transition is entered directly from stage 11 and then from stage 14. After 11 the
        // dialogue names Reef, and continue enters 12. After 14 the replay panel replays the same
        // stage, and quit returns to the 13-item menu.
        SceneManager scenes = find<SceneManager>("SceneManager");
        scenes.toTransitionScene();
        run("wait 0.1");
        Assert.Equal("Reef", text("Dialogue"));
        run("gaze Ans_Continue 2.1");
        until(() => Host.currentScene == "PlayerScene" && data.currentStageId == 12);

        data.currentStageId = 14;
        scenes.toTransitionScene();
        run("wait 0.1");
        Assert.True(active("ReplayPanel"));
        run("gaze Ans_Replay 2.1");
        until(() => Host.currentScene == "PlayerScene" && data.currentStageId == 14);
        scenes.toTransitionScene();
        run("wait 0.1", "gaze Ans_Quit 2.1");
        until(() => Host.currentScene == "MainMenuScene" && items().Length == 13);
    }
}
