using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class VideoTests
{
    static readonly string Clip = Path.Combine(AppContext.BaseDirectory, "media", "clip.mp4");

    // A fresh scene after its first frame (Start), the back-end chosen, the test clip opened.
    static BellenixScene Scene(bool use4K = false, bool open = true)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        s.screenManager.using4KApi = use4K;
        if (open) Assert.True(s.video.OpenVideoFile(Clip));
        return s;
    }

    static double Ms(MediaPlayer p) => p.Control.GetCurrentTime() * 1000;

    static void Raise(Component c, EventTriggerType type) => c.GetComponent<EventTrigger>().Raise(type, null);

    // The show-control master: accepts NetworkSyncClient's connection and reads one line.
    static TcpListener Master(BellenixScene s)
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        s.commPanel.serverIP = "127.0.0.1";
        s.commPanel.serverPort = ((IPEndPoint)l.LocalEndpoint).Port;
        s.commPanel.serverPlayerName = "p1";
        return l;
    }

    static string ReadLine(TcpListener l)
    {
        var accept = l.AcceptTcpClientAsync();
        Assert.True(accept.Wait(5000));
        using TcpClient c = accept.Result;
        c.ReceiveTimeout = 5000;
        string line = new StreamReader(c.GetStream()).ReadLine();
        l.Stop();
        return line;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OpenVideoFile_OpensOnChosenBackEndAndShowsFormat(bool use4K)
    {
        var s = Scene(use4K);
        MediaPlayer chosen = use4K ? s.video._mediaPlayerDshow : s.video._mediaPlayer;
        MediaPlayer other = use4K ? s.video._mediaPlayer : s.video._mediaPlayerDshow;
        Assert.Same(chosen, s.video.GetPlayer());
        Assert.NotNull(chosen.TextureProducer);
        Assert.Null(other.TextureProducer);
        Assert.Equal("", s.video.txtVideoInfo.text);
        s.Run(125);
        Assert.Equal("64x36@" + 10f.ToString("N2"), s.video.txtVideoInfo.text);

        other.OpenMedia(MediaPathType.AbsolutePathOrURL, Clip, true);
        if (use4K) s.video.OnSetVideoApiForDirectShow(); else s.video.OnSetVideoApiForWindow();
        Assert.False(other.Control.IsPlaying());
        Assert.Same(chosen, s.video.videoGUI._mediaPlayer);
        Assert.Same(chosen, s.video.videoGUISmall._mediaPlayer);
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    public void Looping_OffForFolderPlaylistOrReplay(bool folder, bool replay, bool loops)
    {
        var s = Scene(open: false);
        s.screenManager.bLoadFolderMovie = folder;
        Assert.True(s.video.OpenVideoFile(Clip, replay));
        s.video._mediaPlayer.Control.Play();
        s.Run(70);
        Assert.Equal(loops, s.video.IsMoviePlay());
    }

    [Fact]
    public void The4KSwitchPlaysTheNextMovieOnThe4KPlayer()
    {
        var s = Scene(open: false);
        s.screenManager.switch4KMore.IsOn = true;
        s.screenManager.bLoadMovie = true;
        s.screenManager.mediapath = Clip;
        s.screenManager.OnSetVideFile();
        Assert.True(s.video._mediaPlayerDshow.Control.IsPlaying());
        Assert.Same(s.video._mediaPlayerDshow, s.video.videoGUI._mediaPlayer);
        Assert.Null(s.video._mediaPlayer.TextureProducer);

        s.screenManager.switch4KLess.IsOn = true;
        Assert.False(s.screenManager.using4KApi);
        Assert.False(s.video._mediaPlayerDshow.Control.IsPlaying());
        Assert.Same(s.video._mediaPlayer, s.video.videoGUI._mediaPlayer);
    }

    [Fact]
    public void OpenMissingFile_Fails()
    {
        var s = Scene(open: false);
        Assert.False(s.video.OpenVideoFile(Path.Combine(AppContext.BaseDirectory, "media", "none.mp4")));
        s.Run(125);
        Assert.Null(s.video._mediaPlayer.TextureProducer);
        Assert.Equal("", s.video.txtVideoInfo.text);
    }

    [Fact]
    public void Transport_StateAndPositionFollow()
    {
        var s = Scene();
        MediaPlayer p = s.video._mediaPlayer;
        s.video.OnMoviePlay();
        s.Run(30);
        Assert.True(p.Control.IsPlaying());
        Assert.InRange(Ms(p), 480, 520);
        Assert.Same(p.TextureProducer.GetTexture(), s.multiScreen.imgMovieCopy.imgRaw.texture);

        s.video.OnMoviePause();
        Assert.Equal(ActorVideoControl.PlaybackState.Pause, s.video._state);
        double at = Ms(p);
        s.Run(10);
        Assert.Equal(at, Ms(p));
        s.video.OnMovieUnPause();
        s.Run(6);
        Assert.InRange(Ms(p), at + 90, at + 110);
        s.video.OnMoviePlay(true);
        Assert.True(Ms(p) > at);
        s.video.OnMoviePlay();
        Assert.Equal(0, Ms(p));

        s.Run(12);
        s.video.OnMovieStop();
        Assert.Equal(ActorVideoControl.PlaybackState.stop, s.video._state);
        Assert.False(p.Control.IsPlaying());
        Assert.Equal(0, Ms(p));

        s.video.OnMoviePlay();
        s.Run(12);
        s.video.OnMovieRewind();
        Assert.Equal(0, Ms(p));
        Assert.True(p.Control.IsPlaying());
        s.Run(12);
        s.video.OnMovieRewindPause();
        Assert.Equal(0, Ms(p));
        Assert.True(p.Control.IsPaused());

        s.video.OnMovieMuteToggle();
        Assert.True(p.AudioMuted);
        s.video.OnMovieMuteToggle();
        Assert.False(p.AudioMuted);

        s.video.OnMoviePlay();
        s.video.OnSetNetPLayLoop(false);
        s.Run(70);
        Assert.False(p.Control.IsPlaying());
        s.video.OnMovieClose();
        Assert.Null(p.TextureProducer);
    }

    [Fact]
    public void Rewind4K_LeavesHiddenWindowPlayerStopped()
    {
        var s = Scene(use4K: true);
        s.video._mediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, Clip, false);
        s.video.OnMoviePlay();
        s.Run(20);
        s.video.OnMovieRewind();
        Assert.Equal(0, Ms(s.video._mediaPlayerDshow));
        Assert.True(s.video._mediaPlayerDshow.Control.IsPlaying());
        Assert.False(s.video._mediaPlayer.Control.IsPlaying());
    }

    [Fact]
    public void StatusNameLengthAndTime()
    {
        var s = Scene(open: false);
        Assert.Equal("None", s.video.OnGetVideoName());
        Assert.Equal(0, s.video.OnGetVideoTimeLength());
        Assert.True(s.video.OpenVideoFile(Clip));
        Assert.Equal("Stop", s.video.OnGetVideoStatus());
        s.video.OnMoviePlay();
        s.Run(15);
        Assert.Equal("Play", s.video.OnGetVideoStatus());
        Assert.Equal("clip.mp4", s.video.OnGetVideoName());
        Assert.Equal(1000, s.video.OnGetVideoTimeLength(), 3);
        Assert.InRange(s.video.OnGetVideoCurTime(), 230, 270);
        s.video.OnMoviePause();
        Assert.Equal("Pause", s.video.OnGetVideoStatus());
        s.video._mediaPlayer = null;
        Assert.Equal("None", s.video.OnGetVideoStatus());
    }

    [Fact]
    public void PlayReady_MutedPreRollThenStoppedAndReported()
    {
        var s = Scene();
        TcpListener master = Master(s);
        MediaPlayer p = s.video._mediaPlayer;
        s.video.OnMoviePlayReady();
        s.Run(10);
        Assert.True(p.Control.IsPlaying());
        Assert.True(p.AudioMuted);
        s.Run(15);
        Assert.False(p.Control.IsPlaying());
        Assert.Equal(0, Ms(p));
        Assert.Equal("PLAYREADY p1", ReadLine(master));
    }

    [Theory]
    [InlineData(70, 95)]
    [InlineData(-70, -95)]
    [InlineData(30, 0)]
    [InlineData(150, 0)]
    public void SyncPlayerTime_CorrectsOnlyDriftBetween50And100Ms(double drift, double moved)
    {
        var s = Scene();
        MediaPlayer p = s.video._mediaPlayer;
        s.video.OnMoviePlay();
        s.Run(30);
        s.video.OnMoviePause();
        double at = Ms(p);
        s.video.OnSyncPlayerTime(at + drift);
        Assert.Equal(at + moved, Ms(p), 3);
        Assert.Equal(moved != 0, p.Control.IsPlaying());
    }

    [Fact]
    public void SyncPlayerPauseTime_PausesThenResumes()
    {
        var s = Scene();
        MediaPlayer p = s.video._mediaPlayer;
        s.video.OnMoviePlay();
        s.Run(5);
        s.video.OnSyncPlayerPauseTime(200);
        s.Run(10);
        Assert.True(p.Control.IsPaused());
        s.Run(5);
        Assert.True(p.Control.IsPlaying());
    }

    [Fact]
    public void Volume_FromSliderAndFromData()
    {
        var s = Scene();
        Slider slider = s.video.GetComponentInChildren<Slider>();
        MediaPlayer p = s.video._mediaPlayer;
        slider.value = 0.4f;
        Raise(slider, EventTriggerType.PointerDown);
        Assert.Equal(0.4f, p.AudioVolume);
        Assert.Equal(0.4f, s.mappingData.fMovieVolume);
        slider.value = 0.3f;
        Raise(slider, EventTriggerType.Drag);
        Assert.Equal(0.3f, p.AudioVolume);

        s.video.OnSetMovieVolume(0.7f);
        Assert.Equal(0.7f, p.AudioVolume);
        Assert.Equal(0.7f, slider.value);
    }

    [Fact]
    public void SeekScrub_PausesSeeksAndResumes()
    {
        var s = Scene();
        MediaPlayer p = s.video._mediaPlayer;
        s.video.OnMoviePlay();
        s.Run(5);
        Raise(s.video._videoSeekSlider, EventTriggerType.PointerDown);
        Assert.False(p.Control.IsPlaying());
        s.video._videoSeekSlider.ValueMin = 0.5f;
        s.Run(5);
        Assert.Equal(500, Ms(p), 3);
        s.video._videoSeekSlider.ValueMin = 0;
        Assert.Equal(0, Ms(p));
        Raise(s.video._videoSeekSlider, EventTriggerType.PointerUp);
        Assert.True(p.Control.IsPlaying());
    }

    [Theory]
    [InlineData("net", true)]
    [InlineData("serial", true)]
    [InlineData("key", true)]
    [InlineData("key", false)]
    public void EndOfMovie_DispatchesByModeAndPlaysWaitMovie(string mode, bool wait)
    {
        var s = Scene();
        TcpListener master = Master(s);
        MappingDataManager m = s.mappingData;
        m.isLoopMovie = false;
        m.isWaitMovie = wait;
        m.commSettingData.bStartCommMode = mode == "net";
        m.serialCommData.bStartCommMode = mode == "serial";
        m.commSettingData.bStartKeyCommMode = mode == "key";
        MediaPlayer waitPlayer = s.screenManager.waitMediaPlayer;
        if (wait) s.screenManager.OnOpenWaitVideoFile(Clip);
        MediaPlayer p = s.video._mediaPlayer;
        s.multiScreen.isRunMode = true;
        s.video.OnMoviePlay();
        s.Run(70);

        Assert.Equal(mode != "serial", s.multiScreen.isRunMode);
        Assert.Equal(ActorVideoControl.PlaybackState.stop, s.video._state);
        Assert.True(p.Control.IsPaused());
        Assert.Equal(0, Ms(p));
        Assert.Equal(wait, waitPlayer.Control.IsPlaying());
        Assert.Same(wait ? waitPlayer : p, s.video.videoGUI._mediaPlayer);
        if (mode == "net") Assert.Equal("PLAYEND p1", ReadLine(master));
        else master.Stop();

        if (!wait) return;
        s.Run(70);
        Assert.True(waitPlayer.Control.IsPlaying());
        s.screenManager.OnWaitMovieStop();
        Assert.False(waitPlayer.Control.IsPlaying());
        Assert.Same(p, s.video.videoGUI._mediaPlayer);
    }

    [Fact]
    public void LoopOffAndWaitMovieSwitchesAreSaved_AfterARestartTheMovieEndsReportsAndShowsTheWaitMovie()
    {
        string dir = TestFolder.Make();
        var s = BellenixScene.Build(dir);
        s.Run(1);
        TcpListener master = Master(s);
        s.commPanel.switchRunMode.IsOn = true;
        var first = master.AcceptTcpClientAsync();
        Assert.True(first.Wait(5000));
        first.Result.Dispose();
        s.screenManager.switchMovieLoop.IsOn = false;
        s.screenManager.switchWaitMovie.IsOn = true;
        s.screenManager.OnOpenWaitVideoFile(Clip);
        s.screenManager.bLoadMovie = true;
        s.screenManager.mediapath = Clip;
        s.mappingData.SaveData();
        Assert.False(DataFile.Load("loopmovie", "..\\data\\mapping.dat", true));

        s = BellenixScene.Build(dir);
        s.Run(1);
        Assert.True(s.video._mediaPlayer.Control.IsPlaying());
        s.Run(65);
        Assert.Equal("PLAYEND p1", ReadLine(master));
        Assert.Same(s.screenManager.waitMediaPlayer, s.video.videoGUI._mediaPlayer);
        Assert.True(s.screenManager.waitMediaPlayer.Control.IsPlaying());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ScreenManager_OnSetVideFile_OpensAndPlaysWhenLoadMovie(bool load)
    {
        var s = Scene(open: false);
        s.screenManager.bLoadMovie = load;
        s.screenManager.mediapath = Clip;
        s.screenManager.OnSetVideFile();
        Assert.Equal(load, s.video.IsMoviePlay());
        Assert.Equal(load ? "clip.mp4" : "None", s.video.OnGetVideoName());
    }

    [Fact]
    public void ScreenManager_FolderMovies_PlayOneAfterAnother()
    {
        var s = Scene(open: false);
        string dir = Path.Combine(Path.GetDirectoryName(Application.dataPath), "movie");
        Directory.CreateDirectory(dir);
        File.Copy(Clip, Path.Combine(dir, "a.mp4"));
        File.Copy(Clip, Path.Combine(dir, "b.mp4"));
        File.WriteAllText(Path.Combine(dir, "notes.txt"), "");
        s.mappingData.isLoopMovie = false;
        s.screenManager.folder = dir;
        s.screenManager.switchFolderAlbum.IsOn = true;
        s.screenManager.LoadFolderMovie();
        Assert.Equal("a.mp4", s.video.OnGetVideoName());
        s.Run(70);
        Assert.Equal("b.mp4", s.video.OnGetVideoName());
        Assert.True(s.video.IsMoviePlay());
        s.Run(140);
        Assert.Equal("b.mp4", s.video.OnGetVideoName());
        Assert.False(s.video.IsMoviePlay());
    }

    [Fact]
    public void MovieController_TransportAndScrub()
    {
        var s = Scene(open: false);
        MovieController mc = s.movie;
        MediaPlayer p = mc._mediaPlayer;
        Assert.True(mc.OpenVideoFile(Clip));
        mc.OnMoviePlay();
        s.Run(12);
        Assert.True(p.Control.IsPlaying());
        Raise(mc._videoSeekSlider, EventTriggerType.PointerDown);
        Assert.False(p.Control.IsPlaying());
        mc._videoSeekSlider.value = 0.25f;
        Assert.Equal(250, Ms(p), 3);
        mc._videoSeekSlider.value = 0;
        Assert.Equal(0, Ms(p));
        Raise(mc._videoSeekSlider, EventTriggerType.PointerUp);
        Assert.True(p.Control.IsPlaying());

        mc.OnMovieRewind();
        Assert.Equal(0, Ms(p));
        mc.OnMoviePause();
        Assert.True(p.Control.IsPaused());
        mc.OnMovieStop();
        Assert.False(p.Control.IsPlaying() || p.Control.IsPaused());
        mc.OnMovieMuteToggle();
        Assert.True(p.AudioMuted);
        mc.OnMovieMuteToggle();
        Assert.False(p.AudioMuted);
    }

    [Fact]
    public void WarpTestVideoButtons()
    {
        var s = Scene();
        ScreenWarpController w = s.warp;
        MediaPlayer p = s.textureCopier.displayUGUI._mediaPlayer;
        w.OnMovieStop();
        w.OnMoviePlay();
        s.Run(12);
        Assert.True(p.Control.IsPlaying());
        Assert.NotNull(s.textureCopier.imgRaw.texture);
        w.OnMoviePause();
        Assert.True(p.Control.IsPaused());
        w.OnMovieRewind();
        Assert.Equal(0, Ms(p));
        w.OnMoviePlay();
        w.OnMovieStop();
        Assert.False(p.Control.IsPlaying());
        w.OnMovieMuteToggle();
        Assert.True(p.AudioMuted);
        w.OnMovieMuteToggle();
        Assert.False(p.AudioMuted);
    }
}
