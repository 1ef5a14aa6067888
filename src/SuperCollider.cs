/*
 * Base class for trigger colliders that treat a slider as a hold-to-activate timer. Each
 * forwardSlider call adds half of deltaTime to the slider's normalized value, so calling it once
 * per frame fills the slider in about two seconds. It returns the new value, and a call that finds
 * the slider full resets it to 0. The overloads differ only in how the slider is found: by
 * scene-wide name, by direct reference, or as a named child of a collider's transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperCollider :  MonoBehaviour {

    public float forwardSlider(string sliderName)
    {
        // Comparing with exactly 1 works because Slider clamps normalizedValue, so overshooting on
        // the last step lands on 1.
        if (GameObject.Find(sliderName).GetComponent<Slider>().normalizedValue == 1)
        {
            GameObject.Find(sliderName).GetComponent<Slider>().normalizedValue = 0;
        }
        else
        {
            GameObject.Find(sliderName).GetComponent<Slider>().normalizedValue += Time.deltaTime / 2;
        }
        return GameObject.Find(sliderName).GetComponent<Slider>().normalizedValue;
    }


    public void disableSlider(string sliderName)
    {
        if (GameObject.Find(sliderName) != null)
        {
            GameObject.Find(sliderName).GetComponent<Slider>().normalizedValue = 0;
        }
    }

    public float forwardSlider(GameObject slider)
    {
        if (slider.GetComponent<Slider>().normalizedValue == 1)
        {
            slider.GetComponent<Slider>().normalizedValue = 0;
        }
        else
        {
            slider.GetComponent<Slider>().normalizedValue += Time.deltaTime / 2;

        }
        return slider.GetComponent<Slider>().normalizedValue;
    }
    public void disableSlider(GameObject slider)
    {
        if (slider != null)
        {
            slider.GetComponent<Slider>().normalizedValue = 0;
        }
    }

    public float forwardSlider(Collider collider, string sliderName)
    {
        if (collider.transform.Find(sliderName).gameObject.GetComponent<Slider>().normalizedValue == 1)
        {
            collider.transform.Find(sliderName).gameObject.GetComponent<Slider>().normalizedValue = 0;
        }
        else
        {
            collider.transform.Find(sliderName).gameObject.GetComponent<Slider>().normalizedValue += Time.deltaTime / 2;

        }
        return collider.transform.Find(sliderName).gameObject.GetComponent<Slider>().normalizedValue;
    }

    /// <summary>
    /// Transform.Find with a plain name searches only the collider's direct children.
    /// </summary>
    public void disableSlider(Collider collider, string sliderName)
    {
        if (collider.transform.Find(sliderName).gameObject.GetComponent<Slider>() != null)
        {
            collider.transform.Find(sliderName).gameObject.GetComponent<Slider>().normalizedValue = 0;
        }
    }

}
