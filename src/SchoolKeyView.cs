using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// The school key page: opens the key input box, asks the server for the school of the typed key,
/// and shows the registered school's name.
/// </summary>
public class SchoolKeyView : MonoBehaviour
{
    public Data.GameData gameData;

    public GameObject schoolKeyPage;
    public Sprite successImage;
    public Text registeredSchoolName;

    public GameObject schoolKeyInputModalBoxPrefab;
    public GameObject schoolKeyInputModalBox;

    void Start()
    {
        GameObject gameDataObject = GameObject.Find("GameData");
        if (gameDataObject != null)
        {
            gameData = gameDataObject.GetComponent<Data.GameData>();
        }
        showRegisteredSchoolName();
    }

    public void showRegisteredSchoolName()
    {
        registeredSchoolName.text = gameData.schoolData != null ? gameData.schoolData.name : string.Empty;
    }

    // A found key destroys the box (GameDataController), so a new one is made each time it opens.
    public void openSchoolKeyInputButton()
    {
        if (schoolKeyInputModalBox == null)
        {
            schoolKeyInputModalBox = Instantiate(schoolKeyInputModalBoxPrefab);
            schoolKeyInputModalBox.transform.SetParent(schoolKeyPage.transform);
        }
    }

    public void submitButton()
    {
        Dictionary<string, string> json = new Dictionary<string, string>();
        json["key"] = schoolKeyInputModalBox.GetComponentInChildren<InputField>().text;
        APIController.POSTRequest("get_school_by_key", JsonMapper.ToJson(json));
    }

    public void cancelButton()
    {
        Destroy(schoolKeyInputModalBox);
    }
}
