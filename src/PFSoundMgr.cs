/*
 * Plays named sound clips through one persistent manager that callers reach via Inst, which finds
 * an existing instance or creates one. Each clip gets its own AudioSource on a child object built
 * by _AddSound. Effects are cached by name in a dictionary on first Play, while the two background
 * tracks from Init live only in a list. Update keeps music going by starting a random track
 * whenever the current one stops, so Init must run before any music plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFSoundMgr : MonoBehaviour {

    private int m_nCurrentBGM = 0;

    private static PFSoundMgr g_Instance = null;
    private Dictionary<string, AudioSource> m_hashSound = new Dictionary<string, AudioSource>();
    private List<AudioSource> m_listBGM = new List<AudioSource>();

    private float m_fFXVolume = 0.8f;
    private float m_fBGMVolume = 0.8f;

    public float volumFX { get { return this.m_fFXVolume; } }
    public float volumBGM { get { return this.m_fBGMVolume; } }

    /// <summary>
    /// Lazy singleton: the first access reuses a manager already in the scene or creates a
    /// "[SoundMgr]" object with one attached, and later accesses return the cached field.
    /// </summary>
    static public PFSoundMgr Inst {
        get {
            if (null == PFSoundMgr.g_Instance) {
                if (null == (PFSoundMgr.g_Instance = (PFSoundMgr)FindObjectOfType(typeof(PFSoundMgr)))) {
                    GameObject singleton = new GameObject("[SoundMgr]");
                    PFSoundMgr.g_Instance = (PFSoundMgr)singleton.AddComponent(typeof(PFSoundMgr));
                    PFSoundMgr.g_Instance.enabled = true;                    
                }
            }
            return PFSoundMgr.g_Instance;
        }
    }

    /// <summary>
    /// Reports whether an instance exists without creating one, unlike Inst.
    /// </summary>
    public static bool IsValid() { return null != PFSoundMgr.g_Instance; }

    public Dictionary<string, AudioSource> hashlist { get { return this.m_hashSound; } }

    void Awake() {
        // Keeps the manager, and with it every child AudioSource, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void OnEnable() { }

    void OnDestroy() {
        Destroy();
        this.m_hashSound.Clear();
        this.m_listBGM.Clear();
        this.m_hashSound = null;
        this.m_listBGM = null;
    }

    void Update()
    {
        // Runs only while the list holds the current index. For example, with two tracks, when
        // track 0 ends a new index of 0 or 1 is drawn, so the same track can play again.
        if (this.m_listBGM.Count > this.m_nCurrentBGM && !this.m_listBGM[this.m_nCurrentBGM].isPlaying)
        {
            this.m_nCurrentBGM = Random.Range(0, this.m_listBGM.Count);
            this.m_listBGM[this.m_nCurrentBGM].Play();
        }
    }

    public void Init() {
        // Background sources are not put in the dictionary, so Stop, StopAllSound and SetVolumeFX
        // never touch them.
        this.m_listBGM.Add(_AddSound("BGM1", true));
        this.m_listBGM.Add(_AddSound("BGM2", true));
    }

    public void Destroy() {
        if (null == this.m_listBGM) return;

        if (0 < this.m_listBGM.Count) {
            foreach (AudioSource audio in this.m_listBGM) {
                if (null != audio) {
                    audio.Stop();
                    Destroy(audio.gameObject);
                }
            }
            this.m_listBGM.Clear();
        }
        // Effect sources are only stopped here, not destroyed, and stay cached for reuse.
        StopAllSound();
    }

    public void Play(string szSound){ Play(szSound, 0, false); }

    public void Play(string szSound, float fDelay, bool IsRepeat = false) {
		AudioSource objSound;
        // A name not yet seen gets a new source on its first play, and later calls reuse it.
        if (!this.m_hashSound.TryGetValue(szSound, out objSound)) {
            objSound = _AddSound(szSound, false);
        }
        objSound.loop = IsRepeat;
        // The delay is given in seconds.
        objSound.PlayDelayed(fDelay);
    }

    public void StopAllSound() {
        foreach (KeyValuePair<string, AudioSource> kvp in this.m_hashSound) {
            Stop(kvp.Key);
        }
    }

    public void Stop(string szSound) {
		AudioSource objSound;
        if (this.m_hashSound.TryGetValue(szSound, out objSound) && null != objSound) {
            objSound.mute = true;
            objSound.Stop();
            objSound.mute = false;
        }
    }

    public void SetVolumeBGM(float nVolume) {
        // Input is a percentage: 80 gives 0.8.
        this.m_fBGMVolume = nVolume / 100f;

        foreach (AudioSource bgm in this.m_listBGM) {
            bgm.volume = this.m_fBGMVolume;
        }
    }

    public void SetVolumeFX(float nVolume) {
        this.m_fFXVolume = nVolume / 100f;

        foreach (KeyValuePair<string, AudioSource> kvp in this.m_hashSound) {
            kvp.Value.volume = this.m_fFXVolume;
        }
    }

    private AudioSource _AddSound(string szSound, bool IsBGM) {
        GameObject goPlaySound = new GameObject();
        goPlaySound.hideFlags = HideFlags.DontSave;
        goPlaySound.transform.parent = transform;
        goPlaySound.name = szSound;

        AudioSource objSound = goPlaySound.AddComponent<AudioSource>();
        objSound.clip = PFResource.FindSound(szSound);
        objSound.mute = false;
        objSound.bypassEffects = false;         // toggles effects
        objSound.playOnAwake = false;           // toggles play on awake
        objSound.loop = false;                  // toggles loop
        objSound.panLevel = 0.5f;               // effects pan
        objSound.spread = 0f;                   // effects spead stero , mono
        objSound.minDistance = 1f;              // 3d setting
        objSound.pan = 0f;                      // stero pan
        // Background tracks also start at the effects volume until SetVolumeBGM is called.
        objSound.volume = this.m_fFXVolume;

        // Play checks the dictionary before calling here, because Add would throw on a repeated
        // name.
        if (!IsBGM) this.m_hashSound.Add(szSound, objSound);
        return objSound;
    }
}
