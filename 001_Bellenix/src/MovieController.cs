using UnityEngine;
using UnityEngine.UI;


#if UNITY_EDITOR
using UnityEditor;
#endif

using  RenderHeads.Media.AVProVideo;

public class MovieController : MonoBehaviour
{
    [Header(">비디오")]
    public MediaPlayer _mediaPlayer;
    public Slider _videoSeekSlider;
    float _setVideoSeekSliderValue;
    bool _wasPlayingOnScrub;

    [Header(">파일 로드")]
    public MediaPathType _location;



    static MovieController instance;

    public static MovieController Instance
    {
        get { return instance; }
        private set { }
    }

    void Awake()
    {
        SetInstance();
    }

    void Start()
    {
        InitializeVideo();
    }

    void Update()
    {
        UpdateVideo();
    }

    public void SetInstance()
    {
        instance = this;
    }

    public void InitializeVideo()
    {
    }

    public void UpdateVideo()
    {
    }

    public bool OpenVideoFile(string _path)
    {
        _mediaPlayer.AutoStart = false;
        _mediaPlayer.m_VideoPath = _path;
        return _mediaPlayer.OpenMedia(_location, _mediaPlayer.m_VideoPath, false);
    }
    public void OnMovieStop()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Stop();
        }
    }
    public void OnMoviePause()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Pause();
        }
    }

    public void OnMoviePlay()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Play();
        }
    }

    public void OnMovieRewind()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Rewind(false);
        }
    }


    public void OnMovieMuteToggle()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Control.MuteAudio(!_mediaPlayer.AudioMuted);
        }
    }

    public void OnVideoSeekSlider()
    {
        if (_mediaPlayer && _videoSeekSlider && _videoSeekSlider.value != _setVideoSeekSliderValue)
        {
            _mediaPlayer.Control.Seek(_videoSeekSlider.value * _mediaPlayer.Info.GetDuration());
            _setVideoSeekSliderValue = _videoSeekSlider.value;
        }
    }
    public void OnVideoSliderDown()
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
    public void OnVideoSliderUp()
    {
        if (_mediaPlayer && _wasPlayingOnScrub)
        {
            _mediaPlayer.Control.Play();
            _wasPlayingOnScrub = false;
        }
    }
}
