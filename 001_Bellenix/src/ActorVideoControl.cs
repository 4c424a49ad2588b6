using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#if UNITY_EDITOR
using UnityEditor;
#endif

using  RenderHeads.Media.AVProVideo;


public class ActorVideoControl : MonoBehaviour
{
    public enum PlaybackState
    { 
        Loading,
        stop,
        Playing,
        Pause
    }
    [Tooltip("플레이상태 및 보정")]
    [Header(">넷 싱크여부")]
    public bool needSyncPlayer = false;

    [Header(">플레이 상태")]
    public PlaybackState _state;
    public double masterTime;
    public double slaveTime;
    public float deltaTime;
    [Tooltip(">비디오타임 싱크")]
    [Header(">클라의 속도 방향")]
    public bool isFast = true;
    [Tooltip("싱크 보정값")]
    public float _toleranceMinMs = 50f;
    public float _toleranceMaxMs = 100f;
    public float _toleranceIntepo = 0.5f;

    [Header(">비디오")]
    public MediaPlayer _mediaPlayer;
    public MediaPlayer _mediaPlayerDshow;

    float fWaitReadyEndTime = 0.3f;


    [Header(">대상이미지")]
    public DisplayUGUI videoGUI;
    public DisplayUGUI videoGUISmall;
    public RangeSliderFloatC _videoSeekSlider;

    float _setVideoSeekSliderValue;
    float _maxValue = 1f;


    bool _wasPlayingOnScrub;

    [Header(">비디오 정보")]
    public Text txtVideoInfo;

    [Header(">파일 로드")]
    public MediaPathType _location;



    static ActorVideoControl instance;

    public static ActorVideoControl Instance
    {
        get { return instance; }
        private set { }
    }

    void Awake()
    {
        InitializeInstance();
    }

    void Start()
    {
        InitVolumeSlider();
    }

    void FixedUpdate()
    {
        UpdateTimers();
    }

    public void InitializeInstance()
    {
        instance = this;

        if (txtVideoInfo)
        {
            txtVideoInfo.text = "";
        }
    }

    public void InitVolumeSlider()
    {
        OnSetUIControlCallback();
    }


    public MediaPlayer GetPlayer()
    {       
        if ( ScreenManager2.Instance.using4KApi)
            return _mediaPlayerDshow;
        else
            return _mediaPlayer;
    }

    public bool OpenVideoFile(string _path ,bool bRePlay = false)
    {
        bool bOk = false;
        bool bRet = false;
        if (ScreenManager2.Instance.using4KApi)
        {
            if(OnGetVideoName().Trim() == Path.GetFileName(_path))
            {
                if (IsMediaValid(_mediaPlayerDshow))
                {
                    bRet = true;
                    _mediaPlayerDshow.AutoStart = false;                    
                    bOk = true;
                }               
            }
        }
        else
        {
            if (OnGetVideoName().Trim() == Path.GetFileName(_path))
            {
                if (IsMediaValid(_mediaPlayer))
                {
                    bRet = true;
                    _mediaPlayer.AutoStart = false;
                    bOk = true;
                }
            }
        }


        if (!bRet)
        {
            if (ScreenManager2.Instance.using4KApi)
            {
                _mediaPlayerDshow.AutoStart = false;

                _mediaPlayerDshow.m_VideoPath = _path;
                bOk = _mediaPlayerDshow.OpenMedia(_location, _mediaPlayerDshow.m_VideoPath, false);
            }
            else
            {
                _mediaPlayer.AutoStart = false;

                _mediaPlayer.m_VideoPath = _path;
                bOk = _mediaPlayer.OpenMedia(_location, _mediaPlayer.m_VideoPath, false);
            }
        }


        if (bOk)
        {
            if (ScreenManager2.Instance.using4KApi)
            {
                if (ScreenManager2.Instance.bLoadFolderMovie)
                {
                    _mediaPlayerDshow.Control.SetLooping(false);   //루프 없음
                }else if (bRePlay)
                {
                    _mediaPlayerDshow.Control.SetLooping(false);   //루프 없음
                }
                else
                {
                    _mediaPlayerDshow.Control.SetLooping(true);   //루프 
                }
            }
            else
            {
                if (ScreenManager2.Instance.bLoadFolderMovie)
                {
                    _mediaPlayer.Control.SetLooping(false);   //루프 없음
                }else if (bRePlay)
                {
                    _mediaPlayer.Control.SetLooping(false);   //루프 없음
                }
                else
                {
                    _mediaPlayer.Control.SetLooping(true);   //루프 
                }
            }


            Invoke("OnDealyShowVideoInfo", 2f);
        }

        return bOk;
    }

    public void OnDealyShowVideoInfo()
    {
        if (txtVideoInfo)
        {
            if (ScreenManager2.Instance.using4KApi)
            {
                txtVideoInfo.text = _mediaPlayerDshow.Info.GetVideoWidth().ToString() + "x" +
                            _mediaPlayerDshow.Info.GetVideoHeight().ToString() + "@" +
                            _mediaPlayerDshow.Info.GetVideoFrameRate().ToString("N2");
            }
            else
            {
                txtVideoInfo.text = _mediaPlayer.Info.GetVideoWidth().ToString() + "x" +
                            _mediaPlayer.Info.GetVideoHeight().ToString() + "@" +
                            _mediaPlayer.Info.GetVideoFrameRate().ToString("N2");
            }
        }
    }
    public void OnSetVideoApiForWindow()
    {
        if (_mediaPlayerDshow)
        {
            _mediaPlayerDshow.Control.Stop();
        }
        videoGUI._mediaPlayer = _mediaPlayer;
        videoGUISmall._mediaPlayer = _mediaPlayer;
    }

    public void OnSetVideoApiForDirectShow()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Control.Stop();
        }
        videoGUI._mediaPlayer = _mediaPlayerDshow;
        videoGUISmall._mediaPlayer = _mediaPlayerDshow;
    }



    public bool IsMoviePlay()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                return _mediaPlayerDshow.Control.IsPlaying();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                return _mediaPlayer.Control.IsPlaying();
            }
        }
        return false;
    }
    public void OnSetNetPLayLoop(bool _val = true)
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.SetLooping(_val);
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.SetLooping(_val);
            }
        }    
    }


    public void OnMoviePlayReady()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.MuteAudio(true);
                _mediaPlayerDshow.Control.Play();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.MuteAudio(true);
                _mediaPlayer.Control.Play();
            }
        }
        usingWaitReady = true;
    }
    float fwaitReadyTime;
    bool usingWaitReady = false;
    void OnMoviePlayReadyComplete()
    {
        OnMovieStop();
        NetworkSyncClient.Instance.SendClientPlayReady();
    }


    public void OnMovieStop()
    {
        Debug.Log("<color=yellow>[vudeocontrol]  OnMovieStop time : " + Time.time.ToString() + "</color>");
        _state = PlaybackState.stop;
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.Stop();
                _mediaPlayerDshow.Control.Seek(0d);
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.Stop();
                _mediaPlayer.Control.Seek(0d);
            }           
        }

    }
    public void OnMoviePause()
    {
        Debug.Log("<color=yellow>[vudeocontrol]  OnMoviePause </color>");
        _state = PlaybackState.Pause;
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.Pause();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.Pause();
            }
        }

    }

    public void OnMovieUnPause()
    {
        Debug.Log("<color=yellow>[vudeocontrol]  OnMovieUnPause </color>");
        _state = PlaybackState.Playing;
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.Play();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.Play();
            }
        }
    }

    


    public void OnMoviePlay(bool bPlay_=false)
    {
        Debug.Log("<color=yellow>[vudeocontrol] iLoopMovie :" + MappingDataManager.Instance.isLoopMovie + 
            "/ OnMoviePlay time : " + Time.time.ToString() + "</color>");
        _state = PlaybackState.Playing;
        if (ScreenManager2.Instance.using4KApi)
        {
            Instance.OnSetVideoApiForDirectShow();
            if (_mediaPlayerDshow)
            {

                if (MappingDataManager.Instance.isLoopMovie)
                {
                    if (ScreenManager2.Instance.bLoadFolderMovie)
                    {
                        _mediaPlayerDshow.Control.SetLooping(false);   //루프 없음
                    }
                    else
                    {
                        _mediaPlayerDshow.Control.SetLooping(true);   //루프 
                    }
                }                
                else
                {
                    _mediaPlayerDshow.Control.SetLooping(false);   //루프 없음
                }


                _mediaPlayerDshow.Control.MuteAudio(false);
                //- 타임라인 이어서 연결
                if (!bPlay_)
                {
                    _mediaPlayerDshow.Control.Seek(0d);
                }

                _mediaPlayerDshow.Control.Play();

            }
        }
        else
        {
            Instance.OnSetVideoApiForWindow();
            if (_mediaPlayer)
            {

                if (MappingDataManager.Instance.isLoopMovie)
                {
                    if (ScreenManager2.Instance.bLoadFolderMovie)
                    {
                        _mediaPlayer.Control.SetLooping(false);   //루프 없음
                    }
                    else
                    {
                        _mediaPlayer.Control.SetLooping(true);   //루프 
                    }
                }
                else
                {
                    _mediaPlayer.Control.SetLooping(false);   //루프 없음
                }      

                
                _mediaPlayer.Control.MuteAudio(false);
                //- 타임라인 이어서 연결
                if (!bPlay_)
                {
                    _mediaPlayer.Control.Seek(0d);
                }

                _mediaPlayer.Control.Play();
            }
        }
    }

    public void OnMovieClose()
    {
        Debug.Log("<color=yellow>[vudeocontrol]  OnMovieClose </color>");
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.CloseMedia();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.CloseMedia();
            }          
        }
    }

    public void OnMovieRewind()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.Play();
                _mediaPlayerDshow.Rewind(false);
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Rewind(false);
            }            
        }              
    }


    public void OnMovieRewindPause()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Rewind(true);
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Rewind(true);
            }
        }           
    }


    public void OnMovieMuteToggle()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.Control.MuteAudio(!_mediaPlayerDshow.AudioMuted);
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.Control.MuteAudio(!_mediaPlayer.AudioMuted);
            }
        }            
    }




    void OnSetUIControlCallback()
    {
        if (this._sliderVolume != null)
        {
            EventTrigger trigger = this._sliderVolume.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener(OnVolumeDragBegin);
                trigger.triggers.Add(entry);
                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.Drag;
                entry.callback.AddListener(OnVolumeDragEnd);
                trigger.triggers.Add(entry);
            }
        }
    }

    [Header(">볼륨 컨트롤")]
    [SerializeField]
    Slider _sliderVolume;

    void OnVolumeDragBegin(BaseEventData _eventData)
    {
        OnVolumeSliderDrag();
    }
    void OnVolumeDragEnd(BaseEventData _eventData)
    {
        OnVolumeSliderDrag();
    }
    [SerializeField]
    float _audioVolume = 1f;
    float _audioFade = 1f;
    void OnVolumeSliderDrag()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow && _mediaPlayerDshow.Control != null)
            {
                _audioVolume = _sliderVolume.value;
                OnSetMediaPlayerVolume();
            }            
        }
        else
        {
            if (_mediaPlayer && _mediaPlayer.Control != null)
            {
                _audioVolume = _sliderVolume.value;
                OnSetMediaPlayerVolume();
            }                     
        }

        MappingDataManager.Instance.fMovieVolume = _audioVolume;
    }

    void OnSetMediaPlayerVolume()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _mediaPlayerDshow.AudioVolume = _audioVolume * _audioFade;
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _mediaPlayer.AudioVolume = _audioVolume * _audioFade;
            }
        }
    }

    public void OnSetMovieVolume(float _value)
    {
        _audioVolume = _value;
        OnSetMediaPlayerVolume();
        OnSetVolumeControl();
    }
    void OnSetVolumeControl()
    {
        if (_sliderVolume)
        {
            if (ScreenManager2.Instance.using4KApi)
            {
                if (_mediaPlayerDshow)
                {
                    _audioVolume = _mediaPlayerDshow.AudioVolume;
                    _sliderVolume.value = _audioVolume;
                }
            }
            else
            {
                if (_mediaPlayer)
                {
                    _audioVolume = _mediaPlayer.AudioVolume;
                    _sliderVolume.value = _audioVolume;
                }              
            }                 
        }
    }
    public void OnVideoSeekSlider()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow && _videoSeekSlider && _videoSeekSlider.ValueMin != _setVideoSeekSliderValue)
            {
                _mediaPlayerDshow.Control.Seek(_videoSeekSlider.ValueMin * _mediaPlayerDshow.Info.GetDuration());
                _setVideoSeekSliderValue = _videoSeekSlider.ValueMin;
            }

        }
        else
        {
            if (_mediaPlayer && _videoSeekSlider && _videoSeekSlider.ValueMin != _setVideoSeekSliderValue)
            {
                _mediaPlayer.Control.Seek(_videoSeekSlider.ValueMin * _mediaPlayer.Info.GetDuration());
                _setVideoSeekSliderValue = _videoSeekSlider.ValueMin;
            }
        }

    }
    public void OnVideoSliderDown()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                _wasPlayingOnScrub = _mediaPlayerDshow.Control.IsPlaying();
                if (_wasPlayingOnScrub)
                {
                    _mediaPlayerDshow.Control.Pause();
                }
                OnVideoSeekSlider();
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                _wasPlayingOnScrub = _mediaPlayer.Control.IsPlaying();
                if (_wasPlayingOnScrub)
                {
                    _mediaPlayer.Control.Pause();
                }
                OnVideoSeekSlider();
            }
        }

    }
    public void OnVideoSliderUp()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                if (_wasPlayingOnScrub)
                {
                    _mediaPlayerDshow.Control.Play();
                    _wasPlayingOnScrub = false;
                }
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                if (_wasPlayingOnScrub)
                {
                    _mediaPlayer.Control.Play();
                    _wasPlayingOnScrub = false;
                }
            }
        }
    }

    bool IsMediaValid(MediaPlayer media)
    {
        return !(media == null || media.TextureProducer == null);
    }

    public string OnGetVideoStatus()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                if (_mediaPlayerDshow.Control.IsPlaying())
                {
                    return "Play";
                }
                else if (_mediaPlayerDshow.Control.IsPaused())
                {
                    return "Pause";
                }
                else
                {
                    return "Stop";
                }
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                if (_mediaPlayer.Control.IsPlaying())
                {
                    return "Play";
                }
                else if (_mediaPlayer.Control.IsPaused())
                {
                    return "Pause";
                }
                else
                {
                    return "Stop";
                }
            }
        }
        return "None";
    }

    public string OnGetVideoName()
    {
        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                string szPath = _mediaPlayerDshow.m_VideoPath;
                if (szPath.Length > 0)
                {
                    return Path.GetFileName(szPath);
                }
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                string szPath = _mediaPlayer.m_VideoPath;
                if (szPath.Length > 0)
                {
                    return Path.GetFileName(szPath);
                }
            }
        }

        return "None";
    }


    public double OnGetVideoTimeLength()
    {
        double dTime = 0;

        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                if (_mediaPlayerDshow.Info != null)
                {
                    if (_mediaPlayerDshow.Info.GetDuration() > 0)
                    {
                        _mediaPlayerDshow.Control.GetCurrentTime();

                        dTime = _mediaPlayerDshow.Info.GetDuration() * 1000;
                        return dTime;
                    }
                }
            }
        }
        else
        {
            if (_mediaPlayer)
            {
                if (_mediaPlayer.Info != null)
                {
                    if (_mediaPlayer.Info.GetDuration() > 0)
                    {
                        _mediaPlayer.Control.GetCurrentTime();

                        dTime = _mediaPlayer.Info.GetDuration() * 1000;
                        return dTime;
                    }
                }
            }
        }

        return 0;
    }


    public double OnGetVideoCurTime()
    {
        double dTime = 0;

        if (ScreenManager2.Instance.using4KApi)
        {
            if (_mediaPlayerDshow)
            {
                if (_mediaPlayerDshow.Info != null)
                {
                    if (_mediaPlayerDshow.Info.GetDuration() > 0)
                    {
                        dTime = _mediaPlayerDshow.Control.GetCurrentTime() * 1000;
                        return dTime;
                    }

                }

            }
        }
        else
        {
            if (_mediaPlayer)
            {
                if (_mediaPlayer.Info != null)
                {
                    if (_mediaPlayer.Info.GetDuration() > 0)
                    {
                        dTime = _mediaPlayer.Control.GetCurrentTime() * 1000;
                        return dTime;
                    }

                }

            }
        }     
        return 0;
    }

    //플레이어 동기화 조절
    public bool usingSyncPause = false;
    float fSyncPauseTime;
    float fSyncPaueWaitTime = 0;

    public void OnSyncPlayerPauseTime(float fPauseTime)
    {
        OnMoviePause();
        usingSyncPause = true;
        fSyncPauseTime = 0;
        fSyncPaueWaitTime = fPauseTime*0.001f;
    }


    public void UpdateTimers()
    {
        if (usingWaitReady)
        {
            fwaitReadyTime += Time.deltaTime;
            if (fwaitReadyTime > fWaitReadyEndTime)
            {
                fwaitReadyTime = 0;
                usingWaitReady = false;
                OnMoviePlayReadyComplete();
            }
        }

        if (usingSyncPause)
        {
            fSyncPauseTime += Time.deltaTime;
            if(fSyncPauseTime > fSyncPaueWaitTime)
            {
                usingSyncPause = false;
                OnMovieUnPause();
            }
        }
    }
    public void OnSyncPlayerTime(double nMaterTime)
    {
        masterTime = nMaterTime;

        if (ScreenManager2.Instance.using4KApi)
        {
            slaveTime = _mediaPlayerDshow.Control.GetCurrentTime() * 1000;
        }
        else
        {
            slaveTime = _mediaPlayer.Control.GetCurrentTime() * 1000;
        }

        if (masterTime - slaveTime > 0)
        {
            isFast = false;
        }
        else
        {
            isFast = true;
        }

        deltaTime = Mathf.Abs((float)masterTime - (float)slaveTime);

        if (deltaTime > _toleranceMinMs
           && deltaTime < _toleranceMaxMs)
        {
            needSyncPlayer = true;

            if (isFast)
            {
                //- Playear벌어짐
                if (ScreenManager2.Instance.using4KApi)
                {
                    _mediaPlayerDshow.Control.SeekFast((masterTime - _toleranceMinMs * _toleranceIntepo) / 1000.0);
                    if (_mediaPlayerDshow.Control.IsPaused())
                    {
                        _mediaPlayerDshow.Control.Play();
                    }
                }
                else
                {
                    _mediaPlayer.Control.SeekFast((masterTime - _toleranceMinMs * _toleranceIntepo) / 1000.0);
                    if (_mediaPlayer.Control.IsPaused())
                    {
                        _mediaPlayer.Control.Play();
                    }
                }

            }
            else
            {
                //- Playear더짐
                if (ScreenManager2.Instance.using4KApi)
                {
                    _mediaPlayerDshow.Control.SeekFast((masterTime + _toleranceMinMs * _toleranceIntepo) / 1000.0);
                    if (_mediaPlayerDshow.Control.IsPaused())
                    {
                        _mediaPlayerDshow.Control.Play();
                    }
                }
                else
                {
                    _mediaPlayer.Control.SeekFast((masterTime + _toleranceMinMs * _toleranceIntepo) / 1000.0);
                    if (_mediaPlayer.Control.IsPaused())
                    {
                        _mediaPlayer.Control.Play();
                    }
                }
            }
        }
    }

    public void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode _ErrCode)
    {

        switch (et)
        {
            case MediaPlayerEvent.EventType.ReadyToPlay:
                break;
            case MediaPlayerEvent.EventType.Started:
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                _state = PlaybackState.stop;


                if (MappingDataManager.Instance.commSettingData.bStartCommMode)
                {
                    //- 뒤로 감기
                    OnMovieRewindPause();
                    NetworkSyncClient.Instance.SendClientPlayEnd();

                    if (MappingDataManager.Instance.isWaitMovie)
                    {
                        ScreenManager2.Instance.OnWaitMoviePlay();
                    }
                }

                if (MappingDataManager.Instance.serialCommData.bStartCommMode)
                {
                    OnMovieRewindPause();
                    SerialSocket.Instance.OnMoveEndForSerialComm();

                    if (MappingDataManager.Instance.isWaitMovie)
                    {
                        ScreenManager2.Instance.OnWaitMoviePlay();
                    }
                }

                if (MappingDataManager.Instance.commSettingData.bStartKeyCommMode)
                {
                    OnMovieRewindPause();

                    if (MappingDataManager.Instance.isWaitMovie)
                    {
                        ScreenManager2.Instance.OnWaitMoviePlay();
                    }
                }

                break;
            case MediaPlayerEvent.EventType.Closing:
                break;
            case MediaPlayerEvent.EventType.Error:
                break;
            default:
                break;
        }

    }

    void OnMovieEndForSerialComm()
    {
        SerialSocket.Instance.OnMoveEndForSerialComm();
    }
}
