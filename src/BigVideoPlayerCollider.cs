/*
 * Toggles the big video by gaze. While the play/pause button stays in the trigger, its slider
 * advances, and when forwardSlider returns 1 the MediaPlayer found up the button's parents is
 * paused or played.
 */
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

using Data;

public class BigVideoPlayerCollider : SuperCollider
{
    public Sprite playSprite;
    public Sprite pauseSprite;
    public Sprite stopSprite;

    void OnTriggerStay(Collider other)
    {
        switch (other.name)
        {
            case "Button_PlayOrPause_Tag":
                float value = forwardSlider(other, "Slider_PlayOrPause_Tag");
                // Only a full slider value of 1 toggles; partial values change nothing.
                if (value == 1)
                {
                    if (other.gameObject.GetComponentInParent<MediaPlayer>().Control.IsPlaying())
                    {
                        other.gameObject.GetComponentInParent<MediaPlayer>().Pause();
                        // The sprite shows the action the next toggle will perform, so a paused
                        // video shows play.
                        other.gameObject.GetComponent<Image>().sprite = playSprite;
                    }
                    else
                    {
                        other.gameObject.GetComponentInParent<MediaPlayer>().Play();
                        other.gameObject.GetComponent<Image>().sprite = pauseSprite;
                    }
                }
                break;
        }
    }

    void OnTriggerExit(Collider other)
    {
        switch (other.name)
        {
            case "Button_PlayOrPause_Tag":
                // Leaving the button hands its slider to disableSlider.
                disableSlider(other, "Slider_PlayOrPause_Tag");
                break;
        }

    }


}
