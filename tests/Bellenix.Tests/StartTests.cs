using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RenderHeads.Media.AVProVideo;
using UIWidgets.Examples;
using UnityEngine;
using Xunit;

public class StartTests
{
    static readonly string Clip = Path.Combine(AppContext.BaseDirectory, "media", "clip.mp4");

    static BellenixScene Scene(string dir = null)
    {
        var s = BellenixScene.Build(dir ?? TestFolder.Make());
        s.Run(1);
        return s;
    }

    static bool Flag(MonoBehaviour mb, string name) => (bool)typeof(MonoBehaviour).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mb);

    [Fact]
    public void ExampleRuns300FramesWritesMouseSettingAndLogsNoException()
    {
        string dir = TestFolder.Make(), cwd = Environment.CurrentDirectory;
        TextWriter console = Console.Out;
        var log = new StringWriter();
        int rc;
        try
        {
            Environment.CurrentDirectory = dir;
            Console.SetOut(log);
            rc = Program.Main(new[] { "300" });
        }
        finally
        {
            Console.SetOut(console);
            Environment.CurrentDirectory = cwd;
        }

        Assert.Equal(0, rc);
        Assert.Equal(300, Time.frameCount);
        string output = log.ToString();
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("[data] mousesetting.txt created with defaults", output);
        string text = (string)typeof(MappingDataManager).GetField("kDefaultMouseSettingText", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal(text, File.ReadAllText(Path.Combine(dir, "mousesetting.txt")));

        // The same scene after its first frame: every live script (IdleBehaviour too) has woken and started.
        Scene();
        MonoBehaviour[] live = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
        Assert.Contains(live, mb => mb is IdleBehaviour);
        Assert.All(live, mb => Assert.True(Flag(mb, "m_Awoken") && Flag(mb, "m_Started"), mb.name));
    }

    [Fact]
    public void ScreenListPopulator_FillsS1ToS4InOneUpdateAtStart()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        var data = s.screenList.GetComponent<KeyValueListView>().DataSource;
        int changes = 0;
        data.OnChange += () => changes++;
        s.Run(1);

        Assert.Equal(1, changes);
        var expected = Enumerable.Range(1, 4).Select(i => new KeyValuePair<string, string>("S" + i, "Screen" + i));
        Assert.Equal(expected, Enumerable.Range(0, data.Count).Select(i => data[i]));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void SetScreenCount_ShowsAndPlacesTheCentrePanels(int n)
    {
        var s = Scene();
        ScreenLayoutController c = s.screenLayout;
        int w = s.multiScreen.screen_width;
        c.SetScreenCount(n);

        Assert.Equal((n != 3 && n != 4, n == 3, n == 4), (c.objCenter.activeSelf, c.objDualCenter.activeSelf, c.objTrippleCenter.activeSelf));
        if (n == 3) Assert.Equal((w / 2f, -(w / 2f)), (c.recCenterLeft.anchoredPosition.x, c.recCenterRight.anchoredPosition.x));
        if (n == 4) Assert.Equal(((float)w, 0f, (float)-w), (c.recCenter2Left.anchoredPosition.x, c.recCenter2Mid.anchoredPosition.x, c.recCenter2Right.anchoredPosition.x));
    }

    [Fact]
    public void CentrePanelsFollowTheBuiltLayoutAndWidth()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        s.screenManager.OnSetLayout(3);
        s.screenManager.OnSetResolution(0);
        s.Run(1);
        s.mappingData.SaveData();

        s = Scene(dir);
        ScreenLayoutController c = s.screenLayout;
        Assert.Equal((false, true, 640f, -640f), (c.objCenter.activeSelf, c.objDualCenter.activeSelf, c.recCenterLeft.anchoredPosition.x, c.recCenterRight.anchoredPosition.x));
        s.screenManager.OnSetResolution(1);
        s.Run(1);
        Assert.Equal((960f, -960f), (c.recCenterLeft.anchoredPosition.x, c.recCenterRight.anchoredPosition.x));
        s.screenManager.OnSetLayout(1);
        s.Run(1);
        Assert.False(c.objDualCenter.activeSelf);
    }

    [Fact]
    public void VideoTextureCopier_CopiesWhilePlayingKeepsLastCopyWhenPaused()
    {
        var s = Scene();
        MediaPlayer player = s.textureCopier.displayUGUI._mediaPlayer;
        Assert.True(player.OpenMedia(MediaPathType.AbsolutePathOrURL, Clip, false));
        s.Run(1);
        Assert.Null(s.textureCopier.imgRaw.texture);

        player.Play();
        s.Run(1);
        Texture copied = s.textureCopier.imgRaw.texture;
        Assert.NotNull(copied);
        Assert.Same(s.video.videoGUI.mainTexture, copied);

        player.Pause();
        Assert.True(player.OpenMedia(MediaPathType.AbsolutePathOrURL, Clip, false));
        s.Run(2);
        Assert.NotSame(copied, s.video.videoGUI.mainTexture);
        Assert.Same(copied, s.textureCopier.imgRaw.texture);

        player.Play();
        s.Run(1);
        Assert.Same(s.video.videoGUI.mainTexture, s.textureCopier.imgRaw.texture);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StartupHider_HidesItsObjectAfterStartupOnlyWhenNotPro(bool pro)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        Assert.False(ServiceHost.intance.bReady);
        s.mappingData.isPro = pro;
        s.Run(3);

        Assert.True(ServiceHost.intance.bReady);
        Assert.Equal(pro, s.startupHider.gameObject.activeSelf);
    }

    [Fact]
    public void SignatureVerifier_RefusesWithoutKeyDataEmptyMessageOrWrongLength()
    {
        var v = new SignatureVerifier(null);
        Assert.False(v.HaveSecretKey);
        Assert.False(v.VerifySignature("machine-id", new byte[8]));
        Assert.False(v.VerifySignature("", new byte[8]));
        Assert.False(v.VerifySignature("machine-id", new byte[5]));
    }

    [Fact]
    public void SlidersAndSpinnersMoveTheSelectedRectAndMirror_YFlippedOutsideSpout()
    {
        var s = Scene();
        ArrangeController a = s.arrange;
        a.sliderX.ValueMin = 100;
        a.spinnerY.Value = -40;
        a.spinnerSY.Value = 2;
        a.slideScaleX.ValueMin = 3;

        Assert.Equal(new Vector2(100, -40), a.rectMovieSource.anchoredPosition);
        Assert.Equal(new Vector3(3, -2, 1), a.rectMovieSource.localScale);
        Assert.Equal((100, -40, 3f, 2f), (a.spinnerX.Value, a.sliderY.ValueMin, a.spinnerSX.Value, a.slideScaleY.ValueMin));
        Assert.Equal((100, -40, 3f, 2f), (a.posX, a.posY, a.scaleX, a.scaleY));

        // Desktop capture: the window controls move the window rect, never the movie rect.
        s.screenManager.OnSeDesktopScreen();
        a.OnSetWindowResource();
        a.sliderWY.ValueMin = 60;
        Assert.Equal(60, a.rectWinSource.anchoredPosition.y);
        Assert.Equal(new Vector2(100, -40), a.rectMovieSource.anchoredPosition);

        s.screenManager.OnSetSpoutScreen();
        a.OnSetWindowResource();
        a.spinnerWSY.Value = 2;
        a.sliderWX.ValueMin = 25;
        Assert.Equal(new Vector3(1, 2, 1), a.rectSpoutSource.localScale);
        Assert.Equal(25, a.rectSpoutSource.anchoredPosition.x);
        Assert.Equal((2f, 25, 2f, 25), (a.slideScaleWY.ValueMin, a.spinnerWX.Value, a.scaleWinY, a.posWinX));
        Assert.Equal(new Vector2(100, -40), a.rectMovieSource.anchoredPosition);
    }

    [Fact]
    public void ChoosingASourceShowsItsValuesAndPutsThemOnItsRect()
    {
        var s = Scene();
        ArrangeController a = s.arrange;
        Assert.Equal(new Vector3(1, -1, 1), a.rectMovieSource.localScale);
        a.OnSetWindowResource();
        a.OnEnterMenu();
        Assert.Equal(eArrangeType.Movie, a.curArrangeType);

        s.screenManager.OnSetWindowScreen();
        a.OnSetArrangeData(30, 0, 1, 1);
        a.OnSetArrangeDataWin(50, -20, 1.5f, 1);
        Assert.Equal(Vector2.zero, a.rectWinSource.anchoredPosition);
        a.OnEnterMenu();

        Assert.Equal((eArrangeType.Window, a.rectWinSource), (a.curArrangeType, a.curSelRect));
        Assert.Equal(-8000, a.objArrangeUIs[0].GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(new Vector2(50, -20), a.rectWinSource.anchoredPosition);
        Assert.Equal(new Vector3(1.5f, -1, 1), a.rectWinSource.localScale);
        Assert.Equal(new Vector2(30, 0), a.rectMovieSource.anchoredPosition);

        a.OnSetMovieResource();
        Assert.Equal((eArrangeType.Movie, a.rectMovieSource), (a.curArrangeType, a.curSelRect));
        Assert.Equal((30, 0f), (a.spinnerX.Value, a.objArrangeUIs[0].GetComponent<RectTransform>().anchoredPosition.y));
    }

    [Fact]
    public void LoadedWindowArrangementReachesTheWindowRect()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        s.screenManager.OnSetWindowScreen();
        s.arrange.OnSetArrangeDataWin(-70, 15, 1, 2);
        s.mappingData.SaveData();

        s = Scene(dir);
        ArrangeController a = s.arrange;
        Assert.Equal((-70, 15, 1f, 2f), (a.posWinX, a.posWinY, a.scaleWinX, a.scaleWinY));
        Assert.Equal(new Vector2(-70, 15), a.rectWinSource.anchoredPosition);
        Assert.Equal(new Vector3(1, -2, 1), a.rectWinSource.localScale);
        s.mappingData.OnDeleteSaveFile();
        Assert.Equal((Vector2.zero, new Vector3(1, -1, 1)), (a.rectWinSource.anchoredPosition, a.rectWinSource.localScale));
    }

    [Fact]
    public void ResetWithTheMoviePanelCurrentPutsTheWindowRectBack()
    {
        var s = Scene();
        ArrangeController a = s.arrange;
        s.screenManager.OnSetWindowScreen();
        a.OnSetWindowResource();
        a.spinnerWX.Value = 260;
        a.spinnerWSX.Value = 2.5f;
        Assert.Equal(new Vector2(260, 0), a.rectWinSource.anchoredPosition);
        a.switchMovie.IsOn = true;
        s.mappingData.OnDeleteSaveFile();
        Assert.Equal((Vector2.zero, new Vector3(1, -1, 1)), (a.rectWinSource.anchoredPosition, a.rectWinSource.localScale));
    }
}
