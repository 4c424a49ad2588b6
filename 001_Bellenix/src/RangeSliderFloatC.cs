using UnityEngine;
using UnityEngine.Events;

// float 범위 슬라이더: 값은 LimitMin..LimitMax 안으로 제한되고, 바뀌면 OnValuesChange(min, max) 를 보낸다.
public class RangeSliderFloatC : MonoBehaviour
{
    public float LimitMin = 0f;
    public float LimitMax = 1f;
    public UnityEvent<float, float> OnValuesChange = new UnityEvent<float, float>();

    public float ValueMax = 1f;
    float valueMin;

    public float ValueMin
    {
        get { return valueMin; }
        set
        {
            float v = Mathf.Clamp(value, LimitMin, LimitMax);
            if (v == valueMin) return;
            valueMin = v;
            OnValuesChange.Invoke(valueMin, ValueMax);
        }
    }
}
