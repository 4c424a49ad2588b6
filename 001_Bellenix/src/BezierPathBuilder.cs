using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Samples a path of cubic Bezier segments. Control points run p0, h0, h1, p1, h2, h3, p2, ...,
/// so each segment shares its end point with the next one.
/// </summary>
public class BezierPathBuilder
{
    public int SegmentsPerCurve = 10;

    private List<Vector2> controlPoints = new List<Vector2>();

    public void SetControlPoints(Vector2[] newControlPoints)
    {
        controlPoints.Clear();
        controlPoints.AddRange(newControlPoints);
    }

    /// <summary>
    /// SegmentsPerCurve points per segment from t = 0 up to (not including) its end, then the
    /// path's last point.
    /// </summary>
    public List<Vector2> GetDrawingPoints0()
    {
        List<Vector2> drawingPoints = new List<Vector2>();
        int curveCount = (controlPoints.Count - 1) / 3;
        for (int c = 0; c < curveCount; c++)
        {
            Vector2 p0 = controlPoints[c * 3], p1 = controlPoints[c * 3 + 1], p2 = controlPoints[c * 3 + 2], p3 = controlPoints[c * 3 + 3];
            for (int i = 0; i < SegmentsPerCurve; i++)
            {
                float t = (float)i / SegmentsPerCurve, u = 1f - t;
                drawingPoints.Add(u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3);
            }
        }
        if (curveCount > 0)
        {
            drawingPoints.Add(controlPoints[curveCount * 3]);
        }
        return drawingPoints;
    }
}
