using UnityEngine;

public class ServiceHost : MonoBehaviour
{
    public bool bReady = false;

    public static ServiceHost intance;
    void Awake()
    {
        intance = this;
    }

    void Start()
    {
        // 저장된 맵핑 설정이 있으면 시작할 때 불러온다.
        if (MappingDataManager.Instance.isHaveLoadFile())
        {
            MappingDataManager.Instance.LoadData();
        }
        // 저장된 실행 설정이 켜져 있으면 DelayStart 초 뒤 Run 모드로 들어간다.
        if (MappingDataManager.Instance.isRunMode()) Invoke("OnStartRunMode", ButtonBase.Instance.DelayStart);
        bReady = true;
    }

    void OnStartRunMode()
    {
        ButtonBase.Instance.switchPreview.IsOn = true;
    }
}
