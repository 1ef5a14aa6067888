/*
 * Keeps the main-menu title bar in step with two flags stored on GameData: online/offline and
 * public/private. At start it restores both states, but forces offline when there is no Internet
 * connection. Each toggle method writes the new flag first and then updates the button sprites,
 * and the online toggle also shows or hides the buttons that need a connection. The button
 * handlers then tell MainMenuController to switch its data source or filter. It also opens and
 * closes the search page, the settings page and the settings subpages.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleBarViewController : MonoBehaviour
{
	public Data.GameData gameData;

	public MainMenuController mainMenuController;

	public Sprite onlineButtonSprite;

	public Sprite offlineButtonSprite;

	public Sprite publicButtonSprite;

	public Sprite privateButtonSprite;

	public GameObject onOfflineBtn;

	public GameObject refreshBtn;

	public GameObject searchBtn;

	public GameObject publicPrivateBtn;

	public GameObject settingBtn;
		
	public GameObject searchPage;

	public GameObject settingsPage;

	public GameObject settingsPageTitleBar;

	public SettingView settingView;


    private void Start()
    {

		GameObject tempGameDataObj = GameObject.Find ("GameData");

		if (tempGameDataObj != null) {
			gameData = tempGameDataObj.GetComponent<Data.GameData> ();
		}
		// These need gameData, so they must run after the lookup above.
		toOnOfflineDefault ();
		toPublicPrivateDefault ();
    }

	public void toOnOfflineDefault(){
		// With no connection the stored online state is ignored and set to 0. Going online again
		// then needs an explicit button press.
		if (InternetManager.isInternetConnected ()) {
			toggleOnOfflineInto (gameData.onOfflineState);
		} else {
			toggleOnOfflineInto (0);
		}
	}


    public void toggleOnOfflineInto(int newState)
    {
		// The state is stored before the switch, so any value other than 0 or 1 is kept in
		// GameData but leaves the buttons unchanged.
		gameData.onOfflineState = newState;
		switch (newState) {
		case 1:
			onOfflineBtn.GetComponent<Image> ().sprite = onlineButtonSprite;
			refreshBtn.SetActive (true);
			// Refresh, public/private and search are shown only while online (1). Offline (0)
			// hides all three.
			publicPrivateBtn.SetActive (true);
			searchBtn.SetActive (true);
			break;
		case 0:
			onOfflineBtn.GetComponent<Image> ().sprite = offlineButtonSprite;
			refreshBtn.SetActive (false);
			publicPrivateBtn.SetActive (false);
			searchBtn.SetActive (false);
			break;
		}

    }

    public void toggleOnOfflineButton()
    {
		// Going offline is always allowed. Going online first checks the connection and shows a
		// warning, leaving the state at 0, when there is none.
		if (gameData.onOfflineState == 1) {
			Debug.Log ("ONLINE to OFFLINE");
			toggleOnOfflineInto (0);
			// The flag and buttons change before MainMenuController switches to local content.
			mainMenuController.toLocal ();

		} else if (gameData.onOfflineState == 0) {
			if (!InternetManager.isInternetConnected ()) {
				ModalBoxView.popWarningModalBox (mainMenuController.mainMenuCanvas.transform, "Check your Internet connection!");
				return;
			}
			Debug.Log ("OFFLINE to ONLINE");
			toggleOnOfflineInto (1);
			mainMenuController.toRemote ();
		}
    }

	public void toPublicPrivateDefault(){
		// Restores the saved choice without a connection check, unlike the online state.
		togglePublicPrivateInto (gameData.publicPrivateState);
	}
		
	public void togglePublicPrivateInto(int newState){
		gameData.publicPrivateState = newState;
		switch (newState) {
		case 1:
			publicPrivateBtn.GetComponent<Image> ().sprite = publicButtonSprite;
			break;
		case 0:
			publicPrivateBtn.GetComponent<Image> ().sprite = privateButtonSprite;
			break;
		}
	}

	public void togglePublicPrivateButton(){
		
		// Both directions of this toggle need a connection. Without one, nothing changes.
		if (!InternetManager.isInternetConnected ()) {
			ModalBoxView.popWarningModalBox (mainMenuController.mainMenuCanvas.transform, "Check your Internet connection!");
			return;

		}
		// For example, state 1 (public) becomes 0: the private sprite is set, then toPrivate is
		// called.
		if (gameData.publicPrivateState == 1) {
			togglePublicPrivateInto (0);
			mainMenuController.toPrivate ();

		} else if (gameData.publicPrivateState == 0) {
			togglePublicPrivateInto (1);
			mainMenuController.toPublic ();
		}
	}

	public void refreshButton(){
		// Refreshes only when connected; otherwise it shows the same warning as the other online
		// actions.
		if (!InternetManager.isInternetConnected ()) {
			ModalBoxView.popWarningModalBox (mainMenuController.mainMenuCanvas.transform, "Check your Internet connection!");

		}else{
		mainMenuController.refreshDisplay ();
				}
		}

	public void searchButton(){
		searchPage.SetActive (true);
	}

	public void settingsButton(){
		settingsPage.SetActive (true);
		settingsPageTitleBar.SetActive (true);
	}

	public void backToSettingsButton(){
		// Hides every settings subpage at once, whichever one is open, which returns to the
		// settings list.
		settingView.aboutUsPage.SetActive (false);
		settingView.FOVPage.SetActive (false);
		settingView.schoolKeyPage.SetActive (false);
		settingView.userNamePage.SetActive (false);
	}

	public void backToMenuButton(){
		// Closes the search page and both settings objects together, whichever one was open.
		searchPage.SetActive (false);
		settingsPage.SetActive (false);
		settingsPageTitleBar.SetActive (false);
	}
		
}
