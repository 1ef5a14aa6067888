/*
 * Handles trigger contact with objects tagged MC. While one stays inside, its Image is made fully
 * transparent and its MC_Slider child goes to the inherited forwardSlider. A return of exactly 1
 * marks the parent MCController as answered, with the object's name as the chosen answer. On exit,
 * alpha returns to 0.5 and disableSlider gets the same child.
 */
using UnityEngine;

public class MCCollider : SuperCollider
{
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "MC")
        {
            Color color = other.gameObject.GetComponent<UnityEngine.UI.Image>().color;
            color.a = 0f;
            other.gameObject.GetComponent<UnityEngine.UI.Image>().color = color;
        }

        if (other.tag == "MC")
        {
            var target = other.gameObject.transform.Find("MC_Slider").gameObject;
            if (forwardSlider(target) == 1f)
            {
                other.gameObject.GetComponentInParent<MCController>().setIsAnswered(true);
                other.gameObject.GetComponentInParent<MCController>().setChosenAnswer(other.name);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "MC")
        {
            Color color = other.gameObject.GetComponent<UnityEngine.UI.Image>().color;
            color.a = 0.5f;
            other.gameObject.GetComponent<UnityEngine.UI.Image>().color = color;
        }

        if (other.tag == "MC")
        {
            var target = other.gameObject.transform.Find("MC_Slider").gameObject;
            disableSlider(target);
        }
    }
}
