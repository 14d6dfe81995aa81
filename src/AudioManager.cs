/*
 * Holds one music source and one effects source, exposes itself through the static field i set in
 * Awake, and starts the music clip in Start.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicAS;
    [SerializeField]
    private AudioSource sfxAS;

    public AudioClip q1, q2, q3, q4, q5, q6, q7, q8, q9, q10;
    public AudioClip music;
    public AudioClip correct, error;

    public static AudioManager i;

    private void Awake()
    {
        i = this;
    }

    private void Start()
    {
        musicAS.clip = music;
        musicAS.Play();
    }

    public void PlayClip(AudioClip clip)
    {
        sfxAS.PlayOneShot(clip);
    }
}
