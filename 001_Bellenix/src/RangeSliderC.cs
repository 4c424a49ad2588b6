using UnityEngine;
using UnityEngine.Events;

// int 범위 슬라이더: 값은 LimitMin..LimitMax 안으로 제한되고, 바뀌면 OnValuesChange(min, max) 를 보낸다.
public class RangeSliderC : MonoBehaviour
{
    public int LimitMin = 0;
    public int LimitMax = 100;
    public UnityEvent<int, int> OnValuesChange = new UnityEvent<int, int>();

    public int ValueMax = 100;
    int valueMin;

    public int ValueMin
    {
        get { return valueMin; }
        set
        {
            int v = Mathf.Clamp(value, LimitMin, LimitMax);
            if (v == valueMin) return;
            valueMin = v;
            OnValuesChange.Invoke(valueMin, ValueMax);
        }
    }
}
