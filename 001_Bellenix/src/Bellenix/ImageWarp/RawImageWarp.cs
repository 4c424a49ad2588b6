using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bellenix.ImageWarp
{
    /// <summary>
    /// A RawImage drawn as the same warped mesh as ImageWarp, over its own quad, through WarpManager.
    /// </summary>
    public class RawImageWarp : RawImage, IWarpable
    {
        [SerializeField] private WarpManager.WarpSettings m_settings = new WarpManager.WarpSettings { m_bezierEdges = true, m_numSubdivisions = 10 };
        [SerializeField] private WarpManager m_warpManager = new WarpManager();
        private WarpManager.WarpManagerMeshData m_meshData;
        private List<UIVertex> m_stream = new List<UIVertex>();
        private Vector3[] m_quad = new Vector3[4];
        private Vector2[] m_quadUvs = new Vector2[4];

        public Vector3 cornerOffsetTL { get { return m_settings.m_cornerOffsetTL; } set { m_settings.m_cornerOffsetTL = value; SetVerticesDirty(); } }
        public Vector3 cornerOffsetTR { get { return m_settings.m_cornerOffsetTR; } set { m_settings.m_cornerOffsetTR = value; SetVerticesDirty(); } }
        public Vector3 cornerOffsetBR { get { return m_settings.m_cornerOffsetBR; } set { m_settings.m_cornerOffsetBR = value; SetVerticesDirty(); } }
        public Vector3 cornerOffsetBL { get { return m_settings.m_cornerOffsetBL; } set { m_settings.m_cornerOffsetBL = value; SetVerticesDirty(); } }
        public Vector3 topBezierHandleA { get { return m_settings.m_topCurveHandleA; } set { m_settings.m_topCurveHandleA = value; SetVerticesDirty(); } }
        public Vector3 topBezierHandleB { get { return m_settings.m_topCurveHandleB; } set { m_settings.m_topCurveHandleB = value; SetVerticesDirty(); } }
        public Vector3 rightBezierHandleA { get { return m_settings.m_rightCurveHandleA; } set { m_settings.m_rightCurveHandleA = value; SetVerticesDirty(); } }
        public Vector3 rightBezierHandleB { get { return m_settings.m_rightCurveHandleB; } set { m_settings.m_rightCurveHandleB = value; SetVerticesDirty(); } }
        public Vector3 bottomBezierHandleA { get { return m_settings.m_bottomCurveHandleA; } set { m_settings.m_bottomCurveHandleA = value; SetVerticesDirty(); } }
        public Vector3 bottomBezierHandleB { get { return m_settings.m_bottomCurveHandleB; } set { m_settings.m_bottomCurveHandleB = value; SetVerticesDirty(); } }
        public Vector3 leftBezierHandleA { get { return m_settings.m_leftCurveHandleA; } set { m_settings.m_leftCurveHandleA = value; SetVerticesDirty(); } }
        public Vector3 leftBezierHandleB { get { return m_settings.m_leftCurveHandleB; } set { m_settings.m_leftCurveHandleB = value; SetVerticesDirty(); } }
        public float cropLeft { get { return m_settings.m_cropLeft; } set { m_settings.m_cropLeft = value; SetVerticesDirty(); } }
        public float cropRight { get { return m_settings.m_cropRight; } set { m_settings.m_cropRight = value; SetVerticesDirty(); } }
        public float cropTop { get { return m_settings.m_cropTop; } set { m_settings.m_cropTop = value; SetVerticesDirty(); } }
        public float cropBottom { get { return m_settings.m_cropBottom; } set { m_settings.m_cropBottom = value; SetVerticesDirty(); } }

        /// <summary>
        /// The handles start a third and two thirds along each edge of the quad, so an untouched
        /// warp draws an even grid.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            UpdateGeometry();
            m_warpManager.ResetBezierHandlesToDefault(this);
        }

        public Vector3 GetHandleWorldPosition(WarpHandle handle)
        {
            return transform.TransformPoint(m_warpManager.GetHandlePosition(handle));
        }

        public void SetHandleWorldPosition(WarpHandle handle, Vector3 position)
        {
            m_warpManager.SetHandlePosition(handle, transform.InverseTransformPoint(position), m_settings);
            SetVerticesDirty();
        }

        /// <summary>
        /// The RawImage quad (stream indices 0, 1, 2, 4 = BL, TL, TR, BR) and its uvRect UVs are
        /// the input of the warp, and the helper is refilled with the warped grid.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            vh.GetUIVertexStream(m_stream);
            m_quad[0] = m_stream[0].position;
            m_quad[1] = m_stream[1].position;
            m_quad[2] = m_stream[2].position;
            m_quad[3] = m_stream[4].position;
            m_quadUvs[0] = m_stream[0].uv0;
            m_quadUvs[1] = m_stream[1].uv0;
            m_quadUvs[2] = m_stream[2].uv0;
            m_quadUvs[3] = m_stream[4].uv0;

            m_warpManager.PopulateMesh(m_quad, m_quadUvs, m_settings, ref m_meshData);

            vh.Clear();
            for (int i = 0; i < m_meshData.m_positions.Length; ++i)
            {
                vh.AddVert(m_meshData.m_positions[i], color, m_meshData.m_uvs[i]);
            }
            for (int i = 0; i < m_meshData.m_indices.Length; i += 3)
            {
                vh.AddTriangle(m_meshData.m_indices[i], m_meshData.m_indices[i + 1], m_meshData.m_indices[i + 2]);
            }
        }
    }
}
