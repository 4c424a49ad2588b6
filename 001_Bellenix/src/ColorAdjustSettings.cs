/*
 * Connects seven range sliders, three RGB offsets plus brightness, contrast, gamma and level, to
 * the multi-screen output. Awake runs Initialize, which publishes the static Instance, zeroes
 * every slider through initData, and then subscribes listeners that forward each slider's ValueMin
 * to MP_MultiScreen.Instance whenever that slider changes. Reset and step methods only write
 * ValueMin, so their effect reaches the screens through those listeners. OnApllyColorPro
 * separately copies the four property values into MappingDataManager and the optional
 * ColorProcessor.
 */
using UnityEngine;
using UnityEngine.UI;
public class ColorAdjustSettings : MonoBehaviour
{
    public static ColorAdjustSettings Instance { get; private set; }
    /// <summary>
    /// Set to true by OnSetColorValue and OnSetColorProValue whenever values are loaded in bulk.
    /// </summary>
    [Header(">데이타 셋팅시 저장 off")]
    public bool isDataSetting;

    [Header(">칼라 보정")]

    public RangeSliderFloatC sliderRC;
    public RangeSliderFloatC sliderGC;
    public RangeSliderFloatC sliderBC;

    [Tooltip("칼라조정")]
    public ColorProcessor colorPro;
    public RangeSliderFloatC sliderBrightC;
    public RangeSliderFloatC sliderContrastC;
    public RangeSliderFloatC sliderGammaC;
    public RangeSliderFloatC sliderLevelC;
    public void Initialize()
    {
        Instance = this;
        // Zeroing happens before any listener is added, so these first writes cannot reach the
        // handlers subscribed below.
        initData();
        // Each handler ignores both event arguments and re-reads ValueMin from its own slider.
        sliderRC.OnValuesChange.AddListener((a, b) => { ApplyRed(); });
        sliderGC.OnValuesChange.AddListener((a, b) => { ApplyGreen(); });
        sliderBC.OnValuesChange.AddListener((a, b) => { ApplyBlue(); });
        sliderBrightC.OnValuesChange.AddListener((a, b) => { ApplyBrightness(); });
        sliderContrastC.OnValuesChange.AddListener((a, b) => { ApplyContrast(); });
        sliderGammaC.OnValuesChange.AddListener((a, b) => { ApplyGamma(); });
        sliderLevelC.OnValuesChange.AddListener((a, b) => { ApplyLevel(); });
    }
    public void OnStart()
    {
    }
    public void OnFrameUpdate()
    {
    }
    public void initData()
    {
        // Resets both groups, so all seven sliders start at 0.
        OnSetColorValue(0, 0, 0);
        OnSetColorProValue(0, 0, 0, 0);
    }
    public void OnSetColorValue(float r, float g, float b)
    {
        isDataSetting = true;
        sliderRC.ValueMin = r;
        sliderGC.ValueMin = g;
        sliderBC.ValueMin = b;
    }
    public void OnSetColorProValue(float bright, float contrast, float gamma, float level)
    {
        isDataSetting = true;
        sliderBrightC.ValueMin = bright; 
        sliderContrastC.ValueMin = contrast;
        sliderGammaC.ValueMin = gamma;
        sliderLevelC.ValueMin = level;
    }
    #region 칼라(RGB)
    public void OnResetR()
    {
        sliderRC.ValueMin = 0;
    }
    public void OnResetG()
    {
        sliderGC.ValueMin = 0;
    }
    public void OnResetB()
    {
        sliderBC.ValueMin = 0;
    }
    public void OnAddR(bool isAdd)
    {
        // RGB steps by 0.01, for example 0.25 becomes 0.26 when adding and 0.24 when subtracting;
        // no clamping is done here.
        float v = sliderRC.ValueMin;
        if(isAdd)
        {
            v += 0.01f;
        }
        else
        {
            v -= 0.01f;
        }
        sliderRC.ValueMin  = v;
    }

    public void OnAddG(bool isAdd)
    {

        float v = sliderGC.ValueMin;
        if (isAdd)
        {
            v += 0.01f;
        }
        else
        {
            v -= 0.01f;
        }
        sliderGC.ValueMin = v;
    }
    public void OnAddB(bool isAdd)
    {
        float v = sliderBC.ValueMin;
        if (isAdd)
        {
            v += 0.01f;
        }
        else
        {
            v -= 0.01f;
        }
        sliderBC.ValueMin = v;
    }

    /// <summary>
    /// Virtual, so a subclass can route a channel elsewhere; the listeners added in Initialize call
    /// whichever override exists.
    /// </summary>
    protected virtual void ApplyRed()
    {
        MP_MultiScreen.Instance.OnToolColorRChange(sliderRC.ValueMin);
    }
    protected virtual void ApplyGreen()
    {
        MP_MultiScreen.Instance.OnToolColorGChange(sliderGC.ValueMin);

    }
    protected virtual void ApplyBlue()
    {
        MP_MultiScreen.Instance.OnToolColorBChange(sliderBC.ValueMin);
    }
    #endregion

    #region 속성
    public void OnResetBright()
    {
        sliderBrightC.ValueMin = 0;
    }
    public void OnResetContrast()
    {
        sliderContrastC.ValueMin = 0;
    }
    public void OnResetGamma()
    {
        sliderGammaC.ValueMin = 0;
    }
    public void OnResetLevel()
    {
        sliderLevelC.ValueMin = 0;
    }
    public void OnAddBright(bool isAdd)
    {
        // Properties step by whole units, for example 3 becomes 4 or 2.
        float v = sliderBrightC.ValueMin;
        if (isAdd)
        {
            v+=1;
        }
        else
        {
            v-=1;
        }
        sliderBrightC.ValueMin = v;
    }

    public void OnAddContast(bool isAdd)
    {

        float v = sliderContrastC.ValueMin;
        if (isAdd)
        {
            v += 1;
        }
        else
        {
            v -=1;
        }
        sliderContrastC.ValueMin = v;
    }
    public void OnAddGamma(bool isAdd)
    {
        float v = sliderGammaC.ValueMin;
        if (isAdd)
        {
            v+=1;
        }
        else
        {
            v-=1;
        }
        sliderGammaC.ValueMin = v;
    }
    public void OnAddLevel(bool isAdd)
    {
        float v = sliderLevelC.ValueMin;
        if (isAdd)
        {
            v+=1;
        }
        else
        {
            v-=1;
        }
        sliderLevelC.ValueMin =  v;
    }
    protected virtual void ApplyBrightness()
    {
        MP_MultiScreen.Instance.OnToolColorProBright(sliderBrightC.ValueMin);
    }
    protected virtual void ApplyContrast()
    {
        MP_MultiScreen.Instance.OnToolColorProContrast(sliderContrastC.ValueMin);

    }
    protected virtual void ApplyGamma()
    {
        MP_MultiScreen.Instance.OnToolColorProGamma(sliderGammaC.ValueMin);
    }
    protected virtual void ApplyLevel()
    {
        MP_MultiScreen.Instance.OnToolColorProLevel(sliderLevelC.ValueMin);
    }
    public void OnApllyColorPro()
    {
        // Reads the current values at call time, so this must run after the sliders hold the
        // wanted settings.
        float brightness = sliderBrightC.ValueMin;
        float contrast = sliderContrastC.ValueMin;
        float gamma = sliderGammaC.ValueMin;
        float level = sliderLevelC.ValueMin;
        // The int cast truncates toward zero, for example 2.7 becomes 2 and -1.5 becomes -1, while
        // colorPro below receives the unrounded floats.
        MappingDataManager.Instance.fColorBrightness =(int) brightness;
        MappingDataManager.Instance.fColorContrast = (int)contrast;
        MappingDataManager.Instance.fColorGamma = (int)gamma;
        MappingDataManager.Instance.fColorLevel = (int)level;
        if (colorPro != null)
        {
            colorPro.brightness = brightness;
            colorPro.contrast = contrast;
            colorPro.gamma = gamma;
            // The level slider drives only the black output level.
            colorPro.outputLevelBlack = level;
        }
    }
    #endregion

    /// <summary>
    /// Awake runs before any Start, so Instance and the listeners exist before other components'
    /// Start methods run.
    /// </summary>
    void Awake()
    {
        Initialize();
    }
    /// <summary>
    /// Start and Update forward to public hooks that are currently empty.
    /// </summary>
    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnFrameUpdate();
    }
}
