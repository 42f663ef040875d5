/*
 * Plays the game's sound effects as one-shots through the AudioSource on the same object; other
 * scripts reach it through the static g set in Awake.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public static Sound g;
    public AudioClip soundBlockMiss;
    public AudioClip soundBlockBreak;
    public AudioClip soundErr;
    public AudioClip soundClick;
    public AudioClip soundSuccess;
    public AudioClip soundFail;
    AudioSource audioSource;

    private void Awake()
    {
        g = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void play(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
