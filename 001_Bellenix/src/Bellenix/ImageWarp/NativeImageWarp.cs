using System;
using UnityEngine;

namespace Bellenix.ImageWarp
{
    /// <summary>
    /// Draws the same warp as ImageWarp into the Mesh of this object's MeshFilter, through
    /// WarpManager. The quad is the x/y extent of that mesh when first warped (a unit quad if it
    /// is empty), with UVs 0..1. Every change of a value rebuilds the mesh at once.
    /// </summary>
    public class NativeImageWarp : MonoBehaviour, IWarpable
    {
        [SerializeField] private WarpManager.WarpSettings m_settings = new WarpManager.WarpSettings { m_bezierEdges = true, m_numSubdivisions = 10 };
        [SerializeField] private WarpManager m_warpManager = new WarpManager();
        private WarpManager.WarpManagerMeshData m_meshData;
        private Vector3[] m_quad;
        private Vector2[] m_quadUvs = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

        public Vector3 cornerOffsetTL { get { return m_settings.m_cornerOffsetTL; } set { m_settings.m_cornerOffsetTL = value; Rebuild(); } }
        public Vector3 cornerOffsetTR { get { return m_settings.m_cornerOffsetTR; } set { m_settings.m_cornerOffsetTR = value; Rebuild(); } }
        public Vector3 cornerOffsetBR { get { return m_settings.m_cornerOffsetBR; } set { m_settings.m_cornerOffsetBR = value; Rebuild(); } }
        public Vector3 cornerOffsetBL { get { return m_settings.m_cornerOffsetBL; } set { m_settings.m_cornerOffsetBL = value; Rebuild(); } }
        public Vector3 topBezierHandleA { get { return m_settings.m_topCurveHandleA; } set { m_settings.m_topCurveHandleA = value; Rebuild(); } }
        public Vector3 topBezierHandleB { get { return m_settings.m_topCurveHandleB; } set { m_settings.m_topCurveHandleB = value; Rebuild(); } }
        public Vector3 rightBezierHandleA { get { return m_settings.m_rightCurveHandleA; } set { m_settings.m_rightCurveHandleA = value; Rebuild(); } }
        public Vector3 rightBezierHandleB { get { return m_settings.m_rightCurveHandleB; } set { m_settings.m_rightCurveHandleB = value; Rebuild(); } }
        public Vector3 bottomBezierHandleA { get { return m_settings.m_bottomCurveHandleA; } set { m_settings.m_bottomCurveHandleA = value; Rebuild(); } }
        public Vector3 bottomBezierHandleB { get { return m_settings.m_bottomCurveHandleB; } set { m_settings.m_bottomCurveHandleB = value; Rebuild(); } }
        public Vector3 leftBezierHandleA { get { return m_settings.m_leftCurveHandleA; } set { m_settings.m_leftCurveHandleA = value; Rebuild(); } }
        public Vector3 leftBezierHandleB { get { return m_settings.m_leftCurveHandleB; } set { m_settings.m_leftCurveHandleB = value; Rebuild(); } }
        public float cropLeft { get { return m_settings.m_cropLeft; } set { m_settings.m_cropLeft = value; Rebuild(); } }
        public float cropRight { get { return m_settings.m_cropRight; } set { m_settings.m_cropRight = value; Rebuild(); } }
        public float cropTop { get { return m_settings.m_cropTop; } set { m_settings.m_cropTop = value; Rebuild(); } }
        public float cropBottom { get { return m_settings.m_cropBottom; } set { m_settings.m_cropBottom = value; Rebuild(); } }

        // The handles start a third and two thirds along each edge, so an untouched warp is an even grid.
        void Awake()
        {
            Rebuild();
            m_warpManager.ResetBezierHandlesToDefault(this);
        }

        void Rebuild()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter.mesh;
            if (m_quad == null)
            {
                Vector3[] v = mesh.vertices;
                float x0 = -0.5f, y0 = -0.5f, x1 = 0.5f, y1 = 0.5f;
                if (v != null && v.Length > 0)
                {
                    x0 = x1 = v[0].x;
                    y0 = y1 = v[0].y;
                    foreach (Vector3 p in v)
                    {
                        x0 = Math.Min(x0, p.x);
                        x1 = Math.Max(x1, p.x);
                        y0 = Math.Min(y0, p.y);
                        y1 = Math.Max(y1, p.y);
                    }
                }
                m_quad = new Vector3[] { new Vector3(x0, y0, 0), new Vector3(x0, y1, 0), new Vector3(x1, y1, 0), new Vector3(x1, y0, 0) };
            }

            m_warpManager.PopulateMesh(m_quad, m_quadUvs, m_settings, ref m_meshData);

            mesh.Clear();
            mesh.vertices = m_meshData.m_positions;
            mesh.uv = m_meshData.m_uvs;
            mesh.triangles = m_meshData.m_indices;
        }
    }
}
