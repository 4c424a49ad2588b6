/*
 * Shows one of three center layouts to match a screen count of 2, 3 or 4, and places that layout's
 * panels using the screen width read from MP_MultiScreen.Instance. Awake publishes the component
 * through the static instance field, so other code can reach it. Start then calls Initialize.
 */
using UnityEngine;

public class ScreenLayoutController : MonoBehaviour
{
    [Header(">2화면")]
    public GameObject objCenter;
    [Header(">3화면")]
    public GameObject objDualCenter;
    public RectTransform recCenterLeft;
    public RectTransform recCenterRight;
    [Header(">4화면")]
    public GameObject objTrippleCenter;
    public RectTransform recCenter2Left;
    public RectTransform recCenter2Mid;
    public RectTransform recCenter2Right;

    /// <summary>
    /// Every Awake overwrites the static field, so it holds whichever component registered last.
    /// </summary>
    public static ScreenLayoutController instance; void Awake()
    {
        RegisterInstance();
    }

    /// <summary>
    /// Each branch leaves exactly one of the three layout objects active; any count other than 3 or
    /// 4 gets the two-screen layout.
    /// </summary>
    public void SetScreenCount(int count)
    {
        if (count == 2)
        {
            objDualCenter.SetActive(false);
            objTrippleCenter.SetActive(false);
            objCenter.SetActive(true);
        }
        else if (count == 3)
        {
            objDualCenter.SetActive(true);
            objCenter.SetActive(false);
            objTrippleCenter.SetActive(false);

            // The offsets mirror each other: with screen_width 1920, the left panel goes to x=960
            // and the right panel to x=-960.
            recCenterLeft.anchoredPosition = new Vector3(MP_MultiScreen.Instance.screen_width / 2, 0, 0);
            recCenterRight.anchoredPosition = new Vector3(-(MP_MultiScreen.Instance.screen_width / 2), 0, 0);
        }
        else if (count == 4)
        {
            objTrippleCenter.SetActive(true);
            objDualCenter.SetActive(false);
            objCenter.SetActive(false);
            // Offsets are a full screen width: with 1920, left is x=1920, mid is 0 and right is
            // x=-1920.
            recCenter2Left.anchoredPosition = new Vector3(MP_MultiScreen.Instance.screen_width, 0, 0);
            recCenter2Mid.anchoredPosition = new Vector3(0, 0, 0);
            recCenter2Right.anchoredPosition = new Vector3(-MP_MultiScreen.Instance.screen_width, 0, 0);
        }
        else
        {
            objDualCenter.SetActive(false);
            objTrippleCenter.SetActive(false);
            objCenter.SetActive(true);
        }
    }

    void Start()
    {
        Initialize();
    }
    public void RegisterInstance()
    {
        instance = this;
    }

    public void Initialize()
    {
    }

}
