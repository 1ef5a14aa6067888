/*
 * Persists across scene loads and switches scenes, setting the screen orientation first: portrait
 * for the main menu and landscape left for the others. Stage changes go through
 * changeSceneByStageId, which stores a positive id in GameData and opens PlayerScene, and sends an
 * id of zero or less to TransitionScene.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour
{
    public Data.GameData gameData;
    // Use this for initialization
    void Awake()
    {
        // Each new instance marks itself persistent and then destroys its own GameObject if
        // another instance already exists, so the first one survives when a scene containing
        // another is loaded again.
        DontDestroyOnLoad(this);
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }
    }

    public void toMenuScene()
    {
        gameData.saveAnswerListToAnswerDict(); //force to save before quit for showing the tags on the top of locale view
        Screen.orientation = ScreenOrientation.Portrait;
        // Clears every MessageDispatcher listener before sending LOCALE_SCROLL_VIEW_DATA_READY
        // with the argument 1, so no handler from the scene being left receives it.
        MessageDispatcher.ClearListeners();
        MessageDispatcher.SendMessage("LOCALE_SCROLL_VIEW_DATA_READY", 1);
        Application.LoadLevel("MainMenuScene"); 
    }

    public void toStartButtonScene()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Application.LoadLevel("StartButtonScene"); 
    }

    public void toPlayerScene()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Application.LoadLevel("PlayerScene");
    }

    public void toTransitionScene()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Application.LoadLevel("TransitionScene");
    }

    public void toCurrentStageScene()
    {
        changeSceneByStageId(gameData.currentStageId);
    }

    public void toEntryStageScene()
    {
        long entryStageId = gameData.getEntryStageIdWithMedia();
        changeSceneByStageId(entryStageId);
    }

    public void toNextStageScene()
    {
        long nextStageId = gameData.getNextStageIdWithMediaById(gameData.currentStageId);
        changeSceneByStageId(nextStageId);
    }

    public void changeSceneByStageId(long stageId)
    {
        // Example: a next-stage lookup that returns 0 or a negative id ends in TransitionScene and
        // leaves currentStageId unchanged.
        if (stageId > 0)
        {
            gameData.currentStageId = stageId; //next stage
            toPlayerScene();
        }
        else
        {
            toTransitionScene();
        }
    }
}
