/*
 * Rotates a tag's holder by the record's pos_x and pos_y, fills its text and media button from the
 * JSON payload, and removes the tag once its lifetime has passed. initWithPlaybackData reads kind
 * and file_id, resolves file names through GameData and loads the button thumbnail for image and
 * video tags; any other kind or an empty payload hides the media panel. Update measures the
 * lifetime against the Player's elapsed time, counted from the trigger time.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

using Data;
using Helper;

public class TagController : SuperPlaybackItem
{
    public GameObject tagButton;
    public GameObject mediaPanel;
    public Text descText;

    public Sprite portalImage;

    public RectTransform holder;

    public int triggerMode;
    public int tagKind;
    public string filename;
    public string tnFilename;
    public long fileId;
    public long stageId;

    float spinX;
    float spinY;
    float totalLiveTime;

    float livedTime;
    float startTime;

    // Use this for initialization
    void Awake()
    {
        // base.Start runs in Awake so gameData is set during Instantiate, before
        // initWithPlaybackData looks up files.
        base.Start();
    }
	
	// Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Lifetime is checked only once the MediaPlayer has been found, and never after removal.
        if (this.mediaPlayer != null && !isBeingDestroyed)
        {
            float mpTime = this.player.GetTimeElapsed();
            // Example: trigger_time 10 and countdown_limit 5 remove the tag when elapsed time
            // reaches 15.
            this.livedTime = mpTime - this.startTime;

            if (this.livedTime >= this.totalLiveTime)
            {
                removeFromStage();
            }
        }
    }
    

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        this.triggerMode = playbackData.trigger_mode;
        this.descText.text = playbackData.content.Trim();
        this.spinX = (float)playbackData.pos_x;
        this.spinY = (float)playbackData.pos_y;
        this.updateRotation();

        if (playbackData.payload.Length > 0) {
            JsonData jsonData = JsonMapper.ToObject(playbackData.payload);
            if (jsonData.Keys.Contains("kind")) {
                this.tagKind = Convertor.JSONData2Int(jsonData["kind"]);
            }

            if (jsonData.Keys.Contains("file_id")) {
                this.fileId = Convertor.JSONData2Int(jsonData["file_id"]);
                // A file id above 0 is resolved to a filename; a thumbnail file id above 0 also
                // supplies tnFilename for the button.
                if (this.fileId > 0)
                {
                    FileData fileData = gameData.getFileDataByFileId(this.fileId);
                    this.filename = fileData.filename;
                    if (fileData.tn_file_id > 0)
                    {
                        FileData tnFileData = gameData.getFileDataByFileId(fileData.tn_file_id);
                        this.tnFilename = tnFileData.filename;
                    }
                }
            }

            switch (this.tagKind)
            {
                // Audio keeps the media panel but gets no thumbnail.
                case Config.PLAYBACK_AUDIO:
                    {
                        break;
                    }
                case Config.PLAYBACK_IMAGE:
                    {
                        if (gameData != null)
                        {
                            this.tagButton.GetComponent<Image>().sprite = this.gameData.pathToSprite(this.tnFilename, null, playbackData.id);
                        }
                        break;
                    }
                case Config.PLAYBACK_VIDEO:
                    {
                        if (gameData != null)
                        {
                            this.tagButton.GetComponent<Image>().sprite = this.gameData.pathToSprite(this.tnFilename, null, playbackData.id);
                        }
                        break;
                    }
                default:
                    {
                        this.mediaPanel.SetActive(false);
                        break;
                    }
            }
        }
        else
        {
            this.mediaPanel.SetActive(false);
        }

        // Lifetime values are set after the payload branch, whatever the tag's kind.
        this.totalLiveTime = (float)playbackData.countdown_limit;
        this.startTime = (float)playbackData.trigger_time;
    }

    void updateRotation()
    {
        // pos_x scales to yaw and pos_y to pitch: pos_x 0.5 gives 90 degrees, pos_y 1 gives -90
        // degrees.
        float rotationX = spinY * -90f;
        float rotationY = spinX * 180f;

        this.holder.rotation = Quaternion.Euler(rotationX, rotationY, 0);
    }

}
