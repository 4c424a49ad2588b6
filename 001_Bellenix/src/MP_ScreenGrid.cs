using System.Collections.Generic;
using AwesomeCharts;
using UnityEngine;

[System.Serializable]
public class MP_MY_PTS
{
    public Vector2 pt;
}

// 엣지 블랜딩 (0:left 1:right 2:top 3:down), edgePercent = 화면 폭/높이의 %
[System.Serializable]
public class EdgeSide
{
    public bool isOpen;
    public float edgePercent;
}

// 엣지 마스크, maskSize = 화면 폭/높이의 % (검게 가림)
[System.Serializable]
public class EdgeMask
{
    public bool isOpen;
    public float maskSize;
}

/// <summary>
/// One projected screen: a (COL+1) x (ROW+1) warp grid drawn as a mesh (vertex index col*(ROW+1)+row,
/// row 0 at the top), the slice of the source texture it shows, a blend overlay whose alpha comes
/// from the four 256-entry edge tables, and its colour correction. Grid points are in this object's
/// local space (screen pixels, centred).
/// </summary>
public class MP_ScreenGrid : MonoBehaviour
{
    public int screen_id;
    public int COL = 4;
    public int ROW = 4;
    public Camera screen_cam;
    public Bellenix.ImageWarp.NativeImageWarp meshWarp;
    public MP_COL_ROW_PTS grid_array = new MP_COL_ROW_PTS();
    [Header(">코너 [corner, 0]=col [corner, 1]=row (0:좌상 1:좌하 2:우하 3:우상)")]
    public int[,] CONNERS_INDEXS = new int[4, 2];

    public EdgeSide[] edge_sides = { new EdgeSide(), new EdgeSide(), new EdgeSide(), new EdgeSide() };
    public EdgeMask[] edge_masks = { new EdgeMask(), new EdgeMask(), new EdgeMask(), new EdgeMask() };
    public float fXUVMove;
    public float fYUVMove;

    [Header(">칼라")]
    public Vector3 _base_shift_rgb = Vector3.zero;
    public Vector3 _base_compensation_rgb = new Vector3(1, 1, 1);
    public float fColorBrightness;
    public float fColorContrast;
    public float fColorGamma;
    public float fColorLevel;

    [Header(">블랜딩 테이블 (x 0..255, y 0..255)")]
    public List<Vector2> charValues = new List<Vector2>();
    public List<Vector2> charValues2 = new List<Vector2>();
    public List<Vector2> charValues3 = new List<Vector2>();
    public List<Vector2> charValues4 = new List<Vector2>();
    public List<LineDataSet> DataSets = new List<LineDataSet>();
    public List<LineDataSet> DataSets2 = new List<LineDataSet>();
    public List<LineDataSet> DataSets3 = new List<LineDataSet>();
    public List<LineDataSet> DataSets4 = new List<LineDataSet>();
    public float fScreenGamma = 0.3f;
    public float fScreenGamma2 = 0.3f;
    public float fScreenGamma3 = 0.3f;
    public float fScreenGamma4 = 0.3f;
    public bool isDetailSetting;
    public bool isDetailSetting2;
    public bool isDetailSetting3;
    public bool isDetailSetting4;

    MeshFilter meshFilter;
    MeshFilter blendFilter;
    float uvMinX, uvMaxX;
    float zoneL, zoneR, zoneT, zoneB;

    List<Vector2> Table(int edge)
    {
        return edge == 0 ? charValues : edge == 1 ? charValues2 : edge == 2 ? charValues3 : charValues4;
    }

    List<LineDataSet> Sets(int edge)
    {
        return edge == 0 ? DataSets : edge == 1 ? DataSets2 : edge == 2 ? DataSets3 : DataSets4;
    }

    Vector2 P(int c, int r)
    {
        return grid_array.pCol[c].pRow[r].pt;
    }

    /// <summary>
    /// Rebuilds the edge's 256-entry table: from the detail curve's control points (DataSetsN[0])
    /// when isDetail, otherwise from the basic 3-point gamma curve (0,0), (128, 255*(1-gamma)),
    /// (255,255) as BlendCurveEditor draws it. Then the screen is redrawn.
    /// </summary>
    public void update_gamma(float gamma, bool isDetail, int edge)
    {
        List<Vector2> pts = new List<Vector2>();
        if (isDetail)
        {
            List<LineDataSet> sets = Sets(edge);
            if (sets.Count == 0) sets.Add(new LineDataSet());
            foreach (LineEntry e in sets[0].GetSortedEntries())
                pts.Add(new Vector2(e.Position, e.Value));
        }
        else
        {
            if (edge == 0) fScreenGamma = gamma;
            else if (edge == 1) fScreenGamma2 = gamma;
            else if (edge == 2) fScreenGamma3 = gamma;
            else fScreenGamma4 = gamma;
            pts.Add(Vector2.zero);
            pts.Add(new Vector2(128, (int)(255 * (1f - gamma))));
            pts.Add(new Vector2(255, 255));
        }

        SetDetailSetting(isDetail, edge);

        // 조절점이 2개 미만이면 테이블을 그대로 둔다.
        if (pts.Count >= 2)
        {
            List<Vector2> table = Table(edge);
            table.Clear();
            for (int i = 0; i < 256; i++)
            {
                float y = Mathf.Clamp(Mathf.Round(CurveY(pts, i)), 0, 255);
                table.Add(new Vector2(i, i == 255 ? 255 : y));
            }
        }
        UpdateAll(false);
    }

    public void SetDetailSetting(bool isDetail, int edge)
    {
        if (edge == 0) isDetailSetting = isDetail;
        else if (edge == 1) isDetailSetting2 = isDetail;
        else if (edge == 2) isDetailSetting3 = isDetail;
        else isDetailSetting4 = isDetail;
    }

    // Cubic Hermite through the sorted control points (Catmull-Rom slopes), flat outside them.
    static float CurveY(List<Vector2> p, float x)
    {
        int n = p.Count;
        if (x <= p[0].x) return p[0].y;
        if (x >= p[n - 1].x) return p[n - 1].y;
        int i = 0;
        while (x > p[i + 1].x) i++;
        float dx = p[i + 1].x - p[i].x;
        if (dx <= 0) return p[i + 1].y;
        float t = (x - p[i].x) / dx;
        float m0 = Slope(p, i), m1 = Slope(p, i + 1);
        float t2 = t * t, t3 = t2 * t;
        return (2 * t3 - 3 * t2 + 1) * p[i].y + (t3 - 2 * t2 + t) * dx * m0
             + (-2 * t3 + 3 * t2) * p[i + 1].y + (t3 - t2) * dx * m1;
    }

    static float Slope(List<Vector2> p, int i)
    {
        Vector2 a = p[Mathf.Max(i - 1, 0)], b = p[Mathf.Min(i + 1, p.Count - 1)];
        return b.x - a.x > 0 ? (b.y - a.y) / (b.x - a.x) : 0;
    }

    /// <summary>World point → this screen's grid point space (its local x, y).</summary>
    public Vector2 getScreenPt(Vector2 worldPt)
    {
        Vector3 local = transform.InverseTransformPoint(new Vector3(worldPt.x, worldPt.y, transform.position.z));
        return new Vector2(local.x, local.y);
    }

    /// <summary>Re-places every grid point bilinearly between the four corner points.</summary>
    public void move_gird_four_conner_deform()
    {
        Vector2 tl = P(0, 0), bl = P(0, ROW), br = P(COL, ROW), tr = P(COL, 0);
        for (int c = 0; c <= COL; c++)
        {
            float s = (float)c / COL;
            for (int r = 0; r <= ROW; r++)
            {
                float t = (float)r / ROW;
                grid_array.pCol[c].pRow[r].pt = Vector2.Lerp(Vector2.Lerp(tl, tr, s), Vector2.Lerp(bl, br, s), t);
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen mesh (positions from grid_array, UVs from the source slice, colour) and the
    /// blend overlay. isInit also (re)creates the camera, meshes, corner warp, the flat grid of
    /// COL x ROW cells over screen_width x screen_height and any missing edge table.
    /// </summary>
    public void UpdateAll(bool isInit)
    {
        MP_MultiScreen ms = MP_MultiScreen.Instance;
        if (isInit) InitGrid(ms);
        if (meshFilter == null) return;

        // 소스 슬라이스: 좌우 블랜딩 폭의 절반씩 이웃 화면과 겹친다.
        int n = Mathf.Max(1, ms.getScreenGrids().Count);
        float l = edge_sides[0].isOpen ? edge_sides[0].edgePercent / 100f : 0;
        float r = edge_sides[1].isOpen ? edge_sides[1].edgePercent / 100f : 0;
        uvMinX = (screen_id - l / 2) / n;
        uvMaxX = (screen_id + 1 + r / 2) / n;
        zoneL = l / (1 + (l + r) / 2);
        zoneR = r / (1 + (l + r) / 2);
        zoneT = edge_sides[2].isOpen ? edge_sides[2].edgePercent / 100f : 0;
        zoneB = edge_sides[3].isOpen ? edge_sides[3].edgePercent / 100f : 0;

        Color col = new Color(_base_compensation_rgb.x + _base_shift_rgb.x, _base_compensation_rgb.y + _base_shift_rgb.y,
                              _base_compensation_rgb.z + _base_shift_rgb.z, 1);
        col = ColorProcessor.Apply(col, fColorBrightness, fColorContrast, fColorGamma, fColorLevel);

        int count = (COL + 1) * (ROW + 1);
        Vector3[] verts = new Vector3[count];
        Vector2[] uvs = new Vector2[count];
        Color[] colors = new Color[count];
        for (int c = 0; c <= COL; c++)
        {
            for (int rr = 0; rr <= ROW; rr++)
            {
                int i = c * (ROW + 1) + rr;
                verts[i] = P(c, rr);
                uvs[i] = SliceUV((float)c / COL, (float)rr / ROW);
                colors[i] = col;
            }
        }
        SetMesh(meshFilter, verts, uvs, colors, COL, ROW);

        // 블랜딩 오버레이: 검정 + alpha(1 - 블랜딩 계수), 블랜딩 구간마다 blend_count 등분
        blendFilter.gameObject.SetActive(ms.showBlending);
        int steps = Mathf.Max(1, (int)ms.blend_count);
        List<float> ss = Samples(zoneL, zoneR, edge_masks[0], edge_masks[1], steps);
        List<float> ts = Samples(zoneT, zoneB, edge_masks[2], edge_masks[3], steps);
        int blendCols = ss.Count - 1, blendRows = ts.Count - 1;
        verts = new Vector3[ss.Count * ts.Count];
        uvs = new Vector2[verts.Length];
        colors = new Color[verts.Length];
        for (int c = 0; c <= blendCols; c++)
        {
            for (int rr = 0; rr <= blendRows; rr++)
            {
                int i = c * (blendRows + 1) + rr;
                verts[i] = GridPoint(ss[c], ts[rr]);
                uvs[i] = new Vector2(ss[c], 1 - ts[rr]);
                colors[i] = new Color(0, 0, 0, 1 - BlendFactor(ss[c], ts[rr]));
            }
        }
        SetMesh(blendFilter, verts, uvs, colors, blendCols, blendRows);
    }

    void InitGrid(MP_MultiScreen ms)
    {
        if (meshFilter == null)
        {
            meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null) meshFilter = gameObject.AddComponent<MeshFilter>();
            meshFilter.mesh = new Mesh();
            blendFilter = NewChild("MP_Blend", new Vector3(0, 0, -0.1f)).AddComponent<MeshFilter>();
            blendFilter.mesh = new Mesh();
            if (transform.Find("MP_Grid_Center") == null) NewChild("MP_Grid_Center", Vector3.zero);
        }
        if (screen_cam == null)
        {
            screen_cam = NewChild("MP_ScreenCam", new Vector3(0, 0, -10)).AddComponent<Camera>();
            screen_cam.orthographic = true;
        }
        screen_cam.orthographicSize = ms.screen_height / 2f;
        screen_cam.targetDisplay = screen_id;
        if (meshWarp == null)
        {
            GameObject q = NewChild("MP_QuickCorner", Vector3.zero);
            q.AddComponent<MeshFilter>().mesh = new Mesh();
            meshWarp = q.AddComponent<Bellenix.ImageWarp.NativeImageWarp>();
        }

        grid_array.pCol.Clear();
        for (int c = 0; c <= COL; c++)
        {
            MP_ROW_PTS rowPts = new MP_ROW_PTS();
            for (int r = 0; r <= ROW; r++)
            {
                MP_MY_PTS p = new MP_MY_PTS();
                p.pt = new Vector2(ms.screen_width * ((float)c / COL - 0.5f), ms.screen_height * (0.5f - (float)r / ROW));
                rowPts.pRow.Add(p);
            }
            grid_array.pCol.Add(rowPts);
        }
        CONNERS_INDEXS = new int[4, 2] { { 0, 0 }, { 0, ROW }, { COL, ROW }, { COL, 0 } };

        if (charValues.Count < 256) update_gamma(fScreenGamma, false, 0);
        if (charValues2.Count < 256) update_gamma(fScreenGamma2, false, 1);
        if (charValues3.Count < 256) update_gamma(fScreenGamma3, false, 2);
        if (charValues4.Count < 256) update_gamma(fScreenGamma4, false, 3);
    }

    GameObject NewChild(string childName, Vector3 localPos)
    {
        GameObject go = new GameObject(childName);
        go.transform.parent = transform;
        go.transform.localPosition = localPos;
        return go;
    }

    static void SetMesh(MeshFilter f, Vector3[] verts, Vector2[] uvs, Color[] colors, int cols, int rows)
    {
        int[] tris = new int[cols * rows * 6];
        int k = 0;
        for (int c = 0; c < cols; c++)
        {
            for (int r = 0; r < rows; r++)
            {
                int a = c * (rows + 1) + r, b = a + rows + 1;
                tris[k++] = a; tris[k++] = b; tris[k++] = a + 1;
                tris[k++] = a + 1; tris[k++] = b; tris[k++] = b + 1;
            }
        }
        Mesh m = f.mesh;
        m.triangles = new int[0];
        m.vertices = verts;
        m.uv = uvs;
        m.colors = colors;
        m.triangles = tris;
    }

    // Sample positions 0..1 across: each blend zone in 'steps' parts, plus both ends and mask edges.
    static List<float> Samples(float zoneA, float zoneB, EdgeMask maskA, EdgeMask maskB, int steps)
    {
        List<float> list = new List<float> { 0, 1 };
        for (int k = 1; k < steps; k++)
        {
            if (zoneA > 0) list.Add(zoneA * k / steps);
            if (zoneB > 0) list.Add(1 - zoneB * k / steps);
        }
        list.Add(zoneA);
        list.Add(1 - zoneB);
        if (maskA.isOpen) list.Add(maskA.maskSize / 100f);
        if (maskB.isOpen) list.Add(1 - maskB.maskSize / 100f);
        list.Sort();
        List<float> result = new List<float>();
        foreach (float v in list)
        {
            float c = Mathf.Clamp01(v);
            if (result.Count == 0 || c - result[result.Count - 1] > 1e-5f) result.Add(c);
        }
        return result;
    }

    float BlendFactor(float s, float t)
    {
        return EdgeFactor(0, s, zoneL) * EdgeFactor(1, 1 - s, zoneR) * EdgeFactor(2, t, zoneT) * EdgeFactor(3, 1 - t, zoneB);
    }

    // d = distance from that edge (0..1 of the screen); 0 inside the mask, the table value inside the zone.
    float EdgeFactor(int edge, float d, float zone)
    {
        if (edge_masks[edge].isOpen && d < edge_masks[edge].maskSize / 100f - 1e-5f) return 0;
        if (zone <= 0 || d >= zone) return 1;
        List<Vector2> table = Table(edge);
        float x = d / zone;
        if (table.Count < 256) return x;
        return table[Mathf.RoundToInt(x * 255)].y / 255f;
    }

    Vector2 SliceUV(float s, float t)
    {
        return new Vector2(Mathf.Lerp(uvMinX, uvMaxX, s) + fXUVMove, 1 - t + fYUVMove);
    }

    // Grid parameter (s, t) in 0..1 (t = 0 at the top) → point, bilinear inside the cell.
    Vector2 GridPoint(float s, float t)
    {
        float fc = Mathf.Clamp01(s) * COL, fr = Mathf.Clamp01(t) * ROW;
        int c = Mathf.Min((int)fc, COL - 1), r = Mathf.Min((int)fr, ROW - 1);
        float x = fc - c, y = fr - r;
        return Vector2.Lerp(Vector2.Lerp(P(c, r), P(c + 1, r), x), Vector2.Lerp(P(c, r + 1), P(c + 1, r + 1), x), y);
    }

    /// <summary>
    /// Inverse of this screen's warp: a pixel on its display → 0..1 UV on the source layer. The pixel's
    /// ray from screen_cam meets the grid plane; the cell holding that point is inverted bilinearly.
    /// False when the point is outside the grid.
    /// </summary>
    public bool TryScreenToLayerUV(Vector2 screenPixel, out Vector2 uv)
    {
        uv = Vector2.zero;
        if (screen_cam == null || grid_array.pCol.Count == 0) return false;
        Ray ray = screen_cam.ScreenPointToRay(new Vector3(screenPixel.x, screenPixel.y, 0));
        Vector3 o = transform.InverseTransformPoint(ray.origin);
        Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
        if (Mathf.Abs(d.z) < 1e-6f) return false;
        float k = -o.z / d.z;
        if (k < 0) return false;
        Vector2 p = new Vector2(o.x + d.x * k, o.y + d.y * k);

        for (int c = 0; c < COL; c++)
        {
            for (int r = 0; r < ROW; r++)
            {
                Vector2 st;
                if (InverseBilinear(p, P(c, r), P(c + 1, r), P(c, r + 1), P(c + 1, r + 1), out st))
                {
                    uv = SliceUV((c + st.x) / COL, (r + st.y) / ROW);
                    return true;
                }
            }
        }
        return false;
    }

    static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    // Solves p = p00 + e*x + f*y + g*x*y for (x, y) in 0..1.
    static bool InverseBilinear(Vector2 p, Vector2 p00, Vector2 p10, Vector2 p01, Vector2 p11, out Vector2 result)
    {
        result = Vector2.zero;
        Vector2 e = p10 - p00, f = p01 - p00, g = p00 - p10 - p01 + p11, h = p - p00;
        float k2 = Cross(g, f), k1 = Cross(e, f) + Cross(h, g), k0 = Cross(h, e);
        float y;
        if (Mathf.Abs(k2) < 1e-6f * Mathf.Max(1, Mathf.Abs(k1)))
        {
            if (Mathf.Abs(k1) < 1e-9f) return false;
            y = -k0 / k1;
        }
        else
        {
            float disc = k1 * k1 - 4 * k0 * k2;
            if (disc < 0) return false;
            float w = Mathf.Sqrt(disc);
            y = (-k1 - w) / (2 * k2);
            if (y < -1e-4f || y > 1 + 1e-4f) y = (-k1 + w) / (2 * k2);
        }
        float dx = e.x + g.x * y, dy = e.y + g.y * y;
        float x = Mathf.Abs(dx) > Mathf.Abs(dy) ? (h.x - f.x * y) / dx : (h.y - f.y * y) / dy;
        const float eps = 1e-4f;
        if (x < -eps || x > 1 + eps || y < -eps || y > 1 + eps) return false;
        result = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        return true;
    }
}
