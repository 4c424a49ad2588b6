using UnityEngine;

public class UIMessageManager : MonoBehaviour
{
    [Header(">대화상자 표시중")]
    public bool bShowDialog;

    public static UIMessageManager Instance;
    void Awake()
    {
        Instance = this;
    }
}
