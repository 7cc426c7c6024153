/*
 * Plays music and sound effects through child AudioSources created in Awake: two looping music
 * sources and one effects source. PlayMusic switches the active index to the idle source, starts
 * the new clip there and crossfades, so the two sources alternate. Volumes come from a 0..10
 * setting squared into 0..1, read from PlayerPrefs at start.
 */
using System.Collections;

using UnityEngine;

public class _AC : MonoBehaviour
{
    public float MusicVolume { get; private set; }
    public float SFXVolume { get; private set; }

    public static _AC Instance = null;

    [Header("Music")]
    public AudioClip TitleMusic;
    public AudioClip GameplayMusic;

    private AudioSource[] musicSources;
    private AudioSource sfxSource;
    /// <summary>
    /// Either 0 or 1 for the audible source; 1-activeMusicSourceIndex is the one fading out or
    /// silent.
    /// </summary>
    private int activeMusicSourceIndex;

    private void Awake()
    {
        Instance=this;

        musicSources=new AudioSource[2];
        for (int i=0; i<2; i++)
        {
            GameObject newMusicSource=new GameObject("MusicSource"+(i+1));
            musicSources[i]=newMusicSource.AddComponent<AudioSource>();
            musicSources[i].loop=true;
            newMusicSource.transform.parent=transform;
        }

        GameObject newSFXSource=new GameObject("SFXSource");
        sfxSource=newSFXSource.AddComponent<AudioSource>();
        newSFXSource.transform.parent=transform;

        UpdateMusicVolume(PlayerPrefs.GetInt("Volume"));
        UpdateSFXVolume(PlayerPrefs.GetInt("Volume"));
    }

    public void UpdateMusicVolume(float i)
    {
        // Squaring gives a curve: setting 5 gives 0.25 and setting 10 gives 1.
        MusicVolume=(i/10)*(i/10);
        musicSources[activeMusicSourceIndex].volume=MusicVolume;
        musicSources[1-activeMusicSourceIndex].volume=0;
    }

    public void UpdateSFXVolume(float i)
    {
        SFXVolume=(i/10)*(i/10);
    }

    public void PlayMusic(AudioClip clip, float fadeDuration=1, bool lockTime=true)
    {
        if(musicSources[activeMusicSourceIndex].clip!=clip)
        {
            activeMusicSourceIndex=1-activeMusicSourceIndex;
            musicSources[activeMusicSourceIndex].clip=clip;
            if(lockTime)
            {
                // With lockTime, the new clip continues from the old clip's sample position unless
                // the old playback time is past the new clip's length, in which case it starts at
                // 0.
                if(musicSources[activeMusicSourceIndex].clip.length<musicSources[1-activeMusicSourceIndex].time)
                {
                    musicSources[activeMusicSourceIndex].timeSamples=0;
                }
                else
                {
                    musicSources[activeMusicSourceIndex].timeSamples=musicSources[1-activeMusicSourceIndex].timeSamples;
                }
            }
            else
            {
                musicSources[activeMusicSourceIndex].timeSamples=0;
            }
            musicSources[activeMusicSourceIndex].Play();
            StartCoroutine(AnimateMusicCrossfade(fadeDuration));
        }
    }

    public void PlaySound(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip, SFXVolume);
        sfxSource.pitch=Random.Range(0.9f, 1.1f);
    }

    public void StopAllSounds()
    {
        sfxSource.Stop();
    }

    IEnumerator AnimateMusicCrossfade(float duration)
    {
        float percent=0;
        while(percent<1)
        {
            // Progress advances by deltaTime/duration per physics tick, so a duration of 1 fades
            // over about a second; Lerp clamps percent, so overshoot on the last step is harmless.
            percent+=Time.deltaTime/duration;
            musicSources[activeMusicSourceIndex].volume=Mathf.Lerp(0, MusicVolume, percent);
            musicSources[1-activeMusicSourceIndex].volume=Mathf.Lerp(MusicVolume, 0, percent);
            yield return new WaitForFixedUpdate();
        }
    }
}
