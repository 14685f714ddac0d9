/*
 * Plays background music and voice clips through the MAudio singleton, looking up clips and
 * settings by ID in the MCsv sound table. Music uses one looping source. Each table-driven voice
 * gets a new AudioSource component on MAudio.AudioObj, tracked per SoundType in MAudio.Voices.
 * OnPlayVoice decides by priority whether to play, may lower the music to 0.2, and schedules
 * OnDelay after the clip's length to stop, destroy and untrack the source and restore the music to
 * 0.8. On/off switches persist in PlayerPrefs and default to on.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility;

public class CAudio : LSingleton<CAudio>
{
    /// <summary>
    /// Cap on tracked voices per SoundType; OnPlayVoice drops the oldest once a list exceeds it.
    /// </summary>
    private const int MAX_VOICE = 3;

    /// <summary>
    /// Start time of the latest music-lowering voice, shared by all voices so OnDelay can tell
    /// whether a newer one may still be playing.
    /// </summary>
    private float startTime = 0;

    public void PlayMusic(string clipName)
    {
        AudioClip clip = LSingleton<MAudio>.Instance.GetAudioClip(clipName);
        if (clip != null) DoPlayMusic(clip);
    }

    public void PlayMusic(uint csvSoundID)
    {
        ECsvSound csv = null;
        if (LSingleton<MCsv>.Instance.TryGetValue(csvSoundID, out csv) == true)
        {   
            // The row's volume becomes the stored music volume, which DoPlayMusic then applies to
            // the source.
            LSingleton<MAudio>.Instance.MusicVolume = csv.Volume;
            PlayMusic(csv.Rand());
        }
    }

    public void StopMusic()
    {
        LSingleton<MAudio>.Instance.Music.Stop();
    }

    public void RestartMusic()
    {
        if (LSingleton<CAudio>.Instance.IsMusicOn())
            LSingleton<MAudio>.Instance.Music.Play();
    }

    void DoPlayMusic(AudioClip clip)
    {
        AudioSource source = LSingleton<MAudio>.Instance.Music;
        // The clip is assigned even when music is off, so a later RestartMusic or OpenMusic(true)
        // plays it.
        source.clip = clip;
        source.loop = true;
        source.volume = LSingleton<MAudio>.Instance.MusicVolume;
        if (IsMusicOn() == false) source.Stop();
        else source.Play();
    }

    public void PlayVoice(string clipName, bool isRand = false, int min = 0, int max = 0)
    {
        if (!IsVoiceOn()) return;
        if (isRand) clipName = RandName(clipName, min, max);
        // One-shot clips are not added to Voices, so StopVoice cannot stop them.
        PlayAudioOneShot(clipName);
    }

    public void PlayVoice(uint csvSoundID)
    {
        if (!IsVoiceOn()) return;
        ECsvSound csv = LSingleton<MCsv>.Instance.Get<ECsvSound>(csvSoundID, true);
        // A nonzero Delay defers playback through iTimer, passing the row as the callback
        // argument.
        if (csv.Delay != 0) iTimer.Delay(csv.Delay, OnPlayVoice, csv);
        else OnPlayVoice(csv);
    }

    void OnPlayVoice(object arg)
    {
        ECsvSound csv = arg as ECsvSound;
        if (csv == null) return;

        List<AudioSource> list = null;
        if (LSingleton<MAudio>.Instance.Voices.TryGetValue(csv.SoundType,out list) == false)
        {
            list = new List<AudioSource>();
            LSingleton<MAudio>.Instance.Voices.Add(csv.SoundType,list);
        }

        AudioSource source;
        // Sources with a numerically lower priority are removed and equal ones are kept; i-- keeps
        // the index on the element that slid into the removed slot.
        for(int i = 0; i < list.Count; i++)
        {
            source = list[i];

            // lower priority, stop, delete
            if (source.priority < csv.PriorityLevel)
            {
                source.Stop();
                GameObject.Destroy(source);
                list.RemoveAt(i);
                i--;
            }
            else if (source.priority > csv.PriorityLevel)
            {
                // Returning here adds nothing, and the music volume has not been lowered yet.
                return;
            }
        }
        
        AudioClip clip = LSingleton<MAudio>.Instance.GetAudioClip(csv.Rand());
        if (clip == null) return;

        // 降低背景音乐音量
        if (csv.IsMusicDown)
        {
            startTime = Time.realtimeSinceStartup;
            LSingleton<CAudio>.Instance.SetMusicVolume(0.2f);
        }

        source = LSingleton<MAudio>.Instance.AudioObj.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = false;
        source.volume = (float)csv.Volume;
        source.priority = csv.PriorityLevel;
        source.Play();
        // OnDelay runs after the clip's length to stop and untrack this source.
        iTimer.Delay(clip.length, OnDelay, new object[]{csv, source});
        list.Add(source);

        // A fourth entry pushes out the oldest, keeping at most three per type.
        if (list.Count > MAX_VOICE)
        {
            GameObject.Destroy(list[0]);
            list.RemoveAt(0);
        }
    }

    void OnDelay(object arg)
    {
        object[] objs = arg as object[];
        ECsvSound csv = objs[0] as ECsvSound;
        AudioSource source = objs[1] as AudioSource;

        // Unity reports a destroyed component as null, so a source already removed by the cap or
        // by StopVoice ends here.
        if(source == null) return;
        if (csv.IsMusicDown)
        {
            // Example: voice A lowers music at t=0 with a 2 s clip, voice B lowers it at t=1.5; if
            // A's callback runs at t=2, 2 - 1.5 = 0.5 is not over 2, so the music stays low.
            if (Time.realtimeSinceStartup - startTime > source.clip.length)
                LSingleton<CAudio>.Instance.SetMusicVolume(0.8f);
        }
        source.Stop();
        GameObject.Destroy(source);

        List<AudioSource> list;
        if (LSingleton<MAudio>.Instance.Voices.TryGetValue(csv.SoundType,out list)) list.Remove(source);
    }

    public void PlayVoice(VOICE_T t)
    {
        PlayVoice((uint)t);
        if (t == VOICE_T.WIN || t == VOICE_T.LOSE)
            StopMusic();
    }

    public void StopVoice()
    {
        foreach(List<AudioSource> list in LSingleton<MAudio>.Instance.Voices.Values)
        {
            foreach(AudioSource source in list)
            {
                source.Stop();
                GameObject.Destroy(source);
            }
            list.Clear();
        }
        // Music returns to 0.8 because any lowering voices were cut before their OnDelay could
        // restore it.
        LSingleton<CAudio>.Instance.SetMusicVolume(0.8f);
    }

    ///////////////////// PlayClip& PlayOneShot /////////////////////

    void PlayAudioOneShot(string name)
    {
        AudioClip clip = LSingleton<MAudio>.Instance.GetAudioClip(name);
        if (clip != null) AudioSource.PlayClipAtPoint(clip, Vector3.zero, LSingleton<MAudio>.Instance.VoiceVolume);
    }

    string RandName(string name, int min, int max)
    {
        string ret = "";
        // Unity's integer Random.Range excludes max, so "hit" with min 1 and max 4 gives hit1 to
        // hit3.
        int i = Random.Range(min, max);
        ret = name + i.ToString();
        return ret;
    }

    /// <summary>
    /// 预加载
    /// </summary>
    public void InitAudio(uint csvSoundID)
    {
        if (csvSoundID == 0) return;
        ECsvSound csv = LSingleton<MCsv>.Instance.Get<ECsvSound>(csvSoundID, true);
        // Reads columns Sound1 to Sound3 and requests each non-empty name so the clip is loaded
        // before it is played.
        for (int i = 1; i <= 3; i++)
        {
            string Sound = "Sound" + i;
            string s = csv[Sound].ToString();
            if (s != "") LSingleton<MAudio>.Instance.GetAudioClip(s);
        }
    }

    public void OpenMusic(bool isOpen)
    {
        LSingleton<MAudio>.Instance.MusicVolume = isOpen ? 0.8f : 0;
        if (isOpen) LSingleton<MAudio>.Instance.Music.Play(); else LSingleton<MAudio>.Instance.Music.Stop();
        PlayerPrefs.SetInt("music", isOpen ? 1 : 0);
    }

    public void OpenVoice(bool isOpen)
    {
        LSingleton<MAudio>.Instance.VoiceVolume = isOpen ? 1 : 0;
        PlayerPrefs.SetInt("voice", isOpen ? 1 : 0);
    }

    public bool IsMusicOn()
    {
        // With no saved choice, music counts as on.
        if (PlayerPrefs.HasKey("music")) return (PlayerPrefs.GetInt("music") == 1);
        else return true;
    }

    public bool IsVoiceOn()
    {
        if (PlayerPrefs.HasKey("voice")) return (PlayerPrefs.GetInt("voice") == 1);
        else return true;
    }

    public void SetMusicVolume(float vol)
    {
        // Sets both the stored volume used by later DoPlayMusic calls and the live music source.
        LSingleton<MAudio>.Instance.MusicVolume = vol;
        LSingleton<MAudio>.Instance.Music.volume = vol;
    }
}
