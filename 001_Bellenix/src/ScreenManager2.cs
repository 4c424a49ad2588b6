using System;
using System.Collections.Generic;
using System.IO;
using RenderHeads.Media.AVProVideo;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

// 화면 소스 관리: 소스 종류, 영상 파일/폴더, 대기영상, 해상도
public class ScreenManager2 : MonoBehaviour
{
    [Header(">소스")]
    public ScreenType curScreenType = ScreenType.Movie;
    public bool using4KApi;
    public Switch switch4KMore;
    public Switch switch4KLess;

    [Header(">영상 파일")]
    public bool bLoadMovie;
    public string mediapath = "";
    public Switch switchMovieLoop;

    [Header(">영상 폴더 (실행 폴더 기준)")]
    public bool bLoadFolderMovie;
    public string folder = "movie";
    public Switch switchFolderAlbum;
    List<string> folderMovies = new List<string>();
    int folderIndex = -1;

    [Header(">대기영상")]
    public MediaPlayer waitMediaPlayer;
    public Switch switchWaitMovie;
    public Text txtWaitMoviename;

    [Header(">윈도우/데스크탑")]
    public string windowName = "";
    public int desktopIndex1;
    public int desktopIndex2 = 1;

    [Header(">사용자 해상도")]
    public bool usingCustomResolution;
    public int customWidth = 1920;
    public int customHeight = 1080;
    public int customX;
    public int customY;
    public bool usingCutomTop;
    public InputField inputWidth;
    public InputField inputHeight;
    public InputField inputX;
    public InputField inputY;

    static readonly string[] movieExtensions = { ".mp4", ".mov", ".avi", ".mkv", ".wmv", ".m4v", ".mpg", ".webm" };

    public static ScreenManager2 Instance;
    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // 폴더 재생: 끝난 영상(정지 + 끝 위치) 다음 파일 재생
        if (bLoadFolderMovie && folderIndex >= 0
            && ActorVideoControl.Instance._state == ActorVideoControl.PlaybackState.stop)
        {
            MediaPlayer player = ActorVideoControl.Instance.GetPlayer();
            double duration = player.Info.GetDuration();
            if (duration > 0 && player.Control.GetCurrentTime() >= duration)
            {
                PlayFolderMovie(folderIndex + 1);
            }
        }
    }

    public void OnSetLayout(int layoutIndex)
    {
        MP_MultiScreen.Instance.layout = (MP_MultiScreen.ScreenLayout)layoutIndex;
    }

    public void OnSetResolution(int resolutionIndex)
    {
        MP_MultiScreen.Instance.screen_reslotion = (MP_MultiScreen.ScreenResolution)resolutionIndex;
    }

    public void OnSetCustomResolution(bool on)
    {
        usingCustomResolution = on;
    }

    public void OnSetCustomTop(bool on)
    {
        usingCutomTop = on;
    }

    public void OnSetMovieScreen()
    {
        curScreenType = ScreenType.Movie;
    }

    public void OnSeDesktopScreen()
    {
        curScreenType = ScreenType.Desktop;
    }

    public void OnSetWebScreen()
    {
        curScreenType = ScreenType.Web;
    }

    public void OnSetYoutubeScreen()
    {
        curScreenType = ScreenType.Youtube;
    }

    public void OnSetPlayerScreen()
    {
        curScreenType = ScreenType.Player;
    }

    public void OnSetWindowScreen()
    {
        curScreenType = ScreenType.Window;
    }

    public void OnSetSpoutScreen()
    {
        curScreenType = ScreenType.Spout;
    }

    public void OnSetNDIScreen()
    {
        curScreenType = ScreenType.NDI;
    }

    public void OnSetDesktopIndex(int left, int right)
    {
        desktopIndex1 = left;
        desktopIndex2 = right;
        MP_MultiScreen.Instance.captureController.OnSetDesktopIndex(left, right);
    }

    public void OnSetWindowName(string windowName)
    {
        this.windowName = windowName;
        MP_MultiScreen.Instance.captureController.OnStatCaptureLogic(windowName);
    }

    public void OnSetNDIName(string ndiName)
    {
        MappingDataManager.Instance.strNDIName = ndiName;
    }

    // 4K 스위치 쌍: 다음 영상을 여는 플레이어 (켜짐 = DirectShow)
    public void OnSet4KMore(bool on)
    {
        using4KApi = on;
        if (on)
        {
            ActorVideoControl.Instance.OnSetVideoApiForDirectShow();
        }
        else
        {
            ActorVideoControl.Instance.OnSetVideoApiForWindow();
        }
    }

    public void OnSet4KLess(bool on)
    {
        OnSet4KMore(!on);
    }

    // 반복 재생: 저장값과 재생 중인 영상 (폴더 재생은 영상마다 반복 없음)
    public void OnSetMovieLoop(bool on)
    {
        MappingDataManager.Instance.isLoopMovie = on;
        ActorVideoControl.Instance.OnSetNetPLayLoop(on && !bLoadFolderMovie);
    }

    public void OnSetWaitMovie(bool on)
    {
        MappingDataManager.Instance.isWaitMovie = on;
    }

    /// <summary>
    /// 단일 영상: bLoadMovie 이면 mediapath 를 열고 재생
    /// </summary>
    public void OnSetVideFile()
    {
        if (bLoadMovie && ActorVideoControl.Instance.OpenVideoFile(mediapath))
        {
            ActorVideoControl.Instance.OnMoviePlay();
        }
    }

    public void OnSetMovieFolderStatus(bool on)
    {
        bLoadFolderMovie = on;
        if (!on)
        {
            folderIndex = -1;
        }
    }

    /// <summary>
    /// folder 의 영상 파일을 이름순으로 모아 첫 파일부터 재생 (Update 에서 하나씩 이어감)
    /// </summary>
    public void LoadFolderMovie()
    {
        folderMovies.Clear();
        folderIndex = -1;
        string dir = Path.Combine(Environment.CurrentDirectory, folder);
        if (Directory.Exists(dir))
        {
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Array.IndexOf(movieExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                {
                    folderMovies.Add(file);
                }
            }
            folderMovies.Sort(StringComparer.OrdinalIgnoreCase);
        }

        if (folderMovies.Count > 0)
        {
            PlayFolderMovie(0);
        }
    }

    void PlayFolderMovie(int idx)
    {
        // 마지막 다음: 루프 설정이면 처음부터, 아니면 종료
        if (idx >= folderMovies.Count)
        {
            if (!MappingDataManager.Instance.isLoopMovie)
            {
                folderIndex = -1;
                return;
            }
            idx = 0;
        }

        folderIndex = idx;
        if (ActorVideoControl.Instance.OpenVideoFile(folderMovies[idx]))
        {
            ActorVideoControl.Instance.OnMoviePlay();
        }
    }

    /// <summary>
    /// 대기영상 열기 (반복 재생)
    /// </summary>
    public void OnOpenWaitVideoFile(string fileName)
    {
        MappingDataManager.Instance.waitMmediaName = fileName;
        txtWaitMoviename.text = fileName;
        waitMediaPlayer.AutoStart = false;
        waitMediaPlayer.m_VideoPath = fileName;
        if (waitMediaPlayer.OpenMedia(ActorVideoControl.Instance._location, fileName, false))
        {
            waitMediaPlayer.Control.SetLooping(true);
        }
    }

    /// <summary>
    /// 대기영상을 화면(videoGUI)에 걸고 처음부터 재생
    /// </summary>
    public void OnWaitMoviePlay()
    {
        ActorVideoControl.Instance.videoGUI._mediaPlayer = waitMediaPlayer;
        ActorVideoControl.Instance.videoGUISmall._mediaPlayer = waitMediaPlayer;
        waitMediaPlayer.Control.Seek(0d);
        waitMediaPlayer.Control.Play();
    }

    /// <summary>
    /// 대기영상 정지, 화면은 본 영상 플레이어로 되돌림
    /// </summary>
    public void OnWaitMovieStop()
    {
        waitMediaPlayer.Control.Stop();
        ActorVideoControl.Instance.videoGUI._mediaPlayer = ActorVideoControl.Instance.GetPlayer();
        ActorVideoControl.Instance.videoGUISmall._mediaPlayer = ActorVideoControl.Instance.GetPlayer();
    }
}
