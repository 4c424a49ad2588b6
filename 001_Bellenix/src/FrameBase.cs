using UnityEngine;

public class FrameBase : MonoBehaviour
{
    public static FrameBase Instance;
    void Awake()
    {
        Instance = this;
    }

    // 저장 파일 삭제시 실행셋팅을 기본값으로 되돌린다.
    public void initData()
    {
        ButtonBase.Instance.OnSetRunMode(false);
        ButtonBase.Instance.OnSetDealyTime(0f);
    }
}
