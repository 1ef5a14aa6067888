/*
 * Shows a portal offering up to four stages. initWithPlaybackData sets the title from the record's
 * content, then reads portal_arr from the JSON payload: setStageName fills stageIdArray and the
 * name boxes, and setThumbnail uses those ids to load each thumbnail. The order matters, because
 * setThumbnail reads the stageIdArray that setStageName filled. PortalCollider reads stageIdArray
 * when a portal is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

using Data;
using Helper;

public class PortalController : SuperPlaybackItem
{
    public Transform[] stageNameBox;
    public Transform[] tnBox;
    public Text portalTitle;
    public Sprite forbiddenIcon;
    /// <summary>
    /// Four fixed slots; slots with no entry stay 0, which the name and thumbnail steps skip.
    /// </summary>
    public long[] stageIdArray = new long[4];

    // Use this for initialization
    void Awake()
    {
        // base.Start runs in Awake so gameData is found during Instantiate, before the spawner
        // calls initWithPlaybackData.
        base.Start();
    }
	
	// Update is called once per frame
    protected override void Update()
    {
        base.Update();
	}

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        setTitle(playbackData.content);
        setStageName(playbackData.payload);
        setThumbnail(playbackData);
    }

    void setTitle(string content)
    {
        this.portalTitle.text = content;
    }

    void setStageName(string payload)
    {
        if (payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(payload);
            if (jsonData["portal_arr"].Count > 0)
            {
                for (int i = 0; i < this.stageIdArray.Length && i < jsonData["portal_arr"].Count; i++)
                {
                    // Reads up to four entries; the slots past the end keep stage id 0.
                    this.stageIdArray[i] = Convertor.JSONData2Long(jsonData["portal_arr"][i]["stage_id"]);
                }
                if (this.gameData != null)
                {
                    for (int i = 0; i < this.stageIdArray.Length; i++)
                    {
                        // Names are set only for positive ids whose stage data GameData can find;
                        // other boxes keep their current text.
                        if (this.stageIdArray[i] > 0 && this.gameData.getStageDataByStageId(this.stageIdArray[i]) != null)
                        {
                            this.stageNameBox[i].GetComponent<Text>().text = this.gameData.getStageDataByStageId(this.stageIdArray[i]).stage_name;
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }
    }

    void setThumbnail(PlaybackData playbackData)
    {
        if (playbackData.payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(playbackData.payload);
            if (jsonData["portal_arr"].Count > 0)
            {
                for (int i = 0; i < this.tnBox.Length; i++)
                {
                    // Same filter as the names: a zero id or unknown stage leaves that thumbnail
                    // as it was.
                    if (this.stageIdArray[i] > 0 && this.gameData != null
                        && this.gameData.getStageDataByStageId(this.stageIdArray[i]) != null)
                    {
                        this.tnBox[i].GetComponent<Image>().sprite = this.gameData.pathToSprite(this.gameData.getThumbnailPath(Convertor.JSONData2Long(jsonData["portal_arr"][i]["tn_id"])), this.forbiddenIcon, playbackData.id);
                        // A negative tn_id disables the BoxCollider found up the box's parents, so
                        // that portal stops taking trigger contacts; forbiddenIcon is passed to
                        // pathToSprite with the path.
                        if (Convertor.JSONData2Long(jsonData["portal_arr"][i]["tn_id"]) < 0)
                        {
                            this.tnBox[i].GetComponentInParent<BoxCollider>().enabled = false;
                        }
                    }    
                }
            }
        }
        else
        {
            return;
        }
    }
}
