using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bellenix.ImageWarp;

/// <summary>
/// Multi-screen controller: builds one MP_ScreenGrid per screen of the layout (screen i on display
/// i, COLUMNS x ROWS grid each, ids 0..n-1) under itself and forwards the tool commands to the
/// active screen (edge 0 left, 1 right, 2 top, 3 down).
/// </summary>
public class MP_MultiScreen : MonoBehaviour
{
    // DISPLAY_NONE = 화면 1개 (디스플레이 0, 멀티 디스플레이 아님), DISPLAY_N = N개
    public enum ScreenLayout { DISPLAY_NONE, DISPLAY_1, DISPLAY_2, DISPLAY_3, DISPLAY_4 }
    public enum ScreenResolution { RES_1280x720, RES_1920x1080, RES_2560x1440, RES_3840x2160 }
    // 블랜딩 구간 분할 수
    public enum BlendLevel { BLEND_4 = 4, BLEND_8 = 8, BLEND_16 = 16, BLEND_32 = 32, BLEND_64 = 64 }

    public static MP_MultiScreen Instance;

    [Header(">레이아웃")]
    public ScreenLayout layout = ScreenLayout.DISPLAY_NONE;
    public ScreenResolution screen_reslotion = ScreenResolution.RES_1920x1080;
    public BlendLevel blend_count = BlendLevel.BLEND_16;
    public int screen_width = 1920;
    public int screen_height = 1080;
    public int ROWS = 4;
    public int COLUMNS = 4;
    public int activeScreenId;
    public bool showBlending = true;
    public bool isRunMode;

    [Header(">소스")]
    public Camera srcCamera;
    public GameObject screenPrefab;
    public CaptureController captureController;
    public VideoTextureCopier imgMovieCopy;
    public RawImageWarp rawWarpWindow;
    public RawImage imgResource;
    public Texture texResource;
    public Text txtInfo;

    public CanvasScaler srcCanvasMovieScaler;
    public CanvasScaler srcCanvasYoutubeScaler;
    public CanvasScaler srcCanvasPlayerScaler;
    public CanvasScaler srcCanvasWebScaler;
    public CanvasScaler srcCanvasDesktopScaler;
    public CanvasScaler srcCanvasSpoutScaler;
    public CanvasScaler srcCanvasNDIScaler;
    public CanvasScaler srcCanvasWindowScaler;

    List<MP_ScreenGrid> screens = new List<MP_ScreenGrid>();
    string builtKey;

    void Awake()
    {
        Instance = this;
        BuildScreens();
    }

    void Update()
    {
        if (BuildKey() != builtKey) BuildScreens();
    }

    // 불러온 화면 데이타(MappingDataManager.LoadData)를 새 레이아웃의 화면에 적용
    public void OnApplyGridDatas(ScreenGridData[] datas)
    {
        if (BuildKey() != builtKey) BuildScreens();
        for (int i = 0; i < datas.Length && i < screens.Count; i++)
        {
            if (datas[i] != null) ApplyGridData(screens[i], datas[i]);
        }
    }

    string BuildKey()
    {
        ScreenManager2 sm = ScreenManager2.Instance;
        if (sm != null && sm.usingCustomResolution && sm.customWidth > 0 && sm.customHeight > 0)
        {
            screen_width = sm.customWidth;
            screen_height = sm.customHeight;
        }
        else
        {
            int[,] sizes = { { 1280, 720 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
            int r = Mathf.Clamp((int)screen_reslotion, 0, 3);
            screen_width = sizes[r, 0];
            screen_height = sizes[r, 1];
        }
        return layout + "/" + ROWS + "/" + COLUMNS + "/" + screen_width + "/" + screen_height;
    }

    void BuildScreens()
    {
        string oldKey = builtKey;
        builtKey = BuildKey();
        // 다시 서는 화면은 설정을 그대로 가진다 (저장/불러오기와 같은 수집과 적용). 해상도가 바뀌면 격자점과 코너는 새로 만든다
        bool sameSize = oldKey != null && oldKey.EndsWith("/" + screen_width + "/" + screen_height);
        List<ScreenGridData> kept = new List<ScreenGridData>();
        foreach (MP_ScreenGrid old in screens)
        {
            ScreenGridData d = MappingDataManager.Instance.OnGetGridData(old);
            if (!sameSize)
            {
                d.lsitGrids = null;
                d.cornerCurveData = null;
            }
            kept.Add(d);
            Destroy(old.gameObject);
        }
        screens.Clear();

        int count = Mathf.Max(1, (int)layout);
        for (int i = 0; i < count; i++)
        {
            GameObject go = screenPrefab != null ? Instantiate(screenPrefab, Vector3.zero, Quaternion.identity) : new GameObject();
            go.name = "MP_Screen" + i;
            // 화면들은 모두 원점에 둔다 (메시 로컬 = 월드, SurfaceDeform 의 두 경로가 같은 좌표를 쓴다)
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            MP_ScreenGrid grid = go.GetComponent<MP_ScreenGrid>();
            if (grid == null) grid = go.AddComponent<MP_ScreenGrid>();
            grid.screen_id = i;
            grid.COL = Mathf.Max(1, COLUMNS);
            grid.ROW = Mathf.Max(1, ROWS);
            screens.Add(grid);
        }
        foreach (MP_ScreenGrid grid in screens) grid.UpdateAll(true);
        OnApplyGridDatas(kept.ToArray());
        activeScreenId = Mathf.Clamp(activeScreenId, 0, count - 1);
        // 가운데/이음 패널은 화면을 세운 레이아웃과 폭을 따른다 (Awake 에서 먼저 세울 때는 아직 없을 수 있다).
        if (ScreenLayoutController.instance != null) ScreenLayoutController.instance.SetScreenCount(count);
    }

    void ApplyGridData(MP_ScreenGrid g, ScreenGridData d)
    {
        if (d.cornerCurveData != null) MappingDataManager.Instance.OnUpdateCurveData(g.meshWarp, d.cornerCurveData);
        if (d.colCount == g.COL && d.rowCount == g.ROW && d.lsitGrids != null && d.lsitGrids.Length == (g.COL + 1) * (g.ROW + 1))
        {
            int k = 0;
            foreach (MP_ROW_PTS col in g.grid_array.pCol)
                foreach (MP_MY_PTS p in col.pRow)
                    p.pt = d.lsitGrids[k++];
        }
        for (int e = 0; e < 4; e++)
        {
            g.edge_sides[e].isOpen = d.edge_sides_open[e];
            g.edge_sides[e].edgePercent = d.edge_sides_percent[e];
            g.edge_masks[e].isOpen = d.mask_sides_open[e];
            g.edge_masks[e].maskSize = d.mask_sides_size[e];
        }
        g.fXUVMove = d.fXUVMove;
        g.fYUVMove = d.fYUVMOve;
        g._base_shift_rgb = d._base_shift_rgb;
        g._base_compensation_rgb = d._base_compensation_rgb;
        g.fColorBrightness = d.fColorBrightness;
        g.fColorContrast = d.fColorContrast;
        g.fColorGamma = d.fColorGamma;
        g.fColorLevel = d.fColorLevel;
        g.fScreenGamma = d.fScreenGamma;
        g.fScreenGamma2 = d.fScreenGamma2;
        g.fScreenGamma3 = d.fScreenGamma3;
        g.fScreenGamma4 = d.fScreenGamma4;
        RestoreEdge(g, 0, d.charValues, g.DataSets, d.isDetailSetting, d.fScreenDetailGamma, d.fScreenGamma);
        RestoreEdge(g, 1, d.charValues2, g.DataSets2, d.isDetailSetting2, d.fScreenDetailGamma2, d.fScreenGamma2);
        RestoreEdge(g, 2, d.charValues3, g.DataSets3, d.isDetailSetting3, d.fScreenDetailGamma3, d.fScreenGamma3);
        RestoreEdge(g, 3, d.charValues4, g.DataSets4, d.isDetailSetting4, d.fScreenDetailGamma4, d.fScreenGamma4);
    }

    void RestoreEdge(MP_ScreenGrid g, int edge, List<Vector2> table, List<AwesomeCharts.LineDataSet> sets, bool isDetail, Vector2[] points, float gamma)
    {
        if (isDetail && points != null)
        {
            AwesomeCharts.LineDataSet set = new AwesomeCharts.LineDataSet();
            set.UseBezier = true;
            foreach (Vector2 p in points) set.AddEntry(new AwesomeCharts.LineEntry(p.x, p.y));
            sets.Clear();
            sets.Add(set);
        }
        // 저장된 테이블이 있으면 그대로 쓰고, 없으면 감마/조절점에서 다시 만든다.
        g.update_gamma(gamma, isDetail, edge);
        if (table != null && table.Count == 256)
        {
            List<Vector2> own = edge == 0 ? g.charValues : edge == 1 ? g.charValues2 : edge == 2 ? g.charValues3 : g.charValues4;
            if (own != table)
            {
                own.Clear();
                own.AddRange(table);
            }
            g.UpdateAll(false);
        }
    }

    public MP_ScreenGrid getActiveScreen()
    {
        return getScreenByID(activeScreenId);
    }

    // 화면 목록(S1..S4)에서 고른 화면을 편집 대상으로 하고 그 값을 패널에 보인다. 레이아웃에 없는 화면은 무시한다.
    public void OnSelectScreen(int screenId)
    {
        if (getScreenByID(screenId) == null) return;
        activeScreenId = screenId;
        OnShowActiveScreen();
    }

    // 활성 화면의 블랜딩(방향, 폭, 감마, 곡선 종류)과 칼라 값을 패널에 보인다 (화면 선택, 불러오기 후).
    public void OnShowActiveScreen()
    {
        MP_ScreenGrid g = getActiveScreen();
        bool[] detail = { g.isDetailSetting, g.isDetailSetting2, g.isDetailSetting3, g.isDetailSetting4 };
        BlendingPanel p = BlendingPanel.Instance;
        p.OnSwitchStatus(g.edge_sides[0].isOpen, g.edge_sides[1].isOpen, g.edge_sides[2].isOpen, g.edge_sides[3].isOpen);
        p.OnSetBlendPercent(g.edge_sides[0].edgePercent);
        p.OnSetBlendPercent2(g.edge_sides[1].edgePercent);
        p.OnSetBlendPercent3(g.edge_sides[2].edgePercent);
        p.OnSetBlendPercent4(g.edge_sides[3].edgePercent);
        // 감마를 넣으면 기본 곡선 테이블이 되므로 상세 곡선 가장자리는 감마를 넣지 않고 테이블을 그대로 둔다.
        if (!detail[0]) p.OnSetGamma(g.fScreenGamma);
        if (!detail[1]) p.OnSetGamma2(g.fScreenGamma2);
        if (!detail[2]) p.OnSetGamma3(g.fScreenGamma3);
        if (!detail[3]) p.OnSetGamma4(g.fScreenGamma4);
        p.OnToolSetBlendType(detail[0]);
        p.OnToolSetBlendType2(detail[1]);
        p.OnToolSetBlendType3(detail[2]);
        p.OnToolSetBlendType4(detail[3]);
        ColorAdjustSettings.Instance.OnSetColorValue(g._base_shift_rgb.x, g._base_shift_rgb.y, g._base_shift_rgb.z);
    }

    public MP_ScreenGrid getScreenByID(int screenId)
    {
        foreach (MP_ScreenGrid g in screens)
            if (g.screen_id == screenId) return g;
        return null;
    }

    public MP_ScreenGrid getScreenByDisplayIndex(int displayIndex)
    {
        foreach (MP_ScreenGrid g in screens)
            if (g.screen_cam != null && g.screen_cam.targetDisplay == displayIndex) return g;
        return null;
    }

    public List<MP_ScreenGrid> getScreenGrids()
    {
        return screens;
    }

    public RenderTexture GetTargetTexture()
    {
        return srcCamera != null ? srcCamera.targetTexture : null;
    }

    public Camera GetSourceCamera()
    {
        return srcCamera;
    }

    public void showInfor(string message, bool show)
    {
        Debug.Log("[MP_MultiScreen] " + message);
        if (txtInfo != null)
        {
            txtInfo.text = message;
            txtInfo.gameObject.SetActive(show);
        }
    }

    #region 블랜딩
    public void OnToolChangeEdge(int edge, bool isActive)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.edge_sides[edge].isOpen = isActive;
        g.UpdateAll(false);
    }

    public void OnToolBlendingShowHide(bool show)
    {
        showBlending = show;
        foreach (MP_ScreenGrid g in screens) g.UpdateAll(false);
    }

    public void OnToolChangeBlendGrid(int count)
    {
        blend_count = (BlendLevel)Mathf.Max(1, count);
        foreach (MP_ScreenGrid g in screens) g.UpdateAll(false);
    }

    public void OnToolChangeBlendPercent(int edge, int percent)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.edge_sides[edge].edgePercent = percent;
        g.UpdateAll(false);
    }

    // 파일 저장 대상(isDetailSetting)만 바뀐다. 테이블은 패널이 만든다.
    public void OnToolChangeBlendType(bool isDetail, int edge)
    {
        getActiveScreen().SetDetailSetting(isDetail, edge);
    }

    public void OnToolChangeEdgeGamma(float gamma, int edge)
    {
        getActiveScreen().update_gamma(gamma, false, edge);
    }

    public float OnToolGetGammaByWay(int screenId, int edge)
    {
        MP_ScreenGrid g = getScreenByID(screenId);
        return edge == 0 ? g.fScreenGamma : edge == 1 ? g.fScreenGamma2 : edge == 2 ? g.fScreenGamma3 : g.fScreenGamma4;
    }

    // 이전 방식: BlendCurveEditor.charValues (chart = edge 0) 를 상세 곡선으로 적용
    public void OnToolChangeEdgeDetailGamma()
    {
        getActiveScreen().isDetailSetting = true;
        OnToolRefeshDetailBlend();
    }

    public void OnToolRefeshDetailBlend()
    {
        MP_ScreenGrid g = getActiveScreen();
        g.charValues.Clear();
        g.charValues.AddRange(BlendCurveEditor.Instance.charValues);
        g.UpdateAll(false);
    }
    #endregion

    #region 칼라
    public void OnToolColorRChange(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g._base_shift_rgb.x = v;
        g.UpdateAll(false);
    }

    public void OnToolColorGChange(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g._base_shift_rgb.y = v;
        g.UpdateAll(false);
    }

    public void OnToolColorBChange(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g._base_shift_rgb.z = v;
        g.UpdateAll(false);
    }

    public void OnToolColorProBright(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.fColorBrightness = v;
        g.UpdateAll(false);
    }

    public void OnToolColorProContrast(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.fColorContrast = v;
        g.UpdateAll(false);
    }

    public void OnToolColorProGamma(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.fColorGamma = v;
        g.UpdateAll(false);
    }

    public void OnToolColorProLevel(float v)
    {
        MP_ScreenGrid g = getActiveScreen();
        g.fColorLevel = v;
        g.UpdateAll(false);
    }
    #endregion

    #region 테스트 리소스 (warp 설정용)
    public void OnToolChangeResourceWindow()
    {
        SetResource(ResourceType.Window);
    }

    public void OnToolChangeResourceMovie()
    {
        SetResource(ResourceType.Movie);
    }

    public void OnToolChangeResourceTex()
    {
        SetResource(ResourceType.Number);
        imgResource.texture = texResource;
        imgResource.color = Color.white;
    }

    public void OnToolChangeResourceColor(Color color)
    {
        SetResource(ResourceType.Color);
        imgResource.texture = null;
        imgResource.color = color;
    }

    void SetResource(ResourceType type)
    {
        if (rawWarpWindow != null) rawWarpWindow.gameObject.SetActive(type == ResourceType.Window);
        if (imgMovieCopy != null) imgMovieCopy.gameObject.SetActive(type == ResourceType.Movie);
        if (imgResource != null) imgResource.gameObject.SetActive(type == ResourceType.Number || type == ResourceType.Color);
    }
    #endregion

    #region 캡처
    public void OnStopAllCapture()
    {
        captureController.OnStopAllCapture();
    }

    public void OnStartCaptureType(ScreenType type)
    {
        captureController.OnStartCaptureType(type);
    }

    public void OnStopCapture(ScreenType type)
    {
        captureController.OnStopCapture(type);
    }
    #endregion

    #region 네트워크/시리얼 재생
    public void OnNetPlayRunMode()
    {
        isRunMode = true;
    }

    public void OnNetPlayReadyMode()
    {
        isRunMode = false;
    }
    #endregion
}
