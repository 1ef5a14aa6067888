/*
 * Handles gaze on a tag's media button. Start collects shared objects, registers the tag's
 * AudioSource with the AudioPlayer and plays the audio at once when the tag's trigger mode is 1.
 * Holding gaze until the slider reports 1 then acts by tag kind: audio toggles between play and
 * stop, an image opens the big image panel, and a video opens the big video panel and pauses the
 * main player. Update keeps the button sprite in step with the AudioSource.
 */
using Data;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using RenderHeads.Media.AVProVideo;

public class TagCollider : SuperCollider {

    private GameData gameData;

    public TagController tagController;

    public GameObject Slider_MediaPanel;
    public GameObject mediaPanel;

    public GameObject bigImagePanel;
    public GameObject bigImage;
    public Sprite bigImageSprite;

    public GameObject bigVideoPanel;

    private SceneManager sceneManager;
    private MediaPlayer mediaPlayerForTag;
    private AudioPlayer audioPlayer;
    private Player player;
    private WWW audioFile;

    private string url;

    public AudioSource audioSource;
    public Image tagButtonImage;
    public Sprite playSprite;
    public Sprite stopSprite;

    bool isPlayingAudio = false;
    
    void Start()
    {
        GameObject sceneManagerObject = GameObject.Find("SceneManager");
        if (sceneManagerObject != null)
        {
            this.sceneManager = sceneManagerObject.GetComponent<SceneManager>();
        }

        GameObject playerObject = GameObject.Find("Player");
        if (playerObject != null)
        {
            this.player = playerObject.GetComponent<Player>();
        }

        GameObject audioPlayerObject = GameObject.Find("AudioPlayer");
        if (audioPlayerObject != null)
        {
            this.audioPlayer = audioPlayerObject.GetComponent<AudioPlayer>();
        }

        // The true argument includes inactive children, so the player is found while the big video
        // panel is still hidden.
        mediaPlayerForTag = bigVideoPanel.GetComponentInChildren<MediaPlayer>(true);

        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<GameData>();
        }

        // Start runs after the spawner's initWithPlaybackData call, so triggerMode and filename
        // are already set here.
        if (tagController.triggerMode == 1)
        {
            playAudio();
        }

        audioPlayer.audioSourceList.Add(audioSource);

        // Cleared so the image is loaded on the first open and reused afterwards.
        this.bigImageSprite = null;
    }

    void Update() {
        if (tagController.tagKind == Config.PLAYBACK_AUDIO)
        {
            // isPlayingAudio mirrors the AudioSource each frame, so the toggle in OnTriggerStay
            // uses the state from the last Update.
            if (!audioSource.isPlaying)
            {
                isPlayingAudio = false;
                tagButtonImage.overrideSprite = this.playSprite;
            }
            else
            {
                isPlayingAudio = true;
                tagButtonImage.overrideSprite = this.stopSprite;
            }
        }
    }

    void OnTriggerStay(Collider other)
    { 
        // While any object tagged PlaybackItem exists, gaze on the tag is ignored and the slider
        // does not advance.
        if (GameObject.FindGameObjectsWithTag("PlaybackItem").Length > 0)
        {
            return;
        }

        Slider_MediaPanel.SetActive(true);

        float value = forwardSlider(Slider_MediaPanel);
        if (value == 1)
        {
            if (tagController.tagKind == Config.PLAYBACK_AUDIO)
            {
                if (!isPlayingAudio)
                {
                    playAudio();
                }
                else
                {
                    stopAudio();
                }
            }
            else if (tagController.tagKind == Config.PLAYBACK_IMAGE)
            {
                bigImagePanel.SetActive(true);
                if (this.bigImageSprite == null)
                {
                    // Loaded once per tag and cached for later opens.
                    this.bigImageSprite = this.gameData.pathToSprite(tagController.filename, null, tagController.playbackData.id);
                }
                bigImage.GetComponent<Image>().sprite = this.bigImageSprite;
                // Turns the panel toward the world origin.
                bigImagePanel.transform.LookAt(new Vector3(0,0,0));
            }
            else if (tagController.tagKind == Config.PLAYBACK_VIDEO)
            {
                bigVideoPanel.SetActive(true);
                player.Pause();
                if (mediaPlayerForTag != null)
                {
                    // The path is persistentDataPath/localeFiles/<locale id>/<filename>; if the
                    // file is absent nothing opens, while the panel stays shown and the player
                    // stays paused.
                    string videoPath = Application.persistentDataPath + "/localeFiles/" + gameData.currentLocaleId + "/" + tagController.filename;
                    if (File.Exists(videoPath))
                    {
                        mediaPlayerForTag.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoPath, true);
                        mediaPlayerForTag.m_AutoStart = true;
                        mediaPlayerForTag.m_Loop = false;
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {  
        disableSlider(Slider_MediaPanel);
        Slider_MediaPanel.SetActive(false);
    }

    void playAudio()
    {
        url = Application.persistentDataPath + "/localeFiles/" + gameData.currentLocaleId + "/" + tagController.filename;
        StartCoroutine(DownloadAndPlay(url));
    }

    void stopAudio()
    {
        audioSource.Stop();
    }
 
    IEnumerator DownloadAndPlay(string url)
    {
        WWW www = new WWW("file://" + url);
        yield return www;
        audioSource.clip = www.GetAudioClip(false, false);
        // The AudioPlayer receives the AudioSource to play.
        audioPlayer.Play(audioSource);
    }


}
