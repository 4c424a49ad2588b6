/*
 * Keeps two sets of offset and scale values, one for a movie source and one for a window or Spout
 * capture source, and applies the active set to a UI RectTransform. Each value has a range slider
 * and a spinner. Slider events and the public spinner handlers copy a change into the paired
 * control and the stored field, then move or scale curSelRect. Choosing a panel puts it on screen,
 * points curSelRect at the matching rect and reapplies that source's stored values. Awake wires
 * the listeners and seeds both sets to offset (0, 0) and scale 1, ending on the movie panel.
 */
using UnityEngine;
using UnityEngine.UI;

using UIWidgets;
public class ArrangeController : MonoBehaviour
{
    [Header(">데이타 셋팅시 저장 off")]
    public bool isDataSetting;

    [Tooltip(">리소스 대상(영상/윈도우)")]
    public RectTransform curSelRect;
    public RectTransform rectMovieSource;
    [Header(">spout 캡쳐")]
    public RectTransform rectSpoutSource;
    [Header(">윈도우캡쳐")]
    public RectTransform rectWinSource;
    [Header(">데스트탑캡쳐")]
    public RectTransform[] rectDesttopSource;

    [Header(">정렬 타입")]
    public eArrangeType curArrangeType;

    /// <summary>
    /// Each switch feeds a handler that ignores a false state, so only the switch that turns on
    /// changes curArrangeType and the visible panel.
    /// </summary>
    public UIWidgets.Switch switchMovie, switchWindow;

    //================================================================
    [Header(">적용 값(영상)")]
    public int posX;
    /// <summary>
    /// posX and posY hold the movie offset as whole numbers. They outlast a switch to the window
    /// panel, so returning to the movie panel reapplies them.
    /// </summary>
    public int posY;
    [Header(">윈도우")]
    public int posWinX    ;
    public int posWinY;
    /// <summary>
    /// Index 0 is the movie panel and index 1 the window panel, so at least two entries are needed.
    /// The hidden panel is moved to y = -8000 rather than deactivated.
    /// </summary>
    public GameObject[] objArrangeUIs;
    [Tooltip("영상")] [Header(">위치보정")]
    public RangeSliderC sliderX;
    public RangeSliderC sliderY;
    public UIWidgets.Spinner spinnerX;
    public UIWidgets.Spinner spinnerY;

    [Header(">스케일보정")]
    public RangeSliderFloatC slideScaleX;
    public RangeSliderFloatC slideScaleY;
    public UIWidgets.SpinnerFloat spinnerSX;
    public UIWidgets.SpinnerFloat spinnerSY;

    [Tooltip("윈도우")] [Header(">위치보정")]
    public RangeSliderC sliderWX;
    public RangeSliderC sliderWY;
    public UIWidgets.Spinner spinnerWX;
    public UIWidgets.Spinner spinnerWY;

    [Header(">스케일보정")]
    public RangeSliderFloatC slideScaleWX;
    public RangeSliderFloatC slideScaleWY;
    public UIWidgets.SpinnerFloat spinnerWSX;
    public UIWidgets.SpinnerFloat spinnerWSY;

    /// <summary>
    /// Set only in SetupListeners. The Instance setter below is empty, so assigning Instance has no
    /// effect, and Instance reads null until an Awake has run.
    /// </summary>
    static ArrangeController instance;
    /* ----------------------------------------------------------------
	 *
	 * @Function	: 외부에서 호출
	 *
	 * ---------------------------------------------------------------- */ 
	public static ArrangeController Instance {
		
		get {

			return instance;
		} 

		private set{}
	}
    /// <summary>
    /// Every change handler relies on the listeners and curSelRect set up here. Since UnityEvent
    /// keeps duplicate listeners, a second call would make each slider change run its handler
    /// twice.
    /// </summary>
    public void SetupListeners()
    {

        instance = this;

        initData();

        switchMovie.OnValueChanged.AddListener(onValueChangedSwitch1);
        switchWindow.OnValueChanged.AddListener(onValueChangedSwitch2);

        // Listeners are added only for assigned sliders, but initData above already writes to
        // every slider and spinner, so all of them must be set.
        if (sliderX != null)
            sliderX.OnValuesChange.AddListener(onValueChanged1);
        if (sliderY != null)
            sliderY.OnValuesChange.AddListener(onValueChanged2);

        if (slideScaleX != null)
            slideScaleX.OnValuesChange.AddListener(onValueChanged3);
        if (slideScaleY != null)
            slideScaleY.OnValuesChange.AddListener(onValueChanged4);

        if (sliderWX != null)
            sliderWX.OnValuesChange.AddListener(onValueChangedw1);
        if (sliderWY != null)
            sliderWY.OnValuesChange.AddListener(onValueChangedw2);

        if (slideScaleWX != null)
            slideScaleWX.OnValuesChange.AddListener(onValueChangedw3);
        if (slideScaleWY != null)
            slideScaleWY.OnValuesChange.AddListener(onValueChangedw4);

    }
    public void OnSceneStart()
    {
       

    }

    /// <summary>
    /// Entering the menu reselects a panel, which reapplies that source's stored values to its rect
    /// each time.
    /// </summary>
    public void OnEnterMenu()
    {
        // The movie screen opens on the movie controls; every other screen type opens on the
        // window controls.
        if(ScreenManager2.Instance.curScreenType == ScreenType.Movie)
        {
            OnSetMovieResource();

        }
        else
        {
            OnSetWindowResource();
        }

    }
    public void OnExitMenu()
    {
    }    
    public void initData()
    {        
        // Positions range over -1920..1920 and scales over 0..10 on both panels. The starting
        // values (0, 0, 1, 1) applied below fall inside these ranges.
        spinnerX.Min = -1920;
        spinnerX.Max = 1920;
        spinnerY.Min = -1920;
        spinnerY.Max = 1920;

        spinnerSX.Min = 0;
        spinnerSX.Max = 10;
        spinnerSY.Min = 0;
        spinnerSY.Max = 10;

        spinnerWX.Min = -1920;
        spinnerWX.Max = 1920;
        spinnerWY.Min = -1920;
        spinnerWY.Max = 1920;

        spinnerWSX.Min = 0;
        spinnerWSX.Max = 10;
        spinnerWSY.Min = 0;
        spinnerWSY.Max = 10;

        // Both sources start at offset (0, 0) and scale 1. The window values go first, onto the
        // window rect through the window panel, whichever panel is current; the movie rect must be
        // selected before OnSetArrangeData, because its control updates can reach
        // OnMovePos/OnMoveScale, which write through curSelRect.
        OnSetArrangeDataWin(0, 0, 1, 1);
        OnSetWindowResource();
        curSelRect = rectMovieSource;
        OnSetArrangeData(0, 0, 1, 1);

        OnSetMovieResource();
    }

    /// <summary>
    /// Movie scale. scaleY is stored unsigned; OnMoveScaleY adds the vertical flip only when it
    /// writes to the rect.
    /// </summary>
    public float scaleX=1, scaleY=1;
    /// <summary>
    /// Window scale, kept apart from the movie scale in the same way as the offsets.
    /// </summary>
    public float scaleWinX=1, scaleWinY=1;
    /*
     * @Function : 영상 리소스  정렬
     */ 
    public void OnSetArrangeData(float x,float y,float sx, float sy)
    {        
        isDataSetting = true;        

        // The int cast truncates toward zero, so x = 12.7 becomes 12 and x = -3.5 becomes -3, both
        // in the field and in the controls.
        posX = (int)x;
        posY = (int)y;        

        scaleX = sx;
        scaleY = sy;

        sliderX.ValueMin = (int)x;
        spinnerX.Value = (int)x;
        sliderY.ValueMin = (int)y;
        spinnerY.Value = (int)y;

        slideScaleX.ValueMin = sx;
        spinnerSX.Value = sx;
        slideScaleY.ValueMin = sy;
        spinnerSY.Value = sy;

        // When the movie panel is not active, the values are only stored. They reach the rect
        // later, when onValueChangedSwitch1 reapplies them.
        if (curArrangeType == eArrangeType.Movie) OnMoveRect(posX, posY, scaleX, scaleY);
    }
    /*
     * @Function : 윈도우 리소스 정렬
     */
    public void OnSetArrangeDataWin(float x, float y, float sx, float sy)
    {
        // Same steps as OnSetArrangeData, for the window fields and controls. While the movie
        // panel is active, the values are only stored until onValueChangedSwitch2 reapplies them.
        isDataSetting = true;

        posWinX = (int)x;
        posWinY = (int)y;        

        scaleWinX = sx;
        scaleWinY = sy;

        sliderWX.ValueMin = (int)x;
        spinnerWX.Value = (int)x;
        sliderWY.ValueMin = (int)y;
        spinnerWY.Value = (int)y;

        slideScaleWX.ValueMin = sx;
        spinnerWSX.Value = sx;
        slideScaleWY.ValueMin = sy;
        spinnerWSY.Value = sy;

        // The window values belong on the window/Spout rect, never on the movie rect.
        if (curArrangeType == eArrangeType.Window) OnMoveRect(posWinX, posWinY, scaleWinX, scaleWinY);
    }

    // The slider events move the rect only on a change and by the active panel, so applied values are put on it here.
    void OnMoveRect(int x, int y, float sx, float sy)
    {
        // Each step reads curSelRect's current vector and replaces one component. Together they
        // overwrite position x, y and scale x, y and leave z untouched.
        OnMovePosX(x);
        OnMovePosY(y);
        OnMoveScaleX(sx);
        OnMoveScaleY(sy);
    }

    /*
    * @Function : 영상 리소스 선택
    */
    public void OnSetMovieResource()
    {
        // If the switch is already on, setting IsOn to true again would raise no change, so the
        // handler is called directly. Otherwise the code relies on the IsOn setter raising
        // OnValueChanged, wired to onValueChangedSwitch1 in SetupListeners.
        if (switchMovie.IsOn) onValueChangedSwitch1(true); else switchMovie.IsOn = true;
    }

    private void onValueChangedSwitch1(bool state)
    {
        if(state == true)
        {
            curArrangeType = eArrangeType.Movie;            
            // The visible panel sits at anchored (0, 0) and the hidden one is pushed to y = -8000,
            // out of view.
            objArrangeUIs[0].GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            objArrangeUIs[1].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -8000, 0);

            curSelRect = rectMovieSource;
            // Reapplies the stored movie values so the rect, sliders and spinners match what was
            // last set on this panel.
            OnSetArrangeData(posX,posY, scaleX, scaleY);

        }
    }
    /*
   * @Function : 윈도우 리소스 선택
   */
    public void OnSetWindowResource()
    {
        // Same direct-call-or-set pattern as OnSetMovieResource, ending in onValueChangedSwitch2.
        if (switchWindow.IsOn) onValueChangedSwitch2(true); else switchWindow.IsOn = true;
    }

    private void onValueChangedSwitch2(bool state)
    {
        if (state == true)
        {
            curArrangeType = eArrangeType.Window;
            objArrangeUIs[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -8000, 0);            
            objArrangeUIs[1].GetComponent<RectTransform>().anchoredPosition = Vector3.zero;


            // Every screen type other than Spout puts the window controls on the window rect, so
            // they never move the movie rect.
            if (ScreenManager2.Instance.curScreenType != ScreenType.Spout)
            {
                curSelRect = rectWinSource;
            }
            else if (ScreenManager2.Instance.curScreenType == ScreenType.Spout)
            {
                curSelRect = rectSpoutSource;
            }
            // Whichever of the two rects was chosen, the same window values are applied, so
            // rectWinSource and rectSpoutSource share one set.
            OnSetArrangeDataWin(posWinX, posWinY, scaleWinX, scaleWinY);
        }
    }

    public void OnMovePosX(int value)
    {
        // anchoredPosition returns a copy, so the changed vector has to be assigned back;
        // curSelRect must already be bound.
        var pos = curSelRect.anchoredPosition;
        pos.x = value;
        curSelRect.anchoredPosition = pos;
    }
    public void OnMovePosY(int value)
    {
        var pos = curSelRect.anchoredPosition;
        pos.y = value;
        curSelRect.anchoredPosition = pos;
    }
    public void OnMoveScaleX(float value)
    {
        var scale = curSelRect.localScale;
        scale.x = value;
        curSelRect.localScale = scale;
    }
    public void OnMoveScaleY(float value)
    {
        var scale = curSelRect.localScale;
        scale.y = value;
        // Outside the Spout screen the y scale is negated, so a value of 1 gives localScale.y = -1
        // and flips the rect vertically. On Spout, 1 stays 1. Stored fields and controls keep the
        // unsigned value.
        if (ScreenManager2.Instance.curScreenType == ScreenType.Spout)
        {
            scale.y *=1;
        }
        else
        {
            scale.y *= -1;
        }
        curSelRect.localScale = scale;
    }

    /// <summary>
    /// Reads the active panel's spinner and stores the value. Only when the paired slider differs
    /// does it copy the value over and move the rect. If writing the slider raises its change
    /// event, SlideXValueChanged then finds the spinner equal and stops, so the two controls don't
    /// keep updating each other.
    /// </summary>
    public virtual void SpinnerXValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {
            posX = spinnerX.Value;
            if (posX != sliderX.ValueMin)
            {
                sliderX.ValueMin = posX;
                OnMovePosX(posX);
            }
        }
        else
        {
            posWinX = spinnerWX.Value;
            if (posWinX != sliderWX.ValueMin)
            {
                sliderWX.ValueMin = posWinX;
                OnMovePosX(posWinX);
            }
        }

    }
    /// <summary>
    /// Same pattern as SpinnerXValueChanged, for the y offset.
    /// </summary>
    public virtual void SpinnerYValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {
            posY = spinnerY.Value;
            if (posY != sliderY.ValueMin)
            {
                sliderY.ValueMin = posY;
                OnMovePosY(posY);
            }
        }
        else
        {
            posWinY = spinnerWY.Value;
            if (posWinY != sliderWY.ValueMin)
            {
                sliderWY.ValueMin = posWinY;
                OnMovePosY(posWinY);
            }
        }

    }
    /// <summary>
    /// Same pattern, for the x scale; the float values are compared for exact equality.
    /// </summary>
    public virtual void SpinnerSXValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {
            scaleX = spinnerSX.Value;
            if (slideScaleX.ValueMin != scaleX)
            {
                slideScaleX.ValueMin = scaleX;
                OnMoveScaleX(scaleX);
            }
        }
        else
        {
            scaleWinX = spinnerWSX.Value;
            if (slideScaleWX.ValueMin != scaleWinX)
            {
                slideScaleWX.ValueMin = scaleWinX;
                OnMoveScaleX(scaleWinX);
            }
        }
    }

    /// <summary>
    /// Same pattern, for the y scale. The stored value stays unsigned and OnMoveScaleY applies the
    /// flip.
    /// </summary>
    public virtual void SpinnerSYValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {
            scaleY = spinnerSY.Value;
            if (slideScaleY.ValueMin != scaleY)
            {
                slideScaleY.ValueMin = scaleY;
                OnMoveScaleY(scaleY);
            }
        }
        else
        {
            scaleWinY = spinnerWSY.Value;
            if (slideScaleWY.ValueMin != scaleWinY)
            {
                slideScaleWY.ValueMin = scaleWinY;
                OnMoveScaleY(scaleWinY);
            }
        }
    }

    /// <summary>
    /// Mirror of SpinnerXValueChanged, driven by the slider. Only the range slider's ValueMin is
    /// used as the offset. The branch follows curArrangeType, and both the movie and window slider
    /// listeners land here.
    /// </summary>
    public virtual void SlideXValueChanged()
    {


        if (curArrangeType == eArrangeType.Movie)
        {
            posX = sliderX.ValueMin;
            if (spinnerX.Value != posX)
            {
                spinnerX.Value = posX;
                OnMovePosX(posX);
            }
        }
        else
        {
            posWinX = sliderWX.ValueMin;
            if (spinnerWX.Value != posWinX)
            {
                spinnerWX.Value = posWinX;
                OnMovePosX(posWinX);
            }
        }

    }

    /// <summary>
    /// Same pattern as SlideXValueChanged, for the y offset.
    /// </summary>
    public virtual void SlideYValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {

            posY = sliderY.ValueMin;
            if (spinnerY.Value != posY)
            {
                spinnerY.Value = posY;
                OnMovePosY(posY);
            }
        }
        else
        {
            posWinY = sliderWY.ValueMin;
            if (spinnerWY.Value != posWinY)
            {
                spinnerWY.Value = posWinY;
                OnMovePosY(posWinY);
            }
        }
    }

    /// <summary>
    /// Same pattern, for the x scale.
    /// </summary>
    public virtual void SlideScaleXValueChanged()
    {
        if (curArrangeType == eArrangeType.Movie)
        {
            scaleX = slideScaleX.ValueMin;
            if (spinnerSX.Value != scaleX)
            {
                spinnerSX.Value = scaleX;
                OnMoveScaleX(scaleX);
            }
        }
        else
        {
            scaleWinX = slideScaleWX.ValueMin;
            if (spinnerWSX.Value != scaleWinX)
            {
                spinnerWSX.Value = scaleWinX;
                OnMoveScaleX(scaleWinX);
            }
        }
    }

    /// <summary>
    /// Same pattern, for the y scale.
    /// </summary>
    public virtual void SlideScaleYVlueChanged()
    {

        if (curArrangeType == eArrangeType.Movie)
        {
            scaleY = slideScaleY.ValueMin;
            if (spinnerSY.Value != scaleY)
            {
                spinnerSY.Value = scaleY;
                OnMoveScaleY(scaleY);
            }
        }
        else
        {
            scaleWinY = slideScaleWY.ValueMin;
            if (spinnerWSY.Value != scaleWinY)
            {
                spinnerWSY.Value = scaleWinY;
                OnMoveScaleY(scaleWinY);
            }
        }
    }



    #region 하부 이벤트 ...

    /// <summary>
    /// The event's two values are ignored; the handler reads ValueMin from the slider itself.
    /// </summary>
    private void onValueChanged1(int x ,int y)
    {
        SlideXValueChanged();
    }
    private void onValueChanged2(int x, int y)
    {
        SlideYValueChanged();
    }
    private void onValueChanged3(float x, float y) 
    {
        SlideScaleXValueChanged();
    }
    private void onValueChanged4(float x, float y) 
    {
        SlideScaleYVlueChanged();
    }

    /// <summary>
    /// The window sliders call the same handlers as the movie sliders. Which fields change depends
    /// only on curArrangeType.
    /// </summary>
    private void onValueChangedw1(int x, int y)
    {
        SlideXValueChanged();
    }
    private void onValueChangedw2(int x, int y)
    {
        SlideYValueChanged();
    }
    private void onValueChangedw3(float x, float y)
    {
        SlideScaleXValueChanged();
    }
    private void onValueChangedw4(float x, float y)
    {
        SlideScaleYVlueChanged();
    }


    #endregion 

    #region 시스템 영역 ................


    void Awake()
    {

        // Runs in Awake, so Instance, the listeners and the starting values are in place before
        // any Start method reads them.
        SetupListeners();

    }


    // Use this for initialization
    void Start()
    {
        // OnSceneStart has an empty body, so this call has no effect.
        OnSceneStart();
    }

    #endregion //시스템 영역 .........
}
