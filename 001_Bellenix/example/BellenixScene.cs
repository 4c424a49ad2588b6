using System;
using System.Collections.Generic;
using System.Reflection;
using AwesomeCharts;
using Bellenix.ImageWarp;
using RenderHeads.Media.AVProVideo;
using UIWidgets;
using UIWidgets.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The app's scene, built in code: which components sit on which object, which fields the inspector
/// points where and which handlers it wires to widget events. Everything is built under an inactive
/// root, so that (as when Unity loads a scene) the fields are set before Awake; activating the root
/// then runs Awake/OnEnable. No logic of the app is here.
/// </summary>
public class BellenixScene
{
    public GameObject root, prefabs;
    public Camera mainCamera, sourceCamera;
    public EventSystem eventSystem;
    public Canvas uiCanvas;

    public MappingDataManager mappingData;
    public ServiceHost serviceHost;
    public SceneVersionNumber versionNumber;
    public UIMessageManager messages;
    public ButtonBase buttonBase;
    public FrameBase frameBase;
    public LayoutColumnControl layoutColumn;
    public ScreenManager2 screenManager;
    public MP_MultiScreen multiScreen;
    public CommPanel commPanel;
    public NetworkSyncClient client;
    public SerialSocket serial;
    public ActorVideoControl video;
    public MovieController movie;
    public VideoTextureCopier textureCopier;
    public ArrangeController arrange;
    public BlendingPanel blending;
    public BlendCurveEditor curveEditor;
    public ColorAdjustSettings colorAdjust;
    public ColorProcessor colorProcessor;
    public ScreenWarpController warp;
    public ScreenLayoutController screenLayout;
    public ScreenListPopulator screenList;
    public CaptureController capture;
    public MeshElement windowList;
    public MP_InputPassthrough passthrough;
    public StartupHider startupHider;
    public IdleBehaviour idle;
    public StatisticsSaveDemo statistics;
    public Select select;
    public GameObject screenPrefab, deformPointPrefab, curvePointPrefab;
    public SurfaceDeform surfaceDeform;

    public const int PlacementLayer = 8, GroundLayer = 9, DeformPointLayer = 10;

    static readonly Assembly App = typeof(MappingDataManager).Assembly;
    static readonly Type[] WidgetTypes =
    {
        typeof(Switch), typeof(Spinner), typeof(SpinnerFloat), typeof(Tabs), typeof(RangeSliderC), typeof(RangeSliderFloatC),
        typeof(InputField), typeof(Text), typeof(Slider), typeof(GameObject),
    };

    public static BellenixScene Build(string workingFolder)
    {
        UnityHost.Reset(workingFolder);
        var s = new BellenixScene();
        s.Create();
        return s;
    }

    public void Run(int frames)
    {
        UnityHost.Step(frames);
    }

    void Create()
    {
        root = new GameObject("Scene");
        root.SetActive(false);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Transform r = root.transform;

        mainCamera = Add<Camera>("Main Camera", r);
        mainCamera.tag = "MainCamera";
        mainCamera.orthographic = true;
        mainCamera.orthographicSize = 540;
        mainCamera.transform.position = new Vector3(0, 0, -10);
        colorProcessor = mainCamera.gameObject.AddComponent<ColorProcessor>();
        eventSystem = Add<EventSystem>("EventSystem", r);

        // Managers.
        mappingData = Add<MappingDataManager>("MappingDataManager", r);
        messages = Add<UIMessageManager>("UIMessageManager", r);
        buttonBase = Widgets(Add<ButtonBase>("ButtonBase", r));
        buttonBase.switchPreview.OnValueChanged.AddListener(buttonBase.OnSetPreview);
        frameBase = Add<FrameBase>("FrameBase", r);
        layoutColumn = Add<LayoutColumnControl>("LayoutColumnControl", r);
        client = Add<NetworkSyncClient>("NetworkSyncClient", r);
        serial = Add<SerialSocket>("SerialSocket", r);
        windowList = Add<MeshElement>("WindowList", r);
        idle = Add<IdleBehaviour>("IdleBehaviour", r);
        statistics = Add<StatisticsSaveDemo>("StatisticsSaveDemo", r);
        uiCanvas = Add<Canvas>("UICanvas", r);
        uiCanvas.gameObject.AddComponent<CanvasScaler>();
        Transform ui = uiCanvas.transform;
        versionNumber = Add<SceneVersionNumber>("Version", ui);
        versionNumber.Label = Add<Text>("Label", versionNumber.transform);
        screenManager = Add<ScreenManager2>("ScreenPanel", ui);
        screenManager.waitMediaPlayer = Add<MediaPlayer>("WaitMediaPlayer", r);
        Group(Widgets(screenManager).switch4KMore, screenManager.switch4KLess);
        screenManager.switchFolderAlbum.OnValueChanged.AddListener(screenManager.OnSetMovieFolderStatus);
        screenManager.switch4KMore.OnValueChanged.AddListener(screenManager.OnSet4KMore);
        screenManager.switch4KLess.OnValueChanged.AddListener(screenManager.OnSet4KLess);
        screenManager.switchMovieLoop.IsOn = true;
        screenManager.switchMovieLoop.OnValueChanged.AddListener(screenManager.OnSetMovieLoop);
        screenManager.switchWaitMovie.OnValueChanged.AddListener(screenManager.OnSetWaitMovie);

        // Video: the two players of ActorVideoControl, shown by videoGUI on the movie source and videoGUISmall in the UI.
        video = Add<ActorVideoControl>("VideoPanel", ui);
        video._mediaPlayer = Add<MediaPlayer>("MediaPlayer", video.transform);
        video._mediaPlayerDshow = Add<MediaPlayer>("MediaPlayerDshow", video.transform);
        video._mediaPlayer.Events.AddListener(video.OnMediaPlayerEvent);
        video._mediaPlayerDshow.Events.AddListener(video.OnMediaPlayerEvent);
        video.txtVideoInfo = Add<Text>("VideoInfo", video.transform);
        video.videoGUISmall = Add<DisplayUGUI>("VideoSmall", video.transform);
        video.videoGUISmall._mediaPlayer = video._mediaPlayer;
        video._videoSeekSlider = Add<RangeSliderFloatC>("SeekSlider", video.transform);
        video._videoSeekSlider.OnValuesChange.AddListener((a, b) => video.OnVideoSeekSlider());
        Trigger(video._videoSeekSlider, video.OnVideoSliderDown, video.OnVideoSliderUp);
        Slider volume = Add<Slider>("VolumeSlider", video.transform);
        volume.gameObject.AddComponent<EventTrigger>();
        volume.value = 1;
        Set(video, "_sliderVolume", volume);

        movie = Add<MovieController>("MovieController", ui);
        movie._mediaPlayer = Add<MediaPlayer>("MoviePlayer", movie.transform);
        movie._videoSeekSlider = Add<Slider>("SeekSlider", movie.transform);
        movie._videoSeekSlider.onValueChanged.AddListener(v => movie.OnVideoSeekSlider());
        Trigger(movie._videoSeekSlider, movie.OnVideoSliderDown, movie.OnVideoSliderUp);

        // Source layers, rendered by the source camera (off to the side, 1 unit = 1 source pixel).
        sourceCamera = Add<Camera>("SourceCamera", r);
        sourceCamera.orthographic = true;
        sourceCamera.orthographicSize = 540;
        sourceCamera.targetTexture = new RenderTexture(1920, 1080, 24);
        sourceCamera.transform.position = new Vector3(10000, 0, -10);
        RectTransform movieSrc = Source("Movie", out CanvasScaler movieScaler);
        video.videoGUI = Add<DisplayUGUI>("VideoGUI", movieSrc);
        video.videoGUI._mediaPlayer = video._mediaPlayer;
        RawImageWarp warpMovie = Stretch(Add<RawImageWarp>("MovieCopy", movieSrc));
        textureCopier = warpMovie.gameObject.AddComponent<VideoTextureCopier>();
        textureCopier.imgRaw = warpMovie;
        textureCopier.displayUGUI = video.videoGUI;
        RawImage resource = Stretch(Add<RawImage>("Resource", movieSrc));
        RectTransform winSrc = Source("Window", out CanvasScaler winScaler);
        RawImageWarp warpWindow = Stretch(Add<RawImageWarp>("WindowCapture", winSrc));
        RectTransform deskSrc = Source("Desktop", out CanvasScaler deskScaler);
        RawImageWarp warpLeft = Stretch(Add<RawImageWarp>("DesktopLeft", deskSrc), 0, 0.5f), warpRight = Stretch(Add<RawImageWarp>("DesktopRight", deskSrc), 0.5f, 1);
        foreach (RawImage capturedImage in new RawImage[] { warpWindow, warpLeft, warpRight }) capturedImage.material = new Material(Shader.Find("UI/Default"));
        RectTransform spoutSrc = Source("Spout", out CanvasScaler spoutScaler);
        Stretch(Add<RawImage>("SpoutImage", spoutSrc));
        var scalers = new Dictionary<string, CanvasScaler>();
        foreach (string name in new[] { "Youtube", "Player", "Web", "NDI" })
        {
            Stretch(Add<RawImage>(name + "Image", Source(name, out CanvasScaler sc)));
            scalers[name] = sc;
        }

        capture = Add<CaptureController>("CaptureController", r);
        capture.uwcTextureWin = warpWindow.gameObject.AddComponent<ContainerElement>();
        capture.imgTargetWint = warpWindow;
        capture.uwcTextureLeft = warpLeft.gameObject.AddComponent<ButtonElement>();
        capture.uwcTextureRight = warpRight.gameObject.AddComponent<ButtonElement>();
        capture.uwcTextureRight.id = 1;
        capture.imgTargetLeft = warpLeft;
        capture.imgTargetRight = warpRight;

        // Screens: MP_MultiScreen builds one screen per display from the screen prefab (grid + surface deform).
        deformPointPrefab = Add<DeformPointDragger>("DeformPoint", prefabs.transform).gameObject;
        deformPointPrefab.layer = DeformPointLayer;
        deformPointPrefab.AddComponent<BoxCollider>();
        DeformPointDragger dragger = deformPointPrefab.GetComponent<DeformPointDragger>();
        dragger.matCube = deformPointPrefab.AddComponent<SpriteRenderer>();
        dragger.isPointDefrom = true;
        dragger.matSphere = new Material(Shader.Find("Sprites/Default"));
        dragger.txtMesh = Add<TextMesh>("Index", deformPointPrefab.transform);
        SurfaceDeform deform = Add<SurfaceDeform>("MP_Screen", prefabs.transform);
        screenPrefab = deform.gameObject;
        deform.screenGrid = screenPrefab.AddComponent<MP_ScreenGrid>();
        screenPrefab.AddComponent<MeshRenderer>();
        deform.controlPointPrefab = deformPointPrefab;
        deform.placementLayerMask = 1 << DeformPointLayer;

        multiScreen = Add<MP_MultiScreen>("MP_MultiScreen", r);
        multiScreen.srcCamera = sourceCamera;
        multiScreen.screenPrefab = screenPrefab;
        multiScreen.captureController = capture;
        multiScreen.imgMovieCopy = textureCopier;
        multiScreen.rawWarpWindow = warpWindow;
        multiScreen.imgResource = resource;
        multiScreen.texResource = new Texture2D(256, 256);
        multiScreen.txtInfo = Add<Text>("Info", ui);
        multiScreen.srcCanvasMovieScaler = movieScaler;
        multiScreen.srcCanvasWindowScaler = winScaler;
        multiScreen.srcCanvasDesktopScaler = deskScaler;
        multiScreen.srcCanvasSpoutScaler = spoutScaler;
        multiScreen.srcCanvasYoutubeScaler = scalers["Youtube"];
        multiScreen.srcCanvasPlayerScaler = scalers["Player"];
        multiScreen.srcCanvasWebScaler = scalers["Web"];
        multiScreen.srcCanvasNDIScaler = scalers["NDI"];

        // Menus.
        commPanel = Widgets(Add<CommPanel>("CommPanel", ui));
        commPanel.switchSerialMode.OnValueChanged.AddListener(commPanel.OnSetRunSerialMode);
        commPanel.switchStartData.OnValueChanged.AddListener(commPanel.OnSetRunStartData);
        commPanel.switchAck.OnValueChanged.AddListener(commPanel.OnSetAcktData);
        commPanel.switchAckEnd.OnValueChanged.AddListener(commPanel.OnSetAckEndtData);
        commPanel.switchAckStart.OnValueChanged.AddListener(commPanel.OnSetAckStartData);
        commPanel.switchRunMode.OnValueChanged.AddListener(commPanel.OnSetRunMode);
        commPanel.keyinputModeSwitch.OnValueChanged.AddListener(commPanel.OnSetKeyInputMode);
        commPanel.switchMovieSynched.OnValueChanged.AddListener(commPanel.OnSetMovieSynched);
        commPanel.inputComPort.onEndEdit.AddListener(commPanel.OnSetComPort);
        commPanel.inputStartData.onEndEdit.AddListener(commPanel.OnSetStartData);
        commPanel.inputEndData.onEndEdit.AddListener(commPanel.OnSetEndData);
        commPanel.inputRequestData.onEndEdit.AddListener(t => commPanel.OnValueChangeRequestData());
        commPanel.inputRequestCmd.onEndEdit.AddListener(t => commPanel.OnValueChangeRequestCmd());
        commPanel.inputMovieData.onEndEdit.AddListener(t => commPanel.OnValueChangeMovieData());
        commPanel.inputMovieCmd.onEndEdit.AddListener(t => commPanel.OnValueChangeMovieCmd());
        commPanel.inputServerIP.onEndEdit.AddListener(commPanel.OnSetServerIP);
        commPanel.inputPlayerName.onEndEdit.AddListener(commPanel.OnSetPlayerName);
        commPanel.inputBaudRate.onEndEdit.AddListener(commPanel.OnSetBaudRate);
        commPanel.inputServerPort.onEndEdit.AddListener(commPanel.OnSetServerPort);
        commPanel.inputLatencyMin.onEndEdit.AddListener(commPanel.OnSetLatencyMin);
        commPanel.inputLatencyMax.onEndEdit.AddListener(commPanel.OnSetLatencyMax);
        commPanel.inputLatencyInterpo.onEndEdit.AddListener(commPanel.OnSetLatencyinterpo);

        arrange = Add<ArrangeController>("ArrangePanel", ui);
        arrange.rectMovieSource = movieSrc;
        arrange.rectWinSource = winSrc;
        arrange.rectSpoutSource = spoutSrc;
        arrange.objArrangeUIs = new[] { Add<RectTransform>("MoviePanel", arrange.transform).gameObject, Add<RectTransform>("WindowPanel", arrange.transform).gameObject };
        Group(Widgets(arrange).switchMovie, arrange.switchWindow);
        foreach (RangeSliderC sl in new[] { arrange.sliderX, arrange.sliderY, arrange.sliderWX, arrange.sliderWY }) Limits(sl, -1920, 1920);
        foreach (RangeSliderFloatC sl in new[] { arrange.slideScaleX, arrange.slideScaleY, arrange.slideScaleWX, arrange.slideScaleWY }) Limits(sl, 0, 10);
        arrange.spinnerX.onValueChangeInt.AddListener(v => arrange.SpinnerXValueChanged());
        arrange.spinnerWX.onValueChangeInt.AddListener(v => arrange.SpinnerXValueChanged());
        arrange.spinnerY.onValueChangeInt.AddListener(v => arrange.SpinnerYValueChanged());
        arrange.spinnerWY.onValueChangeInt.AddListener(v => arrange.SpinnerYValueChanged());
        arrange.spinnerSX.onValueChangeFloat.AddListener(v => arrange.SpinnerSXValueChanged());
        arrange.spinnerWSX.onValueChangeFloat.AddListener(v => arrange.SpinnerSXValueChanged());
        arrange.spinnerSY.onValueChangeFloat.AddListener(v => arrange.SpinnerSYValueChanged());
        arrange.spinnerWSY.onValueChangeFloat.AddListener(v => arrange.SpinnerSYValueChanged());

        blending = Widgets(Add<BlendingPanel>("BlendPanel", ui));
        blending.imgTabMasks = Images("TabMask", 4, blending.transform);
        blending.blendTabs.TabObjects = new[] { new Tab { Name = "LEFT" }, new Tab { Name = "RIGHT" }, new Tab { Name = "TOP" }, new Tab { Name = "DOWN" } };
        blending.blendTabs.OnTabSelect.AddListener(i => blending.OnSlectTab());
        Group(blending.basicBlendSwitch, blending.detailBlendSwitch);
        Group(blending.basicBlendSwitch2, blending.detailBlendSwitch2);
        Group(blending.basicBlendSwitch3, blending.detailBlendSwitch3);
        Group(blending.basicBlendSwitch4, blending.detailBlendSwitch4);
        foreach (RangeSliderC sl in new[] { blending.sliderBlendPercentC, blending.sliderBlendPercentC2, blending.sliderBlendPercentC3, blending.sliderBlendPercentC4 }) Limits(sl, 0, 100);

        curveEditor = Add<BlendCurveEditor>("CurvePanel", ui);
        curveEditor.chart = Add<LineChart>("ChartLeft", curveEditor.transform);
        curveEditor.chart2 = Add<LineChart>("ChartRight", curveEditor.transform);
        curveEditor.chart3 = Add<LineChart>("ChartTop", curveEditor.transform);
        curveEditor.chart4 = Add<LineChart>("ChartDown", curveEditor.transform);
        curveEditor.prefabPoint = curvePointPrefab = Add<Image>("CurvePoint", prefabs.transform).gameObject;
        Widgets(curveEditor);

        colorAdjust = Widgets(Add<ColorAdjustSettings>("ColorPanel", ui));
        colorAdjust.colorPro = colorProcessor;
        foreach (RangeSliderFloatC sl in new[] { colorAdjust.sliderRC, colorAdjust.sliderGC, colorAdjust.sliderBC }) Limits(sl, -1, 1);
        foreach (RangeSliderFloatC sl in new[] { colorAdjust.sliderBrightC, colorAdjust.sliderContrastC, colorAdjust.sliderGammaC, colorAdjust.sliderLevelC }) Limits(sl, -100, 100);

        warp = Add<ScreenWarpController>("WarpPanel", ui);
        warp.rawWarpMovie = warpMovie;
        warp.rawWarpWindow = warpWindow;
        warp.rawWarpDesktopLeft = warpLeft;
        warp.rawWarpDesktopRight = warpRight;
        warp._mediaPlayer = video._mediaPlayer;
        warp.btnDirImages = Images("Direction", Enum.GetValues(typeof(WarpHandle)).Length, warp.transform);
        warp.objResourcePanels = new[] { Add<RectTransform>("MoviePanel", warp.transform).gameObject, Add<RectTransform>("NumberPanel", warp.transform).gameObject, Add<RectTransform>("ColorPanel", warp.transform).gameObject };
        warp.comboColorList = Add<Combobox>("ColorList", warp.transform);
        warp.comboColorList.ListView = warp.comboColorList.gameObject.AddComponent<ListView>();
        warp.comboColorList.ListView.OnSelect.AddListener(i => warp.OnToolChangeColor());
        Group(Widgets(warp).switchMovie, warp.switchWindow, warp.switchImage, warp.switchColor);

        screenLayout = Widgets(Add<ScreenLayoutController>("ScreenLayout", ui));
        screenLayout.recCenterLeft = Add<RectTransform>("Left", screenLayout.objDualCenter.transform);
        screenLayout.recCenterRight = Add<RectTransform>("Right", screenLayout.objDualCenter.transform);
        screenLayout.recCenter2Left = Add<RectTransform>("Left", screenLayout.objTrippleCenter.transform);
        screenLayout.recCenter2Mid = Add<RectTransform>("Mid", screenLayout.objTrippleCenter.transform);
        screenLayout.recCenter2Right = Add<RectTransform>("Right", screenLayout.objTrippleCenter.transform);

        screenList = Add<ScreenListPopulator>("ScreenList", ui);
        screenList.GetComponent<KeyValueListView>().OnSelect.AddListener(multiScreen.OnSelectScreen);
        passthrough = Add<MP_InputPassthrough>("MP_InputPassthrough", r);
        startupHider = Add<StartupHider>("ProPanel", ui);
        // The start's load runs after every panel's own Start, as the scene's script order has it.
        serviceHost = Add<ServiceHost>("ServiceHost", r);

        // Click-to-move demo: a unit on the placement layer, a ground plane behind everything.
        select = Add<Select>("Select", r);
        select.placementLayerMask = 1 << PlacementLayer;
        select.ground = 1 << GroundLayer;
        select.mouseOver = new Material(Shader.Find("Standard")) { color = Color.green };
        select.mouseExit = new Material(Shader.Find("Standard")) { color = Color.white };
        BoxCollider unit = Add<BoxCollider>("UnitBody", Add<Transform>("Unit", r));
        unit.size = new Vector3(100, 100, 100);
        unit.gameObject.layer = PlacementLayer;
        unit.gameObject.AddComponent<MeshRenderer>();
        unit.transform.parent.position = new Vector3(700, 400, 45);
        BoxCollider ground = Add<BoxCollider>("Ground", r);
        ground.size = new Vector3(4000, 4000, 1);
        ground.gameObject.layer = GroundLayer;
        ground.transform.position = new Vector3(0, 0, 100);

        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb);
        foreach (MonoBehaviour mb in prefabs.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb);
        root.SetActive(true);
        surfaceDeform = multiScreen.getScreenByID(0).GetComponent<SurfaceDeform>();
    }

    // A new object under parent holding T (with a RectTransform under a UI parent).
    static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A root canvas of the source camera (1920x1080, one unit per source pixel) with its full-size source rect.
    RectTransform Source(string name, out CanvasScaler scaler)
    {
        Canvas canvas = Add<Canvas>("Source" + name, root.transform);
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = sourceCamera;
        canvas.transform.position = new Vector3(10000, 0, 0);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        scaler = canvas.gameObject.AddComponent<CanvasScaler>();
        return Stretch(Add<RectTransform>(name + "Source", canvas.transform));
    }

    // A UI element that fills its parent's rect from xMin to xMax of its width (anchors stretched, no margin).
    static T Stretch<T>(T c, float xMin = 0, float xMax = 1) where T : Component
    {
        var rect = (RectTransform)c.transform;
        rect.anchorMin = new Vector2(xMin, 0);
        rect.anchorMax = new Vector2(xMax, 1);
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
        return c;
    }

    static Image[] Images(string name, int count, Transform parent)
    {
        var images = new Image[count];
        for (int i = 0; i < count; i++) images[i] = Add<Image>(name + i, parent);
        return images;
    }

    static void Group(params Switch[] switches)
    {
        foreach (Switch s in switches) s.Group = switches;
    }

    static void Limits(RangeSliderC s, int min, int max)
    {
        s.LimitMin = min;
        s.LimitMax = s.ValueMax = max;
    }

    static void Limits(RangeSliderFloatC s, float min, float max)
    {
        s.LimitMin = min;
        s.LimitMax = s.ValueMax = max;
    }

    // Inspector EventTrigger entries: pointer down and up on a slider.
    static void Trigger(Component slider, Action down, Action up)
    {
        EventTrigger trigger = slider.gameObject.AddComponent<EventTrigger>();
        foreach (var (id, call) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(e => call());
            trigger.triggers.Add(entry);
        }
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static IEnumerable<FieldInfo> Serialized(Type type)
    {
        for (Type t = type; t != null && t.Assembly == App; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
    }

    // Every still empty widget field (switch, spinner, slider, tabs, input, text, panel object) of c gets its own
    // child widget named after the field.
    static T Widgets<T>(T c) where T : Component
    {
        foreach (FieldInfo f in Serialized(c.GetType()))
        {
            if (Array.IndexOf(WidgetTypes, f.FieldType) < 0 || (UnityEngine.Object)f.GetValue(c) != null) continue;
            RectTransform rect = Add<RectTransform>(f.Name, c.transform);
            f.SetValue(c, f.FieldType == typeof(GameObject) ? rect.gameObject : (object)rect.gameObject.AddComponent(f.FieldType));
        }
        return c;
    }

    // What Unity's serializer gives a scene object's empty serialized fields: "" for a string, an empty array or
    // list, a new instance of a [Serializable] class (and so on inside it).
    static void Fill(object o, int depth = 0)
    {
        foreach (FieldInfo f in Serialized(o.GetType()))
        {
            Type t = f.FieldType;
            if (f.GetValue(o) != null) continue;
            object v = null;
            if (t == typeof(string)) v = "";
            else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
            else if (depth < 7 && t.GetConstructor(Type.EmptyTypes) != null && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                v = Activator.CreateInstance(t);
                Fill(v, depth + 1);
            }
            if (v != null) f.SetValue(o, v);
        }
    }
}
