/*
 * Plays sound effects by number: every AudioClip under a Resources folder named "SoundFiles" is
 * loaded once, and its name, split on commas, lists the numbers it answers to. A clip named "3,7"
 * plays for PlaySound(3) or PlaySound(7). Sound on or off is stored in PlayerPrefs under "sound"
 * and applied as the volume of one AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;
using MivoNor.Utils;

public class AudioClipWithPlayIndex
{
    public AudioClip clip;
    public List<string> playIndexes = new List<string>();
}

public partial class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The first instance is kept across scene loads; later ones destroy their GameObject.
    /// </summary>
    public static SoundManager instance = null;

    public AudioSource audioSource;
    private Object[] soundFiles;
    private List<AudioClipWithPlayIndex> audioClipsWithPlayIndexes = new List<AudioClipWithPlayIndex>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
            Destroy(gameObject);

        LoadSoundFiles();
        ConvertSoundFilesToClips();
        CheckSound();
    }
    void CheckSound()
    {
        // A stored 0 mutes; any other stored value, or no value at all, sets full volume.
        if (PlayerPrefs.HasKey("sound"))
        {
            if (PlayerPrefs.GetInt("sound") == 0)
            {
                MuteSound(true);
            }
            else
            {
                MuteSound(false);
            }
        }
        else
        {
            MuteSound(false);
        }
    }

    void LoadSoundFiles()
    {
        soundFiles = Resources.LoadAll("SoundFiles", typeof(AudioClip));
    }

    void ConvertSoundFilesToClips()
    {
        for (int i = 0; i < soundFiles.Length; i++)
        {
            AudioClip clip = (AudioClip)soundFiles[i];
            AudioClipWithPlayIndex clipWithPlayIndex = new AudioClipWithPlayIndex();
            string[] playIndex = clip.name.Split(',');
            for (int k = 0; k < playIndex.Length; k++)
            {
                clipWithPlayIndex.playIndexes.Add(playIndex[k]);
            }
            clipWithPlayIndex.clip = clip;
            audioClipsWithPlayIndexes.Add(clipWithPlayIndex);
        }
    }

    public void PlaySound(int index)
    {
        bool soundClipFound = false;
        for (int i = 0; i < audioClipsWithPlayIndexes.Count; i++)
        {
            // Matched as text, so a clip named "07" does not answer to 7; when several clips list
            // the same number, the first in load order plays.
            if (audioClipsWithPlayIndexes[i].playIndexes.Contains(index.ToString()))
            {
                audioSource.PlayOneShot(audioClipsWithPlayIndexes[i].clip);
                soundClipFound = true;
                break;
            }
        }
        if (!soundClipFound)
        {
            Debug.Log("Sound file missing: " + index);
            // An unmatched number is logged and reported in an OK popup.
            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok,
                "Sound file missing: " + index.ToString(), "Yes", "No", "OK");
        }
    }

    public void MuteSound(bool mute)
    {
        if (mute)
            audioSource.volume = 0;
        else
            audioSource.volume = 1;
    }
}
