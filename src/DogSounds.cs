/*
 * Plays dog clips through one shared AudioSource, choosing a random clip from each array. Each
 * Play call replaces what the source was playing; PlayBreak uses a one-shot instead.
 */
using UnityEngine;

/// <summary>
/// Utility script for playing sounds on the dog's body
/// </summary>
public class DogSounds : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip[] barks;
    public AudioClip[] growls;
    public AudioClip[] pants;

    public AudioClip breakFence;

    public AudioClip barkingRun;

    public void PlayBark()
    {
        playSound(barks);
    }
    public void PlayGrowl()
    {
        playSound(growls);
    }
    public void PlayPant()
    {
        playSound(pants);
    }
    public void PlayBreak()
    {
        audioSource.PlayOneShot(breakFence);
    }
    public void PlayRunBark()
    {
        audioSource.clip = barkingRun;
        audioSource.Play();
    }



    private void playSound(AudioClip[] clips)
    {
        // The upper bound is exclusive, so the index runs 0 to Length-1; an empty array makes the
        // lookup fail.
        int choiceInt = UnityEngine.Random.Range(0, clips.Length);
        AudioClip choice = clips[choiceInt];
        audioSource.clip = choice;
        audioSource.Play();
    }

    
    
}
