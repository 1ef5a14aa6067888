/*
 * Drives the settings screen. Each frame it swaps the view-mode icon to match the stored view
 * mode. Its button handlers open subpages, and the two delete actions run only after the user
 * confirms a modal box. It reads and writes the shared GameData component found at start.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class SettingView : MonoBehaviour
{

	public Data.GameData gameData;

	public Canvas mainMenuCanvas;

	public GameObject aboutUsPage;
	public Image viewModeImage;
	public Sprite VR_ON;
	public Sprite VR_OFF;
	public GameObject FOVPage;
	public GameObject schoolKeyPage;
	public GameObject userNamePage;

	// Use this for initialization
	void Start ()
	{
		// If no object named GameData exists, the field keeps its Inspector value.
		GameObject tempGameDataObj = GameObject.Find ("GameData");

		if (tempGameDataObj != null) {
			gameData = tempGameDataObj.GetComponent<Data.GameData> ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only mode 0 (VR_OFF) and mode 1 (VR_ON) change the icon; any other value leaves the
		// current sprite as it is.
		if (gameData.getViewMode () == 0) {
			viewModeImage.sprite = VR_OFF;
		} else if (gameData.getViewMode () == 1) {
			viewModeImage.sprite = VR_ON;
		}

	}

	public void aboutUsButton ()
	{
		aboutUsPage.SetActive(true);
	}

	public void clearDataButton ()
	{
		// The cancel delegate is empty, so declining just closes the box and keeps all data.
		ModalBoxView.popConfirmModalBox (mainMenuCanvas.transform, "CONFIRM to delete ALL data?", delegate () {
			gameData.clearAllData();
		}, delegate () {
		});
	}

	public void clearAnsButton ()
	{
		ModalBoxView.popConfirmModalBox (mainMenuCanvas.transform, "CONFIRM to delete ALL answers?", delegate () {
			gameData.clearAllAnswers();
		}, delegate () {
		});
	}

	public void viewModeButton ()
	{
		// Passes GameData's own current viewMode back into setViewMode; the Update loop then shows
		// the result on the icon.
		gameData.setViewMode(gameData.viewMode);
			
	}
	public void FOVButton ()
	{
		FOVPage.SetActive(true);
	}
	public void schoolKeyButton()
	{
		schoolKeyPage.SetActive(true);
	}
	public void userNameButton()
	{
		userNamePage.SetActive(true);
		// Reloads the stored name into the field and clears any old warning, so the page never
		// opens with stale input or messages.
		userNamePage.GetComponent<UserNameView>().showUserName();
		userNamePage.GetComponent<UserNameView>().hideWarningMsg();
	}


}
