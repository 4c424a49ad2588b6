using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// CaptureController (window and desktop capture) and MP_InputPassthrough (mouse and sensor pass-through).
public class InputPassthroughTests
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr User32Stub_RegisterWindow(string title, int w, int h);
    [DllImport("user32.dll")] static extern void User32Stub_Reset();
    [DllImport("user32.dll")] static extern int User32Stub_PostedCount();
    [DllImport("user32.dll")] static extern bool User32Stub_GetPosted(int i, out IntPtr hwnd, out uint msg, out IntPtr wParam, out IntPtr lParam);

    // The display point (480, 810) of the 1920x1080 projector maps to the source point (0.25, 0.75).
    static readonly Vector3 OnSource = new Vector3(480, 810, 0), OffScreen = new Vector3(-300, -300, 0);

    static BellenixScene Scene(string setting = null)
    {
        string dir = TestFolder.Make();
        if (setting != null) File.WriteAllText(Path.Combine(dir, "mousesetting.txt"), setting);
        BellenixScene s = BellenixScene.Build(dir);
        s.screenManager.OnSetWindowScreen();
        s.Run(1);
        return s;
    }

    static string Tuio(int port, string extra = "") => "usemouse: 1\ntuiohost: 127.0.0.1\ntuioport: " + port + "\n" + extra;

    static UdpClient Listener() => new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    static int PortOf(UdpClient u) => ((IPEndPoint)u.Client.LocalEndPoint).Port;
    static int FreePort() { using (UdpClient u = Listener()) return PortOf(u); }

    static void Click(bool down) { UnityHost.SetMouseButton(0, down); UnityHost.Step(1); }

    // The OSC messages (address, args...) of every bundle waiting at the listener.
    static List<object[]> Drain(UdpClient u)
    {
        var msgs = new List<object[]>();
        var from = new IPEndPoint(IPAddress.Any, 0);
        while (u.Available > 0) { byte[] b = u.Receive(ref from); Read(b, 0, b.Length, msgs); }
        return msgs;
    }

    static void Read(byte[] b, int p, int end, List<object[]> into)
    {
        string addr = Str(b, ref p);
        if (addr == "#bundle")
        {
            for (p += 8; p < end;) { int n = Int(b, ref p); Read(b, p, p + n, into); p += n; }
            return;
        }
        var m = new List<object> { addr };
        foreach (char t in Str(b, ref p).Substring(1))
            m.Add(t == 'i' ? Int(b, ref p) : t == 'f' ? BitConverter.Int32BitsToSingle(Int(b, ref p)) : (object)Str(b, ref p));
        into.Add(m.ToArray());
    }

    static string Str(byte[] b, ref int p)
    {
        int len = Array.IndexOf(b, (byte)0, p) - p;
        string s = Encoding.UTF8.GetString(b, p, len);
        p += (len / 4 + 1) * 4;
        return s;
    }

    static int Int(byte[] b, ref int p) { int v = BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(p)); p += 4; return v; }

    static IEnumerable<object[]> Cur(List<object[]> msgs, string cmd) => msgs.Where(m => (string)m[0] == "/tuio/2Dcur" && (string)m[1] == cmd);

    // A TUIO 2Dcur frame as a sensor sends it: alive ids, one set per touch (session, x, y), fseq.
    static void SendSensor(int port, int fseq, params (int s, float x, float y)[] touches)
    {
        var msgs = new List<object[]> { new object[] { "alive" }.Concat(touches.Select(t => (object)t.s)).ToArray() };
        msgs.AddRange(touches.Select(t => new object[] { "set", t.s, t.x, t.y, 0f, 0f, 0f }));
        msgs.Add(new object[] { "fseq", fseq });
        var b = new List<byte>();
        Put(b, "#bundle");
        b.AddRange(new byte[8]);
        foreach (object[] m in msgs)
        {
            var e = new List<byte>();
            Put(e, "/tuio/2Dcur");
            Put(e, "," + string.Concat(m.Select(a => a is int ? 'i' : a is float ? 'f' : 's')));
            foreach (object a in m)
                if (a is string str) Put(e, str);
                else e.AddRange(BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(a is int i ? i : BitConverter.SingleToInt32Bits((float)a))));
            b.AddRange(BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(e.Count)));
            b.AddRange(e);
        }
        using (var u = new UdpClient()) u.Send(b.ToArray(), b.Count, new IPEndPoint(IPAddress.Loopback, port));
    }

    static void Put(List<byte> b, string s)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(s);
        b.AddRange(bytes);
        b.AddRange(new byte[4 - bytes.Length % 4]);
    }

    // Frames run until the condition holds (the sensor receiver works on its own thread).
    static bool StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 300; i++)
        {
            UnityHost.Step(1);
            if (done()) return true;
            Thread.Sleep(5);
        }
        return false;
    }

    // ---- CaptureController ----

    [Fact]
    public void WindowCaptureStartsWhenTitleAppearsAndSearchesAgainWhenItGoes()
    {
        BellenixScene s = Scene();
        CaptureController c = s.capture;
        c.OnStatCaptureLogic("Player");
        s.Run(180);
        Assert.False(c.uwcTextureWin.isValid());

        CapturedWindow w = s.windowList.AddWindow("Player", 640, 480);
        s.Run(60 * 7);
        Assert.True(c.uwcTextureWin.isValid());
        Assert.True(c.imgTargetWint.enabled);
        Assert.Equal(w.id, c.findWindowID);

        s.windowList.RemoveWindow(w.id);
        s.Run(90);
        Assert.False(c.uwcTextureWin.isValid());
        Assert.False(c.imgTargetWint.enabled);

        s.windowList.AddWindow("Player", 320, 200);
        s.Run(60 * 9);
        Assert.True(c.uwcTextureWin.isValid());
        Assert.Equal(320, c.uwcTextureWin.texture.width);
    }

    [Fact]
    public void DesktopIndicesStartBothCapturesOnlyWhenInRange()
    {
        BellenixScene s = Scene();
        CaptureController c = s.capture;
        c.OnSetDesktopIndex(1, 0);
        Assert.Equal(1, c.uwcTextureLeft.id);
        Assert.Equal(0, c.uwcTextureRight.id);
        Assert.True(c.uwcTextureLeft.isValid() && c.uwcTextureRight.isValid());
        Assert.True(c.imgTargetLeft.enabled && c.imgTargetRight.enabled);

        c.OnSetDesktopIndex(-1, 0);
        Assert.Equal(1, c.uwcTextureLeft.id);
    }

    [Fact]
    public void CapturingTextureReachesTheImageEachFrame()
    {
        BellenixScene s = Scene();
        CaptureController c = s.capture;
        s.windowList.AddWindow("Player", 640, 480);
        c.OnStatCaptureLogic("Player");
        s.Run(60 * 6);
        Texture2D tex = c.uwcTextureWin.texture;
        Assert.Equal(640, tex.width);
        Assert.Same(tex, c.imgTargetWint.material.mainTexture);

        c.OnSetDesktopIndex(0, 1);
        c.OnStartCaptureType(ScreenType.Desktop);
        s.Run(1);
        Assert.Same(tex, c.imgTargetWint.material.mainTexture);
        Assert.Same(c.uwcTextureLeft.texture, c.imgTargetLeft.material.mainTexture);
        Assert.Same(c.uwcTextureRight.texture, c.imgTargetRight.material.mainTexture);
        Assert.NotSame(c.imgTargetLeft.material.mainTexture, c.imgTargetRight.material.mainTexture);
        // The window image fills its 1920x1080 source; the desktop images its left and right half.
        Assert.Equal(new Vector2(1920, 1080), c.imgTargetWint.rectTransform.rect.size);
        foreach (var (image, left) in new[] { (c.imgTargetLeft, -960f), (c.imgTargetRight, 0f) })
            Assert.Equal(new Rect(left, -540, 960, 1080), new Rect((Vector2)image.transform.localPosition + image.rectTransform.rect.min, image.rectTransform.rect.size));
    }

    [Fact]
    public void StopCaptureStopsOneKindOrAll()
    {
        BellenixScene s = Scene();
        CaptureController c = s.capture;
        s.windowList.AddWindow("Player", 640, 480);
        c.OnStatCaptureLogic("Player");
        s.Run(60 * 6);
        c.OnSetDesktopIndex(0, 1);

        c.OnStopCapture(ScreenType.Desktop);
        Assert.False(c.uwcTextureLeft.isValid() || c.uwcTextureRight.isValid());
        Assert.False(c.imgTargetLeft.enabled || c.imgTargetRight.enabled);
        Assert.True(c.uwcTextureWin.isValid());

        c.OnSetDesktopIndex(0, 1);
        c.OnStopAllCapture();
        Assert.False(c.uwcTextureWin.isValid() || c.uwcTextureLeft.isValid() || c.uwcTextureRight.isValid());
        Assert.False(c.imgTargetWint.enabled || c.imgTargetLeft.enabled || c.imgTargetRight.enabled);
    }

    [Fact]
    public void SavedWindowSourceIsCapturedAfterARestart()
    {
        string dir = TestFolder.Make();
        BellenixScene s = BellenixScene.Build(dir);
        s.Run(1);
        s.screenManager.OnSetWindowScreen();
        s.screenManager.windowName = "Player";
        s.mappingData.SaveData();

        s = BellenixScene.Build(dir);
        s.windowList.AddWindow("Player", 640, 480);
        s.Run(60 * 6);
        Assert.True(s.capture.uwcTextureWin.isValid());
    }

    [Fact]
    public void LoadedDesktopSourceStartsBothDesktopCaptures()
    {
        BellenixScene s = Scene();
        s.screenManager.OnSeDesktopScreen();
        s.screenManager.desktopIndex1 = 1;
        s.screenManager.desktopIndex2 = 0;
        s.mappingData.SaveData();
        Assert.True(s.mappingData.LoadData());
        Assert.True(s.capture.uwcTextureLeft.isValid() && s.capture.uwcTextureRight.isValid());
        Assert.Equal((1, 0), (s.capture.uwcTextureLeft.id, s.capture.uwcTextureRight.id));
    }

    // ---- MP_InputPassthrough ----

    [Theory]
    [InlineData(1, MP_InputPassthrough.Backend.TUIO)]
    [InlineData(2, MP_InputPassthrough.Backend.PostMessage)]
    public void MouseSettingBecomesTheStartConfiguration(int usemouse, MP_InputPassthrough.Backend expected)
    {
        int tuio = FreePort(), sensor = FreePort();
        BellenixScene s = Scene("usemouse: " + usemouse + "\nhwnd: \"Target\"\ntuiohost: localhost\ntuioport: " + tuio +
            "\nmarker: 1\ndebuglog: 1\nusesensor: 1\nsensorport: " + sensor +
            "\nsensorrect: 0.1,0.2,0.5,0.6\nsensorflipx: 1\nsensorflipy: 0\nsensormax: 3\n");
        MP_InputPassthrough p = s.passthrough;
        Assert.True(p.usePassthrough);
        Assert.Equal(expected, p.backend);
        Assert.Equal("Target", p.targetWindowTitle);
        Assert.Equal(("localhost", tuio, sensor, 3), (p.tuioHost, p.tuioPort, p.sensorPort, p.sensorMaxPoints));
        Assert.True(p.showDebugMarker && p.debugLog && p.useSensor && p.sensorFlipX && !p.sensorFlipY);
        Assert.Equal(new Rect(0.1f, 0.2f, 0.5f, 0.6f), p.sensorRect);
    }

    [Fact]
    public void MouseOnProjectorIsSentAsTuioCursorAndHover()
    {
        using UdpClient peer = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OnSource;
        s.Run(1);
        object[] hover = Drain(peer).Single(m => (string)m[0] == "/mm/hover");
        Assert.Equal(0.25f, (float)hover[2], 3);
        Assert.Equal(0.25f, (float)hover[3], 3);

        Click(true);
        List<object[]> down = Drain(peer);
        object[] set = Cur(down, "set").Single();
        Assert.Equal(0.25f, (float)set[3], 3);
        Assert.Equal(0.25f, (float)set[4], 3);
        Assert.Equal(new object[] { "/tuio/2Dcur", "alive", set[2] }, Cur(down, "alive").Single());

        Click(false);
        Assert.Equal(2, Cur(Drain(peer), "alive").Single().Length);

        // Moves are sent at most every moveSendInterval (here 0.5 s after the down).
        s.passthrough.moveSendInterval = 0.5f;
        UnityHost.MousePosition = new Vector3(960, 540, 0);
        s.Run(20);
        Assert.Empty(Drain(peer));
        s.Run(20);
        Assert.Single(Drain(peer), m => (string)m[0] == "/mm/hover");
    }

    [Fact]
    public void SpoutPressIsMappedOverTheWholeSpoutImage()
    {
        using UdpClient peer = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        s.screenManager.OnSetSpoutScreen();
        s.multiScreen.OnNetPlayRunMode();
        // 62 % across and 75 % up display 1.
        UnityHost.MousePosition = new Vector3(1190.4f, 810, 0);
        s.Run(1);
        Click(true);
        object[] set = Cur(Drain(peer), "set").Single();
        Assert.Equal(0.62f, (float)set[3], 3);
        Assert.Equal(0.25f, (float)set[4], 3);
    }

    [Fact]
    public void MouseClickIsPostedToTheTargetWindow()
    {
        User32Stub_Reset();
        IntPtr hwnd = User32Stub_RegisterWindow("Target", 800, 600);
        BellenixScene s = Scene("usemouse: 2\nhwnd: Target\n");
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OnSource;
        s.Run(1);
        Click(true);
        Click(false);

        var posted = new List<(uint msg, long l)>();
        for (int i = 0; i < User32Stub_PostedCount(); i++)
        {
            User32Stub_GetPosted(i, out IntPtr h, out uint msg, out IntPtr w, out IntPtr l);
            Assert.Equal(hwnd, h);
            posted.Add((msg, (long)l));
        }
        Assert.Equal(new uint[] { 0x200, 0x201, 0x202 }, posted.Select(m => m.msg));
        long down = posted[1].l;
        Assert.Equal((200L, 150L), (down & 0xFFFF, down >> 16));
    }

    [Fact]
    public void SensorTouchesAreRelayedThroughSensorRectAndFlip()
    {
        using UdpClient peer = Listener();
        int sensor = FreePort();
        BellenixScene s = Scene(Tuio(PortOf(peer), "usesensor: 1\nsensorport: " + sensor + "\nsensorrect: 0.5,0,0.5,1\nsensorflipx: 1\n"));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OffScreen;
        s.Run(1);

        var got = new List<object[]>();
        SendSensor(sensor, 1, (5, 0.2f, 0.3f));
        Assert.True(StepUntil(() => { got.AddRange(Drain(peer)); return Cur(got, "set").Any(); }));
        object[] set = Cur(got, "set").Single();
        Assert.Equal(0.9f, (float)set[3], 3);
        Assert.Equal(0.3f, (float)set[4], 3);

        got.Clear();
        SendSensor(sensor, 2);
        Assert.True(StepUntil(() => { got.AddRange(Drain(peer)); return Cur(got, "alive").Any(a => a.Length == 2); }));
    }

    [Fact]
    public void SensorRelaysAtMostSensorMaxPoints()
    {
        using UdpClient peer = Listener();
        int sensor = FreePort();
        BellenixScene s = Scene(Tuio(PortOf(peer), "usesensor: 1\nsensorport: " + sensor + "\nsensormax: 2\n"));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OffScreen;
        s.Run(1);

        var got = new List<object[]>();
        SendSensor(sensor, 1, (1, 0.1f, 0.1f), (2, 0.5f, 0.5f), (3, 0.9f, 0.9f));
        Assert.True(StepUntil(() => { got.AddRange(Drain(peer)); return Cur(got, "set").Any(); }));
        Assert.Equal(2, Cur(got, "set").Count());
        Assert.Equal(4, Cur(got, "alive").Last().Length);
    }

    [Fact]
    public void DebugMarkersFollowMouseAndSensor()
    {
        int sensor = FreePort();
        BellenixScene s = Scene("usemouse: 0\nmarker: 1\nusesensor: 1\nsensorport: " + sensor + "\n");
        UnityHost.MousePosition = OnSource;
        s.Run(1);
        RectTransform mouse = (RectTransform)GameObject.Find("MP_InputPassthrough_Marker").transform;
        Assert.Equal(-480f, mouse.anchoredPosition.x, 1);
        Assert.Equal(270f, mouse.anchoredPosition.y, 1);

        SendSensor(sensor, 1, (5, 0.2f, 0.3f));
        Assert.True(StepUntil(() => GameObject.Find("MP_SensorMarker_1005") != null));
        RectTransform touch = (RectTransform)GameObject.Find("MP_SensorMarker_1005").transform;
        Assert.Equal(-576f, touch.anchoredPosition.x, 1);
        Assert.Equal(216f, touch.anchoredPosition.y, 1);
    }

    [Fact]
    public void PointersBackendAndReceiverAreReleasedOnDisableAndDestroy()
    {
        using UdpClient peer = Listener();
        int sensor = FreePort();
        BellenixScene s = Scene(Tuio(PortOf(peer), "usesensor: 1\nsensorport: " + sensor + "\n"));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OnSource;
        Click(true);
        Drain(peer);

        s.passthrough.enabled = false;
        Assert.Equal(2, Cur(Drain(peer), "alive").Single().Length);

        Assert.Throws<SocketException>(() => new UdpClient(new IPEndPoint(IPAddress.Any, sensor)));
        UnityEngine.Object.Destroy(s.passthrough.gameObject);
        s.Run(1);
        using (new UdpClient(new IPEndPoint(IPAddress.Any, sensor))) { }
    }

    [Fact]
    public void HeldPointerIsReleasedWhenTheBackendIsRebuilt()
    {
        using UdpClient peer = Listener(), other = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OnSource;
        Click(true);
        Drain(peer);

        s.passthrough.tuioPort = PortOf(other);
        s.Run(1);
        Assert.Equal(2, Cur(Drain(peer), "alive").Single().Length);
    }

    [Fact]
    public void ClickOffTheSourceSendsNothingAndReleaseOffTheSourceSendsUp()
    {
        using UdpClient peer = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        s.multiScreen.OnNetPlayRunMode();
        UnityHost.MousePosition = OffScreen;
        Click(true);
        Click(false);
        Assert.Empty(Drain(peer));

        UnityHost.MousePosition = OnSource;
        Click(true);
        Drain(peer);
        UnityHost.MousePosition = OffScreen;
        s.Run(1);
        Click(false);
        Assert.Equal(2, Cur(Drain(peer), "alive").Single().Length);
    }

    [Fact]
    public void NothingIsSentOutsideRunModeOrWhileADialogIsOpen()
    {
        using UdpClient peer = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        UnityHost.MousePosition = OnSource;
        Click(true);
        Click(false);
        Assert.Empty(Drain(peer));

        s.multiScreen.OnNetPlayRunMode();
        s.messages.bShowDialog = true;
        Click(true);
        Click(false);
        Assert.Empty(Drain(peer));

        s.messages.bShowDialog = false;
        Click(true);
        Assert.Single(Cur(Drain(peer), "set"));
    }

    [Fact]
    public void PreviewSwitchStartsAndStopsSending()
    {
        using UdpClient peer = Listener();
        BellenixScene s = Scene(Tuio(PortOf(peer)));
        UnityHost.MousePosition = OnSource;
        s.buttonBase.switchPreview.IsOn = true;
        Click(true);
        Assert.Single(Cur(Drain(peer), "set"));

        s.buttonBase.switchPreview.IsOn = false;
        Click(false);
        Drain(peer);
        Click(true);
        Assert.Empty(Drain(peer));
    }
}
