/*
 * Each time the object is enabled, plays one clip chosen at random from Clips, but only if
 * AudioManager grants the request.
 */
using UnityEngine;

public class RandomSoundPlayer : MonoBehaviour
{
    public AudioClip[] Clips;
    public float Volume;
    public bool PlayOnAwake = true;

    private AudioSource AudioPlayer;

    private void Awake()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        if (PlayOnAwake)
        {
            PlaySound();
        }
    }

    public void PlaySound()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int rand = Random.Range(0, Clips.Length);
        AudioPlayer.clip = Clips[rand];
        if (AudioManager.instance.PlayClipRequest(AudioPlayer.clip))
        {
            AudioPlayer.Play();
        }
    }
}
