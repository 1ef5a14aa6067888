/*
 * Hides the big image panel once the collider has had no trigger contact for 10 seconds; any frame
 * of contact restarts the countdown.
 */
using UnityEngine;

public class BigImageCollider : SuperCollider {
    
    public GameObject bigImagePanel;
    float timer = 0;
    bool isFocusExit = false;

    void Update () {
        if (isFocusExit)
        {
            timer += Time.deltaTime;
            if (timer >= 10)
            {
                // Reset so the next hide waits another full 10 seconds.
                timer = 0;
                bigImagePanel.SetActive(false);
            }
        }
        
        
    }
    
    void OnTriggerStay(Collider other)
    {
        isFocusExit = false;
        timer = 0;
    }

    void OnTriggerExit(Collider other)
    {
        isFocusExit = true;
    }
}
