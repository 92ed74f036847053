/*
 * Plays a random impact clip on each collision: grass clips when the other object is named exactly
 * Ground, wood clips otherwise.
 */
using UnityEngine;

/// <summary>
/// Collision sounds on Unity
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ObjectSounds : MonoBehaviour
{
    public AudioClip[] grassImpact;
    public AudioClip[] woodImpact;
    public AudioSource audioSource;

    private void OnCollisionEnter(Collision other)
    {
        var impactClips = other.gameObject.name == "Ground" ? this.grassImpact : this.woodImpact;
        
        this.audioSource.clip = impactClips[Random.Range(0, impactClips.Length)];
        this.audioSource.Play();
    }
}
