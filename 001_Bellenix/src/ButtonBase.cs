using UIWidgets;
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
    [Header(">실행셋팅")]
    public bool bStartRunMode;
    public float DelayStart;
    // 'preview 실행' 스위치: 켜면 Run 모드, 끄면 Ready 모드
    public Switch switchPreview;

    public static ButtonBase Instance;
    void Awake()
    {
        Instance = this;
    }

    public void OnSetRunMode(bool on)
    {
        bStartRunMode = on;
    }

    public void OnSetDealyTime(float delay)
    {
        DelayStart = delay;
    }

    public void OnSetPreview(bool on)
    {
        if (on) MP_MultiScreen.Instance.OnNetPlayRunMode();
        else MP_MultiScreen.Instance.OnNetPlayReadyMode();
    }
}
