/*
 * Sets up a treasure from one PlaybackData: its text, the holder's rotation and, when the payload
 * has a file_id, a picture. Update removes it from the stage once the video has played
 * countdown_limit seconds past trigger_time.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Data;
using Helper;

/// <summary>
/// Treasure shown at pos_x and pos_y with its text and picture, removed after countdown_limit
/// seconds of video time like a tag.
/// </summary>
public class TreasureController : SuperPlaybackItem
{
    public Text content;
    public Image picture;
    public RectTransform holder;

    float startTime;
    float totalLiveTime;

    void Awake()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Uses video time, so a paused video also pauses the countdown. For example, trigger_time
        // 12 and countdown_limit 5 remove it once the player reports 17 seconds or more.
        if (this.mediaPlayer != null && !isBeingDestroyed && this.player.GetTimeElapsed() - this.startTime >= this.totalLiveTime)
        {
            removeFromStage();
        }
    }

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        this.content.text = playbackData.content.Trim();
        this.holder.rotation = Quaternion.Euler((float)playbackData.pos_y * -90f, (float)playbackData.pos_x * 180f, 0);

        if (playbackData.payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(playbackData.payload);
            if (jsonData.Keys.Contains("file_id"))
            {
                FileData fileData = gameData.getFileDataByFileId(Convertor.JSONData2Long(jsonData["file_id"]));
                // A file_id that is not found leaves the picture's current sprite in place.
                if (fileData != null)
                {
                    this.picture.sprite = gameData.pathToSprite(fileData.filename, null, playbackData.id);
                }
            }
        }

        // Until this runs, both values are 0, so the check in Update passes at any video time.
        this.startTime = (float)playbackData.trigger_time;
        this.totalLiveTime = (float)playbackData.countdown_limit;
    }
}
