/*
 * Runs a screen-warp tool menu that keeps a static instance, wires UI widget events in Awake, and
 * moves warp data between one ScreenCurveData object and four RawImageWarp targets. Reading the
 * targets fills the data arrays, while storing a data object and then applying it pushes the
 * arrays back, so OnSetCurveData must come before OnUpdateCurveData. Handle editing first picks a
 * handle and a target, seeding globalMousePos from it, then nudges that position by steps scaled
 * by shift_amount. Resource switches ask MP_MultiScreen to change content, show the matching panel
 * and stop the video player.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using RenderHeads.Media.AVProVideo;
using Bellenix.ImageWarp;

/// <summary>
/// Number is the value recorded when the image switch turns on; Color is the field's default.
/// </summary>
public enum ResourceType {
    Window,
    Movie,
    Number,
    Color,
};

/// <summary>
/// Values are cast straight from the combo box's selected index, so this order must match the order
/// of the combo entries.
/// </summary>
public enum ToolColorType {
    White,
    Red,
    Green,
    Blue,
    Black,
};

public class ScreenWarpController : MonoBehaviour {

    /// <summary>
    /// Written only by RegisterInstance, so it stays null until an instance has run Awake, and the
    /// last instance to do so wins.
    /// </summary>
    static ScreenWarpController instance;
    public static ScreenWarpController Instance {
        get {
            return instance;
        }

        // The setter has an empty body, so assigning Instance changes nothing.
        private set { }
    }

    [Header(">데이타 셋팅시 저장 off")]
    public bool isDataSetting;
    /// <summary>
    /// Cleared on entering the menu and set true once a handle has been chosen in
    /// OnSetCurveDirection.
    /// </summary>
    public bool bSelect;

    [Tooltip("스크린 warp 대상")]
    public ScreenType curScreenType;
    [Header(">warp방향")]
    public WarpHandle selWarpHandle;
    /// <summary>
    /// Indexed by the same integer as WarpHandle; the selected handle's button turns green and the
    /// rest white.
    /// </summary>
    public Image[] btnDirImages;

    [Header(">커브 데이타")]
    public ScreenCurveData curveData;

    [Header(">포인트 이동속도")]
    public Vector3 globalMousePos = Vector3.zero;
    /// <summary>
    /// Scales each move step; with the default 0.1 a step is 0.15 × 0.1 = 0.015 world units. The
    /// spinner replaces it through OnChangeMoveAmount.
    /// </summary>
    public float shift_amount = 0.1f;

    [Header(">warp 타겟")]
    public RawImageWarp rawWarpWindow;
    public RawImageWarp rawWarpMovie;
    public RawImageWarp rawWarpDesktopLeft;
    public RawImageWarp rawWarpDesktopRight;

    [Header(">선택wrap")]
    public RawImageWarp selRawImageWrap;

    [Header(">이동 값")]
    public SpinnerFloat spinnerMoveAmount;

    public Switch switchMovie;
    public Switch switchWindow;
    public Switch switchImage;
    public Switch switchColor;

    [Header(">비디오")]
    public MediaPlayer _mediaPlayer;

    [Tooltip("리소스 설정")]
    [Header(">리소스 타입")]
    public ResourceType curRscType = ResourceType.Color;
    [Header(">칼라 타입")]
    public GameObject[] objResourcePanels;
    public Combobox comboColorList;
    public ToolColorType curColor;

    void Awake() {
        RegisterInstance();
    }

    public void RegisterInstance()
    {
        // The instance is published before the listeners are added, so handlers firing during
        // setup can already reach it.
        instance = this;

        spinnerMoveAmount.onValueChangeFloat.AddListener(OnChangeMoveAmount);
        switchWindow.OnValueChanged.AddListener(OnToggleWindowResource);
        switchMovie.OnValueChanged.AddListener(OnToggleMovieResource);
        switchImage.OnValueChanged.AddListener(OnToggleTexResource);
        switchColor.OnValueChanged.AddListener(OnToggleColorResource);
    }

    // Use this for initialization
    void Start()
    {
        InitializeState();
    }

    public void InitializeState()
    {
    }

    // Update is called once per frame
    void Update()
    {
        TickFrame();
    }

    public void TickFrame()
    {
    }

    public void OnEnterMenu()
    {
        // The screen type is copied from ScreenManager2 here, and OnSetCurveDirection uses it to
        // choose which warp target to edit.
        curScreenType = ScreenManager2.Instance.curScreenType;
        OnToolInitCurve();

        bSelect = false;
    }

    public void OnExitMenu()
    {

    }

    void OnToolInitCurve()
    {
    }
    /// <summary>
    /// Each target has twelve entries: 0–3 are the corners TL, TR, BR, BL, and 4–11 are the A/B
    /// bezier handles of the top, right, bottom and left edges. Values are written into the
    /// existing arrays, so each array needs at least twelve slots. The object returned is the
    /// controller's own curveData.
    /// </summary>
    public ScreenCurveData OnGetCurveData()
    {
        curveData.handleMoviePos[0] = rawWarpMovie.cornerOffsetTL;
        curveData.handleMoviePos[1] = rawWarpMovie.cornerOffsetTR;
        curveData.handleMoviePos[2] = rawWarpMovie.cornerOffsetBR;
        curveData.handleMoviePos[3] = rawWarpMovie.cornerOffsetBL;
        curveData.handleMoviePos[4] = rawWarpMovie.topBezierHandleA;
        curveData.handleMoviePos[5] = rawWarpMovie.topBezierHandleB;
        curveData.handleMoviePos[6] = rawWarpMovie.rightBezierHandleA;
        curveData.handleMoviePos[7] = rawWarpMovie.rightBezierHandleB;
        curveData.handleMoviePos[8] = rawWarpMovie.bottomBezierHandleA;
        curveData.handleMoviePos[9] = rawWarpMovie.bottomBezierHandleB;
        curveData.handleMoviePos[10] = rawWarpMovie.leftBezierHandleA;
        curveData.handleMoviePos[11] = rawWarpMovie.leftBezierHandleB;

        curveData.handleWindowPos[0] = rawWarpWindow.cornerOffsetTL;
        curveData.handleWindowPos[1] = rawWarpWindow.cornerOffsetTR;
        curveData.handleWindowPos[2] = rawWarpWindow.cornerOffsetBR;
        curveData.handleWindowPos[3] = rawWarpWindow.cornerOffsetBL;
        curveData.handleWindowPos[4] = rawWarpWindow.topBezierHandleA;
        curveData.handleWindowPos[5] = rawWarpWindow.topBezierHandleB;
        curveData.handleWindowPos[6] = rawWarpWindow.rightBezierHandleA;
        curveData.handleWindowPos[7] = rawWarpWindow.rightBezierHandleB;
        curveData.handleWindowPos[8] = rawWarpWindow.bottomBezierHandleA;
        curveData.handleWindowPos[9] = rawWarpWindow.bottomBezierHandleB;
        curveData.handleWindowPos[10] = rawWarpWindow.leftBezierHandleA;
        curveData.handleWindowPos[11] = rawWarpWindow.leftBezierHandleB;

        curveData.handleDesktopLeftPos[0] = rawWarpDesktopLeft.cornerOffsetTL;
        curveData.handleDesktopLeftPos[1] = rawWarpDesktopLeft.cornerOffsetTR;
        curveData.handleDesktopLeftPos[2] = rawWarpDesktopLeft.cornerOffsetBR;
        curveData.handleDesktopLeftPos[3] = rawWarpDesktopLeft.cornerOffsetBL;
        curveData.handleDesktopLeftPos[4] = rawWarpDesktopLeft.topBezierHandleA;
        curveData.handleDesktopLeftPos[5] = rawWarpDesktopLeft.topBezierHandleB;
        curveData.handleDesktopLeftPos[6] = rawWarpDesktopLeft.rightBezierHandleA;
        curveData.handleDesktopLeftPos[7] = rawWarpDesktopLeft.rightBezierHandleB;
        curveData.handleDesktopLeftPos[8] = rawWarpDesktopLeft.bottomBezierHandleA;
        curveData.handleDesktopLeftPos[9] = rawWarpDesktopLeft.bottomBezierHandleB;
        curveData.handleDesktopLeftPos[10] = rawWarpDesktopLeft.leftBezierHandleA;
        curveData.handleDesktopLeftPos[11] = rawWarpDesktopLeft.leftBezierHandleB;

        curveData.handleDesktopRightPos[0] = rawWarpDesktopRight.cornerOffsetTL;
        curveData.handleDesktopRightPos[1] = rawWarpDesktopRight.cornerOffsetTR;
        curveData.handleDesktopRightPos[2] = rawWarpDesktopRight.cornerOffsetBR;
        curveData.handleDesktopRightPos[3] = rawWarpDesktopRight.cornerOffsetBL;
        curveData.handleDesktopRightPos[4] = rawWarpDesktopRight.topBezierHandleA;
        curveData.handleDesktopRightPos[5] = rawWarpDesktopRight.topBezierHandleB;
        curveData.handleDesktopRightPos[6] = rawWarpDesktopRight.rightBezierHandleA;
        curveData.handleDesktopRightPos[7] = rawWarpDesktopRight.rightBezierHandleB;
        curveData.handleDesktopRightPos[8] = rawWarpDesktopRight.bottomBezierHandleA;
        curveData.handleDesktopRightPos[9] = rawWarpDesktopRight.bottomBezierHandleB;
        curveData.handleDesktopRightPos[10] = rawWarpDesktopRight.leftBezierHandleA;
        curveData.handleDesktopRightPos[11] = rawWarpDesktopRight.leftBezierHandleB;

        return curveData;
    }

    /// <summary>
    /// Only the reference is stored; the warp targets keep their shapes until OnUpdateCurveData
    /// copies the arrays onto them.
    /// </summary>
    public void OnSetCurveData( ScreenCurveData data )
    {
        curveData = data;
    }

    /// <summary>
    /// Reverses OnGetCurveData using the same twelve-slot layout, so calling Get and then Update
    /// leaves every target unchanged.
    /// </summary>
    public void OnUpdateCurveData()
    {
        rawWarpMovie.cornerOffsetTL = curveData.handleMoviePos[0];
        rawWarpMovie.cornerOffsetTR = curveData.handleMoviePos[1];
        rawWarpMovie.cornerOffsetBR = curveData.handleMoviePos[2];
        rawWarpMovie.cornerOffsetBL = curveData.handleMoviePos[3];
        rawWarpMovie.topBezierHandleA = curveData.handleMoviePos[4];
        rawWarpMovie.topBezierHandleB = curveData.handleMoviePos[5];
        rawWarpMovie.rightBezierHandleA = curveData.handleMoviePos[6];
        rawWarpMovie.rightBezierHandleB = curveData.handleMoviePos[7];
        rawWarpMovie.bottomBezierHandleA = curveData.handleMoviePos[8];
        rawWarpMovie.bottomBezierHandleB = curveData.handleMoviePos[9];
        rawWarpMovie.leftBezierHandleA = curveData.handleMoviePos[10];
        rawWarpMovie.leftBezierHandleB = curveData.handleMoviePos[11];

        rawWarpWindow.cornerOffsetTL = curveData.handleWindowPos[0];
        rawWarpWindow.cornerOffsetTR = curveData.handleWindowPos[1];
        rawWarpWindow.cornerOffsetBR = curveData.handleWindowPos[2];
        rawWarpWindow.cornerOffsetBL = curveData.handleWindowPos[3];
        rawWarpWindow.topBezierHandleA = curveData.handleWindowPos[4];
        rawWarpWindow.topBezierHandleB = curveData.handleWindowPos[5];
        rawWarpWindow.rightBezierHandleA = curveData.handleWindowPos[6];
        rawWarpWindow.rightBezierHandleB = curveData.handleWindowPos[7];
        rawWarpWindow.bottomBezierHandleA = curveData.handleWindowPos[8];
        rawWarpWindow.bottomBezierHandleB = curveData.handleWindowPos[9];
        rawWarpWindow.leftBezierHandleA = curveData.handleWindowPos[10];
        rawWarpWindow.leftBezierHandleB = curveData.handleWindowPos[11];

        rawWarpDesktopLeft.cornerOffsetTL = curveData.handleDesktopLeftPos[0];
        rawWarpDesktopLeft.cornerOffsetTR = curveData.handleDesktopLeftPos[1];
        rawWarpDesktopLeft.cornerOffsetBR = curveData.handleDesktopLeftPos[2];
        rawWarpDesktopLeft.cornerOffsetBL = curveData.handleDesktopLeftPos[3];
        rawWarpDesktopLeft.topBezierHandleA = curveData.handleDesktopLeftPos[4];
        rawWarpDesktopLeft.topBezierHandleB = curveData.handleDesktopLeftPos[5];
        rawWarpDesktopLeft.rightBezierHandleA = curveData.handleDesktopLeftPos[6];
        rawWarpDesktopLeft.rightBezierHandleB = curveData.handleDesktopLeftPos[7];
        rawWarpDesktopLeft.bottomBezierHandleA = curveData.handleDesktopLeftPos[8];
        rawWarpDesktopLeft.bottomBezierHandleB = curveData.handleDesktopLeftPos[9];
        rawWarpDesktopLeft.leftBezierHandleA = curveData.handleDesktopLeftPos[10];
        rawWarpDesktopLeft.leftBezierHandleB = curveData.handleDesktopLeftPos[11];

        rawWarpDesktopRight.cornerOffsetTL = curveData.handleDesktopRightPos[0];
        rawWarpDesktopRight.cornerOffsetTR = curveData.handleDesktopRightPos[1];
        rawWarpDesktopRight.cornerOffsetBR = curveData.handleDesktopRightPos[2];
        rawWarpDesktopRight.cornerOffsetBL = curveData.handleDesktopRightPos[3];
        rawWarpDesktopRight.topBezierHandleA = curveData.handleDesktopRightPos[4];
        rawWarpDesktopRight.topBezierHandleB = curveData.handleDesktopRightPos[5];
        rawWarpDesktopRight.rightBezierHandleA = curveData.handleDesktopRightPos[6];
        rawWarpDesktopRight.rightBezierHandleB = curveData.handleDesktopRightPos[7];
        rawWarpDesktopRight.bottomBezierHandleA = curveData.handleDesktopRightPos[8];
        rawWarpDesktopRight.bottomBezierHandleB = curveData.handleDesktopRightPos[9];
        rawWarpDesktopRight.leftBezierHandleA = curveData.handleDesktopRightPos[10];
        rawWarpDesktopRight.leftBezierHandleB = curveData.handleDesktopRightPos[11];
    }

    /// <summary>
    /// Direction 0 moves up, 1 down, 2 right and 3 left. Any other value leaves bMove false and
    /// does nothing.
    /// </summary>
    public void OnMoveCurve(int direction)
    {
        // Vector2.zero converts implicitly to a Vector3 with z = 0.
        Vector3 pos = Vector2.zero;
        bool bMove = false;
        float move = 0.15f;

        switch (direction)
        {
            // For example, direction 0 with shift_amount 0.5 adds (0, 0.075, 0).
            case 0: pos = new Vector3(0, move * shift_amount, 0); bMove = true; break;
            case 1: pos = new Vector3(0, -move * shift_amount, 0); bMove = true; break;
            case 2: pos = new Vector3(move * shift_amount, 0, 0); bMove = true; break;
            case 3: pos = new Vector3(-move * shift_amount, 0, 0); bMove = true; break;
        }

        if (bMove)
        {
            // The offset builds up on the stored position rather than being reread from the
            // handle, so repeated presses move the handle further each time.
            globalMousePos += pos;
            if (selRawImageWrap != null)
            {
                // The handle is placed at the new world position; with no selected target only
                // globalMousePos changes.
                selRawImageWrap.SetHandleWorldPosition(selWarpHandle, globalMousePos);
            }
        }
    }

    /// <summary>
    /// handleIndex is cast to WarpHandle and is also used as the index into btnDirImages, so the
    /// button order must follow the enum.
    /// </summary>
    public void OnSetCurveDirection( int handleIndex )
    {
        selWarpHandle = (WarpHandle)handleIndex;

        for (int i = 0; i < btnDirImages.Length; i++)
        {
            if (i == handleIndex)
                btnDirImages[i].color = Color.green;
            else
                btnDirImages[i].color = Color.white;
        }

        // Only Movie, Window and Desktop are checked; any other screen type keeps the previously
        // selected target.
        if (curScreenType == ScreenType.Movie)
        {
            selRawImageWrap = rawWarpMovie;
        }
        else if (curScreenType == ScreenType.Window)
        {
            selRawImageWrap = rawWarpWindow;
        }
        else if (curScreenType == ScreenType.Desktop)
        {
            selRawImageWrap = null;
        }

        // Seeding from the handle's current position makes the first OnMoveCurve step relative to
        // where the handle already is.
        if(selRawImageWrap != null)
            globalMousePos = selRawImageWrap.GetHandleWorldPosition(selWarpHandle);
        
        bSelect = true;
    }

    /// <summary>
    /// Listener for the spinner added in RegisterInstance.
    /// </summary>
    void OnChangeMoveAmount(float amount)
    {
        shift_amount = amount;
    }

    // 리소스 설정 
    public void OnSetWindowResource()
    {
        // The resource change itself happens in the OnValueChanged listener registered for this
        // switch, not here.
        switchWindow.IsOn = true;
    }

    /// <summary>
    /// Only the switch turning on has an effect; turning it off leaves the resource, panels and
    /// curRscType as they were.
    /// </summary>
    void OnToggleWindowResource(bool isOn)
    {
        if (isOn)
        {
            MP_MultiScreen.Instance.OnToolChangeResourceWindow();
            objResourcePanels[0].SetActive(false);
            objResourcePanels[1].SetActive(false);
            objResourcePanels[2].SetActive(false);
            // The video is stopped on every resource change, including a change to the movie
            // resource.
            OnMovieStop();

            curRscType = ResourceType.Window;
        }
    }

    public void OnSetMovieResource()
    {
        switchMovie.IsOn = true;
    }
    /// <summary>
    /// Shows only the movie panel (index 0).
    /// </summary>
    void OnToggleMovieResource(bool isOn)
    {
        if (isOn)
        {
            MP_MultiScreen.Instance.OnToolChangeResourceMovie();
            objResourcePanels[0].SetActive(true);
            objResourcePanels[1].SetActive(false);
            objResourcePanels[2].SetActive(false);
            OnMovieStop();

            curRscType = ResourceType.Movie;
        }
    }

    /// <summary>
    /// Shows only the image panel (index 1) and records the resource as Number.
    /// </summary>
    void OnToggleTexResource(bool isOn)
    {
        if (isOn)
        {
            MP_MultiScreen.Instance.OnToolChangeResourceTex();
            objResourcePanels[0].SetActive(false);
            objResourcePanels[1].SetActive(true);
            objResourcePanels[2].SetActive(false);
            OnMovieStop();

            curRscType = ResourceType.Number;
        }
    }

    void OnToggleColorResource(bool isOn)
    {
        if (isOn)
        {
            // The color is read from the combo box at the moment the switch turns on. An index
            // outside the enum, such as a negative one, matches no case in ToolColor and gives
            // white.
            curColor = (ToolColorType)comboColorList.ListView.SelectedIndex;
            MP_MultiScreen.Instance.OnToolChangeResourceColor(ToolColor(curColor));
            objResourcePanels[0].SetActive(false);
            objResourcePanels[1].SetActive(false);
            objResourcePanels[2].SetActive(true);
            OnMovieStop();

            curRscType = ResourceType.Color;
        }
    }

    /// <summary>
    /// Changes the sent color without touching the switches, the panels or curRscType.
    /// </summary>
    public void OnToolChangeColor()
    {
        curColor = (ToolColorType)comboColorList.ListView.SelectedIndex;
        MP_MultiScreen.Instance.OnToolChangeResourceColor(ToolColor(curColor));
    }

    /// <summary>
    /// Starts from white so that any value matching no case returns white.
    /// </summary>
    Color ToolColor(ToolColorType colorType)
    {
        var color = Color.white;
        switch (colorType)
        {
            case ToolColorType.Red:
                color = Color.red;
                break;
            case ToolColorType.Green:
                color = Color.green;
                break;
            case ToolColorType.Blue:
                color = Color.blue;
                break;
            case ToolColorType.White:
                color = Color.white;
                break;
            case ToolColorType.Black:
                color = Color.black;
                break;
        }

        return color;
    }
    #region 동영상 

    public void OnMovieStop()
    {
        // The Unity object check is false for both a null and a destroyed player, so each control
        // method does nothing without a player.
        if (_mediaPlayer)
        {
            _mediaPlayer.Stop();
        }
    }

    public void OnMoviePause()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Pause();
        }
    }

    public void OnMoviePlay()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Play();
        }
    }

    public void OnMovieRewind()
    {
        if (_mediaPlayer)
        {
            _mediaPlayer.Rewind(false);
        }
    }

    public void OnMovieMuteToggle()
    {
        if (_mediaPlayer)
        {
            // Reads the current mute state and passes its inverse, so each call flips between
            // muted and unmuted.
            _mediaPlayer.Control.MuteAudio(!_mediaPlayer.AudioMuted);
        }
    }
    #endregion
}
