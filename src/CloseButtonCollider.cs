/*
 * Closes a pop-up by gaze: while anything stays in the trigger the close slider advances, and at 1
 * the player resumes, the slider is cleared and the panel hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseButtonCollider : SuperCollider {

    private Player player;

    public GameObject Slider_Close;

    public GameObject popUpPanel;

    // Use this for initialization
    void Start()
    {
        GameObject playerObject = GameObject.Find("Player");
        if (playerObject != null)
        {
            this.player = playerObject.GetComponent<Player>();
        }
    }

    void OnTriggerStay(Collider other)
    {     
        float value = forwardSlider(Slider_Close);
        if (value == 1)
        {
            player.Resume();
            disableSlider(Slider_Close);
            popUpPanel.SetActive(false);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving before the slider is full cancels the close.
        disableSlider(Slider_Close);
    }
}
