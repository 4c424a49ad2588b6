using System;
using UnityEngine;

/// <summary>
/// Deforms a flat mesh by control points (moving least squares in the mesh's x/y plane). Each
/// vertex follows the control points weighted by 1 / distance^(2*weight) from their resting
/// positions, so a larger weight keeps each point's pull more local. A vertex that lies on a
/// resting control point follows that point exactly. Without rotation the vertex takes the
/// weighted mean displacement; with rotation it also turns with the best-fitting local rotation.
/// </summary>
[Serializable]
public class SurfaceMeshDeformer
{
    public Vector3[] distortedMeshVertices;

    private Vector3[] originalVertices;
    private Vector3[] restControlPoints;
    private double[,] weights;
    private float currentWeight;

    public SurfaceMeshDeformer(MeshFilter filter, Vector3[] controlPoints, float weight)
    {
        originalVertices = filter.mesh.vertices;
        distortedMeshVertices = (Vector3[])originalVertices.Clone();
        restControlPoints = new Vector3[controlPoints.Length];
        for (int j = 0; j < controlPoints.Length; j++)
        {
            restControlPoints[j] = filter.transform.InverseTransformPoint(controlPoints[j]);
        }
        updateWeights(weight);
    }

    /// <summary>Recomputes the normalised weight of every control point for every vertex.</summary>
    public void updateWeights(float weight)
    {
        currentWeight = weight;
        int n = originalVertices.Length, m = restControlPoints.Length;
        weights = new double[n, m];
        for (int i = 0; i < n; i++)
        {
            double sum = 0;
            int onPoint = -1;
            for (int j = 0; j < m; j++)
            {
                double dx = originalVertices[i].x - restControlPoints[j].x;
                double dy = originalVertices[i].y - restControlPoints[j].y;
                double d2 = dx * dx + dy * dy;
                if (d2 < 1e-12)
                {
                    onPoint = j;
                    break;
                }
                weights[i, j] = 1.0 / Math.Pow(d2, weight);
                sum += weights[i, j];
            }
            for (int j = 0; j < m; j++)
            {
                weights[i, j] = onPoint < 0 ? weights[i, j] / sum : (j == onPoint ? 1.0 : 0.0);
            }
        }
    }

    /// <summary>
    /// Moves the resting vertices to follow the control points (world positions) in the given
    /// number of equal steps from the resting control points, and writes them to the filter's mesh.
    /// </summary>
    public void updateMeshDeformation(ref MeshFilter filter, Vector3[] controlPoints, bool useRotation, float weight, int iterations)
    {
        if (weight != currentWeight)
        {
            updateWeights(weight);
        }
        int n = originalVertices.Length, m = restControlPoints.Length;
        Vector3[] target = new Vector3[m];
        for (int j = 0; j < m; j++)
        {
            target[j] = filter.transform.InverseTransformPoint(controlPoints[j]);
        }

        Vector3[] verts = (Vector3[])originalVertices.Clone();
        int steps = Math.Max(1, iterations);
        for (int s = 1; s <= steps; s++)
        {
            double t0 = (double)(s - 1) / steps, t1 = (double)s / steps;
            for (int i = 0; i < n; i++)
            {
                // Weighted centroids of the control points before (p) and after (q) this step.
                double px = 0, py = 0, qx = 0, qy = 0;
                for (int j = 0; j < m; j++)
                {
                    double w = weights[i, j];
                    if (w == 0) continue;
                    px += w * (restControlPoints[j].x + (target[j].x - restControlPoints[j].x) * t0);
                    py += w * (restControlPoints[j].y + (target[j].y - restControlPoints[j].y) * t0);
                    qx += w * (restControlPoints[j].x + (target[j].x - restControlPoints[j].x) * t1);
                    qy += w * (restControlPoints[j].y + (target[j].y - restControlPoints[j].y) * t1);
                }

                double vx = verts[i].x - px, vy = verts[i].y - py;
                if (useRotation)
                {
                    // Best-fitting rotation of the weighted point offsets around the centroids.
                    double dot = 0, cross = 0;
                    for (int j = 0; j < m; j++)
                    {
                        double w = weights[i, j];
                        if (w == 0) continue;
                        double ax = restControlPoints[j].x + (target[j].x - restControlPoints[j].x) * t0 - px;
                        double ay = restControlPoints[j].y + (target[j].y - restControlPoints[j].y) * t0 - py;
                        double bx = restControlPoints[j].x + (target[j].x - restControlPoints[j].x) * t1 - qx;
                        double by = restControlPoints[j].y + (target[j].y - restControlPoints[j].y) * t1 - qy;
                        dot += w * (ax * bx + ay * by);
                        cross += w * (ax * by - ay * bx);
                    }
                    double angle = Math.Atan2(cross, dot);
                    double c = Math.Cos(angle), sn = Math.Sin(angle);
                    double rx = c * vx - sn * vy;
                    vy = sn * vx + c * vy;
                    vx = rx;
                }
                verts[i] = new Vector3((float)(qx + vx), (float)(qy + vy), verts[i].z);
            }
        }

        distortedMeshVertices = verts;
        filter.mesh.vertices = verts;
    }
}
