/*
 * Picks one of three panel prefabs when the scene starts, based on the current stage in GameData,
 * and places it. The last stage, with or without media, gets the end panel. Otherwise, a stage
 * whose allow_enter_next_stage is zero or less gets the replay panel, and any other stage gets the
 * continue panel with its dialogue text set to the next stage's name. The chosen panel is moved to
 * this object's position and turned to face the Main Camera.
 */
using UnityEngine;

public class EndPanelSpawner : MonoBehaviour
{
    private Data.GameData gameData;
    public GameObject endControlPanel;
    public GameObject replayControlPanel;
    public GameObject continueControlPanel;

    // Use this for initialization
    void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }

        bool isLast = gameData.isLastStage(gameData.currentStageId);
        bool isLastWithMedia = gameData.isLastStageWithMedia(gameData.currentStageId);

        GameObject control = null;

        //spawn by cases
        if (isLast || isLastWithMedia)
        {
            control = Instantiate(endControlPanel);
        }
        else
        {
            if (gameData.getStageDataOfCurrent().allow_enter_next_stage <= 0)
            {
                control = Instantiate(replayControlPanel);
            }
            else
            {
                control = Instantiate(continueControlPanel);
                control.transform.Find("Background").Find("DialogueBackground").Find("Dialogue").GetComponent<UnityEngine.UI.Text>().text = getNextStageName(); //change next stage name
            }
        }

        //spawn
        control.transform.position = this.transform.position;
        control.transform.LookAt(GameObject.Find("Main Camera").GetComponent<Transform>().position);
    }

    private string getNextStageName()
    {
        Data.StageData stageData = gameData.getNextStageDataByStageId(gameData.currentStageId);

        if (stageData != null)
        {
            return stageData.stage_name;
        }
        else
        {
            // This label is used when GameData returns no stage after the current one.
            return "Next Stage";
        }
    }
}
