using UnityEngine;

public class LayoutColumnControl : MonoBehaviour
{
    [Header(">그리드 열 수")]
    public int curColumn;

    public static LayoutColumnControl Instance;
    void Awake()
    {
        Instance = this;
    }

    public void OnSetColumn(int columns)
    {
        curColumn = columns;
        MP_MultiScreen.Instance.COLUMNS = columns;
    }
}
