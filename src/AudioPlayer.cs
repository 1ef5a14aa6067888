using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one tag's audio at a time: the other sources in the list are stopped.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public List<AudioSource> audioSourceList = new List<AudioSource>();

    public void Play(AudioSource audioSource)
    {
        foreach (AudioSource other in audioSourceList)
        {
            if (other != null && other != audioSource)
            {
                other.Stop();
            }
        }
        audioSource.Play();
    }
}
