/*
 * Turns contact between the end panel and its four answer objects into scene changes. While a
 * collider named Ans_Replay, Ans_Continue, Ans_Quit or Ans_Restart stays inside, OnTriggerStay
 * passes it to the inherited forwardSlider along with the slider name that has the same suffix.
 * Only a return of exactly 1 makes SceneManager load the current stage, the next stage, the menu
 * or the entry stage. OnTriggerExit passes the same pair to disableSlider. Start finds the
 * SceneManager by object name.
 */
using UnityEngine;

public class EndPanelCollider : SuperCollider {
    private SceneManager sceneManager;

    // Use this for initialization
    void Start()
    {
        GameObject sceneManagerObject = GameObject.Find("SceneManager");
        if (sceneManagerObject != null)
        {
            sceneManager = sceneManagerObject.GetComponent<SceneManager>();
        }
    }
 
    void OnTriggerStay(Collider other)
    {
        switch(other.name)
        {
            case "Ans_Replay":
                if (forwardSlider(other, "Slider_Replay") == 1f)
                {
                    sceneManager.toCurrentStageScene();
                }
                break;
            case "Ans_Continue":
                if (forwardSlider(other, "Slider_Continue") == 1f)
                {
                    sceneManager.toNextStageScene();
                }
                break;
            case "Ans_Quit":
                if (forwardSlider(other, "Slider_Quit") == 1f)
                {
                    sceneManager.toMenuScene();
                }
                break;
            case "Ans_Restart":
                if (forwardSlider(other, "Slider_Restart") == 1f)
                {
                    sceneManager.toEntryStageScene();
                }
                break;
            // Any other collider name is ignored, both here and on exit.
            default:
                break;
        }
    }

    void OnTriggerExit(Collider other)
    {
        switch (other.name)
        {
            case "Ans_Replay":
                disableSlider(other, "Slider_Replay");
                break;
            case "Ans_Continue":
                disableSlider(other, "Slider_Continue");
                break;
            case "Ans_Quit":
                disableSlider(other, "Slider_Quit");
                break;
            case "Ans_Restart":
                disableSlider(other, "Slider_Restart");
                break;
            default:
                break;
        }
    }
}
