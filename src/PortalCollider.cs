/*
 * Handles gaze on portal choices and on the portal close button. While a collider tagged Portal
 * stays in the trigger it is tinted and its Portal_Slider child advances; when the slider reports
 * 1, the portal's name picks one of four stage ids from the parent PortalController and the
 * SceneManager changes to that stage. The close button fills its own image over about two seconds,
 * then resumes playback and hides its parent. Leaving either one restores the dim tint and clears
 * the progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class PortalCollider : SuperCollider
{
    private SceneManager sceneManager;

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
        if (other.tag == "Portal")
        {
            // Focus colour is reddish at half opacity; OnTriggerExit puts back the dim colour.
            Color focusedColor = other.gameObject.GetComponent<Image>().color;
            focusedColor.r = 1.0f;
            focusedColor.g = 0.5f;
            focusedColor.b = 0.5f;
            focusedColor.a = 0.5f;
            other.gameObject.GetComponent<Image>().color = focusedColor;
        }
        if (other.tag == "Portal")
        {
            GameObject slider = other.gameObject.transform.Find("Portal_Slider").gameObject;
            float value = forwardSlider(slider);
            if (value == 1)
            {
                switch (other.name)
                {
                    // Portal_A to Portal_D map to stageIdArray indices 0 to 3; any other name does
                    // nothing.
                    case "Portal_A":
                        sceneManager.changeSceneByStageId(other.transform.gameObject.GetComponentInParent<PortalController>().stageIdArray[0]);
                        break;
                    case "Portal_B":
                        sceneManager.changeSceneByStageId(other.transform.gameObject.GetComponentInParent<PortalController>().stageIdArray[1]);
                        break;
                    case "Portal_C":
                        sceneManager.changeSceneByStageId(other.transform.gameObject.GetComponentInParent<PortalController>().stageIdArray[2]);
                        break;
                    case "Portal_D":
                        sceneManager.changeSceneByStageId(other.transform.gameObject.GetComponentInParent<PortalController>().stageIdArray[3]);
                        break;
                    default:
                        break;
                }
            }
        }
        if (other.name == "PortalCloseButton")
        {
            // Image.fillAmount is clamped to 1, so it reaches exactly 1 after about two seconds of
            // staying, adding deltaTime / 2 per frame, and the close runs on the next frame.
            if (other.transform.Find("PortalCloseSlider").gameObject.GetComponent<Image>().fillAmount == 1)
            {
                // The fill is cleared before the parent is hidden, so the button starts empty if
                // it is shown again.
                other.transform.Find("PortalCloseSlider").gameObject.GetComponent<Image>().fillAmount = 0;
                other.transform.gameObject.GetComponentInParent<PortalController>().Resume();
                other.transform.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                other.transform.Find("PortalCloseSlider").gameObject.GetComponent<Image>().fillAmount += (Time.deltaTime / 2);
            }
        }        
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Portal")
        {
            Color focusedColor = other.gameObject.GetComponent<Image>().color;
            focusedColor.r = 0.3f;
            focusedColor.g = 0.2f;
            focusedColor.b = 0.3f;
            focusedColor.a = 0.5f;
            other.gameObject.GetComponent<Image>().color = focusedColor;
        }
        if (other.tag == "Portal")
        {
            GameObject slider = other.gameObject.transform.Find("Portal_Slider").gameObject;
            disableSlider(slider);
        }
        if (other.name == "PortalCloseButton")
        {
            other.transform.Find("PortalCloseSlider").gameObject.GetComponent<Image>().fillAmount = 0;
        }
    }
}
