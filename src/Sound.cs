/*
 * Plays one randomly chosen clip from a set through its own GameObject and AudioSource. Create
 * builds it without playing, and Play picks a clip and raises Started. Update polls the source and
 * raises Finished once playback stops. CreateAndPlayOneShot chains these steps and destroys the
 * object on Finished, keeping it alive across scene loads until then.
 */
using UnityEngine;
using System;

public class Sound : MonoBehaviour {

    public event Action Started;
    public event Action Finished;

    AudioSource AudioSource;
    AudioClip[] AudioClips;
    bool HasBeenStarted;

    int AudioClipsCount;

    public float Volume
    {
        get { return AudioSource.volume; }
        set { AudioSource.volume = value; }
    }

    public float Pitch
    {
        get { return AudioSource.pitch; }
        set { AudioSource.pitch = value; }
    }
    
    /// <summary>
    /// The returned Sound is silent until Play is called; its GameObject is not marked to survive
    /// scene loads.
    /// </summary>
    public static Sound Create(params AudioClip[] audioClips)
    {
        GameObject go = new GameObject("Sound");
        Sound sound = go.AddComponent<Sound>();

        sound.Initialize(audioClips);
        
        return sound;
    }

    public static void CreateAndPlayOneShot(params AudioClip[] audioClips)
    {
        CreateAndPlayOneShot(1f, 1f, audioClips);
    }
    
    public static void CreateAndPlayOneShot(float volume, float pitch, params AudioClip[] audioClips)
    {
        Sound sound = Sound.Create(audioClips);
        // Kept across scene loads so a sound started just before LoadScene, like the restart
        // sound, still plays and then cleans itself up.
        DontDestroyOnLoad(sound.gameObject);
        
        sound.Volume = volume;
        sound.Pitch = pitch;
        sound.Play();

        Action finishedListener = null;
        // The listener removes itself before destroying the object, so it runs at most once.
        finishedListener = () => {
            sound.Finished -= finishedListener;
            Destroy(sound.gameObject);
        };

        sound.Finished += finishedListener;
    }
    
    public void Play()
    {
        HasBeenStarted = true;
        
        AudioSource.clip = GetRandomAudioClip();
        AudioSource.Play();

        OnStarted();
    }

    void Update()
    {
        // Finished is detected by polling, at most one frame late, and fires once per Play because
        // the flag is cleared first.
        if (HasBeenStarted && !AudioSource.isPlaying) {
            HasBeenStarted = false;
            
            OnFinished();
        }
    }
    
    void Initialize(params AudioClip[] audioClips)
    {
        AudioClips = audioClips;
        AudioClipsCount = AudioClips.Length;

        AudioSource = gameObject.AddComponent<AudioSource>();
        // A spatial blend of 0 plays the clip as 2D, so its volume does not depend on the object's
        // position.
        AudioSource.spatialBlend = 0f;
    }
    
    AudioClip GetRandomAudioClip()
    {
        // The integer Range excludes its upper bound, so any index from 0 to count minus 1 can be
        // chosen.
        return AudioClips[UnityEngine.Random.Range(0, AudioClipsCount)];
    }
    
    //Event triggers
    void OnStarted()
    {
        if (Started != null)
            Started();
    }
    
    void OnFinished()
    {
        if (Finished != null)
            Finished();
    }
}
