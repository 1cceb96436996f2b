/*
 * Picks the clip for a music state and plays it on the AudioSource found on this object or its
 * children.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [SerializeField] AudioClip chestClip;
    [SerializeField] AudioClip normalClip;
    [SerializeField] AudioClip shopClip;
    [SerializeField] AudioClip finalBossClip;
    [SerializeField] AudioClip battleClip;

    AudioSource musicSource = default;

    private void Awake()
    {
        musicSource = GetComponentInChildren<AudioSource>();
    }

    public void SetMusic(MusicState newMusicState)
    {
        AudioClip lastClip = musicSource.clip;

        switch (newMusicState)
        {
            case MusicState.Encounter:
                musicSource.clip = battleClip;
                break;
            case MusicState.Map:
                musicSource.clip = normalClip;
                break;
            case MusicState.Shop:
                musicSource.clip = shopClip;
                break;
            case MusicState.Chest:
                musicSource.clip = chestClip;
                break;
            case MusicState.FinalBoss:
                musicSource.clip = finalBossClip;
                break;
            default:
                break;
        }

        // Play restarts the track, so it runs only when the clip actually changed; asking again
        // for the current state keeps the music going, and a state with no case changes nothing.
        if (lastClip != musicSource.clip)
        {
            musicSource.Play();
        }
    }
}
