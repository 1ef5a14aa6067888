/*
 * Runs one multiple-choice question spawned during video playback. initWithPlaybackData fills the
 * question, answer texts, correct indices and retry limit from the playback record's JSON payload.
 * A choice is submitted with setChosenAnswer followed by setIsAnswered(true); the next Update
 * grades it, plays a sound, colours the box and adds an AnswerData to the shared answer list. Once
 * an answer is right or the retries are used up, the boxes stop taking hits, the video resumes and
 * the question hides three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Helper;
using Data;

public class MCController : SuperPlaybackItem
{
    public Text question;
    public Text chances;

    public AudioSource audio; 
    public AudioClip correctSound;
    public AudioClip wrongSound;

    public Transform[] mcBox;
    public Transform[] ansBox;

    public long id;
    public int kind;

    /// <summary>
    /// Negative means unlimited guesses; otherwise the question allows triggerMode + 1 answers
    /// before it closes.
    /// </summary>
    public int triggerMode;
    public int retryCount = 0;

    bool isCorrect = false;
    bool isAnswered = false;
    bool isFinished = false;
    /// <summary>
    /// Index 0 to 3 set by setChosenAnswer; it also indexes mcBox.
    /// </summary>
    int chosenAnswer;
    /// <summary>
    /// Indices into ans_arr whose is_correct is 1 or more; several may be correct.
    /// </summary>
    List<int> correctAnswersList = new List<int>();

    // Use this for initialization
    void Awake()
    {
        // base.Start runs in Awake so the shared lookups, including the gameData that Update uses,
        // are done during Instantiate.
        base.Start();
    }

	void Start () {
	    
	}
	
	// Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // A submitted choice is handled in exactly one frame, because setIsAnswered(false) below
        // clears the flag.
        if (isAnswered)
        {
            // Every answer, right or wrong, counts toward the limit.
            retryCount++;
            if (correctAnswersList.Contains(chosenAnswer))
            {
                Debug.Log("CORRECT!");
                isCorrect = true;
                audio.PlayOneShot(correctSound, 1);
                mcBox[chosenAnswer].GetComponent<Image>().color = Config.CORRECT_COLOR;
            }
            else
            {
                Debug.Log("WRONG!");
                audio.PlayOneShot(wrongSound, 1);
                if (triggerMode >= 0)
                {
                    // Example: triggerMode 2 starts at 3 chances; after the first wrong answer
                    // retryCount is 1 and the text shows 2 + 1 - 1 = 2.
                    chances.text = "Remaining Chances: " + (triggerMode + 1 - retryCount);
                }
                mcBox[chosenAnswer].GetComponent<Image>().color = Config.WRONG_COLOR;   
            }

            // Records the choice as its index in string form, with the current locale, stage and
            // this question's id.
            AnswerData newAnswerData = new AnswerData(-1, gameData.currentLocaleId, gameData.currentStageId, id, chosenAnswer + "", Convertor.DateTime2String(System.DateTime.Now), gameData.localeEnterTime, -1, string.Empty);
            gameData.answerList.Add(newAnswerData);

            setIsAnswered(false);
        }

        // isFinished keeps this from running twice; with triggerMode 2 the third answer makes
        // retryCount 3 > 2 and finishes the question even if it was wrong.
        if (!isFinished && (isCorrect || (triggerMode >= 0 && retryCount > triggerMode)))
        {
            finishMC();
        }

    }

    void finishMC()
    {
        // Disabling every answer collider stops further choices, the video resumes at once and
        // hiding is left to the coroutine.
        isFinished = true;
        for (int i = 0; i < mcBox.Length; i++)
        {
            mcBox[i].GetComponent<BoxCollider>().enabled = false;
        }
        StartCoroutine(hideMCRoutine());
        Resume();
    }

    IEnumerator hideMCRoutine()
    {
        // Keeps the coloured result visible for three seconds before removing the question.
        yield return new WaitForSeconds(3);
        setIsAnswered(false);
        removeFromStage();
    }

    bool isTextPhotoPathExist(JsonData payloadJsonData, string key)
    {
        // Returns true at the first ans_arr entry with a non-empty value under key, so one filled
        // entry decides the answer format.
        for (int i = 0; i < payloadJsonData["ans_arr"].Count; i++)
        {
            if (Convertor.JSONData2String(payloadJsonData["ans_arr"][i][key]).Length > 0)
            {
                return true;
            }
        }
        return false;
    }

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        setIdAndKind(playbackData.id, playbackData.kind);
        setQuestionText(playbackData.content);
        setAnswersText(playbackData.payload);
        setCorrectAnswerIndex(playbackData.payload);
        setTriggerMode(playbackData.trigger_mode);
    }

    void setIdAndKind(long id, int kind)
    {
        this.id = id;
        this.kind = kind;
    }

    void setQuestionText(string questionText)
    {
        question.text = questionText;
    }

    void setAnswersText(string payload)
    {
        if (payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(payload);
            if (jsonData["ans_arr"].Count > 0)
            {
                // Text answers are copied box by box from the ans_arr entry with the same index;
                // an empty payload leaves the boxes unchanged.
                if (isTextPhotoPathExist(jsonData, "text"))
                {
                    for (int i = 0; i < this.ansBox.Length; i++)
                    {
                        this.ansBox[i].GetComponent<Text>().text = Convertor.JSONData2String(jsonData["ans_arr"][i]["text"]);
                    }
                }
                else if (isTextPhotoPathExist(jsonData, "img_path"))
                {
                }
            }
        }
        else
        {
            return;
        }
    }

    void setCorrectAnswerIndex(string payload)
    {
        if (payload.Length > 0)
        {
            JsonData jsonData = JsonMapper.ToObject(payload);
            for (int i = 0; i < jsonData["ans_arr"].Count; i++)
            {
                // Each entry with is_correct of 1 or more adds its index.
                if (Convertor.JSONData2Int(jsonData["ans_arr"][i]["is_correct"]) >= 1)
                {
                    correctAnswersList.Add(i);
                }
            }

        }
        else
        {
            return;
        }
    }

    void setTriggerMode(int triggerMode)
    {
        this.triggerMode = triggerMode;
        // A negative mode shows a prompt instead of a count.
        if (this.triggerMode >= 0)
        {
            chances.text = "Remaining Chances: " + (triggerMode+1);
        }
        else
        {
            chances.text = "Make a guess!";
        }
    }

    public void setIsAnswered(bool isAnswered)
    {
        this.isAnswered = isAnswered;
    }

    public void setChosenAnswer(string chosenAnswer)
    {
        // Box names map to indices 0 to 3; any other name leaves the previous choice in place.
        switch (chosenAnswer)
        {
            case "MC_A":
                this.chosenAnswer = 0;
                break;
            case "MC_B":
                this.chosenAnswer = 1;
                break;
            case "MC_C":
                this.chosenAnswer = 2;
                break;
            case "MC_D":
                this.chosenAnswer = 3;
                break;
            default:
                break;
        }
    }
}
