/*
 * Each frame, puts this panel at PanelPosition facing the camera while the camera pitches down
 * between 40 and 90 degrees and no object tagged PlaybackItem or ControlPanel exists; otherwise it
 * parks the panel far below the scene.
 */
using UnityEngine;

public class ControlPanelPositionController : MonoBehaviour {

    private bool showed = false;

	// Update is called once per frame
	void Update () {
        float mainCameraRotationX = GameObject.Find("Main Camera").GetComponent<Transform>().eulerAngles.x;
	    GameObject[] playbackItems =  GameObject.FindGameObjectsWithTag("PlaybackItem");
	    GameObject[] controlPanels =  GameObject.FindGameObjectsWithTag("ControlPanel");
	    if(mainCameraRotationX  > 40 && mainCameraRotationX <= 90 && playbackItems.Length == 0 && controlPanels.Length == 0 )
	    {
	        // The panel is placed once per appearance, so it stays put afterwards instead of
	        // following PanelPosition.
	        if(!showed)
	        {
	    	    this.transform.position = GameObject.Find("PanelPosition").GetComponent<Transform>().position;
	    	    this.transform.LookAt(GameObject.Find("Main Camera").GetComponent<Transform>().position);
                showed = true;
            }
	    }
	    else
	    {
	        this.transform.position = new Vector3(0,-1000,0);
            showed = false;
	    }
	}
}
