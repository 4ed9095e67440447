using UnityEngine;
using System;
using System.Collections.Generic;


//! 사운드 관리.
public class SIXSoundMgr : MonoBehaviour
{
    public static SIXSoundMgr g_Instance = null;
    public static SIXSoundMgr Inst { 
        get { 
            // Reuses any instance already in the scene before creating a new "[Sound]" object, so
            // a manager placed by hand is never duplicated.
            if (g_Instance == null && (g_Instance = GameObject.FindObjectOfType(typeof(SIXSoundMgr)) as SIXSoundMgr) == null)
            {
                GameObject go = new GameObject("[Sound]");
                g_Instance = go.AddComponent(typeof(SIXSoundMgr)) as SIXSoundMgr;
                g_Instance.enabled = true;
            }
            return g_Instance;
        }
    }
    public static bool IsValid() { return g_Instance != null; }

    int m_nCurrentBGM = 0;	//!< 현재 BGM 번호.

    Dictionary<string, AudioSource> m_hashSound	= new Dictionary<string, AudioSource>();	//!< 사운드 해시 테이블.
    List<AudioSource> m_listBGM					= new List<AudioSource>();	//!< BGM 리스트.

    // 로딩 변수.
    Dictionary<string, SoundData> m_hashResource
                                  = new Dictionary<string, SoundData>();
    List<string> m_listLoadSound				= new List<string>();

    //! 로딩 사운드 리소스.
    class SoundData
    {
        public string strPath;
        public AudioClip clip;

        public SoundData(string _strPath)
        {
            strPath = _strPath;
            clip = null;
        }
    }


    float m_fFXVolume = 1.0f;		//!< 효과음 전체 볼륨.
    float m_fBGMVolume = 1.0f;		//!< 배경음 전체 볼륨.

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // BGM 관리.
        if (m_listBGM.Count > m_nCurrentBGM && 
            m_listBGM[m_nCurrentBGM].isPlaying == false &&
            m_listBGM.Count > 0)
        {
            // A finished BGM is followed by a random pick from the whole list, which may be the
            // same track again.
            m_nCurrentBGM = UnityEngine.Random.Range(0, m_listBGM.Count);
            m_listBGM[m_nCurrentBGM].Play();
        }
    }

    //! 파괴자.
    void OnDestroy()
    {
        Destroy();
        m_hashSound.Clear();
        m_listBGM.Clear();

        m_hashSound = null;
        m_listBGM = null;
    }

    //! 파괴.
    public void Destroy()
    {
        // 버퍼 없음.
        if (m_listBGM == null)
			return;

		// BGM 지우기.
		if (m_listBGM.Count > 0)
        {
            foreach (AudioSource it in m_listBGM)
            {
                if (it != null)
                {
                    it.Stop();
                    GameObject.Destroy(it.gameObject);
                }
            }

            m_listBGM.Clear();
		}

        // 사운드 끄기.
        StopAllSound();
    }

    //! 리스트에 BGM 추가.
    /*! AddBGM을 사용해서 여러 배경음을 추가할 수 있다. PlayRandom시 리스트에 있는 BGM들이 랜덤하게 재생된다. */
    public void AddBGM(string strSound)
    {
        m_listBGM.Add(_AddSound(strSound, true));
    }

    //! BGM 출력.
    /*! 지금까지 리스트에 있는 모든 BGM을 종료시키고 새로운 BGM을 출력시킨다. */
    public void SetBGM(string strSound)
    {
        // Only the first list entry is compared, so a list built with AddBGM skips the restart
        // only when its first track matches.
        if (m_listBGM.Count > 0 && m_listBGM[0].clip == Find(strSound)) return;

        // Only the current BGM object is stopped and destroyed; objects for other entries added by
        // AddBGM stay as children after Clear.
        if (m_listBGM.Count > m_nCurrentBGM)
        {
            m_listBGM[m_nCurrentBGM].Stop();
            GameObject.Destroy(m_listBGM[m_nCurrentBGM].gameObject);
        }

        m_listBGM.Clear();
        m_nCurrentBGM = 0;
        m_listBGM.Add(_AddSound(strSound, true));
    }

    //! BGM 끄기.
    public void StopBGM()
    {
        foreach (AudioSource it in m_listBGM)
        {
            it.Stop();
            GameObject.Destroy(it.gameObject);
        }

        m_listBGM.Clear();
    }


    //! 버퍼를 로드할 사운드 리스트에 추가.
    /*! 각 씬에서 로딩할 사운드들을 사전에 로딩하기위함이다. ~.mp3의 전체 경로를 입력. */
    public void AddLoadSound(string strPath, string strFile)
    {
        // Dictionary.Add throws when the same file name is registered twice, even with a different
        // path.
        m_hashResource.Add(strFile, new SoundData(strPath));
    }

    //! 사운드 로딩 시작.
    public void BeginLoad()
    {
        foreach( string it in m_hashResource.Keys )
            m_listLoadSound.Add( it );
    }

    //! 사운드를 로딩한다. true: 모든 로딩이 끝났음. false: 아직 로딩 중.
    public bool Load()
    {
        // One clip is loaded per call, taken from the end of the list, so callers can spread
        // loading over frames until this returns true.
        if (m_listLoadSound.Count > 0)
        {
            int nOffset = m_listLoadSound.Count - 1;
            string strName = m_listLoadSound[nOffset];

            // Add AudioClip.
            SoundData data = null;
            if( m_hashResource.TryGetValue(strName, out data) )
            {
                // The asset path is the folder plus "/" plus the file name without its extension,
                // the form Resources.Load expects.
                AudioClip clip = Resources.Load(data.strPath + "/" + strName, typeof(AudioClip)) as AudioClip;
                if (clip == null)
                {

                }
                else
                {
                    data.clip = clip;
                }
            }

            m_listLoadSound.RemoveAt(nOffset);

            return false;
        } 

        return true;
    }

    //! 사전에 지정해둔 모든 사운드를 로딩한다.
    public void LoadAll()
    {
        // Blocks until every queued sound is loaded; returns at once when BeginLoad queued
        // nothing.
        while (Load() == false) { }
    }


    //! 사운드 찾기.
	/*! 사운드 파일명을 가지고 로딩된 AudioClip 객체를 찾는다. */
    public AudioClip Find(string strFile)		
    {
        SoundData data = null;
        if (m_hashResource.TryGetValue(strFile, out data))
        {
            return data.clip;
        }

        return null;
    }

    //! 재생.
    /*! 사운드파일을 재생시킨다. 사운드 파일은 .mp3 */
    public void Play(string strSound)
    {
        Play(strSound, 0.0f, false);
    }

    //! Delay 만큼 시간 후 반복하여 재생.
    /*! 사운드 이름, Delay 시간(초), 반복 여부를 입력. */
    public void Play(string strSound, float fDelay, bool IsRepeat)
    {
        AudioSource source = null;
        // Effects get one AudioSource per name, made on first play, so replaying a sound restarts
        // that source instead of overlapping it.
        if( !m_hashSound.TryGetValue(strSound, out source ) )
        {
            source = _AddSound(strSound, false);
        }

        if( source != null ) 
        {
            source.loop = IsRepeat;
            // Play takes its delay in samples: 0.5 s on a 44100 Hz clip gives 22050. A null clip
            // from a sound never loaded throws here.
            source.Play( (ulong)(source.clip.frequency * fDelay));
        }
    }

    //! 모든 사운드 끄기.
    public void StopAllSound()
    {
        foreach (var pair in m_hashSound)
        {
            Stop(pair.Key);
        }
    }

    //! 정지(Stop()를 호출한다.)
    public void Stop(string strSound)
    {
        AudioSource source = null;
        if (m_hashSound.TryGetValue(strSound, out source))
        {
            if( source != null ) 
            {
                // Muting around Stop keeps any tail from being heard while the source halts.
                source.mute = true;
                source.Stop();
                source.mute = false;
            }
        }        
    }

    //! BGM 볼륨 세팅.
    public void SetVolumeBGM(float fVolume)
    {
        m_fBGMVolume = fVolume;
        foreach(var it in m_listBGM)
        {
            it.volume = m_fBGMVolume;
        }
    }

    //! SFX 볼륨 세팅.
    public void SetVolumeFX(float fVolume)
    {
        m_fFXVolume = fVolume;
        foreach (KeyValuePair<string, AudioSource> pairSound in m_hashSound)
        {
            pairSound.Value.volume = m_fFXVolume;
        }
    }

    //! 사운드를 로드하여 재생할 오브젝트를 추가.
    AudioSource _AddSound(string strSound, bool IsBGM)
    {
        GameObject go = new GameObject();

        // DontSave keeps these runtime objects out of saved scenes; parenting them to this object
        // lets them survive scene loads with it.
        go.hideFlags = HideFlags.DontSave;
        go.transform.parent = this.transform;

        go.name = strSound;

        AudioSource source = go.AddComponent<AudioSource>();

        source.clip = Find(strSound);
        source.mute = false;
        source.bypassEffects = false;
        source.playOnAwake = false;
        source.loop = false;
        source.panLevel = 0.5f;												
        source.spread = 0.0f;													
        source.minDistance = 1.0f;
        source.pan = 0.0f;													
        // New sources take the current volume for their kind, so later SetVolume calls and new
        // sources agree.
        source.volume = IsBGM == true ? m_fBGMVolume : m_fFXVolume;			
        
        // Hash에 추가.
        if (IsBGM == false)
            m_hashSound.Add(strSound, source);

        return source;
    }
}
