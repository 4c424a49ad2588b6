using System.Linq;
using AwesomeCharts;
using UnityEngine;
using Xunit;

public class BlendingTests
{
    static BellenixScene Scene()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        return s;
    }

    static Mesh BlendMesh(MP_ScreenGrid g) => g.transform.Find("MP_Blend").GetComponent<MeshFilter>().mesh;

    static float[] Mid(LineChart c) => c.GetChartData().DataSets[0].GetSortedEntries().Select(e => e.Value).ToArray();

    // The user clicks the chart's point at x.
    static LineEntry Pick(LineChart c, float x)
    {
        c.selLineEntryIndicator = new GameObject("Sel").AddComponent<LineEntryIdicator>();
        return c.selLineEntryIndicator.entry = c.GetChartData().DataSets[0].Entries.First(e => e.Position == x);
    }

    [Fact]
    public void Screens_AreBuiltPerLayoutAndColumns()
    {
        var s = Scene();
        Assert.Single(s.multiScreen.getScreenGrids());
        s.screenManager.OnSetLayout((int)MP_MultiScreen.ScreenLayout.DISPLAY_3);
        s.layoutColumn.OnSetColumn(6);
        s.Run(1);
        var grids = s.multiScreen.getScreenGrids();
        Assert.Equal(new[] { 0, 1, 2 }, grids.Select(g => g.screen_id));
        Assert.All(grids, g => Assert.Equal(7 * 5, g.GetComponent<MeshFilter>().mesh.vertexCount));
        Assert.Same(grids[2], s.multiScreen.getScreenByID(2));
        Assert.Same(grids[0], s.multiScreen.getActiveScreen());
        s.multiScreen.showInfor("hello", true);
        Assert.Equal("hello", s.multiScreen.txtInfo.text);
        Assert.True(s.multiScreen.txtInfo.gameObject.activeSelf);
    }

    [Fact]
    public void ToolCommands_ChangeTheActiveScreen_ShowHideAndGridAllScreens()
    {
        var s = Scene();
        s.screenManager.OnSetLayout(2);
        s.Run(1);
        var ms = s.multiScreen;
        ms.activeScreenId = 1;
        ms.OnToolChangeEdge(0, true);
        ms.OnToolChangeBlendPercent(0, 30);
        ms.OnToolChangeEdgeGamma(0.5f, 3);
        ms.OnToolColorBChange(-0.5f);
        ms.OnToolColorProContrast(20);
        MP_ScreenGrid a = ms.getScreenByID(0), b = ms.getScreenByID(1);
        Assert.True(b.edge_sides[0].isOpen && b.edge_sides[0].edgePercent == 30);
        Assert.False(a.edge_sides[0].isOpen);
        Assert.Equal(0.5f, ms.OnToolGetGammaByWay(1, 3));
        Assert.Equal(0.3f, ms.OnToolGetGammaByWay(0, 3));
        Assert.Equal(127, b.charValues4[128].y);
        Assert.Equal(1f, BlendMesh(b).colors.Max(c => c.a));
        Assert.Equal(ColorProcessor.Apply(new Color(1, 1, 0.5f, 1), 0, 20, 0, 0), b.GetComponent<MeshFilter>().mesh.colors[0]);
        ms.OnToolChangeBlendGrid(8);
        ms.OnToolBlendingShowHide(false);
        Assert.Equal(MP_MultiScreen.BlendLevel.BLEND_8, ms.blend_count);
        Assert.All(ms.getScreenGrids(), g => Assert.False(g.transform.Find("MP_Blend").gameObject.activeSelf));
    }

    [Fact]
    public void UpdateGamma_RebuildsTableFromGammaOrDetailPoints()
    {
        var g = Scene().multiScreen.getActiveScreen();
        g.update_gamma(0.5f, false, 1);
        Assert.Equal(0.5f, g.fScreenGamma2);
        Assert.Equal(256, g.charValues2.Count);
        Assert.Equal(new[] { 0f, 127f, 255f }, new[] { 0, 128, 255 }.Select(i => g.charValues2[i].y));
        var set = new LineDataSet { UseBezier = true };
        foreach (var (x, y) in new[] { (255f, 255f), (0f, 0f), (100f, 50f) }) set.AddEntry(new LineEntry(x, y));
        g.DataSets2.Add(set);
        g.update_gamma(0.65f, true, 1);
        Assert.True(g.isDetailSetting2);
        Assert.Equal(50, g.charValues2[100].y);
        Assert.Equal(0.5f, g.fScreenGamma2);
    }

    [Fact]
    public void BasicGraph_DrawsThreePointsAndRewritesTable()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        s.curveEditor.OnSetBasicGraph(0.5f, 1, 0, true);
        Assert.Equal(new[] { 0f, 127f, 255f }, Mid(s.curveEditor.chart2));
        Assert.Equal(127, g.charValues2[128].y);
        g.fScreenGamma4 = 0.2f;
        s.curveEditor.OnSetBasicGraph(-1, 3, 0, false);
        Assert.Equal(new[] { 0f, 204f, 255f }, Mid(s.curveEditor.chart4));
        Assert.Empty(g.DataSets4);
    }

    [Fact]
    public void DetailGraph_FromTableThenFromStoredPoints()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        float at100 = g.charValues[100].y;
        s.curveEditor.OnSetDetailGraph(true, 0, 0, true);
        var pts = s.curveEditor.chart.GetChartData().DataSets[0].GetSortedEntries();
        Assert.Equal(14, pts.Count);
        Assert.Equal(at100, pts.First(e => e.Position == 100).Value);
        Assert.Equal(14, g.DataSets[0].Entries.Count);
        g.DataSets[0].Entries.Clear();
        foreach (var (x, y) in new[] { (255f, 255f), (0f, 0f), (64f, 10f) }) g.DataSets[0].AddEntry(new LineEntry(x, y));
        s.curveEditor.OnSetDetailGraph(false, 0, 0, true);
        Assert.Equal(new[] { 0f, 10f, 255f }, Mid(s.curveEditor.chart));
        Assert.Equal(10, g.charValues[64].y);
    }

    [Fact]
    public void PlusMinusAndAdd_EditTheActiveScreensCurve()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var ed = s.curveEditor;
        ed.OnSetDetailGraph(true, 0, 2, true);
        var e = Pick(ed.chart3, 100);
        float v = e.Value;
        ed.OnButtonPlus(2);
        Assert.Equal(v + 1, g.charValues3[100].y);
        ed.OnButtonMinus(2);
        ed.OnButtonMinus(2);
        Assert.Equal(v - 1, g.charValues3[100].y);
        Assert.Equal(v - 1, g.DataSets3[0].Entries.First(p => p.Position == 100).Value);
        ed.xInputField.text = "30";
        ed.yInputField.text = "5";
        ed.OnAddEntryClick(2);
        Assert.Equal(15, g.DataSets3[0].Entries.Count);
        Assert.Equal(5, g.charValues3[30].y);
        Assert.True(g.isDetailSetting3);
    }

    [Fact]
    public void RemoveSelectedPoint_RemovesThatPoint()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var ed = s.curveEditor;
        ed.OnSetDetailGraph(true, 0, 1, true);
        var e = Pick(ed.chart2, 180);
        ed.OnRemoveSelEntryClick(1);
        var left = ed.chart2.GetChartData().DataSets[0].Entries;
        Assert.Equal(13, left.Count);
        Assert.DoesNotContain(e, left);
        Assert.DoesNotContain(g.DataSets2[0].Entries, p => p.Position == 180);
        Assert.Null(ed.chart2.selLineEntryIndicator);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(255)]
    public void RemoveFirstOrLastPoint_IsRefused(float x)
    {
        var s = Scene();
        var ed = s.curveEditor;
        ed.OnSetDetailGraph(true, 0, 0, true);
        Pick(ed.chart, x);
        ed.OnRemoveSelEntryClick(0);
        Assert.Equal(14, ed.chart.GetChartData().DataSets[0].Entries.Count);
        Assert.Equal("The first and last points cannot be removed!", s.multiScreen.txtInfo.text);
    }

    [Fact]
    public void RemoveWithoutSelection_AsksForAPoint()
    {
        var s = Scene();
        s.curveEditor.OnSetDetailGraph(true, 0, 3, true);
        s.curveEditor.OnRemoveSelEntryClick(3);
        Assert.Equal(14, s.curveEditor.chart4.GetChartData().DataSets[0].Entries.Count);
        Assert.Equal("please, select blend point!", s.multiScreen.txtInfo.text);
    }

    [Fact]
    public void Refresh_SamplesClampedTableAndSavesPointsOnlyForDetail()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var d = s.curveEditor.chart3.GetChartData().DataSets[0];
        d.Entries.Clear();
        foreach (var (x, y) in new[] { (0f, 0f), (128f, 300f), (255f, 200f) }) d.AddEntry(new LineEntry(x, y));
        s.curveEditor.OnRefreshChartForBlendingValueNew(false, false, 2, 0);
        Assert.Equal(256, g.charValues3.Count);
        Assert.Equal(255, g.charValues3[128].y);
        Assert.Equal(255, g.charValues3[255].y);
        Assert.Equal(Enumerable.Range(0, 256).Select(i => (float)i), g.charValues3.Select(p => p.x));
        Assert.Empty(g.DataSets3);
        s.curveEditor.OnRefreshChartForBlendingValueNew(true, true, 2, 0);
        Assert.Equal(new[] { 0f, 300f, 200f }, g.DataSets3[0].GetSortedEntries().Select(e => e.Value));
    }

    [Fact]
    public void LegacyRefresh_CopiesChartIntoActiveScreenEdge0()
    {
        var s = Scene();
        s.screenManager.OnSetLayout(2);
        s.Run(1);
        s.multiScreen.activeScreenId = 1;
        s.curveEditor.OnSetBasicGraph(0.8f, 0, 1, false);
        s.curveEditor.OnInitValue();
        var g = s.multiScreen.getScreenByID(1);
        Assert.Equal(50, s.curveEditor.charValues[128].y);
        Assert.Equal(s.curveEditor.charValues, g.charValues);
        Assert.True(g.isDetailSetting);
        Assert.Equal(178, s.multiScreen.getScreenByID(0).charValues[128].y);
    }

    [Fact]
    public void StartResetsChartsAndPopupsHide()
    {
        var s = Scene();
        var charts = new[] { s.curveEditor.chart, s.curveEditor.chart2, s.curveEditor.chart3, s.curveEditor.chart4 };
        Assert.All(charts, c => Assert.Equal(new[] { 0f, 178f, 255f }, Mid(c)));
        s.curveEditor.OnSetDetailGraph(true, 0, 0, true);
        Pick(s.curveEditor.chart, 40);
        s.curveEditor.chart.ChangeValuePopoup(s.curveEditor.chart.selLineEntryIndicator);
        s.curveEditor.OnClearDetailPopup();
        Assert.False(s.curveEditor.chart.currentValuePopup.gameObject.activeSelf);
        s.curveEditor.InitDefaultCurves();
        Assert.Equal(new[] { 0f, 178f, 255f }, Mid(s.curveEditor.chart));
    }

    [Fact]
    public void EdgeSwitches_TurnEdgesAndMasks()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        s.blending.upSwitch.IsOn = true;
        Assert.True(g.edge_sides[2].isOpen);
        Assert.False(s.blending.imgTabMasks[2].gameObject.activeSelf);
        s.blending.OnSwitchStatus(true, false, false, true);
        Assert.Equal(new[] { true, false, false, true }, g.edge_sides.Select(e => e.isOpen));
        Assert.Equal(new[] { false, true, true, false }, s.blending.imgTabMasks.Select(m => m.gameObject.activeSelf));
    }

    [Fact]
    public void ShowBlending_SwitchShowsAndHidesOverlay()
    {
        var s = Scene();
        var blend = s.multiScreen.getActiveScreen().transform.Find("MP_Blend").gameObject;
        s.blending.OnShowBlendingSwitch();
        s.blending.showBlendingSwitch.IsOn = false;
        Assert.False(BlendingPanel.showBlending);
        Assert.False(blend.activeSelf);
        s.blending.OnShowBlendingSwitch();
        Assert.True(blend.activeSelf);
    }

    [Fact]
    public void GridCount_SetsBlendSteps()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        s.blending.OnSwitchStatus(true, false, false, false);
        s.multiScreen.OnToolChangeBlendPercent(0, 20);
        s.blending.OnSetBlendGridCount(4);
        Assert.Equal(MP_MultiScreen.BlendLevel.BLEND_4, s.multiScreen.blend_count);
        int n4 = BlendMesh(g).vertexCount;
        s.blending.spinnerGridCount.Value = 32;
        Assert.Equal(MP_MultiScreen.BlendLevel.BLEND_32, s.multiScreen.blend_count);
        Assert.Equal(n4 + 28 * 2, BlendMesh(g).vertexCount);
    }

    [Fact]
    public void BlendWidth_AddMinusApply()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var p = s.blending;
        p.rightSwitch.IsOn = true;
        p.OnSetBlendPercent2(20.7f);
        p.OnAddBlendPercent2();
        p.OnAddBlendPercent2();
        p.OnMinusBlendPercent2();
        Assert.Equal(21, p.OnGetBlendPercent2());
        Assert.Equal(0, g.edge_sides[1].edgePercent);
        g.fScreenGamma2 = 0.6f;
        p.OnApplyBlendPercent2();
        Assert.Equal(21, g.edge_sides[1].edgePercent);
        Assert.Equal(0.6f, p.OnGetGamma2());
        Assert.Equal(101, g.charValues2[128].y);
        Assert.Equal(1f, BlendMesh(g).colors.Max(c => c.a));

        p.OnBtnSelDetailBlend2();
        s.curveEditor.xInputField.text = "30";
        s.curveEditor.yInputField.text = "5";
        s.curveEditor.OnAddEntryClick(1);
        p.OnApplyBlendPercent2();
        Assert.Equal((5f, true), (g.charValues2[30].y, g.isDetailSetting2));
    }

    [Theory]
    [InlineData("Korean", "블랜딩 방향을 설정하세요!")]
    [InlineData("English", "Pleae, choose the blending direction !")]
    public void ApplyWithEdgeOff_ShowsDirectionMessage(string language, string message)
    {
        var s = Scene();
        string old = LanguageManager.CurrentLanguage;
        LanguageManager.CurrentLanguage = language;
        s.blending.OnSetBlendPercent4(15);
        s.blending.OnApplyBlendPercent4();
        LanguageManager.CurrentLanguage = old;
        Assert.Equal(message, s.multiScreen.txtInfo.text);
        Assert.Equal(0, s.multiScreen.getActiveScreen().edge_sides[3].edgePercent);
    }

    [Fact]
    public void DetailThenBasic_SwitchesCurveAndTable()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var p = s.blending;
        p.OnBtnSelDetailBlend2();
        Assert.Equal(BlendingPanel.BlendType.Detail, p.curBlendType2);
        Assert.True(g.isDetailSetting2 && p.objBlendDetail2.activeSelf && !p.objBlandBasic2.activeSelf);
        Assert.Equal(14, g.DataSets2[0].Entries.Count);
        p.OnBtnSelBasicBlend2();
        Assert.Equal(BlendingPanel.BlendType.Basic, p.curBlendType2);
        Assert.False(g.isDetailSetting2);
        Assert.Equal(0.3f, p.OnGetGamma2());
        Assert.Equal(new[] { 0f, 178f, 255f }, Mid(s.curveEditor.chart2));
        Assert.Equal(178, g.charValues2[128].y);
        Assert.True(p.objBlandBasic2.activeSelf);
        p.sliderGammaC2.ValueMin = 0.6f;
        p.OnBtnSelDetailBlend2();
        Assert.Equal(75, g.charValues2[100].y);
    }

    [Fact]
    public void ChoosingScreensKeepsADetailEdgesHandPoint()
    {
        var s = Scene();
        s.screenManager.OnSetLayout(2);
        s.Run(1);
        var list = s.screenList.GetComponent<UIWidgets.Examples.KeyValueListView>();
        list.Select(1);
        s.blending.OnBtnSelDetailBlend2();
        s.curveEditor.xInputField.text = "70";
        s.curveEditor.yInputField.text = "25";
        s.curveEditor.OnAddEntryClick(1);
        list.Select(0);
        list.Select(1);
        Assert.Equal(25, s.multiScreen.getScreenByID(1).charValues2[70].y);
        Assert.Contains(s.curveEditor.chart2.GetChartData().DataSets[0].Entries, e => e.Position == 70 && e.Value == 25);
        Assert.Equal(BlendingPanel.BlendType.Detail, s.blending.curBlendType2);
    }

    [Fact]
    public void GammaSliderAndButtons_SetBasicCurve()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var p = s.blending;
        p.sliderGammaC3.ValueMin = 0.5f;
        p.OnAddBlendCurve3();
        Assert.Equal(0.51f, g.fScreenGamma3);
        Assert.Equal(new[] { 0f, 124f, 255f }, Mid(s.curveEditor.chart3));
        Assert.Equal(124, g.charValues3[128].y);
        p.OnSetGamma3(0.2f);
        p.OnMinusBlendCurve3();
        Assert.Equal(0.19f, p.OnGetGamma3());
        Assert.Equal(0.19f, g.fScreenGamma3);
    }

    [Fact]
    public void SelectedTab_GivesEdgeAndType()
    {
        var s = Scene();
        s.blending.blendTabs.SelectTab("DOWN");
        Assert.Equal(3, s.blending.getTabIndex());
        Assert.False(s.blending.isTabDetailType());
        s.blending.OnBtnSelDetailBlend4();
        Assert.True(s.blending.isTabDetailType());
    }

    [Fact]
    public void RgbSlidersAndButtons_ReachActiveScreen()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        s.colorAdjust.sliderRC.ValueMin = -0.25f;
        s.colorAdjust.OnAddG(false);
        s.colorAdjust.OnAddB(true);
        Assert.Equal(new Vector3(-0.25f, -0.01f, 0.01f), g._base_shift_rgb);
        Assert.Equal(new Color(0.75f, 0.99f, 1, 1), g.GetComponent<MeshFilter>().mesh.colors[0]);
        s.colorAdjust.OnResetR();
        Assert.Equal(0, g._base_shift_rgb.x);
    }

    [Fact]
    public void ToneSlidersAndButtons_ReachActiveScreen()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        var c = s.colorAdjust;
        c.OnAddBright(false);
        c.OnAddContast(true);
        c.sliderGammaC.ValueMin = 30;
        c.OnAddLevel(true);
        c.OnAddLevel(true);
        Assert.Equal(new[] { -1f, 1f, 30f, 2f }, new[] { g.fColorBrightness, g.fColorContrast, g.fColorGamma, g.fColorLevel });
        c.OnResetGamma();
        Assert.Equal(0, g.fColorGamma);
    }

    [Fact]
    public void ApplyTone_SetsProcessorAndMappingData()
    {
        var s = Scene();
        s.colorAdjust.OnSetColorProValue(10, -20, 5, 3);
        s.colorAdjust.OnApllyColorPro();
        var pro = s.colorProcessor;
        Assert.Equal(new[] { 10f, -20f, 5f, 3f }, new[] { pro.brightness, pro.contrast, pro.gamma, pro.outputLevelBlack });
        var m = s.mappingData;
        Assert.Equal(new[] { 10f, -20f, 5f, 3f }, new[] { m.fColorBrightness, m.fColorContrast, m.fColorGamma, m.fColorLevel });
    }

    [Fact]
    public void SetFromDataAndReset()
    {
        var s = Scene();
        var g = s.multiScreen.getActiveScreen();
        s.colorAdjust.OnSetColorValue(0.1f, -0.2f, 0.3f);
        s.colorAdjust.OnSetColorProValue(4, 5, 6, 7);
        Assert.True(s.colorAdjust.isDataSetting);
        Assert.Equal(new Vector3(0.1f, -0.2f, 0.3f), g._base_shift_rgb);
        Assert.Equal(6, g.fColorGamma);
        s.colorAdjust.initData();
        Assert.Equal(Vector3.zero, g._base_shift_rgb);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, new[] { g.fColorBrightness, g.fColorContrast, g.fColorGamma, g.fColorLevel });
        Assert.Equal(0, s.colorAdjust.sliderRC.ValueMin);
    }

    [Fact]
    public void ScreenList_ChoosingS2ShowsAndEditsScreen2()
    {
        var s = Scene();
        s.screenManager.OnSetLayout(2);
        s.Run(1);
        MP_ScreenGrid b = s.multiScreen.getScreenByID(1);
        b.edge_sides[0].isOpen = true;
        b.edge_sides[0].edgePercent = 25;
        b.fScreenGamma3 = 0.6f;
        b._base_shift_rgb = new Vector3(0.2f, 0, 0);
        s.multiScreen.activeScreenId = 1;
        s.blending.OnBtnSelDetailBlend2();
        s.multiScreen.activeScreenId = 0;
        s.blending.OnBtnSelBasicBlend2();

        var list = s.screenList.GetComponent<UIWidgets.Examples.KeyValueListView>();
        list.Select(3);
        Assert.Equal(0, s.multiScreen.activeScreenId);
        list.Select(1);
        Assert.Equal(1, s.multiScreen.activeScreenId);
        Assert.True(s.blending.leftSwitch.IsOn);
        Assert.Equal((25f, 0.6f, 0.2f), (s.blending.OnGetBlendPercent(), s.blending.OnGetGamma3(), s.colorAdjust.sliderRC.ValueMin));
        Assert.True(b.isDetailSetting2 && s.blending.curBlendType2 == BlendingPanel.BlendType.Detail);
        s.colorAdjust.sliderGC.ValueMin = 0.1f;
        Assert.Equal((0.1f, 0f), (b._base_shift_rgb.y, s.multiScreen.getScreenByID(0)._base_shift_rgb.y));
    }

    [Fact]
    public void Rebuild_ColumnChangeKeepsTheScreensBlendAndColour()
    {
        var s = Scene();
        s.blending.leftSwitch.IsOn = true;
        s.blending.OnSetBlendPercent(15);
        s.blending.OnApplyBlendPercent();
        s.colorAdjust.sliderRC.ValueMin = 0.4f;
        s.layoutColumn.OnSetColumn(6);
        s.Run(1);
        MP_ScreenGrid g = s.multiScreen.getActiveScreen();
        Assert.Equal(6, g.COL);
        Assert.Equal((true, 15f, 0.4f), (g.edge_sides[0].isOpen, g.edge_sides[0].edgePercent, g._base_shift_rgb.x));

        // A new resolution keeps the settings but lays fresh grid points over the new size.
        s.screenManager.OnSetResolution(3);
        s.Run(1);
        g = s.multiScreen.getActiveScreen();
        Assert.Equal((15f, new Vector2(-1920, 1080)), (g.edge_sides[0].edgePercent, g.grid_array.pCol[0].pRow[0].pt));
    }
}
