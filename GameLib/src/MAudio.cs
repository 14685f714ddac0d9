/*
 * Caches audio clips by name and provides the shared GameObject and AudioSource used for music.
 * GetAudioClip serves a clip from the cache or loads its bundle through FileList. It records
 * whether the clip came from Resources, so that Clear can release it in the matching way. AudioObj
 * and Music are created lazily on first access.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class MAudio : LSingleton<MAudio>
{
    private GameObject audioObject_ = null;

    private struct AudioClipRecord
    {
        public AudioClip Clip;
        public bool IsLoadedFromResource;
    }
    private Dictionary<string, AudioClipRecord> clips_ = new Dictionary<string, AudioClipRecord>();

    public const float DEFAULT_LOW_VOL = 0.2f;
    public const float DEFAULT_MUSIC_VOL = 0.8f;
    public const float DEFAULT_VOICE_VOL = 1.0f;

    public float MusicVolume = DEFAULT_MUSIC_VOL;
    public float VoiceVolume = DEFAULT_VOICE_VOL;

	public Dictionary<int, List<AudioSource>> Voices = new Dictionary<int, List<AudioSource>>();

    public AudioSource Music
    { 
        get
		{
			// Adds an AudioSource only if the audio object has none, so repeated access reuses one
			// component.
			if (music_ == null)
			{
				music_ = AudioObj.GetComponent<AudioSource>();
				if (music_ == null)
					music_ = AudioObj.AddComponent<AudioSource>();
			}
			return music_;
		}
    }
    private AudioSource music_;

    public GameObject AudioObj
    {
        get
		{
			// Unity's null check is also true for a destroyed object, so a destroyed audio object
			// is looked up or created again here.
			if (audioObject_ == null)
			{
				Camera mainCam = Main.Instance.camera;
				if (mainCam != null)
				{
					audioObject_ = GameObject.Find("Main Camera/Audio");
					if (audioObject_ == null)
					{
						audioObject_ = new GameObject("Audio");

						audioObject_.transform.parent = mainCam.gameObject.transform;
						audioObject_.transform.localPosition = Vector3.zero;
					}
					
				}
				else
				{
					// Without a main camera, the object is created unnamed and unparented.
					audioObject_ = new GameObject();
				}
			}
			return audioObject_;
		}
    }

    public AudioClip GetAudioClip(string name)
    {
        AudioClipRecord record;
        if (clips_.TryGetValue(name, out record))
            return record.Clip;
        return doLoad(name);
    }

    private AudioClip doLoad(string name)
    {
        string file = SConfig.LocalAudioAssetDir + name + ".unity3d";

        //过滤掉角色语音
        if (SdkFunc.Instance.IsVoiceOff())
        {
            TextAsset info = Resources.Load("AudioSpeak") as TextAsset;
            JsonData actors = JsonMapper.ToObject(info.text);
            if (actors.Contains(Path.GetFileName(name)))
            {
                return null;
            }
        }

		bool bIsLoadedFromResource = false;
        AudioClip retClip = FileList.QueryUIOrAudio(file, out bIsLoadedFromResource) as AudioClip;

        // Failed loads are not cached, so each later request retries and logs again.
        if (retClip == null)
        {
            LUtil.LogError("create audio file failed , name = " + name);
            return null;
        }
        clips_[name] = new AudioClipRecord { Clip = retClip, IsLoadedFromResource = bIsLoadedFromResource };

        return retClip;
    }

    public void Clear()
    {
        foreach (AudioClipRecord record in clips_.Values)
        {
			// Clips from Resources are unloaded; all others are destroyed with asset destruction
			// allowed.
			if (record.IsLoadedFromResource)
				Resources.UnloadAsset(record.Clip);
			else
            	GameObject.DestroyImmediate(record.Clip, true);
        }
        clips_.Clear();
    }
	

}
