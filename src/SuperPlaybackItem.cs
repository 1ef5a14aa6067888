/*
 * Base for items spawned during playback. Start finds the shared GameData, SceneManager, AVPro
 * MediaPlayer and Player by object name, leaving any missing one null. Update keeps retrying the
 * MediaPlayer lookup until it is found or the item is being removed. removeFromStage deactivates
 * the item and asks GameData to drop the textures kept under this record's id, while Pause and
 * Resume forward to the Player.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

using LitJson;

using Data;

public class SuperPlaybackItem : MonoBehaviour
{
    public GameData gameData;
    public PlaybackData playbackData;
    public SceneManager sceneManager;
    public MediaPlayer mediaPlayer;
    public Player player;

    public bool isBeingDestroyed;

	// Use this for initialization
    protected virtual void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<GameData>();
        }

        GameObject sceneManagerObject = GameObject.Find("SceneManager");
        if (sceneManagerObject != null)
        {
            this.sceneManager = sceneManagerObject.GetComponent<SceneManager>();
        }

        GameObject mediaPlayerObject = GameObject.Find("AVPro Video Media Player");
        if (mediaPlayerObject != null)
        {
            this.mediaPlayer = mediaPlayerObject.GetComponent<MediaPlayer>();
        }

        GameObject playerObject = GameObject.Find("Player");
        if (playerObject != null)
        {
            this.player = playerObject.GetComponent<Player>();
        }

    }
	
	// Update is called once per frame
	protected virtual void Update () {
        // isBeingDestroyed stops the per-frame search once removeFromStage has run.
        if (mediaPlayer == null && !isBeingDestroyed)
        {
            GameObject mediaPlayerObject = GameObject.Find("AVPro Video Media Player");
            if (mediaPlayerObject != null)
            {
                this.mediaPlayer = mediaPlayerObject.GetComponent<MediaPlayer>();
            }
        }
	}

    protected virtual void removeFromStage()
    {
        this.isBeingDestroyed = true;
        this.enabled = false;
        this.gameObject.SetActive(false);
        // Needs gameData and playbackData set; textures are grouped by the record's id, the same
        // id the pathToSprite calls in this document pass.
        this.gameData.clearTextureTrash(playbackData.id);
    }

    public void Pause()
    {
        player.Pause();
    }

    public void Resume()
    {
        player.Resume();
    }
}
