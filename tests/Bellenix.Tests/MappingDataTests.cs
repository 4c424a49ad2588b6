using System.IO;
using System.Linq;
using Bellenix.ImageWarp;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MappingDataTests
{
    static BellenixScene Scene(string dir = null)
    {
        var s = BellenixScene.Build(dir ?? TestFolder.Make());
        s.Run(1);
        return s;
    }

    static string DataDir() => Path.GetFullPath(Path.Combine(Application.dataPath, "..", "data"));

    static JObject File(string name) => JObject.Parse(System.IO.File.ReadAllText(Path.Combine(DataDir(), name)));

    // Values that differ from the scene's own, set through the controllers' setters.
    static void SetUp(BellenixScene s)
    {
        s.arrange.OnSetArrangeData(12, -30, 1.5f, 2f);
        s.arrange.OnSetArrangeDataWin(-7, 8, 0.5f, 3f);
        s.buttonBase.OnSetRunMode(true);
        s.buttonBase.OnSetDealyTime(4.5f);
        s.commPanel.OnSetBaudRate(115200);
        s.commPanel.OnSetStartData("AA");
        s.commPanel.inputRequestData.text = "r1,r2";
        s.commPanel.OnSetServerIP("127.0.0.1");
        s.commPanel.OnSetServerPort(7001);
        s.commPanel.OnSetPlayerName("p7");
        s.commPanel.inputKey1.text = "F5";
        s.commPanel.OnSetLatencyMin(40);
        s.screenManager.windowName = "Show Window";
        s.screenManager.customWidth = 1024;
        s.screenManager.customX = 33;
        s.screenManager.OnSetCustomTop(true);
        s.multiScreen.layout = MP_MultiScreen.ScreenLayout.DISPLAY_2;
        s.multiScreen.blend_count = MP_MultiScreen.BlendLevel.BLEND_32;
        s.multiScreen.COLUMNS = 3;
        s.multiScreen.ROWS = 2;
        s.mappingData.fMovieVolume = 0.25f;
        s.Run(1);
        MP_ScreenGrid g = s.multiScreen.getScreenGrids()[1];
        g.meshWarp.cornerOffsetTL = new Vector3(5, 6, 0);
        g.meshWarp.leftBezierHandleB = new Vector3(-2, 9, 0);
        g.grid_array.pCol[1].pRow[1].pt = new Vector2(111, 222);
        g.edge_sides[0].isOpen = true;
        g.edge_sides[0].edgePercent = 12;
        g.edge_masks[3].maskSize = 4;
        g.fScreenGamma2 = 0.7f;
    }

    [Fact]
    public void MouseSettingIsCreatedWhenMissingAndReadAtAwake()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        string path = Path.Combine(dir, "mousesetting.txt");
        Assert.Contains("sensorrect : 0,0,1,1", System.IO.File.ReadAllText(path));
        Assert.True(s.mappingData.mouseSetting.loaded);

        System.IO.File.WriteAllText(path, "// c\nUseMouse : 1 // tuio\nHWND : \"My Show\"\ntuioport: 4000\nsensorrect : 0.1, 0.2 ,0.5,0.6\n");
        s = Scene(dir);
        MouseSettingData ms = s.mappingData.mouseSetting;
        Assert.Equal((1, "My Show", 4000), (ms.usemouse, ms.hwnd, ms.tuioport));
        Assert.Equal((0.1f, 0.2f, 0.5f, 0.6f), (ms.sensorx, ms.sensory, ms.sensorw, ms.sensorh));
    }

    [Fact]
    public void MouseSettingValuesThatDoNotParse()
    {
        string dir = TestFolder.Make();
        System.IO.File.WriteAllText(Path.Combine(dir, "mousesetting.txt"), "tuioport : abc\nsensorrect : 0.5,0.5,2\nmarker : 1\n");
        MouseSettingData ms = Scene(dir).mappingData.mouseSetting;
        Assert.Equal(0, ms.tuioport);
        Assert.Equal((0f, 1f), (ms.sensorx, ms.sensorw));
        Assert.Equal(1, ms.marker);
        Assert.True(ms.loaded);
    }

    [Fact]
    public void SaveWritesEveryKeyWithTheLiveValues()
    {
        var s = Scene();
        SetUp(s);
        s.mappingData.SaveData();
        s.mappingData.SaveDataBackUp();
        s.mappingData.OnSaveBackUp();

        JObject f = File("mapping.dat");
        string[] keys = { "version", "arrangesetting", "runsetting", "minlatency", "maxletency", "latencyinterpo", "serialcommsetting",
            "commsetting", "scene", "loopmovie", "bLoadAlnbum", "isWaitMovie", "waitMmediaName", "rowcount", "colcount", "screencount",
            "screengrid0", "screengrid1", "usingmasks", "loadmasknames", "usingDrawMask", "loadDrawMaskNames",
            "ColorBrightness", "ColorContrast", "ColorGamma", "ColorLevel", "MovieVolume", "strNDIName" };
        Assert.Equal(keys.OrderBy(k => k), f.Properties().Select(p => p.Name).OrderBy(k => k));
        Assert.Equal(12, (int)f["arrangesetting"]["posX"]);
        Assert.Equal(3f, (float)f["arrangesetting"]["scaleWinY"]);
        Assert.Equal(4.5f, (float)f["runsetting"]["DelayStart"]);
        Assert.Equal(115200, (int)f["serialcommsetting"]["socketBaud"]);
        Assert.Equal("r1,r2", (string)f["serialcommsetting"]["requestSocketData"]);
        Assert.Equal("F5", (string)f["commsetting"]["keyPlay"]);
        Assert.Equal(7001, (int)f["commsetting"]["serverPort"]);
        Assert.Equal("Show Window", (string)f["scene"]["windowName"]);
        Assert.True((bool)f["scene"]["bAllwaysTop"]);
        Assert.Equal(2, (int)f["scene"]["layoutIndex"]);
        Assert.Equal(32, (int)f["scene"]["blendCount"]);
        Assert.Equal((3, 2, 2), ((int)f["colcount"], (int)f["rowcount"], (int)f["screencount"]));
        Assert.Equal(40, (int)f["minlatency"]);
        Assert.Equal(0.25f, (float)f["MovieVolume"]);
        JToken g = f["screengrid1"];
        Assert.Equal(5f, (float)g["cornerCurveData"]["handleQuickCornerPos"][0]["x"]);
        Assert.Equal(9f, (float)g["cornerCurveData"]["handleQuickCornerPos"][11]["y"]);
        Assert.Equal(12, g["lsitGrids"].Count());
        Assert.Equal(222f, (float)g["lsitGrids"][4]["y"]);
        Assert.Equal((true, 12f, 4f), ((bool)g["edge_sides_open"][0], (float)g["edge_sides_percent"][0], (float)g["mask_sides_size"][3]));
        Assert.Equal(0.7f, (float)g["fScreenGamma2"]);
        Assert.Equal(256, g["charValues"].Count());

        Assert.True(JToken.DeepEquals(f, File("backup.dat")));
        string log = Directory.GetFiles(Path.Combine(DataDir(), "log")).Single();
        Assert.Matches(@"backup_\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d\.dat$", log);
        Assert.True(JToken.DeepEquals(f, JObject.Parse(System.IO.File.ReadAllText(log))));
    }

    [Fact]
    public void LoadAppliesTheSavedSetupToControllersWidgetsAndGrids()
    {
        var s = Scene();
        SetUp(s);
        s.mappingData.SaveData();

        s.arrange.OnSetArrangeData(0, 0, 1, 1);
        s.arrange.OnSetArrangeDataWin(0, 0, 1, 1);
        s.buttonBase.OnSetRunMode(false);
        s.commPanel.OnSetBaudRate(9600);
        s.commPanel.inputRequestData.text = "";
        s.commPanel.OnSetServerIP("");
        s.commPanel.inputKey1.text = "";
        s.screenManager.customWidth = 1920;
        s.screenManager.OnSetCustomTop(false);
        s.multiScreen.layout = MP_MultiScreen.ScreenLayout.DISPLAY_NONE;
        s.multiScreen.COLUMNS = 4;
        s.mappingData.fMovieVolume = 1f;
        s.video.OnSetMovieVolume(1f);
        s.Run(1);

        Assert.True(s.mappingData.LoadData());
        s.Run(1);
        Assert.Equal((12, -30, 1.5f, 2f), (s.arrange.posX, s.arrange.posY, s.arrange.scaleX, s.arrange.scaleY));
        Assert.Equal((12, 12, 2f), (s.arrange.sliderX.ValueMin, s.arrange.spinnerX.Value, s.arrange.spinnerSY.Value));
        Assert.Equal((-7, 3f), (s.arrange.spinnerWX.Value, s.arrange.slideScaleWY.ValueMin));
        Assert.Equal((true, 4.5f), (s.buttonBase.bStartRunMode, s.buttonBase.DelayStart));
        Assert.Equal((115200, "115200"), (s.commPanel.socketBaud, s.commPanel.inputBaudRate.text));
        Assert.Equal(("r1,r2", "r1,r2"), (s.commPanel.requestSocketData, s.commPanel.inputRequestData.text));
        Assert.Equal(("127.0.0.1", "127.0.0.1", "p7", "F5"), (s.commPanel.serverIP, s.commPanel.inputServerIP.text, s.commPanel.inputPlayerName.text, s.commPanel.inputKey1.text));
        Assert.Equal((1024, "1024", "33"), (s.screenManager.customWidth, s.screenManager.inputWidth.text, s.screenManager.inputX.text));
        Assert.True(s.screenManager.usingCutomTop);
        Assert.Equal((MP_MultiScreen.ScreenLayout.DISPLAY_2, MP_MultiScreen.BlendLevel.BLEND_32, 3, 2),
            (s.multiScreen.layout, s.multiScreen.blend_count, s.multiScreen.COLUMNS, s.multiScreen.ROWS));
        Assert.Equal(3, s.layoutColumn.curColumn);
        Assert.Equal((0.25f, 0.25f), (s.mappingData.fMovieVolume, s.video._mediaPlayer.AudioVolume));
        Assert.True(s.mappingData.bReady);

        MP_ScreenGrid g = s.multiScreen.getScreenGrids()[1];
        Assert.Equal(new Vector3(5, 6, 0), g.meshWarp.cornerOffsetTL);
        Assert.Equal(new Vector3(-2, 9, 0), g.meshWarp.leftBezierHandleB);
        Assert.Equal(new Vector2(111, 222), g.grid_array.pCol[1].pRow[1].pt);
        Assert.Equal((true, 12f, 4f, 0.7f), (g.edge_sides[0].isOpen, g.edge_sides[0].edgePercent, g.edge_masks[3].maskSize, g.fScreenGamma2));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SavedAlwaysOnTopIsRestoredWithAndWithoutCustomResolution(bool custom)
    {
        var s = Scene();
        s.screenManager.OnSetCustomResolution(custom);
        s.screenManager.OnSetCustomTop(true);
        s.mappingData.SaveData();
        s.screenManager.OnSetCustomTop(false);
        Assert.True(s.mappingData.LoadData());
        Assert.True(s.screenManager.usingCutomTop);
        Assert.Equal(custom, s.screenManager.usingCustomResolution);
    }

    [Fact]
    public void AfterARestartThePanelsShowTheLoadedScreenAndTone()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        s.blending.rightSwitch.IsOn = true;
        s.blending.OnSetBlendPercent2(30);
        s.blending.OnApplyBlendPercent2();
        s.blending.OnSetGamma4(0.45f);
        s.colorAdjust.sliderBC.ValueMin = -0.3f;
        s.colorAdjust.OnSetColorProValue(10, 20, 30, 40);
        s.colorAdjust.OnApllyColorPro();
        s.mappingData.SaveData();

        s = Scene(dir);
        var p = s.blending;
        var c = s.colorAdjust;
        Assert.True(p.rightSwitch.IsOn && !p.leftSwitch.IsOn);
        Assert.Equal((30f, 0.45f, -0.3f), (p.OnGetBlendPercent2(), p.OnGetGamma4(), c.sliderBC.ValueMin));
        Assert.Equal(new[] { 10f, 20f, 30f, 40f }, new[] { c.sliderBrightC.ValueMin, c.sliderContrastC.ValueMin, c.sliderGammaC.ValueMin, c.sliderLevelC.ValueMin });
        Assert.Equal(20f, s.colorProcessor.contrast);
    }

    [Fact]
    public void AfterARestartADetailEdgeKeepsItsTableAndChart()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        s.blending.OnBtnSelDetailBlend2();
        s.curveEditor.xInputField.text = "110";
        s.curveEditor.yInputField.text = "40";
        s.curveEditor.OnAddEntryClick(1);
        s.mappingData.SaveData();

        s = Scene(dir);
        Assert.Equal(40, s.multiScreen.getActiveScreen().charValues2[110].y);
        Assert.Contains(s.curveEditor.chart2.GetChartData().DataSets[0].Entries, e => e.Position == 110 && e.Value == 40);
        Assert.Equal(BlendingPanel.BlendType.Detail, s.blending.curBlendType2);
    }

    [Fact]
    public void LoadWithBackupReadsBackupDat()
    {
        var s = Scene();
        s.arrange.OnSetArrangeData(50, 0, 1, 1);
        s.mappingData.SaveDataBackUp();
        s.arrange.OnSetArrangeData(60, 0, 1, 1);
        s.mappingData.SaveData();
        Assert.True(s.mappingData.LoadData(true));
        Assert.Equal(50, s.arrange.posX);
        Assert.True(s.mappingData.LoadData());
        Assert.Equal(60, s.arrange.posX);
    }

    [Fact]
    public void SyncOnAndAChosenNetworkMovie_AfterARestartThatMoviePlays()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        string clip = Path.Combine(System.AppContext.BaseDirectory, "media", "clip.mp4");
        s.commPanel.switchRunMode.IsOn = true;
        s.commPanel.switchMovieSynched.IsOn = true;
        s.commPanel.OnOpenNetVideoFile1(clip);
        Assert.Equal(("clip.mp4", clip), (s.commPanel.movieName1, s.commPanel.txtPathNetFileName1.text));
        s.mappingData.SaveData();

        s = Scene(dir);
        Assert.True(s.commPanel.switchMovieSynched.IsOn);
        Assert.Equal("clip.mp4", s.video.OnGetVideoName());
        Assert.True(s.video.IsMoviePlay());
    }

    [Fact]
    public void LoadDataBackUpRewritesMappingDatThreeSecondsLater()
    {
        var s = Scene();
        s.arrange.OnSetArrangeData(50, 0, 1, 1);
        s.mappingData.SaveDataBackUp();
        s.arrange.OnSetArrangeData(0, 0, 1, 1);
        Assert.True(s.mappingData.LoadData(true));
        DataFile.Save("stale", 1, "..\\data\\mapping.dat");
        s.mappingData.LoadDataBackUp();
        s.Run(170);
        Assert.Equal(new[] { "stale" }, File("mapping.dat").Properties().Select(p => p.Name));
        s.Run(15);
        JObject f = File("mapping.dat");
        Assert.Null(f["stale"]);
        Assert.Equal(50, (int)f["arrangesetting"]["posX"]);
        Assert.False(s.mappingData.usingBackupFile);
    }

    [Fact]
    public void DeleteSaveFileRemovesMappingDatAndResetsControllers()
    {
        var s = Scene();
        SetUp(s);
        s.colorAdjust.OnSetColorProValue(10, 20, 30, 40);
        s.commPanel.txtPathNetFileName1.text = "a.mp4";
        s.mappingData.SaveData();
        s.mappingData.SaveDataBackUp();

        s.mappingData.OnDeleteSaveFile();
        Assert.False(System.IO.File.Exists(Path.Combine(DataDir(), "mapping.dat")));
        Assert.True(System.IO.File.Exists(Path.Combine(DataDir(), "backup.dat")));
        Assert.Null(s.mappingData.screenGridDatas);
        Assert.False(s.mappingData.bReady);
        Assert.Equal((0, 0, 1f, 1f, 0, 1f), (s.arrange.posX, s.arrange.posY, s.arrange.scaleX, s.arrange.scaleWinY, s.arrange.spinnerX.Value, s.arrange.spinnerSX.Value));
        Assert.Equal(0f, s.colorAdjust.sliderContrastC.ValueMin);
        Assert.Equal((false, 0f), (s.buttonBase.bStartRunMode, s.buttonBase.DelayStart));
        Assert.Equal("", s.commPanel.txtPathNetFileName1.text);
    }

    [Fact]
    public void QueriesAnswerFromTheFiles()
    {
        var s = Scene();
        var m = s.mappingData;
        Assert.Equal((false, false, false), (m.isHaveLoadFile(), m.isRunMode(), m.isBackup()));
        m.SaveData();
        Assert.Equal((true, false, false), (m.isHaveLoadFile(), m.isRunMode(), m.isBackup()));
        s.buttonBase.OnSetRunMode(true);
        m.SaveData();
        m.SaveDataBackUp();
        Assert.Equal((true, true, true), (m.isHaveLoadFile(), m.isRunMode(), m.isBackup()));
    }

    [Fact]
    public void CurveDataPacksAndUnpacksTheTwelveHandlesInOrder()
    {
        var s = Scene();
        NativeImageWarp w = s.multiScreen.getScreenGrids()[0].meshWarp;
        var v = Enumerable.Range(1, 12).Select(i => new Vector3(i, -i, 0)).ToArray();
        w.cornerOffsetTL = v[0]; w.cornerOffsetTR = v[1]; w.cornerOffsetBR = v[2]; w.cornerOffsetBL = v[3];
        w.topBezierHandleA = v[4]; w.topBezierHandleB = v[5]; w.rightBezierHandleA = v[6]; w.rightBezierHandleB = v[7];
        w.bottomBezierHandleA = v[8]; w.bottomBezierHandleB = v[9]; w.leftBezierHandleA = v[10]; w.leftBezierHandleB = v[11];

        ScreenQuickCornerData d = s.mappingData.OnGetCurveData(w);
        Assert.Equal(v, d.handleQuickCornerPos);

        d.handleQuickCornerPos[2] = new Vector3(40, 41, 0);
        d.handleQuickCornerPos[9] = new Vector3(90, 91, 0);
        s.mappingData.OnUpdateCurveData(w, d);
        Assert.Equal((v[1], new Vector3(40, 41, 0), v[8], new Vector3(90, 91, 0)),
            (w.cornerOffsetTR, w.cornerOffsetBR, w.bottomBezierHandleA, w.bottomBezierHandleB));
        Assert.Equal(d.handleQuickCornerPos, s.mappingData.OnGetCurveData(w).handleQuickCornerPos);
    }

    [Fact]
    public void VersionLabelIsWrittenIntoEveryFile()
    {
        var s = Scene();
        Assert.NotEqual("", s.versionNumber.Label.text);
        Assert.Equal(s.versionNumber.Label.text, s.mappingData.curVersion);
        s.mappingData.SaveData();
        s.mappingData.SaveDataBackUp();
        Assert.Equal(s.mappingData.curVersion, (string)File("mapping.dat")["version"]);
        Assert.Equal(s.mappingData.curVersion, (string)File("backup.dat")["version"]);
    }

    [Fact]
    public void Startup_LoadsMappingDatWhenPresentThenReportsReady()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        Assert.True(s.serviceHost.bReady);
        Assert.False(s.mappingData.bReady);
        s.arrange.OnSetArrangeData(77, 0, 1, 1);
        s.multiScreen.COLUMNS = 2;
        s.mappingData.SaveData();

        s = Scene(dir);
        Assert.True(s.serviceHost.bReady);
        Assert.True(s.mappingData.bReady);
        Assert.Equal((77, 2), (s.arrange.posX, s.multiScreen.COLUMNS));
    }

    [Fact]
    public void Startup_SavedRunSettingEntersRunModeAfterItsDelay()
    {
        string dir = TestFolder.Make();
        var s = Scene(dir);
        s.buttonBase.OnSetRunMode(true);
        s.buttonBase.OnSetDealyTime(1f);
        s.mappingData.SaveData();

        s = Scene(dir);
        s.Run(58);
        Assert.False(s.multiScreen.isRunMode);
        s.Run(4);
        Assert.True(s.multiScreen.isRunMode && s.buttonBase.switchPreview.IsOn);
    }

    [Fact]
    public void StatisticsDemoSavesLoadsAndDeletes()
    {
        var s = Scene();
        JObject def = File("SaveFile.es3");
        Assert.Equal(123, (int)def["myInteger"]);
        Assert.Equal(7f, (float)def["myKeyArray1"][5]);
        Assert.Equal(100, def["myclass1"].Count());
        JObject own = File("myFile.es3");
        Assert.Null(own["myKey1"]);
        Assert.Equal(123, (int)own["myKey2"]);
        Assert.Equal((123, 123, 123), (s.statistics.myValue, s.statistics.myKey1, s.statistics.myKey2));
        Mission_ResultStatistics[] back = s.statistics.mnissionStatisticsBackLogsLoad;
        Assert.Equal(2, back[0].winGame);
        Assert.Equal(99, back.Count(x => x == null));
    }

    [Fact]
    public void MissingKeysGiveTheDefaultPassed()
    {
        var s = Scene();
        var m = s.mappingData;
        m.SaveData();
        DataFile.DeleteKey("loopmovie", "..\\data\\mapping.dat");
        DataFile.DeleteKey("maxletency", "..\\data\\mapping.dat");
        m.isLoopMovie = false;
        Assert.True(m.LoadData());
        Assert.False(m.isLoopMovie);
        Assert.Equal((0, "0"), (m.maxLatency, s.commPanel.inputLatencyMax.text));
        Assert.Null(DataFile.Load<RunSettingData>("none", "..\\data\\mapping.dat"));
        Assert.Equal(5, DataFile.Load("none", "..\\data\\absent.dat", 5));
    }

    [Fact]
    public void LoadDataOnAMissingFileReturnsFalseAndChangesNothing()
    {
        var s = Scene();
        s.arrange.OnSetArrangeData(9, 0, 1, 1);
        s.commPanel.OnSetServerIP("127.0.0.1");
        Assert.False(s.mappingData.LoadData());
        Assert.False(s.mappingData.LoadData(false, "..\\data\\other.dat"));
        Assert.Equal((9, "127.0.0.1", false), (s.arrange.posX, s.commPanel.serverIP, s.mappingData.bReady));
        Assert.False(Directory.Exists(Path.Combine(DataDir(), "log")));
    }
}
