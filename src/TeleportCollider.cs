/*
 * Changes scene when gaze stays on a teleport: each frame in the trigger adds deltaTime / 2 to the
 * progress fill, so it fills in about two seconds, and once the clamped fill is exactly 1 it is
 * reset and SceneManager loads the teleport's stageId.
 */
using UnityEngine;

using Data;
using UnityEngine.UI;

public class TeleportCollider : SuperCollider {
    
    public TeleportController teleportController;
    public SceneManager sceneManager;
    public Image progress;

    // Use this for initialization
	void Start () {
	    GameObject sceneManagerObject = GameObject.Find("SceneManager");
        if (sceneManagerObject != null)
        {
            this.sceneManager = sceneManagerObject.GetComponent<SceneManager>();
        }
	}

    void OnTriggerStay(Collider other)
    {
        if (progress.fillAmount == 1)
        {
            this.progress.fillAmount = 0;
            sceneManager.changeSceneByStageId(teleportController.stageId);
        }
        else
        {
            this.progress.fillAmount += (Time.deltaTime / 2);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving resets progress, so the two seconds must be continuous.
        this.progress.fillAmount = 0;
    }
}
