/*
 * Edits the stored user name on a settings subpage. The stored name is loaded into the input field
 * when the page starts and again each time SettingView opens it. Saving an empty name shows a
 * warning; otherwise the name is written to GameData, a modal asks the user to press submit, and
 * the page closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserNameView : MonoBehaviour
{
	public Data.GameData gameData;

	public Canvas mainMenuCanvas;

	public GameObject userNamePage;

	public InputField inputField;
	public Text userName;
	public Text warningMessage;

	public Sprite goAheadSubmitImage;

	// Use this for initialization
	void Start () {

		GameObject tempGameDataObj = GameObject.Find ("GameData");

		if (tempGameDataObj != null) {
			gameData = tempGameDataObj.GetComponent<Data.GameData> ();
		}

		showUserName ();

	}


	public void showUserName(){

		// Only a non-null stored name replaces the field, so a missing name leaves whatever text
		// is already there.
		if (gameData.getUserName () != null) {
			inputField.text = gameData.getUserName ();
		}
	}

	public void showWarningMsg(){
		warningMessage.enabled = true;
		warningMessage.text = "Please Enter Something";

	}
	public void hideWarningMsg(){
		warningMessage.enabled = false;

	}

	public void cancelButton(){
		userNamePage.SetActive (false);
	}

	public void saveButton(){
		// Reads the displayed Text component, not inputField.text. An empty value keeps the page
		// open with the warning showing.
		if (userName.text == string.Empty) {
			showWarningMsg ();
		} else {
			// Save Student Name to GameData
		gameData.setUserName (userName.text);

		GameObject confirmBoxObj = ModalBoxView.popWarningModalBox (mainMenuCanvas.transform, "Please press submit button");     

			// Replaces the modal's default icon with the submit image.
			ModalBoxView.setIcon (confirmBoxObj, goAheadSubmitImage);
			userNamePage.SetActive (false);

				}


	}
		
}
