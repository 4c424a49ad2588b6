using UnityEngine;

public class ButtonBase : MonoBehaviour
{
    [Header(">실행셋팅")]
    public bool bStartRunMode;
    public float DelayStart;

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
}
