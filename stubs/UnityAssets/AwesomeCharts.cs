// Stand-in for the AwesomeCharts chart package (namespace AwesomeCharts) with the app's additions to LineChart:
// a line chart keeps data sets of entries and computes its curve; drawing is not done.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AwesomeCharts
{
    public class LineEntry
    {
        public float Position { get; private set; }
        public float Value { get; set; }

        public LineEntry(float position, float value)
        {
            Position = position;
            Value = value;
        }
    }

    public class LineDataSet
    {
        public bool UseBezier { get; set; }
        public List<LineEntry> Entries { get; } = new List<LineEntry>();

        public void AddEntry(LineEntry entry)
        {
            Entries.Add(entry);
        }

        public void RemoveEntry(int index)
        {
            Entries.RemoveAt(index);
        }

        public List<LineEntry> GetSortedEntries()
        {
            return Entries.OrderBy(e => e.Position).ToList();
        }
    }

    public class LineData
    {
        public List<LineDataSet> DataSets { get; } = new List<LineDataSet>();
    }

    public class LineEntryIdicator : MonoBehaviour
    {
        public LineEntry entry;
    }

    public class ChartValuePopup : MonoBehaviour { }

    public class LineChart : MonoBehaviour
    {
        // A chart comes with one data set, as set up in its inspector.
        LineData data = new LineData { DataSets = { new LineDataSet() } };
        public LineEntryIdicator selLineEntryIndicator;
        public ChartValuePopup currentValuePopup;
        public List<Vector2[]> bezierPoints = new List<Vector2[]>();

        public LineData GetChartData()
        {
            return data;
        }

        // Drawing is not done: nothing to redraw.
        public void SetDirty() { }

        public void HideValuePopup()
        {
            if (currentValuePopup != null) currentValuePopup.gameObject.SetActive(false);
        }

        public void ChangeValuePopoup(LineEntryIdicator indicator)
        {
            if (currentValuePopup == null)
            {
                currentValuePopup = new GameObject("ValuePopup").AddComponent<ChartValuePopup>();
                currentValuePopup.transform.SetParent(transform);
            }
            currentValuePopup.gameObject.SetActive(true);
        }

        // Point of the data set's curve at x = position (held at the end values outside the entries).
        public Vector2 CalculateCurvePointForPosition(float position, int dataSetIndex)
        {
            Vector2[] p = ControlPoints(data.DataSets[dataSetIndex]);
            if (p.Length == 0) return new Vector2(position, 0f);
            int i = 0;
            while (i + 3 < p.Length && position > p[i + 3].x) i += 3;
            if (i + 3 >= p.Length || position <= p[i].x)
            {
                return new Vector2(position, position <= p[0].x ? p[0].y : p[p.Length - 1].y);
            }
            float t = (position - p[i].x) / (p[i + 3].x - p[i].x);
            float u = 1f - t;
            float y = u * u * u * p[i].y + 3f * u * u * t * p[i + 1].y + 3f * u * t * t * p[i + 2].y + t * t * t * p[i + 3].y;
            return new Vector2(position, y);
        }

        // Control x at the thirds of each segment, so x grows evenly with t; with UseBezier the curve's slope at
        // each entry follows its neighbours, otherwise the segments are straight.
        static Vector2[] ControlPoints(LineDataSet set)
        {
            List<LineEntry> e = set.GetSortedEntries();
            if (e.Count == 0) return new Vector2[0];
            Vector2[] p = new Vector2[3 * e.Count - 2];
            for (int i = 0; i < e.Count; i++) p[3 * i] = new Vector2(e[i].Position, e[i].Value);
            for (int i = 0; i + 1 < e.Count; i++)
            {
                Vector2 p0 = p[3 * i], p1 = p[3 * i + 3];
                Vector2 d = (p1 - p0) / 3f;
                p[3 * i + 1] = set.UseBezier ? p0 + new Vector2(d.x, Slope(e, i) * d.x) : p0 + d;
                p[3 * i + 2] = set.UseBezier ? p1 - new Vector2(d.x, Slope(e, i + 1) * d.x) : p1 - d;
            }
            return p;
        }

        static float Slope(List<LineEntry> e, int i)
        {
            LineEntry a = e[Mathf.Max(i - 1, 0)], b = e[Mathf.Min(i + 1, e.Count - 1)];
            return b.Position == a.Position ? 0f : (b.Value - a.Value) / (b.Position - a.Position);
        }
    }
}
