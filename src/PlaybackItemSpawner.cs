/*
 * Spawns playback items as the video's elapsed time crosses their trigger times. Start loads the
 * current stage's playback list from GameData; each Update checks every entry's trigger time
 * against the window between last frame's and this frame's elapsed time and calls
 * spawnPlaybackItem for entries inside it that were not spawned before. spawnPlaybackItem
 * instantiates the matching prefab from Resources, passes the record to its controller, pauses the
 * video when the record asks and records the id so the item is never spawned twice.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class PlaybackItemSpawner : MonoBehaviour {

    private GameData gameData;

    private Player player;

    /// <summary>
    /// Elapsed video time sampled at the start of this Update.
    /// </summary>
    private float mpTimeInThisFrame;

    List<PlaybackData> playbackDataList = new List<PlaybackData>();

    /// <summary>
    /// Ids are only ever added, so each record spawns at most once for the life of this spawner.
    /// </summary>
    private List<long> spawnedPlaybackDataIdList = new List<long>();

    /// <summary>
    /// Starts at -1 so the first window reaches below zero and includes small positive trigger
    /// times.
    /// </summary>
    private float mpTimeInLastFrame = -1;

	// Use this for initialization
	void Start () {
        
        Debug.Log("GO! PlaybackItemSpawner");

        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            this.gameData = gameDataObject.GetComponent<GameData>();
        }

        GameObject playerObject = GameObject.Find("Player");
        if (playerObject != null)
        {
            this.player = playerObject.GetComponent<Player>();
        }

        // A null list is replaced with an empty one so Update can loop without checks.
        if (this.gameData.getPlaybackListOfCurrentStage() != null)
        {
            this.playbackDataList = this.gameData.getPlaybackListOfCurrentStage();
        }
        else
        {
            this.playbackDataList = new List<PlaybackData>();
        }
	}
	
	// Update is called once per frame
	void Update () {

        mpTimeInThisFrame = player.GetTimeElapsed();

        for (int i = 0; i < playbackDataList.Count; i++) // iterate by index
        {
            PlaybackData playbackData = playbackDataList[i];

            float playbackTriggerTime = (float)playbackData.trigger_time;

            if (playbackData.kind == PlaybackDataKind.Teleport) {
                // Teleport triggers are rounded down, so 12.7 becomes 12 and fires at the whole
                // second.
                playbackTriggerTime = Mathf.Floor(playbackTriggerTime);
            }
            
            // To solve the problem that 0 start playback is not working
            if (playbackTriggerTime == 0) {
                playbackTriggerTime = playbackTriggerTime + 0.01f;
            }

            // Fires when the trigger lies in (last, this]: with last 4.98 and this 5.02 a trigger
            // at 5.0 spawns. After a backward seek last exceeds this, so that frame's window is
            // empty, and already spawned ids are skipped afterwards.
            if (playbackTriggerTime > mpTimeInLastFrame && playbackTriggerTime <= mpTimeInThisFrame && !isPlaybackItemAlreadySpawned(playbackData))
            {
                spawnPlaybackItem(playbackData);
            }
        }

        // Saved as the lower bound of the next frame's window.
        mpTimeInLastFrame = mpTimeInThisFrame;
	}

    public GameObject spawnPlaybackItem(PlaybackData playbackData)
    {
        GameObject playbackItemObject = null;

        // Each kind loads the prefab of the same name and passes the record to its controller's
        // initWithPlaybackData; the prefab's Awake has already run during Instantiate.
        switch (playbackData.kind)
        {
            case PlaybackDataKind.Tag:
                {
                    playbackItemObject = Instantiate(Resources.Load("Tag")) as GameObject;
                    if (playbackItemObject != null)
                    {
                        TagController tagController = playbackItemObject.GetComponentInChildren<TagController>();
                        tagController.initWithPlaybackData(playbackData);
                    }
                    break;
                }

            case PlaybackDataKind.MC:
                {
                    playbackItemObject = Instantiate(Resources.Load("MC")) as GameObject;
                    if (playbackItemObject != null)
                    {
                        lookAtCamera(playbackItemObject); // rotate y axis toward the camera.
                        MCController mcController = playbackItemObject.GetComponentInChildren<MCController>();
                        mcController.initWithPlaybackData(playbackData);
                    }
                    break;
                }

            case PlaybackDataKind.Portal:
                {
                    playbackItemObject = Instantiate(Resources.Load("Portal")) as GameObject;
                    if (playbackItemObject != null)
                    {
                        lookAtCamera(playbackItemObject); // rotate y axis toward the camera.
                        PortalController portalController = playbackItemObject.GetComponentInChildren<PortalController>();
                        portalController.initWithPlaybackData(playbackData);
                    }
                    break;
                }

            case PlaybackDataKind.VoiceQuestion:
                {
                    playbackItemObject = Instantiate(Resources.Load("VoiceQuestion")) as GameObject;
                    if (playbackItemObject != null)
                    {
                        VoiceQuestionController voiceQuestionController = playbackItemObject.GetComponentInChildren<VoiceQuestionController>();
                        voiceQuestionController.initWithPlaybackData(playbackData);
                    }
                    break;
                }

            case PlaybackDataKind.Treasure:
                {
                    playbackItemObject = Instantiate(Resources.Load("Treasure")) as GameObject;
                    if (playbackItemObject != null)
                    {
                        TreasureController treasureController = playbackItemObject.GetComponentInChildren<TreasureController>();
                        treasureController.initWithPlaybackData(playbackData);
                    }
                    break;
                }
            case PlaybackDataKind.Teleport:
            {
                playbackItemObject = Instantiate(Resources.Load("Teleport")) as GameObject;
                if (playbackItemObject != null)
                {
                    TeleportController teleportController = playbackItemObject.GetComponentInChildren<TeleportController>();
                    teleportController.initWithPlaybackData(playbackData);
                }
                break;
            }
            default:
                break;
        }

        // Pausing happens for any kind, including one that matched no case.
        if (playbackData.should_pause_video > 0)
        {
            Debug.Log("PAUSED");
            player.Pause();
        }

        // Recorded even when nothing was instantiated, so an unknown kind or missing prefab is not
        // retried every frame.
        this.spawnedPlaybackDataIdList.Add(playbackData.id);

        return playbackItemObject;
    }

    void lookAtCamera(GameObject gameObject) // rotate y axis toward the camera.
    {
        // Places the object at the spawner's position before turning it.
        gameObject.transform.position = this.transform.position;

        var euler = gameObject.transform.rotation.eulerAngles;
        gameObject.transform.rotation = Quaternion.Euler(euler.x, 0, euler.z);

        // LookAt points the object's forward axis at the position of the object named Main Camera.
        gameObject.transform.LookAt(GameObject.Find("Main Camera").GetComponent<Transform>().position);
    }

    bool isPlaybackItemAlreadySpawned(PlaybackData playbackData)
    {
        // Linear scan, so the cost grows with the number of items spawned so far.
        for (int i = 0; i < spawnedPlaybackDataIdList.Count; i++)
        {
            if (playbackData.id == spawnedPlaybackDataIdList[i])
            {
                return true;
            }
        }
        return false;
    }

    public void removePlaybackItem(PlaybackData playbackData)
    {
    }
}
