using System;
using System.Collections.Generic;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using Data;

/// <summary>
/// Plays the current stage's movie in the scene's media player, and gives its time and controls
/// to the playback items and gaze buttons.
/// </summary>
public class Player : MonoBehaviour
{
    private GameData gameData;
    private MediaPlayer mediaPlayer;

    void Start()
    {
        gameData = GameObject.Find("GameData").GetComponent<GameData>();
        mediaPlayer = GameObject.Find("AVPro Video Media Player").GetComponent<MediaPlayer>();

        List<MovieData> movieList = gameData.getMovieListOfCurrentStage();
        if (movieList != null && movieList.Count > 0)
        {
            string moviePath = Application.persistentDataPath + "/localeFiles/" + gameData.currentLocaleId + "/" + movieList[0].filename;
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, moviePath, true);
        }
    }

    public float GetTimeElapsed()
    {
        return mediaPlayer.Control.GetCurrentTimeMs() / 1000f;
    }

    public void Pause()
    {
        mediaPlayer.Pause();
    }

    public void Resume()
    {
        mediaPlayer.Play();
    }

    // Stopping is not finishing: the end panel comes from the control panel, not EndController.
    public void Stop()
    {
        mediaPlayer.Stop();
    }

    public void Reverse(float seconds)
    {
        mediaPlayer.Control.Seek(Math.Max(0, GetTimeElapsed() - seconds) * 1000f);
    }

    public bool IsFinished()
    {
        return mediaPlayer.Control.IsFinished();
    }
}
