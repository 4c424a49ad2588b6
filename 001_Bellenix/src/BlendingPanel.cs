/*
 * Drives a Unity panel that sets edge blending for the active screen. It has four edge switches,
 * four blend-width sliders, four gamma sliders, a basic/detail curve switch pair per edge, a
 * grid-count spinner and a show/hide switch. Awake wires the widgets' change events to handlers.
 * Those handlers and the public button methods forward each change to MP_MultiScreen.Instance with
 * an edge index (0 left, 1 right, 2 top, 3 down) and redraw curves through
 * BlendCurveEditor.Instance. Widths are cached and sent only by the Apply methods, while gamma
 * changes are sent as soon as a slider changes. The basic-curve paths read the active screen's
 * stored gamma back from MP_MultiScreen so that the slider and the screen match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using UIWidgets.Examples;

/// <summary>
/// RegisterListeners stores the most recently awakened panel in the static Instance, and
/// showBlending is static, so every instance shares both values.
/// </summary>
public class BlendingPanel : MonoBehaviour
{

    /// <summary>
    /// RegisterListeners clears isDataSetting, and each OnToolSetBlendType method sets it.
    /// isUIOnlySetting is passed as the last argument to BlendCurveEditor by the SetGammaCurve
    /// methods and by the non-UI branch of the detail setup.
    /// </summary>
    [Header(">데이타 셋팅시 저장 off")]
    public bool isDataSetting = false;
    public bool isUIOnlySetting = false;

    [Header(">블랜딩 show/hide설정")]
    public Switch showBlendingSwitch; 

    [Header(">블랜딩 그리드")]
    public Spinner spinnerGridCount;

    [Header(">블랜딩 퍼센트")]
    public RangeSliderC sliderBlendPercentC;
    public RangeSliderC sliderBlendPercentC2;
    public RangeSliderC sliderBlendPercentC3;
    public RangeSliderC sliderBlendPercentC4;

    /// <summary>
    /// Cached widths, one per edge. Each is copied from its slider's ValueMin on change and sent to
    /// MP_MultiScreen only by the matching OnApplyBlendPercent method.
    /// </summary>
    public int blendPercent=0;
    public int blendPercent2 = 0;
    public int blendPercent3 = 0;
    public int blendPercent4 = 0;


    [Header(">에지 방향별 설정")]
    public Switch leftSwitch;
    public Switch rightSwitch;
    public Switch upSwitch;
    public Switch downSwitch;

    /// <summary>
    /// Must hold at least four entries, because the edge handlers and OnSwitchStatus index 0 to 3
    /// directly. A mask is shown while its edge is off and hidden while it is on.
    /// </summary>
    public Image[] imgTabMasks;//0:left ,1 :right ,2:top,3 down
    /// <summary>
    /// Basic draws a curve from a single gamma slider per edge. Detail shows the detail object and
    /// hands the curve to BlendCurveEditor.OnSetDetailGraph instead.
    /// </summary>
    public enum BlendType
    {
        Basic,
        Detail
    }
    [Header(">현재선택 탭")]
    public string curTabName = "LEFT";

    [Tooltip("블랜딩 방향별 설정 ")]
    public BlendType curBlendType;
    public BlendType curBlendType2;
    public BlendType curBlendType3;
    public BlendType curBlendType4;

    /// <summary>
    /// Tab strip whose selected tab's Name is copied into curTabName by OnSlectTab.
    /// </summary>
    public Tabs blendTabs;

    /// <summary>
    /// With no Tabs assigned, curTabName keeps its previous value, so getTabIndex keeps answering
    /// for the last known tab.
    /// </summary>
    public void OnSlectTab()
    {
        if (blendTabs != null)
        {
            curTabName = blendTabs.SelectedTab.Name;
        }

    }

    /// <summary>
    /// Reads the curBlendType field for the selected tab. For example, curTabName TOP gives index
    /// 2, so the result is curBlendType3 == Detail. An unknown name maps to index 0 and reads the
    /// left field, curBlendType.
    /// </summary>
    public bool isTabDetailType()
    {
        if (getTabIndex() == 0)
        {
            if (curBlendType == BlendType.Detail)
            {
                return true;
            }
            else
            {
                return false;
            }

        } else if (getTabIndex() == 1)
        {
            if (curBlendType2 == BlendType.Detail)
            {
                return true;
            }
            else
            {
                return false;
            }
        } else if (getTabIndex() == 2)
        {
            if (curBlendType3 == BlendType.Detail)
            {
                return true;
            }
            else
            {
                return false;

            }
        } else if (getTabIndex() == 3)
        {
            if (curBlendType4 == BlendType.Detail)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;

    }

    /// <summary>
    /// Turns the tab name into the edge index used throughout the panel. It returns 0 for LEFT and
    /// also for any unrecognised or null name, so a wrong tab name acts like the left edge.
    /// </summary>
    public int getTabIndex()
    {
        if (curTabName == "LEFT")
        {
            return 0;
        }
        else if (curTabName == "RIGHT")
        {
            return 1;
        }
        else if (curTabName == "TOP")
        {
            return 2;
        }
        else if (curTabName == "DOWN")
        {
            return 3;
        }
        return 0;
    }

    [Header(">blend1")]
    public Switch basicBlendSwitch;
    public Switch detailBlendSwitch;

    /// <summary>
    /// The SetBled methods toggle these two objects as a pair: basic on and detail off for Basic,
    /// the reverse for Detail.
    /// </summary>
    public GameObject objBlandBasic;
    public GameObject objBlendDetail;
    /// <summary>
    /// Left gamma slider. Its ValueMin is the basic-curve gamma sent with edge index 0 and compared
    /// with the active screen's fScreenGamma.
    /// </summary>
    public RangeSliderFloatC sliderGammaC;



    [Header(">blend2")]
    public Switch basicBlendSwitch2;
    public Switch detailBlendSwitch2;

    public GameObject objBlandBasic2;
    public GameObject objBlendDetail2;
    public RangeSliderFloatC sliderGammaC2;


    [Header(">blend3")]
    public Switch basicBlendSwitch3;
    public Switch detailBlendSwitch3;

    public GameObject objBlandBasic3;
    public GameObject objBlendDetail3;
    public RangeSliderFloatC sliderGammaC3;

    [Header(">blend4")]
    public Switch basicBlendSwitch4;
    public Switch detailBlendSwitch4;

    public GameObject objBlandBasic4;
    public GameObject objBlendDetail4;
    public RangeSliderFloatC sliderGammaC4;

    /// <summary>
    /// Static, so it is shared across instances and can be read without a panel reference.
    /// OnShowBlendingChanged is the only place in this class that writes it.
    /// </summary>
    public static bool showBlending = true;


    private static BlendingPanel instance;
    public static BlendingPanel Instance
    {
        get { return instance; }
        // The setter is empty, so any assignment to Instance is dropped. The backing field is
        // written only in RegisterListeners.
        private set
        {
        }

    }

    /// <summary>
    /// Listeners are added in Awake, so they exist before any Start method runs in the same scene
    /// load.
    /// </summary>
    void Awake()
    {
        RegisterListeners();
    }

    /// <summary>
    /// Start and Update call the public hooks InitializeState and TickUpdate, which are empty here.
    /// </summary>
    void Start()
    {
        InitializeState(); 
    }
    void Update()
    {
        TickUpdate();
    }

    //■■화면 초기화 처리 시작 ■■

    //이벤트 초기화
    public void RegisterListeners()
    {
        // Stores the singleton, then wires each widget, skipping any that is unassigned. Nothing
        // is removed first, so calling this a second time would register every handler again.
        instance = this;
        isDataSetting = false;

        if (leftSwitch != null)
        {
            leftSwitch.OnValueChanged.AddListener(OnLeftEdgeChanged);
        }
        if (rightSwitch != null)
        {
            rightSwitch.OnValueChanged.AddListener(OnRightEdgeChanged);
        }
        if (upSwitch != null)
        {
            upSwitch.OnValueChanged.AddListener(OnUpEdgeChanged);
        }
        if (downSwitch != null)
        {
            downSwitch.OnValueChanged.AddListener(OnDownEdgeChanged);
        }

        if (showBlendingSwitch != null)
        {
            showBlendingSwitch.OnValueChanged.AddListener(OnShowBlendingChanged);
        }
        
        // All four basic switches share OnBasicBlendChanged, and all four detail switches share
        // OnDetailBlendChanged, so neither handler can tell which edge fired.
        if (basicBlendSwitch != null)
        {
            basicBlendSwitch.OnValueChanged.AddListener(OnBasicBlendChanged);
        }

        if (detailBlendSwitch != null)
        {
            detailBlendSwitch.OnValueChanged.AddListener(OnDetailBlendChanged);
        }

        //1. left blend 데이타 
        //gamma curve blend
        if (sliderGammaC != null)
        {
            // Each gamma handler rebuilds the curve from its own slider, ignoring the values
            // passed in. A change is therefore sent to the screen immediately.
            sliderGammaC.OnValuesChange.AddListener(OnChangeGammaBlendPercent);
        }

        if (basicBlendSwitch2 != null)
        {
            basicBlendSwitch2.OnValueChanged.AddListener(OnBasicBlendChanged);
        }
        if (detailBlendSwitch2 != null)
        {
            detailBlendSwitch2.OnValueChanged.AddListener(OnDetailBlendChanged);
        }

        //2. right blend 데이타 
        //gamma curve blend
        if (sliderGammaC2 != null)
        {
            sliderGammaC2.OnValuesChange.AddListener(OnChangeGammaBlendPercent2);
        }

        if (basicBlendSwitch3 != null)
        {
            basicBlendSwitch3.OnValueChanged.AddListener(OnBasicBlendChanged);
        }
        if (detailBlendSwitch3 != null)
        {
            detailBlendSwitch3.OnValueChanged.AddListener(OnDetailBlendChanged);
        }

        //3. top blend 데이타
        //gamma curve blend
        if (sliderGammaC3 != null)
        {
            sliderGammaC3.OnValuesChange.AddListener(OnChangeGammaBlendPercent3);
        }

        if (basicBlendSwitch4 != null)
        {
            basicBlendSwitch4.OnValueChanged.AddListener(OnBasicBlendChanged);
        }
        if (detailBlendSwitch4 != null)
        {
            detailBlendSwitch4.OnValueChanged.AddListener(OnDetailBlendChanged);
        }

        //4. down blend 데이타
        //gamma curve blend
        if (sliderGammaC4 != null)
        {
            sliderGammaC4.OnValuesChange.AddListener(OnChangeGammaBlendPercent4);
        }

        // blend amount next to blend
        // 1)left 

        if (sliderBlendPercentC != null)
        {
            // Width handlers only refresh the cached blendPercent fields; nothing reaches
            // MP_MultiScreen until the matching Apply method runs.
            sliderBlendPercentC.OnValuesChange.AddListener(OnChangeBledPercent);
        }

        //2)right
        if (sliderBlendPercentC2 != null)
        {
            sliderBlendPercentC2.OnValuesChange.AddListener( OnChangeBledPercent2);
        }

        //3)top
        if (sliderBlendPercentC3 != null)
        {
            sliderBlendPercentC3.OnValuesChange.AddListener(OnChangeBledPercent3);
        }

        //4)dwon
        if (sliderBlendPercentC4 != null)
        {
            sliderBlendPercentC4.OnValuesChange.AddListener(OnChangeBledPercent4);
        }

        // blend grid count
        // 1)left 
        if (spinnerGridCount != null)
        {
            // The grid-count event carries no edge index, unlike the other MP_MultiScreen calls in
            // this class.
            spinnerGridCount.onValueChangeInt.AddListener(OnChangeBlendGridCount);
        }

    }

    /// <summary>
    /// Clears each gamma slider's listeners and attaches the 11/21/31/41 handlers, which call the
    /// same SetGammaCurve methods as the originals. Because it clears first, repeated calls still
    /// leave a single gamma handler per slider.
    /// </summary>
    public void OnInitAddBlendEvent()
    {
        //1. left blend 데이타 
        //gamma curve blend
        if (sliderGammaC != null)
        {
            sliderGammaC.OnValuesChange.RemoveAllListeners();
            sliderGammaC.OnValuesChange.AddListener(OnChangeGammaBlendPercent11);
        }

        //2. right blend 데이타 
        //gamma curve blend
        if (sliderGammaC2 != null)
        {
            sliderGammaC2.OnValuesChange.RemoveAllListeners();
            sliderGammaC2.OnValuesChange.AddListener(OnChangeGammaBlendPercent21);
        }


        //3. top blend 데이타
        //gamma curve blend
        if (sliderGammaC3 != null)
        {
            sliderGammaC3.OnValuesChange.RemoveAllListeners();
            sliderGammaC3.OnValuesChange.AddListener(OnChangeGammaBlendPercent31);
        }


        //4. down blend 데이타
        //gamma curve blend
        if (sliderGammaC4 != null)
        {
            sliderGammaC4.OnValuesChange.RemoveAllListeners();
            sliderGammaC4.OnValuesChange.AddListener(OnChangeGammaBlendPercent41);
        }

    }

    /// <summary>
    /// Empty hook run from Start.
    /// </summary>
    public void InitializeState()
    {
    }

    //■■화면 초기화 처리 끝 ■■___________________________ 

    public void TickUpdate()
    {
    }

    // ■■화면자체 이벤트처리 시작 ■■

    public void OnSetBlendGridCount(int count)
    {
        // Requires spinnerGridCount to be assigned, although RegisterListeners tolerates a missing
        // spinner. The spinner's own change event then carries the value to MP_MultiScreen.
        spinnerGridCount.Value = count;
    }

    /// <summary>
    /// Sets all four edge switches and masks from outside. All four switches and the first four
    /// masks must be assigned. For example, (true, false, false, true) hides masks 0 and 3 and
    /// shows masks 1 and 2.
    /// </summary>
    public void OnSwitchStatus(bool _isLeftEdge, bool _isRightEdge,  bool _isTopEdge, bool _isDownEdge)
    {
        Debug.Log("<color=yellow> OnSwitchStatus left:" + _isLeftEdge.ToString() + " right :" + _isRightEdge + " up:" + _isTopEdge + " down:" + _isDownEdge + "</color>");
        leftSwitch.IsOn = _isLeftEdge;
        rightSwitch.IsOn = _isRightEdge;
        upSwitch.IsOn = _isTopEdge;
        downSwitch.IsOn = _isDownEdge;

        // Each mask is active exactly when its edge is off, the same rule the individual edge
        // handlers apply.
        if (_isLeftEdge) {
            imgTabMasks[0].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[0].gameObject.SetActive(true);
        }
        if (_isRightEdge)
        {
            imgTabMasks[1].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[1].gameObject.SetActive(true);
        }
        if (_isTopEdge)
        {
            imgTabMasks[2].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[2].gameObject.SetActive(true);
        }
        if (_isDownEdge)
        {
            imgTabMasks[3].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[3].gameObject.SetActive(true);
        }
    }

    //left edge
    protected virtual void OnLeftEdgeChanged(bool _isActive)
    {
        // Sends edge index 0 to MP_MultiScreen before updating the mask. Turning the edge on hides
        // mask 0, and turning it off shows it, which covers the tab while its edge is inactive.
        MP_MultiScreen.Instance.OnToolChangeEdge(0, _isActive);

        if (_isActive)
        {
            imgTabMasks[0].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[0].gameObject.SetActive(true);
        }

    }

    //right edge 
    protected virtual void OnRightEdgeChanged(bool _isActive)
    {
        // Same as the left handler, but for edge index 1 and mask 1.
        MP_MultiScreen.Instance.OnToolChangeEdge(1, _isActive);
        if (_isActive)
        {
            imgTabMasks[1].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[1].gameObject.SetActive(true);
        }
    }


    //up edge
    protected virtual void OnUpEdgeChanged(bool _isActive)
    {
        // Same pattern for the top edge: index 2 and mask 2.
        MP_MultiScreen.Instance.OnToolChangeEdge(2, _isActive);
        if (_isActive)
        {
            imgTabMasks[2].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[2].gameObject.SetActive(true);
        }
    }

    //down edge
    protected virtual void OnDownEdgeChanged(bool _isActive)
    {
        // Same pattern for the down edge: index 3 and mask 3.
        MP_MultiScreen.Instance.OnToolChangeEdge(3, _isActive);
        
        if (_isActive)
        {
            imgTabMasks[3].gameObject.SetActive(false);
        }
        else
        {
            imgTabMasks[3].gameObject.SetActive(true);
        }

    }



    // show/hide Alpha blend
    public void OnShowBlendingSwitch()
    {
        // Only turns the switch on. The actual work happens when the switch's change event reaches
        // OnShowBlendingChanged.
        showBlendingSwitch.IsOn = true;
    }

    protected virtual void OnShowBlendingChanged(bool a_Active)
    {
        // Stores the state in the static flag for other code, then forwards the same value to
        // MP_MultiScreen.
        showBlending = a_Active;
        MP_MultiScreen.Instance.OnToolBlendingShowHide(a_Active);

    }

    // grid 수 변경 
    private void OnChangeBlendGridCount(int _Value)
    {
        // The spinner value is passed through without range checks.
        MP_MultiScreen.Instance.OnToolChangeBlendGrid(_Value);
    }

    //사이즈
    public void OnSetBlendPercent(float percent)
    {
        // The float is truncated toward zero, so 12.9 becomes 12 in both the cached field and the
        // slider.
        blendPercent = (int)percent;
        sliderBlendPercentC.ValueMin = (int)percent;

    }

    public float OnGetBlendPercent()
    {
        // Reads the slider, not the cached blendPercent. The two agree once the slider's change
        // handler has copied ValueMin back.
        return sliderBlendPercentC.ValueMin;
    }

    public void OnAddBlendPercent()
    {
        // Steps by 1 while the cache is below the slider's LimitMax. For example, with LimitMax
        // 50, 49 becomes 50 and further presses do nothing.
        if (blendPercent < sliderBlendPercentC.LimitMax)
        {
            blendPercent++;
            sliderBlendPercentC.ValueMin = blendPercent;
        }
    }

    public void OnMinusBlendPercent()
    {
        // Stops at 0. The cache is changed first and then pushed to the slider.
        if (blendPercent > 0)
        {
            blendPercent--;
            sliderBlendPercentC.ValueMin = blendPercent;
        }
    }
    //blend amount next to blend left
    private void OnChangeBledPercent(int _valueMin, int _valueMax)
    {
        // Both handle values are ignored; OnValueChangeBlendPercent reads the slider again.
        OnValueChangeBlendPercent();
    }

    public void OnValueChangeBlendPercent()
    {
        blendPercent = sliderBlendPercentC.ValueMin;

    }
    
    /// <summary>
    /// Sends the left width only while the left edge switch is on. Otherwise it shows a message
    /// whose language follows LanguageManager.CurrentLanguage (Korean text for Korean, English for
    /// any other value) and returns without sending.
    /// </summary>
    public void OnApplyBlendPercent()
    {

        if (!leftSwitch.IsOn)
        {
            if (LanguageManager.CurrentLanguage == "Korean")
            {
                MP_MultiScreen.Instance.showInfor("블랜딩 방향을 설정하세요!", true);
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("Pleae, choose the blending direction !", true);

            }
            return;
        }

        // Sends edge index 0 with the cached width; for example, a cached 15 sends (0, 15).
        MP_MultiScreen.Instance. OnToolChangeBlendPercent(0, blendPercent);

        // After a width change, a basic curve gets its stored left-edge gamma again; a detail
        // curve is kept as it is.
        if (curBlendType == BlendType.Basic) OnSetGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma);

    }
    //2번
    //사이즈
    public void OnSetBlendPercent2(float percent)
    {
        // Right-edge version of OnSetBlendPercent, truncating the same way: 7.5 becomes 7.
        blendPercent2 = (int)percent;
        sliderBlendPercentC2.ValueMin = (int)percent;

    }

    public float OnGetBlendPercent2()
    {
        return sliderBlendPercentC2.ValueMin;
    }

    public void OnAddBlendPercent2()
    {
        // Same bounded step as the left edge, checked against the right slider's LimitMax.
        if (blendPercent2 < sliderBlendPercentC2.LimitMax)
        {
            blendPercent2++;
            sliderBlendPercentC2.ValueMin = blendPercent2;
        }
    }

    public void OnMinusBlendPercent2()
    {
        // Stops at 0, like OnMinusBlendPercent.
        if (blendPercent2 > 0)
        {
            blendPercent2--;
            sliderBlendPercentC2.ValueMin = blendPercent2;
        }
    }
    //blend amount next to blend right
    private void OnChangeBledPercent2(int _valueMin, int _valueMax)
    {
        // Both handle values are ignored here as well.
        OnValueChangeBlendPercent2();
    }

    public void OnValueChangeBlendPercent2()
    {
            blendPercent2 = sliderBlendPercentC2.ValueMin;

    }

    /// <summary>
    /// Right-edge Apply: it requires rightSwitch to be on, sends index 1, and for a Basic curve
    /// re-applies fScreenGamma2 through OnSetGamma2.
    /// </summary>
    public void OnApplyBlendPercent2()
    {
        if (!rightSwitch.IsOn)
        {
            if (LanguageManager.CurrentLanguage == "Korean")
            {
                MP_MultiScreen.Instance.showInfor("블랜딩 방향을 설정하세요!", true);
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("Pleae, choose the blending direction !", true);

            }
            return;
        }

        MP_MultiScreen.Instance.OnToolChangeBlendPercent(1, blendPercent2);

        if (curBlendType2 == BlendType.Basic) OnSetGamma2(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2);
    }

    //3번 up
     public void OnSetBlendPercent3(float percent)
    {
        // Top-edge width, truncated from the float the same way as the other edges.
        blendPercent3 = (int)percent;
        sliderBlendPercentC3.ValueMin = (int)percent;

    }

    public float OnGetBlendPercent3()
    {
        return sliderBlendPercentC3.ValueMin;
    }

    public void OnAddBlendPercent3()
    {
        // Bounded by the top slider's LimitMax.
        if (blendPercent3 < sliderBlendPercentC3.LimitMax)
        {
            blendPercent3++;
            sliderBlendPercentC3.ValueMin = blendPercent3;
        }
    }

    public void OnMinusBlendPercent3()
    {
        if (blendPercent3 > 0)
        {
            blendPercent3--;
            sliderBlendPercentC3.ValueMin = blendPercent3;
        }
    }
    //blend amount next to blend up
    private void OnChangeBledPercent3(int _valueMin, int _valueMax)
    {
        OnValueChangeBlendPercent3();
    }

    public void OnValueChangeBlendPercent3()
    {
                blendPercent3 = sliderBlendPercentC3.ValueMin;
            

    }

    /// <summary>
    /// Top-edge Apply: it requires upSwitch to be on, sends index 2, and for a Basic curve
    /// re-applies fScreenGamma3.
    /// </summary>
    public void OnApplyBlendPercent3()
    {

        if (!upSwitch.IsOn)
        {
            if (LanguageManager.CurrentLanguage == "Korean")
            {
                MP_MultiScreen.Instance.showInfor("블랜딩 방향을 설정하세요!", true);
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("Pleae, choose the blending direction !", true);

            }
            return;
        }

        MP_MultiScreen.Instance.OnToolChangeBlendPercent(2, blendPercent3);

        if (curBlendType3 == BlendType.Basic) OnSetGamma3(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3);
    }


    //down 번
    public void OnSetBlendPercent4(float percent)
    {
        // Down-edge width, truncated the same way.
        blendPercent4 = (int)percent;
        sliderBlendPercentC4.ValueMin = (int)percent;

    }

    public float OnGetBlendPercent4()
    {
        return sliderBlendPercentC4.ValueMin;
    }

    public void OnAddBlendPercent4()
    {
        // Bounded by the down slider's LimitMax.
        if (blendPercent4 < sliderBlendPercentC4.LimitMax)
        {
            blendPercent4++;
            sliderBlendPercentC4.ValueMin = blendPercent4;
        }
    }

    public void OnMinusBlendPercent4()
    {
        if (blendPercent4 > 0)
        {
            blendPercent4--;
            sliderBlendPercentC4.ValueMin = blendPercent4;
        }
    }
    //blend amount next to blend down
    private void OnChangeBledPercent4(int _valueMin, int _valueMax)
    {
        OnValueChangeBlendPercent4();
    }

    public void OnValueChangeBlendPercent4()
    {
                blendPercent4 = sliderBlendPercentC4.ValueMin;
        

    }

    /// <summary>
    /// Down-edge Apply: it requires downSwitch to be on, sends index 3, and for a Basic curve
    /// re-applies fScreenGamma4.
    /// </summary>
    public void OnApplyBlendPercent4()
    {

        if (!downSwitch.IsOn)
        {
            if (LanguageManager.CurrentLanguage == "Korean")
            {
                MP_MultiScreen.Instance.showInfor("블랜딩 방향을 설정하세요!", true);
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("Pleae, choose the blending direction !", true);

            }
            return;
        }

        MP_MultiScreen.Instance.OnToolChangeBlendPercent(3, blendPercent4);

        if (curBlendType4 == BlendType.Basic) OnSetGamma4(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4);
    }



    //■■ 화면자체 이벤트처리 끝 ■■


    //switch slide
    protected virtual void OnBasicBlendChanged(bool _bActive)
    {
    }


    /// <summary>
    /// Both basic/detail switch handlers are empty virtual hooks. A subclass can override them to
    /// react when a switch is toggled.
    /// </summary>
    protected virtual void OnDetailBlendChanged(bool _bActive)
    {
    }


    /// <summary>
    /// Button path for the left edge. It sets both switches so only one is on, applies Basic with
    /// the UI flag set, then clears BlendCurveEditor's detail popup.
    /// </summary>
    public void OnBtnSelBasicBlend()
    {
        basicBlendSwitch.IsOn = true;
        detailBlendSwitch.IsOn = false;

        SetBledBasicType(true);

        BlendCurveEditor.Instance.OnClearDetailPopup();
    }

    /// <summary>
    /// The matching detail button sets the switches the other way round.
    /// </summary>
    public void OnBtnSelDetailBlend()
    {
        basicBlendSwitch.IsOn = false;
        detailBlendSwitch.IsOn = true;

        // The second argument is the edge index 0 passed to the detail graph.
        SetBledDetailType(true, 0);
        BlendCurveEditor.Instance.OnClearDetailPopup();

    }

    /// <summary>
    /// Right-edge basic button: the same steps, using the right switches and SetBledBasicType2.
    /// </summary>
    public void OnBtnSelBasicBlend2()
    {
        basicBlendSwitch2.IsOn = true;
        detailBlendSwitch2.IsOn = false;

        SetBledBasicType2(true);

        BlendCurveEditor.Instance.OnClearDetailPopup();
    }

    public void OnBtnSelDetailBlend2()
    {
        basicBlendSwitch2.IsOn = false;
        detailBlendSwitch2.IsOn = true;
        
        // Edge index 1 is passed for the right edge's detail graph.
        SetBledDetailType2(true, 1);
        BlendCurveEditor.Instance.OnClearDetailPopup();

    }
    /// <summary>
    /// Top-edge basic button, using the set-3 switches.
    /// </summary>
    public void OnBtnSelBasicBlend3()
    {
        basicBlendSwitch3.IsOn = true;
        detailBlendSwitch3.IsOn = false;

        SetBledBasicType3(true);

        BlendCurveEditor.Instance.OnClearDetailPopup();
    }

    public void OnBtnSelDetailBlend3()
    {
        basicBlendSwitch3.IsOn = false;
        detailBlendSwitch3.IsOn = true;
        
        // Edge index 2 is passed for the top edge's detail graph.
        SetBledDetailType3(true, 2);
        BlendCurveEditor.Instance.OnClearDetailPopup();

    }
    /// <summary>
    /// Down-edge basic button, using the set-4 switches.
    /// </summary>
    public void OnBtnSelBasicBlend4()
    {
        basicBlendSwitch4.IsOn = true;
        detailBlendSwitch4.IsOn = false;

        SetBledBasicType4(true);

        BlendCurveEditor.Instance.OnClearDetailPopup();
    }

    public void OnBtnSelDetailBlend4()
    {
        basicBlendSwitch4.IsOn = false;
        detailBlendSwitch4.IsOn = true;
        
        // Edge index 3 is passed for the down edge's detail graph.
        SetBledDetailType4(true, 3);
        BlendCurveEditor.Instance.OnClearDetailPopup();

    }

    /// <summary>
    /// Data-driven path for the left edge. It marks isDataSetting, sets the switches directly and
    /// runs the setup without the UI flag. As a result, an equal-gamma basic graph is drawn with
    /// false and no edge gamma is sent, and the detail graph gets isUIOnlySetting.
    /// </summary>
    public void OnToolSetBlendType(bool _isDetail = false)
    {
        isDataSetting = true;

        if (_isDetail)
        {
            basicBlendSwitch.IsOn = false;
            detailBlendSwitch.IsOn = true;

        }
        else
        {
            basicBlendSwitch.IsOn = true;
            detailBlendSwitch.IsOn = false;

        }

        if (!_isDetail)
        {
            SetBledBasicType();
        }
        else
        {
            // The defaults give _isSetUI false and edge index 0, which matches the left edge.
            SetBledDetailType();
        }
    }

    /// <summary>
    /// Right-edge version; its detail branch passes index 1 explicitly.
    /// </summary>
    public void OnToolSetBlendType2(bool _isDetail = false)
    {
        isDataSetting = true;

        if (_isDetail)
        {
            basicBlendSwitch2.IsOn = false;
            detailBlendSwitch2.IsOn = true;

        }
        else
        {
            basicBlendSwitch2.IsOn = true;
            detailBlendSwitch2.IsOn = false;

        }

        if (!_isDetail)
        {
            SetBledBasicType2();
        }
        else
        {
            SetBledDetailType2(false, 1);
        }
    }

    /// <summary>
    /// Top-edge version; its detail branch passes index 2.
    /// </summary>
    public void OnToolSetBlendType3(bool _isDetail = false)
    {
        isDataSetting = true;

        if (_isDetail)
        {
            basicBlendSwitch3.IsOn = false;
            detailBlendSwitch3.IsOn = true;

        }
        else
        {
            basicBlendSwitch3.IsOn = true;
            detailBlendSwitch3.IsOn = false;

        }

        if (!_isDetail)
        {
            SetBledBasicType3();
        }
        else
        {
            SetBledDetailType3(false, 2);
        }
    }
    /// <summary>
    /// Down-edge version; its detail branch passes index 3.
    /// </summary>
    public void OnToolSetBlendType4(bool _isDetail = false)
    {
        isDataSetting = true;

        if (_isDetail)
        {
            basicBlendSwitch4.IsOn = false;
            detailBlendSwitch4.IsOn = true;

        }
        else
        {
            basicBlendSwitch4.IsOn = true;
            detailBlendSwitch4.IsOn = false;

        }

        if (!_isDetail)
        {
            SetBledBasicType4();
        }
        else
        {
            SetBledDetailType4(false, 3);
        }
    }

    /// <summary>
    /// Marks the left edge Detail, reports (true, 0) to MP_MultiScreen, and shows the detail object
    /// instead of the basic one. It then requests the detail graph for the active screen's
    /// screen_id. With _isSetUI, both flags passed to BlendCurveEditor are true; otherwise they are
    /// false and isUIOnlySetting.
    /// </summary>
    public void SetBledDetailType(bool _isSetUI=false,int _typeIndex=0)
    {
        curBlendType =BlendType.Detail;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(true,0);
        //ui
        objBlandBasic.SetActive(false);
        objBlendDetail.SetActive(true);
        if (_isSetUI) { 
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(true, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, true);//data
        }
        else
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(false, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, isUIOnlySetting);//data
        }
    }

    /// <summary>
    /// Right-edge detail setup: it reports (true, 1) and swaps the set-2 objects.
    /// </summary>
    public void SetBledDetailType2(bool _isSetUI = false, int _typeIndex = 0)
    {
        curBlendType2 = BlendType.Detail;

        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(true, 1);
        //ui
        objBlandBasic2.SetActive(false);
        objBlendDetail2.SetActive(true);
        if (_isSetUI)
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(true, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, true);//data
        }
        else
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(false, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, isUIOnlySetting);//data

        }
    }
    /// <summary>
    /// Top-edge detail setup: it reports (true, 2) and swaps the set-3 objects.
    /// </summary>
    public void SetBledDetailType3(bool _isSetUI = false, int _typeIndex = 0)
    {
        curBlendType3 = BlendType.Detail;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(true, 2);

        //ui
        objBlandBasic3.SetActive(false);
        objBlendDetail3.SetActive(true);
        if (_isSetUI)
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(true, MP_MultiScreen.Instance.getActiveScreen().screen_id,_typeIndex,true);//data
        }
        else
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(false, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, isUIOnlySetting);//data
        }
    }
    /// <summary>
    /// Down-edge detail setup: it reports (true, 3) and swaps the set-4 objects.
    /// </summary>
    public void SetBledDetailType4(bool _isSetUI = false, int _typeIndex = 0)
    {
        curBlendType4 = BlendType.Detail;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(true, 3);
        //ui
        objBlandBasic4.SetActive(false);
        objBlendDetail4.SetActive(true);
        if (_isSetUI)
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(true, MP_MultiScreen.Instance.getActiveScreen().screen_id,_typeIndex,true);//data
        }
        else
        {
            //상세데이타
            BlendCurveEditor.Instance.OnSetDetailGraph(false, MP_MultiScreen.Instance.getActiveScreen().screen_id, _typeIndex, isUIOnlySetting);//data

        }
    }

    /// <summary>
    /// Marks the left edge Basic, reports (false, 0), and restores the curve from the active
    /// screen's fScreenGamma. If the slider differs, OnSetGamma moves the slider and redraws; for
    /// example, stored 0.8 with the slider at 0.5 calls OnSetGamma(0.8). If they are equal, the
    /// graph is drawn directly: a UI selection passes true and also sends the edge gamma, while the
    /// data path passes false and sends nothing more.
    /// </summary>
    public void SetBledBasicType(bool _selectByUI =false)
    {
        Debug.Log("<color=yellow> SetBledBasicType selectByUI :"+_selectByUI.ToString()+"</color>");
        curBlendType = BlendType.Basic;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(false, 0);
        //ui
        objBlandBasic.SetActive(true);
        objBlendDetail.SetActive(false);
        if (_selectByUI)//UI에서 선택하는 것은 파일에 데이타 저장 
        {
            float curGamma = sliderGammaC.ValueMin;
            // This is an exact float comparison, so any difference, however small, takes the
            // OnSetGamma path.
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma);
            }
            else {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma, 0, MP_MultiScreen.Instance.getActiveScreen().screen_id, true);//data
                MP_MultiScreen.Instance.OnToolChangeEdgeGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma, 0);
            }
        } else {
            float curGamma = sliderGammaC.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma);
            }
            else
            {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma, 0, MP_MultiScreen.Instance.getActiveScreen().screen_id, false);//data

            }
        }
    }
    /// <summary>
    /// Right-edge basic setup. It compares sliderGammaC2 with fScreenGamma2 and uses edge index 1.
    /// </summary>
    public void SetBledBasicType2(bool _selectByUI = false)
    {
        Debug.Log("<color=yellow> SetBledBasicType2 selectByUI :" + _selectByUI.ToString() + "</color>");

        curBlendType2 = BlendType.Basic;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(false, 1);
        //ui
        objBlandBasic2.SetActive(true);
        objBlendDetail2.SetActive(false);
        if (_selectByUI)
        {
            float curGamma = sliderGammaC2.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma2(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2);
            }
            else {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2, 1, MP_MultiScreen.Instance.getActiveScreen().screen_id, true);//data
                MP_MultiScreen.Instance.OnToolChangeEdgeGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2, 1);
            }
        } else {
            float curGamma = sliderGammaC2.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma2(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2);
            }
            else
            {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma2, 1, MP_MultiScreen.Instance.getActiveScreen().screen_id, false);//data
            }
        }
    }
    /// <summary>
    /// Top-edge basic setup. It compares sliderGammaC3 with fScreenGamma3 and uses edge index 2.
    /// </summary>
    public void SetBledBasicType3(bool _selectByUI = false)
    {
        Debug.Log("<color=yellow> SetBledBasicType3 selectByUI :" + _selectByUI.ToString() + "</color>");

        curBlendType3 = BlendType.Basic;
        MP_MultiScreen.Instance.OnToolChangeBlendType(false, 2);
        objBlandBasic3.SetActive(true);
        objBlendDetail3.SetActive(false);
        if (_selectByUI)
        {
            float curGamma = sliderGammaC3.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma3(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3);
            }
            else {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3, 2, MP_MultiScreen.Instance.getActiveScreen().screen_id, true);
                MP_MultiScreen.Instance.OnToolChangeEdgeGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3, 2);

            }
        } else {
            float curGamma = sliderGammaC3.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma3(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3);
            }
            else
            {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma3, 2, MP_MultiScreen.Instance.getActiveScreen().screen_id, false);//data
            }
        }
    }
    /// <summary>
    /// Down-edge basic setup. It compares sliderGammaC4 with fScreenGamma4 and uses edge index 3.
    /// The data-path else branch holds only the graph call.
    /// </summary>
    public void SetBledBasicType4(bool _selectByUI = false)
    {
        Debug.Log("<color=yellow> SetBledBasicType4 selectByUI :" + _selectByUI.ToString() + "</color>");

        curBlendType4 = BlendType.Basic;
        //file
        MP_MultiScreen.Instance.OnToolChangeBlendType(false, 3);

        //ui
        objBlandBasic4.SetActive(true);
        objBlendDetail4.SetActive(false);
        if (_selectByUI)
        {
            float curGamma = sliderGammaC4.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma4(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4);
            }
            else {
                BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4, 3, MP_MultiScreen.Instance.getActiveScreen().screen_id, true);//data
                MP_MultiScreen.Instance.OnToolChangeEdgeGamma(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4, 3);

            }
        } else {
            float curGamma = sliderGammaC4.ValueMin;
            if (MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4 != curGamma)
            {
                //detail or basic 전환시 이전기존에 넣어둔 gamma 공급
                OnSetGamma4(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4);
            }
            else
            BlendCurveEditor.Instance.OnSetBasicGraph(MP_MultiScreen.Instance.getActiveScreen().fScreenGamma4, 3, MP_MultiScreen.Instance.getActiveScreen().screen_id, false);//data

        }
    }
    //■■1) 기본곡선 처리 동작■■
    //외부에서 gamma curve 값 넣기
    public void OnSetGamma(float gamma)
    {
        Debug.Log("[uiblending] sldier1 OnSetGamma :" + gamma + " screen id:"+MP_MultiScreen.Instance.getActiveScreen().screen_id);
        // SetGammaCurve1 reads the slider rather than the argument, so the slider must hold the
        // new value before that call. Whatever value the slider stores is what gets drawn and
        // sent.
        sliderGammaC.ValueMin = gamma;
        SetGammaCurve1();
    }

    public float OnGetGamma()
    {
        // Returns the slider's current ValueMin; no separate cached gamma exists.
        return sliderGammaC.ValueMin;
    }
    
    //alpha + 버튼 기본곡선 
    public void OnAddBlendCurve()
    {
        // Adds 0.01 while the value is below LimitMax, then rounds through a three-decimal string
        // to remove float drift. For example, 0.5 + 0.01 formats as 0.510 and parses back as 0.51.
        // Both the formatting and the parsing use the current culture.
        float tV = OnGetGamma();
            
        if (tV < sliderGammaC.LimitMax)
        {
            tV += 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC.ValueMin = tV;
        }
    }

    //alpha - 버튼 기본곡선 
    public void OnMinusBlendCurve()
    {
        // Subtracts 0.01 while the value is above 0, using the same three-decimal rounding; for
        // example, 0.51 becomes 0.50.
        float tV = OnGetGamma();
            if (tV > 0)
            {
                tV -= 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC.ValueMin = tV;
        }
    }


    //gamma 곡선 
    //왼편 바 블랜딩값 변경
    private void OnChangeGammaBlendPercent(float _valueMin, float _valueMax)
    {
        // Ignores both handle values; the curve is rebuilt from the slider's ValueMin.
        SetGammaCurve1();
    }

    private void OnChangeGammaBlendPercent11(float _valueMin, float _valueMax)
    {
        // Installed by OnInitAddBlendEvent in place of the handler above, and has the same effect.
        SetGammaCurve1();
    }

    //0~1. 0.5, 0.1 가 들어감.
    private void SetGammaCurve1()
    {
        // Draws the left basic graph for the active screen's screen_id, passing isUIOnlySetting
        // last. It then sends the same gamma to MP_MultiScreen as edge 0.
        float gamma = sliderGammaC.ValueMin;
        BlendCurveEditor.Instance.OnSetBasicGraph(gamma, 0, MP_MultiScreen.Instance.getActiveScreen().screen_id, isUIOnlySetting);//data
        MP_MultiScreen.Instance.OnToolChangeEdgeGamma(gamma, 0);
    }


    //■■2) 기본곡선 처리 동작■■
    //외부에서 gamma curve 값 넣기
    public void OnSetGamma2(float gamma)
    {
        // As with the left edge, the slider must be set before SetGammaCurve2 reads it back.
        sliderGammaC2.ValueMin = gamma;
        //곡선 처리
        SetGammaCurve2();
    }

    public float OnGetGamma2()
    {
        return sliderGammaC2.ValueMin;
    }

    //alpha + 버튼 기본곡선 
    public void OnAddBlendCurve2()
    {
        // Right-edge +0.01 step, rounded to three decimals and bounded by sliderGammaC2.LimitMax.
        float tV = OnGetGamma2();

        if (tV < sliderGammaC2.LimitMax)
        {
            tV += 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC2.ValueMin = tV;
        }
    }

    //alpha - 버튼 기본곡선 
    public void OnMinusBlendCurve2()
    {
        // Right-edge -0.01 step, taken only while the value is above 0.
        float tV = OnGetGamma2();
        if (tV > 0)
        {
            tV -= 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC2.ValueMin = tV;
        }
    }

    
    //gamma 곡선 
    //왼편 바 블랜딩값 변경
    private void OnChangeGammaBlendPercent2(float _valueMin, float _valueMax)
    {
        SetGammaCurve2();
    }

    private void OnChangeGammaBlendPercent21(float _valueMin, float _valueMax)
    {
        // Replacement handler from OnInitAddBlendEvent; it behaves like
        // OnChangeGammaBlendPercent2.
        SetGammaCurve2();
    }

    //0~1. 0.5, 0.1 가 들어감.
    private void SetGammaCurve2()
    {
        float gamma = sliderGammaC2.ValueMin;
        // Draws the right-edge graph with index 1, then sends the gamma as edge 1.
        BlendCurveEditor.Instance.OnSetBasicGraph(gamma, 1, MP_MultiScreen.Instance.getActiveScreen().screen_id,isUIOnlySetting);//data

        MP_MultiScreen.Instance.OnToolChangeEdgeGamma(gamma, 1);
    }

    //■■3) 기본곡선 처리 동작■■
    //외부에서 gamma curve 값 넣기
    public void OnSetGamma3(float gamma)
    {
        // The slider is set before SetGammaCurve3 reads it back.
        sliderGammaC3.ValueMin = gamma;
        //곡선 처리
        SetGammaCurve3();
    }

    public float OnGetGamma3()
    {
        return sliderGammaC3.ValueMin;
    }

    //alpha + 버튼 기본곡선 
    public void OnAddBlendCurve3()
    {
        // Top-edge +0.01 step with the same rounding, bounded by sliderGammaC3.LimitMax.
        float tV = OnGetGamma3();

        if (tV < sliderGammaC3.LimitMax)
        {
            tV += 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC3.ValueMin = tV;
        }
    }

    //alpha - 버튼 기본곡선 
    public void OnMinusBlendCurve3()
    {
        // Top-edge -0.01 step, taken only while the value is above 0.
        float tV = OnGetGamma3();
        if (tV > 0)
        {
            tV -= 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC3.ValueMin = tV;
        }
    }
    //gamma 곡선 
    //왼편 바 블랜딩값 변경
    private void OnChangeGammaBlendPercent3(float _valueMin, float _valueMax)
    {
        SetGammaCurve3();
    }

    private void OnChangeGammaBlendPercent31(float _valueMin, float _valueMax)
    {
        // Replacement handler from OnInitAddBlendEvent; it behaves like
        // OnChangeGammaBlendPercent3.
        SetGammaCurve3();
    }

    //0~1. 0.5, 0.1 가 들어감.
    private void SetGammaCurve3()
    {
        float gamma = sliderGammaC3.ValueMin;
         // Draws the top-edge graph with index 2, then sends the gamma as edge 2.
         BlendCurveEditor.Instance.OnSetBasicGraph(gamma, 2, MP_MultiScreen.Instance.getActiveScreen().screen_id,isUIOnlySetting);//data
        MP_MultiScreen.Instance.OnToolChangeEdgeGamma(gamma, 2);
    }

    //■■4) 기본곡선 처리 동작■■
    //외부에서 gamma curve 값 넣기
    public void OnSetGamma4(float gamma)
    {
        // The slider is set before SetGammaCurve4 reads it back.
        sliderGammaC4.ValueMin = gamma;
        //곡선 처리
        SetGammaCurve4();
    }

    public float OnGetGamma4()
    {
        return sliderGammaC4.ValueMin;
    }

    //alpha + 버튼 기본곡선 
    public void OnAddBlendCurve4()
    {
        // Down-edge +0.01 step with the same rounding, bounded by sliderGammaC4.LimitMax.
        float tV = OnGetGamma4();

        if (tV < sliderGammaC4.LimitMax)
        {
            tV += 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC4.ValueMin = tV;
        }
    }

    //alpha - 버튼 기본곡선 
    public void OnMinusBlendCurve4()
    {
        // Down-edge -0.01 step, taken only while the value is above 0.
        float tV = OnGetGamma4();
        if (tV > 0)
        {
            tV -= 0.01f;
            tV = System.Convert.ToSingle(tV.ToString("N3"));
            sliderGammaC4.ValueMin = tV;
        }
    }
    //gamma 곡선 
    //왼편 바 블랜딩값 변경
    private void OnChangeGammaBlendPercent4(float _valueMin, float _valueMax)
    {
        SetGammaCurve4();
    }

    private void OnChangeGammaBlendPercent41(float _valueMin, float _valueMax)
    {
        // Replacement handler from OnInitAddBlendEvent; it behaves like
        // OnChangeGammaBlendPercent4.
        SetGammaCurve4();
    }

    //0~1. 0.5, 0.1 가 들어감.
    private void SetGammaCurve4()
    {
        float gamma = sliderGammaC4.ValueMin;
        // Draws the down-edge graph with index 3, then sends the gamma as edge 3.
        BlendCurveEditor.Instance.OnSetBasicGraph(gamma, 3, MP_MultiScreen.Instance.getActiveScreen().screen_id,isUIOnlySetting);//data
        MP_MultiScreen.Instance.OnToolChangeEdgeGamma(gamma, 3);
    }
}
