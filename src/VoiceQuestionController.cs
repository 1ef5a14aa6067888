using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Data;
using Helper;

/// <summary>
/// Voice question: records the answer from the microphone for countdown_limit seconds into a WAV
/// file under recordingFiles, keeps it as an answer, then resumes the video.
/// </summary>
public class VoiceQuestionController : SuperPlaybackItem
{
    public Text question;

    private const int FREQUENCY = 16000;

    void Awake()
    {
        base.Start();
    }

    public void initWithPlaybackData(PlaybackData playbackData)
    {
        this.playbackData = playbackData;
        this.question.text = playbackData.content;
        StartCoroutine(recordRoutine((int)playbackData.countdown_limit));
    }

    IEnumerator recordRoutine(int seconds)
    {
        AudioClip clip = Microphone.Start(null, false, seconds, FREQUENCY);
        yield return new WaitForSeconds(seconds);
        Microphone.End(null);

        string recordingDir = Application.persistentDataPath + "/recordingFiles";
        Directory.CreateDirectory(recordingDir);
        string filePath = recordingDir + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".wav";
        File.WriteAllBytes(filePath, toWav(clip));

        // SubmissionController uploads the file of every answer whose file_path is set.
        gameData.answerList.Add(new AnswerData(-1, gameData.currentLocaleId, gameData.currentStageId, playbackData.id, string.Empty, Convertor.DateTime2String(DateTime.Now), gameData.localeEnterTime, -1, filePath));

        Resume();
        removeFromStage();
    }

    // 16-bit PCM: a RIFF header, the format chunk, then the samples.
    static byte[] toWav(AudioClip clip)
    {
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + samples.Length * 2);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)clip.channels);
        writer.Write(clip.frequency);
        writer.Write(clip.frequency * clip.channels * 2);
        writer.Write((short)(clip.channels * 2));
        writer.Write((short)16);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(samples.Length * 2);
        foreach (float sample in samples)
        {
            writer.Write((short)(Math.Max(-1f, Math.Min(1f, sample)) * 32767));
        }
        writer.Flush();
        return stream.ToArray();
    }
}
