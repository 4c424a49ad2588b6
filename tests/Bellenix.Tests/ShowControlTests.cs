using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

public class ShowControlTests
{
    // The serial device: a pseudo-terminal whose slave is linked as \\.\<port> in the working folder.
    sealed class Pty : IDisposable
    {
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint n, int ms);
        struct PollFd { public int fd; public short events, revents; }

        readonly int fd;
        readonly FileStream io;

        public Pty(string dir, string port)
        {
            fd = posix_openpt(0x102); // O_RDWR | O_NOCTTY
            Assert.True(fd >= 0 && grantpt(fd) == 0 && unlockpt(fd) == 0);
            File.CreateSymbolicLink(Path.Combine(dir, @"\\.\" + port), Marshal.PtrToStringAnsi(ptsname(fd)));
            io = new FileStream(new SafeFileHandle(fd, true), FileAccess.ReadWrite, 1);
        }

        short Poll(int ms)
        {
            var p = new PollFd { fd = fd, events = 1 };
            return poll(ref p, 1, ms) > 0 ? p.revents : (short)0;
        }

        public void Send(params byte[] b) => io.Write(b, 0, b.Length);

        // The bytes the program wrote, until count have come or 3 s have passed.
        public byte[] Read(int count)
        {
            var got = new List<byte>();
            var sw = Stopwatch.StartNew();
            while (got.Count < count && sw.ElapsedMilliseconds < 3000)
                if ((Poll(50) & 1) != 0) got.Add((byte)io.ReadByte());
            return got.ToArray();
        }

        // Nobody holds the device open any more.
        public bool HungUp => (Poll(0) & 0x10) != 0;

        public void Dispose() => io.Dispose();
    }

    // A fresh scene, the test clip in <dir>/movie, the device on COM7 and CommPanel's serial settings:
    // byte 9 = "end", 5 = play clip.mp4, 6 = pause, 7 = stop.
    sealed class Rig : IDisposable
    {
        public readonly string Dir = TestFolder.Make();
        public BellenixScene S;
        public readonly Pty Pty;
        readonly string cwd = Environment.CurrentDirectory;

        public Rig(bool framed = true, string start = "01", string end = "03")
        {
            Directory.CreateDirectory(Path.Combine(Dir, "movie"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "media", "clip.mp4"), Path.Combine(Dir, "movie", "clip.mp4"));
            Environment.CurrentDirectory = Dir;
            S = BellenixScene.Build(Dir);
            S.Run(1);
            Pty = new Pty(Dir, "COM7");
            CommPanel c = S.commPanel;
            c.OnSetComPort("COM7");
            c.OnSetRunStartData(framed);
            c.OnSetStartData(start);
            c.OnSetEndData(end);
            c.OnSetRequestData("9,5,6,7");
            c.OnSetRequestCmd("end,play,pause,stop");
            c.OnSetMovieCmd("-,play,-,-");
            c.OnSetMovieData("-,clip.mp4,-,-");
        }

        public void Start() => S.commPanel.switchSerialMode.IsOn = true;

        // The device sends a byte (framed as set); frames run until its log line is shown, then the next item.
        public void Cmd(byte b)
        {
            S.commPanel.txtReadData.text = "";
            Pty.Send(S.serial.startDataBool ? new[] { Hex(S.serial.startData), b, Hex(S.serial.endData) } : new[] { b });
            RunUntil(S, () => S.commPanel.txtReadData.text != "");
            Assert.Equal("Data:" + b, S.commPanel.txtReadData.text);
            Thread.Sleep(100); // the reader queues the byte's command just after its log line
            S.Run(1);
        }

        static byte Hex(string h) => byte.Parse(h, System.Globalization.NumberStyles.HexNumber);

        public void Dispose()
        {
            UnityHost.Quit();
            Pty.Dispose();
            Environment.CurrentDirectory = cwd;
        }
    }

    static double Ms(MediaPlayer p) => p.Control.GetCurrentTime() * 1000;

    // Frames run, with a little time between for the reading threads, until done or 3 s have passed.
    static void RunUntil(BellenixScene s, Func<bool> done)
    {
        var sw = Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < 3000)
        {
            s.Run(1);
            Thread.Sleep(2);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SerialModeOpensPortSendsEndFrame_SwitchOffOrQuitCloses(bool quit)
    {
        using var r = new Rig();
        r.Start();
        Assert.Equal("Connected : COM7", r.S.commPanel.txtSerialState.text);
        Assert.Equal(new byte[] { 1, 9, 3 }, r.Pty.Read(3));
        Assert.False(r.Pty.HungUp);

        if (quit) UnityHost.Quit();
        else r.S.commPanel.switchSerialMode.IsOn = false;
        Assert.True(r.Pty.HungUp);
        Assert.Equal(quit ? "Connected : COM7" : "Disconnected", r.S.commPanel.txtSerialState.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PlayByte_FramedOrNot_OpensMovieAcksAndPlaysHalfSecondLater(bool framed)
    {
        using var r = new Rig(framed);
        BellenixScene s = r.S;
        MediaPlayer p = s.video._mediaPlayer;
        s.mappingData.serialCommData.useAckBool = true;
        r.Start();
        r.Pty.Read(3);

        r.Cmd(5);
        Assert.Equal(r.Dir + @"\movie\clip.mp4", p.m_VideoPath);
        Assert.NotNull(p.TextureProducer);
        Assert.False(p.Control.IsPlaying());
        Assert.False(s.mappingData.isLoopMovie);
        Assert.Equal(new byte[] { 1, 5, 3 }, r.Pty.Read(3));

        s.Run(31);
        Assert.True(p.Control.IsPlaying());
        Assert.Equal(ActorVideoControl.PlaybackState.Playing, s.video._state);
        Assert.True(s.multiScreen.isRunMode);
        Assert.Equal(Color.white, s.textureCopier.imgRaw.color);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PauseResumesOnPlay_PlayWhilePlayingIgnored_StopShowsWaitMovieOrBlack(bool wait)
    {
        using var r = new Rig();
        BellenixScene s = r.S;
        MediaPlayer p = s.video._mediaPlayer, waitPlayer = s.screenManager.waitMediaPlayer;
        s.mappingData.isWaitMovie = wait;
        if (wait)
        {
            s.screenManager.OnOpenWaitVideoFile(Path.Combine(r.Dir, "movie", "clip.mp4"));
            s.screenManager.OnWaitMoviePlay();
        }
        r.Start();
        r.Cmd(5);
        s.Run(31);
        Assert.False(waitPlayer.Control.IsPlaying());
        Assert.Same(p, s.video.videoGUI._mediaPlayer);
        s.Run(6);

        r.Cmd(6);
        Assert.True(p.Control.IsPaused());
        Assert.Equal(ActorVideoControl.PlaybackState.Pause, s.video._state);
        double at = Ms(p);

        r.Cmd(5);
        Assert.True(p.Control.IsPlaying());
        Assert.True(Ms(p) > at);
        at = Ms(p);
        r.Cmd(5);
        Assert.True(p.Control.IsPlaying());
        Assert.True(Ms(p) > at);

        r.Cmd(7);
        Assert.False(p.Control.IsPlaying());
        Assert.Equal(0, Ms(p));
        Assert.Equal(ActorVideoControl.PlaybackState.stop, s.video._state);
        Assert.False(s.multiScreen.isRunMode);
        Assert.Equal(wait, waitPlayer.Control.IsPlaying());
        Assert.Same(wait ? waitPlayer : p, s.video.videoGUI._mediaPlayer);
        Assert.Equal(wait ? Color.white : Color.black, s.textureCopier.imgRaw.color);
    }

    [Fact]
    public void SerialModeAndAckSwitchedOnWithoutASave_PlayIsAckedAndTheEndSendsTheEndFrame()
    {
        using var r = new Rig();
        MediaPlayer p = r.S.video._mediaPlayer;
        r.S.commPanel.switchAck.IsOn = true;
        r.Start();
        Assert.Equal(new byte[] { 1, 9, 3 }, r.Pty.Read(3));
        r.Cmd(5);
        RunUntil(r.S, () => p.Control.IsPlaying());
        Assert.Equal(new byte[] { 1, 5, 3 }, r.Pty.Read(3));
        r.S.Run(65);
        Assert.Equal(new byte[] { 1, 9, 3 }, r.Pty.Read(3));
        Assert.True(p.Control.IsPaused());
        Assert.False(r.S.multiScreen.isRunMode);
    }

    [Fact]
    public void ByteNoTableHolds_IsLoggedOnly()
    {
        using var r = new Rig();
        r.Start();
        r.Cmd(200);
        r.S.Run(40);
        Assert.Null(r.S.video._mediaPlayer.TextureProducer);
        Assert.False(r.S.multiScreen.isRunMode);
        r.Cmd(5);
        Assert.NotNull(r.S.video._mediaPlayer.TextureProducer);
    }

    [Fact]
    public void PortThatWontOpen_ShowsErrorAndDisconnected()
    {
        using var r = new Rig();
        r.S.commPanel.OnSetComPort("COM9");
        r.Start();
        Assert.Equal("Disconnected", r.S.commPanel.txtSerialState.text);
        Assert.StartsWith("Error opening port", r.S.multiScreen.txtInfo.text);
        Assert.True(r.S.multiScreen.txtInfo.gameObject.activeSelf);

        // Of several ports, one that fails leaves those after it unmade; stopping still closes the rest.
        r.S.serial.strComPort = new[] { "COM9", "COM7" };
        r.S.serial.StartSerialSocket();
        r.S.serial.StopSerialSocket();
    }

    [Fact]
    public void CommPanel_SavedSerialModeStartsPortAtStartup_LatenciesReachVideo()
    {
        using var r = new Rig();
        CommPanel c = r.S.commPanel;
        c.OnSetLatencyMin(40);
        c.OnSetLatencyMax(90);
        c.OnSetLatencyinterpo(0.25f);
        r.Start();
        r.Pty.Read(3);
        r.S.mappingData.SaveData();
        UnityHost.Quit();
        Assert.True(r.Pty.HungUp);

        r.S = BellenixScene.Build(r.Dir);
        r.S.Run(2);
        Assert.True(r.S.mappingData.bReady);
        Assert.Equal(new byte[] { 1, 9, 3 }, r.Pty.Read(3));
        Assert.Equal("Connected : COM7", r.S.commPanel.txtSerialState.text);
        Assert.Equal(new[] { "-", "clip.mp4", "-", "-" }, r.S.serial.movieData);
        Assert.Equal((40f, 90f, 0.25f), (r.S.video._toleranceMinMs, r.S.video._toleranceMaxMs, r.S.video._toleranceIntepo));
        r.Cmd(5);
        Assert.NotNull(r.S.video._mediaPlayer.TextureProducer);
    }

    [Fact]
    public void NetworkSyncClient_MasterLinesRunOnThePlayer_ANewMasterAddressReconnects()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        Assert.True(s.video.OpenVideoFile(Path.Combine(AppContext.BaseDirectory, "media", "clip.mp4")));
        MediaPlayer p = s.video._mediaPlayer;
        TcpListener master = Listen(), next = Listen();
        s.commPanel.OnSetServerIP("127.0.0.1");
        s.commPanel.serverPort = Port(master);
        s.commPanel.OnSetPlayerName("p1");
        s.commPanel.switchRunMode.IsOn = true;
        try
        {
            using (TcpClient peer = Accept(master))
            {
                var writer = new StreamWriter(peer.GetStream()) { AutoFlush = true };
                writer.Write("HELLO\nPLAYREADY\n");
                RunUntil(s, () => p.Control.IsPlaying());
                Assert.True(p.AudioMuted);
                s.Run(25);
                Assert.False(p.Control.IsPlaying());
                Assert.Equal("PLAYREADY p1", new StreamReader(peer.GetStream()).ReadLine());
                writer.Write("SYNC 70\n");
                RunUntil(s, () => Ms(p) > 0);
                Assert.Equal(95, Ms(p), 3);
            }
            s.commPanel.serverPort = Port(next);
            s.Run(1);
            using (TcpClient peer = Accept(next))
            {
                s.client.SendClientPlayEnd();
                Assert.Equal("PLAYEND p1", new StreamReader(peer.GetStream()).ReadLine());
            }
        }
        finally
        {
            UnityHost.Quit();
            master.Stop();
            next.Stop();
        }
    }

    static TcpListener Listen()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        return l;
    }

    static int Port(TcpListener l) => ((IPEndPoint)l.LocalEndpoint).Port;

    [Fact]
    public void NetworkSyncClient_RunModeConnects_ReadyAndEndLines_ReconnectsAfterMasterDrops()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        var master = new TcpListener(IPAddress.Loopback, 0);
        master.Start();
        s.commPanel.OnSetServerIP("127.0.0.1");
        s.commPanel.OnSetServerPort(((IPEndPoint)master.LocalEndpoint).Port);
        s.commPanel.OnSetPlayerName("p1");
        s.commPanel.switchRunMode.IsOn = true;
        try
        {
            using (TcpClient peer = Accept(master))
            {
                s.client.SendClientPlayReady();
                s.client.SendClientPlayEnd();
                var reader = new StreamReader(peer.GetStream());
                Assert.Equal("PLAYREADY p1", reader.ReadLine());
                Assert.Equal("PLAYEND p1", reader.ReadLine());
            }
            Thread.Sleep(100);
            s.client.SendClientPlayEnd();
            using (TcpClient peer = Accept(master))
                Assert.Equal("PLAYEND p1", new StreamReader(peer.GetStream()).ReadLine());
        }
        finally
        {
            UnityHost.Quit();
            master.Stop();
        }
    }

    [Fact]
    public void CommPanel_TypedPortBaudAndLatenciesReachNetworkSyncClientSerialAndVideo_TextThatIsNoNumberIsIgnored()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        using var master = new TcpListener(IPAddress.Loopback, 0);
        master.Start();
        CommPanel c = s.commPanel;
        var typed = new[] { (c.inputServerIP, "127.0.0.1"), (c.inputServerPort, ((IPEndPoint)master.LocalEndpoint).Port.ToString()),
            (c.inputBaudRate, "115200"), (c.inputLatencyMin, "40"), (c.inputLatencyMax, "90"), (c.inputLatencyInterpo, "2"), (c.inputLatencyMax, "x") };
        foreach (var (input, text) in typed)
        {
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }
        c.switchRunMode.IsOn = true;
        c.switchSerialMode.IsOn = true;
        using (Accept(master)) { }
        UnityHost.Quit();
        Assert.Equal(115200, s.serial.baudRate);
        Assert.Equal((40f, 90f, 2f), (s.video._toleranceMinMs, s.video._toleranceMaxMs, s.video._toleranceIntepo));
    }

    static TcpClient Accept(TcpListener l)
    {
        var accept = l.AcceptTcpClientAsync();
        Assert.True(accept.Wait(3000));
        accept.Result.ReceiveTimeout = 3000;
        return accept.Result;
    }
}
