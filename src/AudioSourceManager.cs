using System.Collections.Generic;
using UnityEngine;

public class AudioSourceManager : MonoBehaviour
{
    private static AudioSourceManager _instance;

    private AudioSource musicSource;
    private List<AudioSource> effectList = new List<AudioSource>();
    private bool isMute = false;

    public static AudioSourceManager getInstance()
    {
        // Unity null: a destroyed manager is recreated.
        if (_instance == null)
        {
            GameObject go = new GameObject("AudioSourceManager");
            _instance = go.AddComponent<AudioSourceManager>();
        }
        return _instance;
    }

    /// <summary>
    /// type 0 plays looping music on the single music source; other types play an effect.
    /// </summary>
    public void PlayAudio(string name, int type = 1, bool loop = false)
    {
        AudioClip clip = Resources.Load("audio/" + name, typeof(AudioClip)) as AudioClip;
        if (clip == null)
        {
            return;
        }

        if (type == 0)
        {
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
                musicSource.mute = isMute;
            }
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
            return;
        }

        // Reuse an idle effect source, else grow the pool.
        AudioSource source = null;
        for (int i = 0; i < effectList.Count; i++)
        {
            if (!effectList[i].isPlaying)
            {
                source = effectList[i];
                break;
            }
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.mute = isMute;
            effectList.Add(source);
        }
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// true mutes every source of the manager, false unmutes them.
    /// </summary>
    public void StopAudio(bool b)
    {
        isMute = b;
        if (musicSource != null)
        {
            musicSource.mute = b;
        }
        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].mute = b;
        }
    }

    /// <summary>
    /// Whether a source is playing the clip loaded for name.
    /// </summary>
    public bool AudioIsTrue(string name)
    {
        string path = "audio/" + name;
        if (musicSource != null && musicSource.isPlaying && musicSource.clip != null && musicSource.clip.name == path)
        {
            return true;
        }
        for (int i = 0; i < effectList.Count; i++)
        {
            AudioSource source = effectList[i];
            if (source.isPlaying && source.clip != null && source.clip.name == path)
            {
                return true;
            }
        }
        return false;
    }
}
