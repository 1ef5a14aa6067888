/*
 * Configures a teleport from one PlaybackData: the title text, the holder's rotation from pos_x
 * and pos_y, and the target stage id from its JSON payload.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Data;
using Helper;

/// <summary>
/// Teleport placed on the sphere like a tag; gazing at it (TeleportCollider) plays stageId.
/// </summary>
public class TeleportController : SuperPlaybackItem
{
    public Text title;
    public RectTransform holder;
    public long stageId;

    void Awake()
    {
        base.Start();
    }

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        this.title.text = playbackData.content.Trim();
        // For example, pos_x 0.5 and pos_y 0.2 give Euler(-18, 90, 0): pos_y sets the pitch and
        // pos_x the yaw.
        this.holder.rotation = Quaternion.Euler((float)playbackData.pos_y * -90f, (float)playbackData.pos_x * 180f, 0);

        if (playbackData.payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(playbackData.payload);
            // Without a stage_id key, or with an empty payload, stageId keeps its previous value.
            if (jsonData.Keys.Contains("stage_id"))
            {
                this.stageId = Convertor.JSONData2Long(jsonData["stage_id"]);
            }
        }
    }
}
