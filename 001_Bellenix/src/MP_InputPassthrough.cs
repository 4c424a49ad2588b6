/*
 * Forwards mouse and sensor touches to the source being displayed. Each frame UpdatePassthrough
 * checks the enable flags, Run mode and open dialogs. The cursor becomes a display index and
 * point, and TryMapToSource maps it through the screen grid to capture-texture pixels and then to
 * 0..1 inside the resolved source rect. The result goes to an InputBackend built from the current
 * settings. Sensor points from a SensorReceiver on a separate port are remapped by sensorRect and
 * the flips, then sent under ids offset from the mouse id. _leftHeld and _sensorHeld track sent
 * downs so every release path can send the matching ups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 미디어서버 입력 전달 (mousesetting 기반).
///
/// 흐름 : 현재 커서 → 디스플레이 인덱스 + 레이어 좌표 → 소스 영역 좌표 → 백엔드
/// ├ PostMessage : 대상 창에 메시지를 직접 보냄
/// └ TUIO        : TUIO 2D 커서 메시지(/tuio/2Dcur)를 네트워크로 전송
/// </summary>
public class MP_InputPassthrough : MonoBehaviour
{
    /// <summary>
    /// Selects which InputBackend EnsureBackend constructs. ApplyMouseSetting maps usemouse 1 to
    /// TUIO and any other value to PostMessage.
    /// </summary>
    public enum Backend { TUIO, PostMessage }

    [Tooltip("입력 전달")]
    [Header(">사용 여부")] public bool usePassthrough = false;

    [Header(">백엔드")] public Backend backend = Backend.TUIO;

    [Header(">TUIO 설정")]
    public string tuioHost = "127.0.0.1";
    public int tuioPort = 3333;
    /// <summary>
    /// Both hover flags are passed to the TUIO backend constructor and are part of the
    /// EnsureBackend key, so toggling either at runtime disposes and recreates the backend.
    /// </summary>
    [Header(">호버를 항상 살아있는 커서로 (위치 스트림용 — 켜면 클릭 구분 불가)")] public bool tuioHoverAsCursor = false;
    [Header(">호버를 별도 메시지(/mm/hover)로 전송 — 클릭은 2Dcur, 호버는 우리 수신기만 해석")] public bool tuioSendHover = true;

    [Tooltip("센서 입력 (TUIO 수신 → 변환 → 재송신)")]
    [Header(">사용 여부 — Monster Sensor 등이 보내는 TUIO 를 받아 소스로 전달")] public bool useSensor = false;
    /// <summary>
    /// Must differ from tuioPort. ApplyMouseSetting only logs a warning when they match and changes
    /// neither value.
    /// </summary>
    [Header(">센서 TUIO 를 받을 포트 (송신 포트와 달라야 한다)")] public int sensorPort = 3334;
    /// <summary>
    /// Applied after the Y inversion and flips in MapSensorToSource as x' = x + u*width and y' = y
    /// + v*height, then clamped to 0..1.
    /// </summary>
    [Header(">센서 좌표 보정 — 센서 0..1 이 소스의 어느 사각형에 해당하는지 (x, y, w, h)")] public Rect sensorRect = new Rect(0f, 0f, 1f, 1f);
    [Header(">센서 좌표 뒤집기")] public bool sensorFlipX = false;
    public bool sensorFlipY = false;
    /// <summary>
    /// When assigned, ResolveSourceRect returns it directly and skips every per-source lookup.
    /// </summary>
    [Header(">소스 영역 (비우면 소스 타입별 자동)")] public RectTransform sourceRect;
    /// <summary>
    /// Caps how many sensor points UpdateSensor processes per frame. Values below 1 are treated as
    /// 1.
    /// </summary>
    [Header(">동시 포인터 상한")] public int sensorMaxPoints = 10;

    [Tooltip("PostMessage")]
    [Header(">PostMessage 대상 창 제목 (비우면 윈도우 캡쳐 대상 창)")] public string targetWindowTitle = "";

    /// <summary>
    /// Minimum gap in unscaled seconds between mouse move sends, one 60 Hz frame by default.
    /// Presses and releases ignore it.
    /// </summary>
    [Header(">이동(호버) 전송 간격(초)")] public float moveSendInterval = 1f / 60f;

    [Tooltip("디버그")]
    [Header(">레이어 위에 마커 표시 (역변환 정합성 확인)")] public bool showDebugMarker = false;
    public float debugMarkerSize = 60f;
    public bool debugLog = false;

    [Header(">마지막 변환 결과 (읽기용)")]
    [SerializeField] int lastDisplayIndex = -1;
    [SerializeField] Vector2 lastLayerUV = Vector2.zero;
    [SerializeField] Vector2 lastLayerPx = Vector2.zero;
    [SerializeField] Vector2 lastNormalized = Vector2.zero;

    /// <summary>
    /// Current backend or null. _backendKey holds the settings string it was built from, so
    /// EnsureBackend can tell when settings changed.
    /// </summary>
    InputBackend _backend;
    string _backendKey = "";
    /// <summary>
    /// Last normalized mouse position sent. It starts off-range so the first move always differs,
    /// and it is reused for the up sent when a release happens outside the source.
    /// </summary>
    Vector2 _lastSentNormalized = new Vector2(-1, -1);
    float _lastMoveSendTime;
    /// <summary>
    /// True between a sent mouse down and its up. ReleaseBackend uses it to send a closing up.
    /// </summary>
    bool _leftHeld;

    // 센서 손가락 → 포인터 id (SENSOR_POINTER_BASE + session)
    const int MOUSE_POINTER_ID = 0;
    /// <summary>
    /// Sensor pointer ids are SENSOR_POINTER_BASE + TUIO session, so session 7 gives id 1007,
    /// keeping them apart from mouse id 0.
    /// </summary>
    const int SENSOR_POINTER_BASE = 1000;

    SensorReceiver _sensor;
    /// <summary>
    /// Set by RegisterInstance in Awake. A second component overwrites it.
    /// </summary>
    static MP_InputPassthrough instance;
    public static MP_InputPassthrough Instance
    {
        get { return instance; }
        private set { }
    }

    /// <summary>
    /// Unscaled time before which EnsureSensorReceiver will not try to build a receiver again.
    /// </summary>
    float _sensorRetryAt;
    /// <summary>
    /// Reused every frame: points from the receiver, ids currently down with their last sent
    /// position, ids seen this frame, and ids to drop.
    /// </summary>
    readonly List<SensorReceiver.Point> _sensorPoints = new List<SensorReceiver.Point>();
    readonly Dictionary<int, Vector2> _sensorHeld = new Dictionary<int, Vector2>();
    readonly HashSet<int> _sensorSeen = new HashSet<int>();
    /// <summary>
    /// Also reused by UpdateSensorMarkers, which clears it first, so the two uses must not overlap.
    /// </summary>
    readonly List<int> _sensorGone = new List<int>();

    /// <summary>
    /// Per-id sensor markers and the unscaled time each id was last seen. Together they keep a
    /// marker visible for markerHoldSeconds after its point disappears.
    /// </summary>
    readonly Dictionary<int, RectTransform> _sensorMarkers = new Dictionary<int, RectTransform>();
    readonly Dictionary<int, float> _sensorMarkerLastSeen = new Dictionary<int, float>();
    /// <summary>
    /// At the default of zero, a marker hides in the first frame its id is not seen, because the
    /// elapsed time is never below zero.
    /// </summary>
    public float markerHoldSeconds;

    void Awake()
    {
        RegisterInstance();
    }

    void Start()
    {
        // Settings are read once here. Later changes to mousesetting take effect only if
        // ApplyMouseSetting is called again.
        ApplyMouseSettingOnStart();
    }

    void Update()
    {
        UpdatePassthrough();
    }

    void OnDisable()
    {
        // Only the backend is released here. The sensor receiver stays open until ReleaseSensor
        // runs from UpdatePassthrough or OnDestroy.
        ReleaseOnDisable();
    }

    public void RegisterInstance()
    {
        instance = this;
    }

    public void ApplyMouseSettingOnStart()
    {
        ApplyMouseSetting();
    }

    /// <summary>
    /// mousesetting 이 로드돼 있으면 그 값을 '시작값'으로 쓰고(인스펙터 값을 덮어씀),
    /// 로드되지 않았으면 인스펙터 값을 그대로 쓴다.
    /// </summary>
    public void ApplyMouseSetting()
    {
        // If the manager or its mouseSetting is missing, the method returns before touching
        // anything and the inspector values stay.
        if (MappingDataManager.Instance == null || MappingDataManager.Instance.mouseSetting == null) return;
        var ms = MappingDataManager.Instance.mouseSetting;

        if (!ms.loaded)
        {
            Debug.Log("[passthrough] mousesetting : not loaded, inspector values kept");
            return;
        }

        // usemouse 0 turns mouse passthrough off. When it is 0, backend is still set to
        // PostMessage but is not used for the mouse.
        usePassthrough = ms.usemouse != 0;
        // usemouse 1 : TUIO, 그 외 : PostMessage.
        backend = (ms.usemouse == 1) ? Backend.TUIO : Backend.PostMessage;
        // Host, title, ports and max points are overridden only when the setting is non-empty or
        // positive. The booleans and sensorRect are overwritten on every load.
        if (!string.IsNullOrEmpty(ms.hwnd)) targetWindowTitle = ms.hwnd;
        if (!string.IsNullOrEmpty(ms.tuiohost)) tuioHost = ms.tuiohost;
        if (ms.tuioport > 0) tuioPort = ms.tuioport;

        showDebugMarker = ms.marker == 1;
        debugLog = ms.debuglog == 1;

        // 센서 입력 — usesensor 0 : 꺼짐.
        useSensor = ms.usesensor != 0;
        if (ms.sensorport > 0) sensorPort = ms.sensorport;
        // sensorRect is replaced every time. A zero width or height in the setting therefore
        // collapses every sensor point onto one edge of the source.
        sensorRect = new Rect(ms.sensorx, ms.sensory, ms.sensorw, ms.sensorh);
        sensorFlipX = ms.sensorflipx != 0;
        sensorFlipY = ms.sensorflipy != 0;
        if (ms.sensormax > 0) sensorMaxPoints = ms.sensormax;
        if (useSensor && sensorPort == tuioPort)
            Debug.LogWarning("[sensor] sensorport 와 tuioport 가 같다 (" + sensorPort + "). 수신/송신이 충돌하므로 다르게 설정해야 한다.");

        Debug.Log("[passthrough] mousesetting : usemouse=" + ms.usemouse + " → "
                  + (usePassthrough ? backend.ToString() : "off")
                  + "  hwnd='" + targetWindowTitle + "'"
                  + "  tuio " + tuioHost + ":" + tuioPort
                  + "  marker=" + (showDebugMarker ? "on" : "off")
                  + "  sensor=" + (useSensor ? "on port " + sensorPort + " rect " + sensorRect : "off"));
    }

    public void UpdatePassthrough()
    {
        // With everything off, both the receiver and the backend are torn down, and their release
        // methods send ups for any held pointers.
        if (!usePassthrough && !useSensor && !showDebugMarker)
        {
            ReleaseSensor();
            ReleaseBackend();
            ShowState("off (usePassthrough, useSensor, showDebugMarker 모두 꺼짐)");
            return;
        }

        MP_MultiScreen ms = MP_MultiScreen.Instance;
        // Without the multi-screen instance nothing can be mapped, and this return leaves the
        // backend as it was.
        if (ms == null) return;

        if (ScreenManager2.Instance == null || !IsSupportedSource(ScreenManager2.Instance.curScreenType))
        {
            ReleaseBackend();
            ShowState("source not supported : " + (ScreenManager2.Instance != null ? ScreenManager2.Instance.curScreenType.ToString() : "?")
                      + "  (Spout / NDI / Window 만 지원)");
            return;
        }

        // Sending needs an enabled input, Run mode and no open dialog. UpdateMouse and
        // UpdateSensor are still called when not running so markers keep updating.
        bool dialog = UIMessageManager.Instance != null && UIMessageManager.Instance.bShowDialog;
        bool run = (usePassthrough || useSensor) && ms.isRunMode && !dialog;

        if (!run)
        {
            // Releasing here sends ups for held pointers. The sensor receiver keeps listening so
            // sending can resume without rebuilding it.
            ReleaseBackend();
            if (!usePassthrough && !useSensor) ShowState("marker only (usePassthrough, useSensor 꺼짐)");
            else if (!ms.isRunMode) ShowState("waiting for Run mode  ← 'preview 실행' 스위치 또는 실행 설정으로 Run 진입 필요");
            else ShowState("paused (dialog open)");
        }
        else
            ShowState("sending via " + backend + (backend == Backend.TUIO ? " " + tuioHost + ":" + tuioPort : ""));

        if (run) EnsureBackend();

        // The mouse sends only when passthrough is on, while the sensor sends whenever running, so
        // a sensor-only setup still drives the backend.
        UpdateMouse(run && usePassthrough);
        UpdateSensor(run);

        // Tick runs after both inputs have been handed to the backend for this frame.
        if (_backend != null) _backend.Tick();
    }

    /// <summary>
    /// 마우스 입력.
    ///
    /// 백엔드 호출은 값이 바뀔 때만 보낸다(눌림/뗌, 이동은 moveSendInterval 간격 + 값 변화시).
    /// </summary>
    void UpdateMouse(bool send)
    {
        int displayIndex;
        Vector2 screen;
        if (!TryGetMouse(out displayIndex, out screen)) return;

        // Button state is read before mapping so that a release outside the source can still close
        // a press that started inside it.
        bool down = Input.GetMouseButtonDown(0);
        bool up = Input.GetMouseButtonUp(0);
        bool held = Input.GetMouseButton(0);

        Vector2 normalized;
        Vector2 layerPx;
        if (!TryMapToSource(displayIndex, screen, out normalized, out layerPx))
        {
            // 누른 채 소스 밖에서 뗀 경우에만 뗌을 보낸다.
            if (send && up && _leftHeld && _backend != null)
            {
                _backend.PointerUp(MOUSE_POINTER_ID, _lastSentNormalized);
                _leftHeld = false;
            }
            if (_marker != null) _marker.gameObject.SetActive(false);
            return;
        }

        // The marker is placed before the send checks, so the mapping can be checked outside Run
        // mode.
        if (showDebugMarker) PlaceMarker(layerPx);
        else if (_marker != null) _marker.gameObject.SetActive(false);

        if (!send) return;
        if (_backend == null) return;

        // Down and up go out at once regardless of the interval. A down also restarts the timer,
        // so the next move waits a full moveSendInterval.
        if (down)
        {
            _backend.PointerDown(MOUSE_POINTER_ID, normalized);
            _leftHeld = true;
            _lastSentNormalized = normalized;
            _lastMoveSendTime = Time.unscaledTime;
        }
        else if (up)
        {
            _backend.PointerUp(MOUSE_POINTER_ID, normalized);
            _leftHeld = false;
            _lastSentNormalized = normalized;
        }
        else
        {
            // Moves are throttled twice: at least moveSendInterval since the last send, and a
            // squared change above 1e-8, about 0.0001 of the source size. held marks a drag as
            // opposed to a hover.
            if (Time.unscaledTime - _lastMoveSendTime < moveSendInterval) return;
            if ((normalized - _lastSentNormalized).sqrMagnitude <= 0.00000001f) return;
            _backend.PointerMove(MOUSE_POINTER_ID, normalized, held);
            _lastSentNormalized = normalized;
            _lastMoveSendTime = Time.unscaledTime;
        }

        if (down || up)
            Debug.Log("[passthrough] " + (down ? "DOWN" : "UP") + " disp:" + displayIndex + " uv:" + lastLayerUV.ToString("F4") + " norm:" + normalized.ToString("F4"));
    }

    // ------------------------------------------------------------------
    // 소스 영역 (RectTransform) — 영역 좌표 → 소스 영역 비율
    // ------------------------------------------------------------------

    /// <summary>
    /// 화면 좌표 → 소스 영역 비율(0..1). 캡처 텍스처 기준 레이어 px 도 함께 돌려준다.
    /// 소스 영역 밖이면 false.
    /// </summary>
    public bool TryMapToSource(int displayIndex, Vector2 screen, out Vector2 normalized, out Vector2 layerPx)
    {
        // Outputs are zeroed first so callers see defined values on every false return.
        normalized = Vector2.zero;
        layerPx = Vector2.zero;

        // Not null-checked here. On the UpdateMouse path, UpdatePassthrough has already returned
        // when it is null.
        MP_MultiScreen ms = MP_MultiScreen.Instance;

        // 1) 어느 화면(=어느 디스플레이)을 가리켰는가
        MP_ScreenGrid scr = ms.getScreenByDisplayIndex(displayIndex);
        if (scr == null) return false;

        Vector2 uv;
        // The screen grid turns the display-local point into 0..1 UV on its layer. Failure means
        // the point missed that screen.
        if (!scr.TryScreenToLayerUV(screen, out uv)) return false;

        // 캡처 텍스처 기준 px
        RenderTexture rt = ms.GetTargetTexture();
        if (rt == null) return false;
        // Example: uv (0.25, 0.5) on a 1920x1080 capture texture gives layerPx (480, 540).
        layerPx = new Vector2(uv.x * rt.width, uv.y * rt.height);

        // 2) 소스 영역 비율
        RectTransform rect = ResolveSourceRect();
        if (rect == null) return false;

        Camera cam = ResolveRectCamera(rect);
        Vector2 local;
        // layerPx is handed over as a screen position with the rect's canvas camera, which yields
        // a pivot-relative point in the rect's local space.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, layerPx, cam, out local))
            return false;

        Rect r = rect.rect;
        if (r.width <= 0f || r.height <= 0f) return false;

        // Subtracting xMin and yMin turns pivot-relative local coordinates into 0..1 from the
        // bottom-left. Example: an 800x600 rect with a center pivot has xMin -400 and yMin -300,
        // so local (0, 150) gives (0.5, 0.75).
        normalized = new Vector2((local.x - r.xMin) / r.width, (local.y - r.yMin) / r.height);
        // Written before the range check, so the readout also shows points just outside the
        // source.
        lastDisplayIndex = displayIndex;
        lastLayerUV = uv;
        lastLayerPx = layerPx;
        lastNormalized = normalized;

        // Exactly 0 and 1 are inside the range.
        if (normalized.x < 0 || normalized.x > 1 || normalized.y < 0 || normalized.y > 1)
            return false;

        return true;
    }

    /// <summary>
    /// 소스 영역 = 표시 컨텍스트 안에 소스가 실제로 그려진 영역.
    /// </summary>
    RectTransform ResolveSourceRect()
    {
        // Lookup order: explicit sourceRect first. For Window sources it then tries the arrange
        // window rect, the warp window image and the window scaler. Other types try the first
        // drawn RawImage under the type's scaler, then the movie rect if active, then the scaler.
        // Automatic results pass through Reported.
        if (sourceRect != null) return sourceRect;

        MP_MultiScreen ms = MP_MultiScreen.Instance;
        ArrangeController arrange = ArrangeController.Instance;
        ScreenType type = ScreenManager2.Instance.curScreenType;

        if (type == ScreenType.Window)
        {
            if (arrange != null && arrange.rectWinSource != null) return Reported(arrange.rectWinSource);
            if (ms.rawWarpWindow != null) return Reported(ms.rawWarpWindow.rectTransform);
            return Reported(ms.srcCanvasWindowScaler != null ? ms.srcCanvasWindowScaler.GetComponent<RectTransform>() : null);
        }

        // 그 외 소스 : 소스별 캔버스 스케일러 하위에서 실제 그려지는 RawImage 를 찾는다.
        UnityEngine.UI.CanvasScaler scaler = ResolveSourceScaler(ms, type);
        if (scaler != null)
        {
            RectTransform leaf = FindLeafImageRect(scaler.transform);
            if (leaf != null) return Reported(leaf);
        }

        // RawImage 를 못 찾으면 예전 위치(활성화일 때만)
        RectTransform rect = arrange != null ? arrange.rectMovieSource : null;
        if (rect != null && rect.gameObject.activeInHierarchy) return Reported(rect);
        return Reported(scaler != null ? scaler.GetComponent<RectTransform>() : null);
    }

    /// <summary>
    /// 소스 타입별 캔버스 스케일러.
    /// </summary>
    static UnityEngine.UI.CanvasScaler ResolveSourceScaler(MP_MultiScreen ms, ScreenType type)
    {
        // Unknown types return null, which sends ResolveSourceRect on to the movie rect or to
        // null.
        switch (type)
        {
            case ScreenType.Movie:    return ms.srcCanvasMovieScaler;
            case ScreenType.Youtube:  return ms.srcCanvasYoutubeScaler;
            case ScreenType.Player:   return ms.srcCanvasPlayerScaler;
            case ScreenType.Web:      return ms.srcCanvasWebScaler;
            case ScreenType.Desktop:  return ms.srcCanvasDesktopScaler;
            case ScreenType.Spout:    return ms.srcCanvasSpoutScaler;
            case ScreenType.NDI:      return ms.srcCanvasNDIScaler;
            case ScreenType.Window:   return ms.srcCanvasWindowScaler;
            default:                  return null;
        }
    }

    // 캔버스 스케일러 하위에서 실제 그려지는 소스의 RawImage 를 찾는다. 결과는 캐시한다.
    UnityEngine.Transform _cachedLeafRoot;
    RectTransform _cachedLeaf;

    RectTransform FindLeafImageRect(UnityEngine.Transform root)
    {
        if (root == null) return null;
        // The cache holds only while the root is unchanged and the cached image is still active in
        // the hierarchy. Otherwise the search runs again.
        if (_cachedLeaf != null && _cachedLeafRoot == root && _cachedLeaf.gameObject.activeInHierarchy)
            return _cachedLeaf;

        _cachedLeaf = null;
        _cachedLeafRoot = root;

        // 텍스처가 있는 활성 RawImage 우선. 텍스처 없는 RawImage 는 마지막 후보.
        RawImage[] raws = root.GetComponentsInChildren<RawImage>(true);
        for (int i = 0; i < raws.Length; i++)
        {
            RawImage ri = raws[i];
            if (ri.texture != null && ri.gameObject.activeInHierarchy
                && ri.name != "MP_InputPassthrough_Marker")
            {
                _cachedLeaf = ri.rectTransform;
                return _cachedLeaf;
            }
        }
        for (int i = 0; i < raws.Length; i++)
        {
            RawImage ri = raws[i];
            if (ri.gameObject.activeInHierarchy && ri.name != "MP_InputPassthrough_Marker")
            {
                _cachedLeaf = ri.rectTransform;
                return _cachedLeaf;
            }
        }
        // A null result is not cached, so the search repeats on every call until an image appears.
        return null;
    }

    RectTransform _reportedRect;

    RectTransform Reported(RectTransform rt)
    {
        // Logs only when the resolved rect changes, and returns its argument unchanged so it can
        // wrap any return expression.
        if (rt != _reportedRect)
        {
            _reportedRect = rt;
            if (rt == null)
                Debug.LogWarning("[passthrough] source rect : (none)");
            else
            {
                var path = rt.name;
                var p = rt.parent;
                // Walks up the parents to build a path such as Canvas/Scaler/Image for the log.
                while (p != null) { path = p.name + "/" + path; p = p.parent; }
                Debug.Log("[passthrough] source rect : " + path + "  lossyScale " + rt.lossyScale.ToString("F3")
                         + "  rect " + rt.rect.size.ToString("F0"));
            }
        }
        return rt;
    }

    // 소스 영역이 속한 캔버스의 카메라. 캔버스가 없거나 오버레이면 null, 카메라가 없으면 소스 카메라.
    Camera ResolveRectCamera(RectTransform rect)
    {
        Canvas canvas = rect.GetComponentInParent<Canvas>();
        // RectTransformUtility expects a null camera for overlay canvases, so null is returned for
        // them.
        if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
        if (canvas.worldCamera != null) return canvas.worldCamera;

        return MP_MultiScreen.Instance.GetSourceCamera();
    }

    // ------------------------------------------------------------------
    // 마우스 (mousesetting)
    // ------------------------------------------------------------------

    /// <summary>
    /// 디스플레이 인덱스 + 좌표.
    ///
    /// layout 이 DISPLAY_NONE 이면 디스플레이 0 과 마우스 좌표를 그대로 쓰고,
    /// 그 외에는 Display.RelativeMouseAt 으로 그 모니터의 좌표와 인덱스를 얻는다.
    /// </summary>
    bool TryGetMouse(out int displayIndex, out Vector2 screen)
    {
        if (MP_MultiScreen.Instance.layout == MP_MultiScreen.ScreenLayout.DISPLAY_NONE)
        {
            displayIndex = 0;
            screen = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return true;
        }

        Vector3 rel = Display.RelativeMouseAt(Input.mousePosition);
        // Display.RelativeMouseAt returns the display index in z, and the cast truncates it to an
        // int.
        displayIndex = (int)rel.z;
        screen = new Vector2(rel.x, rel.y);
        return true;
    }

    public static bool IsSupportedSource(ScreenType type)
    {
        return true;
    }

    // ------------------------------------------------------------------
    // 백엔드
    // ------------------------------------------------------------------

    /// <summary>
    /// 설정(백엔드, 호스트, 포트, 대상 창 제목 등)이 바뀌면 백엔드를 다시 만든다.
    /// 대상 창 제목이 비어 있고 윈도우 소스면 캡쳐 대상 창 이름을 쓴다.
    /// </summary>
    void EnsureBackend()
    {
        string title = targetWindowTitle;
        // For a Window source with no configured title, the captured window's name is used.
        // Switching the captured window changes the key and rebuilds the backend.
        if (string.IsNullOrEmpty(title) && ScreenManager2.Instance != null && ScreenManager2.Instance.curScreenType == ScreenType.Window)
            title = ScreenManager2.Instance.windowName;

        // Joins every constructor argument plus the resolved title. Any difference from
        // _backendKey releases the old backend, with its held pointers, before a new one is built.
        string key = backend + "|" + tuioHost + "|" + tuioPort + "|" + tuioHoverAsCursor + "|" + tuioSendHover + "|" + title + "|" + debugLog;
        if (_backend != null && key == _backendKey) return;

        ReleaseBackend();
        try
        {
            // If construction throws, the error is logged and _backend stays null. The key check
            // needs a non-null backend, so creation is attempted again on the next running frame.
            if (backend == Backend.TUIO)
                _backend = new TuioPassthroughBackend(tuioHost, tuioPort, tuioHoverAsCursor, tuioSendHover, debugLog);
            else
                _backend = new MessagePostingBackend(title, debugLog);
            _backendKey = key;
            Debug.Log("[passthrough] backend ready : " + backend + " (" + key + ")");
        }
        catch (Exception e)
        {
            Debug.LogError("[passthrough] backend create failed : " + e.Message);
            _backend = null;
            _backendKey = "";
        }
    }

    // 누른 포인터를 모두 떼고 백엔드를 정리한다.
    void ReleaseBackend()
    {
        // Ups are sent before Dispose so the receiver is never left with a stuck press. Each call
        // is wrapped so one failure does not stop the rest.
        if (_backend == null) return;
        if (_leftHeld)
        {
            try { _backend.PointerUp(MOUSE_POINTER_ID, _lastSentNormalized); } catch { }
            _leftHeld = false;
        }
        if (_sensorHeld.Count > 0)
        {
            foreach (var k in _sensorHeld) { try { _backend.PointerUp(k.Key, k.Value); } catch { } }
            // Once cleared, sensor points still present next frame are sent as fresh downs to the
            // new backend.
            _sensorHeld.Clear();
        }
        try { _backend.Dispose(); } catch { }
        _backend = null;
        _backendKey = "";
    }

    // ------------------------------------------------------------------
    // 센서 TUIO 수신
    // ------------------------------------------------------------------

    /// <summary>
    /// 센서가 보낸 포인터를 소스 좌표로 바꿔 백엔드로 보낸다.
    /// </summary>
    void UpdateSensor(bool send)
    {
        if (!useSensor)
        {
            ReleaseSensor();
            return;
        }

        // A receiver that is missing, on the wrong port or stopped is rebuilt here, subject to the
        // retry delay.
        EnsureSensorReceiver();
        if (_sensor == null) return;

        _sensor.GetPoints(_sensorPoints);
        _sensorSeen.Clear();

        int n = 0;
        // Processing stops after max(1, sensorMaxPoints) points. With 12 touches and a cap of 10,
        // the last two are not marked seen, so any held ones among them get ups below.
        for (int i = 0; i < _sensorPoints.Count && n < Mathf.Max(1, sensorMaxPoints); i++)
        {
            SensorReceiver.Point pt = _sensorPoints[i];

            Vector2 norm = MapSensorToSource(pt.pos);

            int id = SENSOR_POINTER_BASE + pt.session;
            _sensorSeen.Add(id);
            n++;

            if (showDebugMarker) UpdateSensorMarker(id, norm);

            // When not sending, nothing is recorded as held, so points already present when
            // sending starts go out as downs then.
            if (send && _backend != null)
            {
                Vector2 prev;
                // A new id sends a down. A known id sends a move only above the 1e-8 squared
                // threshold, always marked held, and moves are not throttled by moveSendInterval.
                if (!_sensorHeld.TryGetValue(id, out prev))
                {
                    _backend.PointerDown(id, norm);
                    _sensorHeld[id] = norm;
                    if (debugLog) Debug.Log("[sensor] DOWN id:" + id + " s:" + pt.session + " norm:" + norm.ToString("F4"));
                }
                else if ((norm - prev).sqrMagnitude > 0.00000001f)
                {
                    _backend.PointerMove(id, norm, true);
                    _sensorHeld[id] = norm;
                }
            }
        }

        // 사라진 포인터는 UP 을 보낸다.
        if (_sensorHeld.Count > 0)
        {
            // Ids are collected first and removed afterwards, because _sensorHeld cannot change
            // while it is being enumerated.
            _sensorGone.Clear();
            foreach (KeyValuePair<int, Vector2> kv in _sensorHeld)
                if (!_sensorSeen.Contains(kv.Key)) _sensorGone.Add(kv.Key);
            for (int gi = 0; gi < _sensorGone.Count; gi++)
            {
                int id = _sensorGone[gi];
                Vector2 last = _sensorHeld[id];
                if (send && _backend != null)
                {
                    _backend.PointerUp(id, last);
                    if (debugLog) Debug.Log("[sensor] UP   id:" + id + " norm:" + last.ToString("F4"));
                }
                // Removed even when not sending, so an id that returns later starts again with a
                // down.
                _sensorHeld.Remove(id);
            }
        }

        // Called last because UpdateSensorMarkers clears and reuses _sensorGone.
        UpdateSensorMarkers(_sensorSeen);
    }

    // 0..1 센서 좌표 → 소스 0..1 좌표.
    // 센서 0..1 이 소스의 어느 사각형에 해당하는지(sensorRect) + 뒤집기(flip) 적용.
    Vector2 MapSensorToSource(Vector2 p)
    {
        float x = p.x;
        float y = 1f - p.y; // TUIO 는 Y 0 이 위라서 뒤집어 Unity 좌표로
        if (sensorFlipX) x = 1f - x;
        if (sensorFlipY) y = 1f - y;
        // Example: sensor (0.2, 0.1) with no flips becomes (0.2, 0.9). With sensorRect (0.5, 0,
        // 0.5, 1), x = 0.5 + 0.2*0.5 = 0.6, giving (0.6, 0.9).
        x = sensorRect.x + x * sensorRect.width;
        y = sensorRect.y + y * sensorRect.height;
        return new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
    }

    /// <summary>
    /// 수신기가 없거나 포트가 바뀌었거나 멈췄으면 다시 만든다.
    /// </summary>
    void EnsureSensorReceiver()
    {
        // A receiver is kept while its port matches and it reports running. Otherwise a rebuild is
        // tried at most once every 3 unscaled seconds.
        if (_sensor != null && _sensor.Port == sensorPort && _sensor.IsRunning) return;
        if (Time.unscaledTime < _sensorRetryAt) return; // 실패 시 재시도 간격
        _sensorRetryAt = Time.unscaledTime + 3f;

        // Held sensor pointers get their ups and all sensor markers are hidden before the old
        // receiver is disposed.
        ReleaseSensor();
        try
        {
            _sensor = new SensorReceiver(sensorPort, debugLog);
        }
        catch (Exception e)
        {
            Debug.LogError("[sensor] receiver create failed : " + e.Message);
            _sensor = null;
        }
    }

    void ReleaseSensor()
    {
        if (_sensorHeld.Count > 0)
        {
            if (_backend != null)
                foreach (KeyValuePair<int, Vector2> kv in _sensorHeld)
                    try { _backend.PointerUp(kv.Key, kv.Value); } catch { }
            _sensorHeld.Clear();
        }
        // Passing null hides every marker without destroying any, since removal only happens for a
        // non-null seen set.
        UpdateSensorMarkers(null);
        if (_sensor == null) return;
        try { _sensor.Dispose(); } catch { }
        _sensor = null;
    }

    // 센서 포인터 마커 — 센서가 본 손가락을 소스 표시 영역에서 눈으로 확인.
    // 마커는 소스 사각형(rect.rect) 로컬 좌표에 두고 그 사각형 비율로 배치한다.
    void UpdateSensorMarker(int id, Vector2 normalized)
    {
        RectTransform parent = ResolveSourceRect();
        if (parent == null) return;

        RectTransform mk;
        // A marker is rebuilt when its id has none, the object was destroyed, or the resolved
        // source rect changed.
        if (!_sensorMarkers.TryGetValue(id, out mk) || mk == null || mk.parent != parent)
        {
            if (mk != null) UnityEngine.Object.Destroy(mk.gameObject);
            GameObject go = new GameObject("MP_SensorMarker_" + id, typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
            mk = go.GetComponent<RectTransform>();
            mk.SetParent(parent, false);
            mk.anchorMin = mk.anchorMax = new Vector2(0.5f, 0.5f);
            mk.pivot = new Vector2(0.5f, 0.5f);
            Image img = go.GetComponent<Image>();
            img.color = new Color(0f, 1f, 1f, 0.85f);
            img.raycastTarget = false;
            _sensorMarkers[id] = mk;
        }

        mk.gameObject.SetActive(true);
        // Moving the marker to the last sibling keeps it drawn above the source image.
        mk.SetAsLastSibling();
        mk.sizeDelta = new Vector2(debugMarkerSize, debugMarkerSize);

        Rect r = parent.rect;
        // With centered anchors the position is an offset from the rect center. Normalized (0.75,
        // 0.25) in an 800x600 rect gives (200, -150).
        mk.anchoredPosition = new Vector2((normalized.x - 0.5f) * r.width, (normalized.y - 0.5f) * r.height);
    }

    void UpdateSensorMarkers(HashSet<int> seen)
    {
        if (_sensorMarkers.Count == 0) return;
        float now = Time.unscaledTime;
        _sensorGone.Clear();
        foreach (KeyValuePair<int, RectTransform> kv in _sensorMarkers)
        {
            if (kv.Value == null) continue;
            bool seenNow = seen != null && seen.Contains(kv.Key);
            if (seenNow) _sensorMarkerLastSeen[kv.Key] = now;
            float last;
            // A marker stays visible while its id is seen, or for markerHoldSeconds after it was
            // last seen. A null set forces every marker hidden.
            bool show = seenNow || (seen != null && _sensorMarkerLastSeen.TryGetValue(kv.Key, out last) && (now - last) < markerHoldSeconds);
            if (kv.Value.gameObject.activeSelf != show) kv.Value.gameObject.SetActive(show);
            // A session gone past the hold does not come back (a new touch has a new id), so its
            // marker is destroyed rather than kept hidden.
            if (!show && seen != null) _sensorGone.Add(kv.Key);
        }
        // Removal happens after the loop because _sensorMarkers is enumerated above.
        foreach (int id in _sensorGone) { UnityEngine.Object.Destroy(_sensorMarkers[id].gameObject); _sensorMarkers.Remove(id); _sensorMarkerLastSeen.Remove(id); }
    }

    // ------------------------------------------------------------------
    // 표시
    // ------------------------------------------------------------------

    RectTransform _marker;

    void PlaceMarker(Vector2 layerPx)
    {
        RectTransform parent = ResolveSourceRect();
        if (parent == null) return;

        // The cursor marker is rebuilt when missing or when the source rect changed, so it always
        // sits under the rect currently used for mapping.
        if (_marker == null || _marker.parent != parent)
        {
            if (_marker != null) UnityEngine.Object.Destroy(_marker.gameObject);

            GameObject markerObj = new GameObject("MP_InputPassthrough_Marker", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
            _marker = markerObj.GetComponent<RectTransform>();
            _marker.SetParent(parent, false);
            _marker.anchorMin = _marker.anchorMax = new Vector2(0.5f, 0.5f);
            _marker.pivot = new Vector2(0.5f, 0.5f);

            Image img = markerObj.GetComponent<Image>();
            img.color = new Color(1f, 0f, 0f, 0.85f);
            img.raycastTarget = false;
        }

        _marker.gameObject.SetActive(true);
        _marker.SetAsLastSibling();
        _marker.sizeDelta = new Vector2(debugMarkerSize, debugMarkerSize);

        Vector2 local;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parent, layerPx, ResolveRectCamera(parent), out local))
        {
            // local is pivot-relative, while anchoredPosition with centered anchors is relative to
            // the rect center. Subtracting rect.center lines the two up for any pivot.
            _marker.anchoredPosition = local - parent.rect.center;
        }
    }

    void ShowState(string state)
    {
        // A state repeated every frame is logged only once, when it first differs from the
        // previous one.
        if (state == _lastState) return;
        _lastState = state;
        Debug.Log("[passthrough] state : " + state);
    }
    string _lastState;

    // 비활성화 시 백엔드를 정리하고 상태 로그를 초기화한다.
    public void ReleaseOnDisable()
    {
        ReleaseBackend();
        // Clearing the remembered state makes the first state after re-enabling log again.
        _lastState = null;
    }

    void OnDestroy()
    {
        // The sensor is released before the backend so its ups still reach a live backend. All
        // marker objects are destroyed afterwards.
        ReleaseSensor();
        ReleaseBackend();
        if (_marker != null) { UnityEngine.Object.Destroy(_marker.gameObject); _marker = null; }
        foreach (KeyValuePair<int, RectTransform> kv in _sensorMarkers)
            if (kv.Value != null) UnityEngine.Object.Destroy(kv.Value.gameObject);
        _sensorMarkers.Clear();
        _sensorMarkerLastSeen.Clear();
    }
}
