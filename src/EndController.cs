/*
 * Checks the scene's Player component every frame and, once IsFinished returns true, loads
 * TransitionScene directly instead of going through SceneManager, so no screen orientation is set.
 */
using UnityEngine;

public class EndController : MonoBehaviour {
    private Player player;

    // Use this for initialization
    void Start()
    {
        GameObject playerObject = GameObject.Find("Player");
        if (playerObject != null)
        {
            player = playerObject.GetComponent<Player>();
        }
    }
	
	// Update is called once per frame
	void Update()
    {
	    if(player.IsFinished())
        {
            toTransitionScene();
        }
	}

    private void toTransitionScene()
    {
        Application.LoadLevel("TransitionScene");      
    }
}
