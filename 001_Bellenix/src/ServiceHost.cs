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
        bReady = true;
    }
}
