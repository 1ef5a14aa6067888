/*
 * Turns held contact with control-panel buttons into Player commands. While a button's collider
 * stays in this trigger, the inherited forwardSlider fills that button's child slider, and the
 * command fires only on the call where it returns 1. Leaving the trigger resets that slider. The
 * play/pause and stop branches both keep the playing flag and the button sprite in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ControlPanelCollider : SuperCollider {
    private SceneManager sceneManager;
    private Player player;

    public GameObject endControlPanel;

    public GameObject buttonPlayOrPause;

    public Sprite playButtonSprite;
    public Sprite pauseButtonSprite;
    

	// Use this for initialization
	void Start () {
        GameObject sceneManagerGameObject = GameObject.Find("SceneManager");
        if (sceneManagerGameObject != null)
        {
            sceneManager = sceneManagerGameObject.GetComponent<SceneManager>();
        }

        GameObject playerGameObject = GameObject.Find("Player");
        if (playerGameObject != null)
        {
            player = playerGameObject.GetComponent<Player>();
        }
    }
	
    public bool playing = true;

    /// <summary>
    /// Runs each physics step during overlap. At half of deltaTime per call a slider fills in about
    /// two seconds and resets on the next call, so a held button repeats its command roughly every
    /// two seconds.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
       
        switch (other.name)
        {
            case "Button_Reverse":
                if (forwardSlider(other,"Slider_Reverse") == 1)
                {
                    player.Reverse(10);
                }
                break;
            case "Button_PlayOrPause":
                if (forwardSlider(other, "Slider_PlayOrPause") == 1)
                {
                    if (playing)
                    {
                        playing = false;
                        player.Pause();
                        buttonPlayOrPause.GetComponent<Image>().sprite = playButtonSprite;
                    }
                    else
                    {
                        // Once playback has finished, play does nothing and the state stays
                        // paused.
                        if (!player.IsFinished())
                        {
                            playing = true;
                            player.Resume();
                            buttonPlayOrPause.GetComponent<Image>().sprite = pauseButtonSprite;
                        }
                    }
                }
                break;
            case "Button_Stop":
                if (forwardSlider(other, "Slider_Stop") == 1)
                {
                    // Leaves the flag false and the play sprite shown, so the next play/pause
                    // press takes the resume branch.
                    player.Pause();
                    player.Stop();
                    playing = false;
                    buttonPlayOrPause.GetComponent<Image>().sprite = playButtonSprite;
                    // Each completed stop press spawns another end panel at this position, facing
                    // the main camera.
                    GameObject tempEndControlPanel = Instantiate(endControlPanel);
                    tempEndControlPanel.transform.position = this.transform.position;
                    tempEndControlPanel.transform.LookAt(GameObject.Find("Main Camera").GetComponent<Transform>().position);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only the slider of the button that was left is cleared, so its partial progress is lost.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        switch (other.name)
        {
            case "Button_Reverse":
                disableSlider(other, "Slider_Reverse");
                break;
            case "Button_PlayOrPause":
                disableSlider(other, "Slider_PlayOrPause");
                break;
            case "Button_Stop":
                disableSlider(other, "Slider_Stop");
                break;
            default:
                break;
        }
    }
}
