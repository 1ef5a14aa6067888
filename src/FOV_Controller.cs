/*
 * When the attached camera's field of view is exactly 60 at Start, it is replaced with the FOV
 * value from the scene's GameData object.
 */
using UnityEngine;

public class FOV_Controller : MonoBehaviour {


	private Data.GameData gameData;

	public FOV_Controller(){

	}

	// Use this for initialization
	private void Start () {

		GameObject gameData = GameObject.Find("GameData");
		if(gameData != null){
			this.gameData = gameData.GetComponent<Data.GameData>();
		}

		if(GetComponent<Camera>().fieldOfView == 60){
			GetComponent<Camera>().fieldOfView = this.gameData.FOV;
		}


	}
	

}
