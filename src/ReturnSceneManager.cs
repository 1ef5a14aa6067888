/*
 * Lets VR scenes return to the main menu through SceneManager, either when GvrViewer reports its
 * back button pressed or from an on-screen button. That button is enabled on any platform other
 * than iPhone, or when the view mode is 0. On quit it saves answers into the answer dictionary
 * before flushing GameData.
 */
using UnityEngine;

public class ReturnSceneManager : MonoBehaviour
{
    private Data.GameData gameData;
    private SceneManager sceneManager;

    public GameObject backButton;

    // Use this for initialization
    void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }

        GameObject sceneManagerObject = GameObject.Find("SceneManager");
        if (sceneManagerObject != null)
        {
            sceneManager = sceneManagerObject.GetComponent<SceneManager>();
        }

        if (Application.platform != RuntimePlatform.IPhonePlayer || gameData.getViewMode() == 0)
        {
            backButton.SetActive(true);
        }
    }

    void Update()
    {
        if(GvrViewer.Instance.BackButtonPressed){
            sceneManager.toMenuScene();
        }
    }

    public void toMenuScene()
    {
        sceneManager.toMenuScene();
    }

    void OnApplicationQuit()
    {
        Debug.Log("END");
        gameData.saveAnswerListToAnswerDict();
        gameData.flush();
    }
}
