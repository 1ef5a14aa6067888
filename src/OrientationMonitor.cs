/*
 * Fades out a phone-to-Cardboard instruction overlay as the head-tracked orientation nears level,
 * then dismisses it. Each frame until isOrientationFixed is set, the x and z components of
 * GvrViewer's head pose orientation drive the alpha of the overlay and its instruction image and
 * text. Inside a tighter band exitPhoneToCardboardScene hides the overlay, shows the buttons and
 * sets the flag, which ends these checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrientationMonitor : MonoBehaviour {


	private Data.GameData gameData;


	public GameObject	phoneToCardboardCanvas;
	public GameObject	backButton;
	public Image		instructionImage;
	public Text			instructionText;
	public GameObject   startButton1;
	public GameObject   startButton2;
	public GameObject   startButton3;


	public bool			isOrientationFixed;


	private void Awake() {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}


	// Use this for initialization
	private void Start() {
		GameObject gameData = GameObject.Find("GameData");
		if(gameData != null){
			this.gameData = gameData.GetComponent<Data.GameData>();
		}
	}


	// Update is called once per frame
	private void Update() {
		if(isOrientationFixed){
			return;
		}


		double x = GvrViewer.Instance.HeadPose.Orientation.x;
		double y = GvrViewer.Instance.HeadPose.Orientation.y;
		double z = GvrViewer.Instance.HeadPose.Orientation.z;

		// Within this band alpha follows the tilt: z = 0.3 gives the overlay alpha 0.3 and the
		// instructions 0.6. Outside it everything stays fully opaque.
		if(x >= -0.3 && x <= 0.3 && z >= -0.5 && z <= 0.5){
			phoneToCardboardCanvas.GetComponent<Image>().color 	= new Color(phoneToCardboardCanvas.GetComponent<Image>().color.r, phoneToCardboardCanvas.GetComponent<Image>().color.g, phoneToCardboardCanvas.GetComponent<Image>().color.b, Mathf.Abs((float)z));
			instructionImage.color = new Color(instructionImage.color.r, instructionImage.color.g, instructionImage.color.b, Mathf.Abs((float)z * 2));
			instructionText.color  = new Color(instructionText.color.r, instructionText.color.g, instructionText.color.b, Mathf.Abs((float)z * 2));
		}
		else{
			phoneToCardboardCanvas.GetComponent<Image>().color 	= new Color(phoneToCardboardCanvas.GetComponent<Image>().color.r, phoneToCardboardCanvas.GetComponent<Image>().color.g, phoneToCardboardCanvas.GetComponent<Image>().color.b, 1);
			instructionImage.color = new Color(instructionImage.color.r, instructionImage.color.g, instructionImage.color.b, 1);
			instructionText.color  = new Color(instructionText.color.r, instructionText.color.g, instructionText.color.b, 1);
		}

		// The exit band, |x| ≤ 0.2 and |z| ≤ 0.1, lies inside the fading band.
		if(x >= -0.2 && x <= 0.2 && z >= -0.1 && z <= 0.1){
			exitPhoneToCardboardScene();
		}

	}
		
	public void exitPhoneToCardboardScene(){
		phoneToCardboardCanvas.SetActive(false);
		// The back button appears on every platform except iPhone, and on iPhone only when the
		// view mode is 0.
		if(Application.platform != RuntimePlatform.IPhonePlayer || gameData.getViewMode() == 0){
			backButton.SetActive(true);
		}
		startButton1.SetActive(true);
		startButton2.SetActive(true);
		startButton3.SetActive(true);
		isOrientationFixed = true;
	}

}
