using System;
using UnityEngine;

namespace Bellenix.ImageWarp
{
    /// <summary>
    /// Builds the warped grid from a quad (BL, TL, TR, BR) and keeps the corner and handle
    /// positions of the last build. Bezier handles are stored relative to their anchoring corner.
    /// </summary>
    [Serializable]
    public class WarpManager
    {
        [Serializable]
        public class WarpSettings
        {
            public bool m_flipX;
            public bool m_flipY;
            public bool m_bezierEdges;
            public int m_numSubdivisions;
            public Vector3 m_cornerOffsetTL;
            public Vector3 m_cornerOffsetTR;
            public Vector3 m_cornerOffsetBR;
            public Vector3 m_cornerOffsetBL;
            public Vector3 m_topCurveHandleA;
            public Vector3 m_topCurveHandleB;
            public Vector3 m_rightCurveHandleA;
            public Vector3 m_rightCurveHandleB;
            public Vector3 m_bottomCurveHandleA;
            public Vector3 m_bottomCurveHandleB;
            public Vector3 m_leftCurveHandleA;
            public Vector3 m_leftCurveHandleB;
            public float m_cropLeft;
            public float m_cropRight;
            public float m_cropTop;
            public float m_cropBottom;
        }

        public class WarpManagerMeshData
        {
            public Vector3[] m_positions;
            public Vector2[] m_uvs;
            public int[] m_indices;
        }

        /// <summary>
        /// One edge as a cubic Bezier from point 0 to point 1. Handle A of point 0 is the edge's
        /// A handle and handle A of point 1 its B handle, both in absolute local positions.
        /// </summary>
        [Serializable]
        public class WarpCurve
        {
            private Vector3[] m_points = new Vector3[2];
            private Vector3[] m_handles = new Vector3[2];

            public Vector3 GetCurvePointHandleA(int pointIndex)
            {
                return m_handles[pointIndex];
            }

            internal void Set(Vector3 start, Vector3 handleA, Vector3 handleB, Vector3 end)
            {
                m_points[0] = start;
                m_handles[0] = handleA;
                m_handles[1] = handleB;
                m_points[1] = end;
            }

            internal Vector3 Evaluate(float t, bool bezier)
            {
                float s = 1f - t;
                if (!bezier)
                {
                    return s * m_points[0] + t * m_points[1];
                }

                return s * s * s * m_points[0] + 3f * s * s * t * m_handles[0] + 3f * s * t * t * m_handles[1] + t * t * t * m_points[1];
            }
        }

        private Vector3 m_originalTL, m_originalTR, m_originalBR, m_originalBL;
        private Vector3 m_cornerTL, m_cornerTR, m_cornerBR, m_cornerBL;
        private Vector3 m_xDiff, m_yDiff;
        private WarpCurve m_top = new WarpCurve();
        private WarpCurve m_right = new WarpCurve();
        private WarpCurve m_bottom = new WarpCurve();
        private WarpCurve m_left = new WarpCurve();

        public Vector3 CornerPositionTL { get { return m_cornerTL; } }
        public Vector3 CornerPositionTR { get { return m_cornerTR; } }
        public Vector3 CornerPositionBR { get { return m_cornerBR; } }
        public Vector3 CornerPositionBL { get { return m_cornerBL; } }

        public Vector3 OriginalCornerPositionTL { get { return m_originalTL; } }
        public Vector3 OriginalCornerPositionTR { get { return m_originalTR; } }
        public Vector3 OriginalCornerPositionBR { get { return m_originalBR; } }
        public Vector3 OriginalCornerPositionBL { get { return m_originalBL; } }

        /// <summary>Full width (TL to TR) and height (BL to TL) of the quad before crop and warp.</summary>
        public Vector3 PreWarpMeshXDiff { get { return m_xDiff; } }
        public Vector3 PreWarpMeshYDiff { get { return m_yDiff; } }

        public WarpCurve TopCurve { get { return m_top; } }
        public WarpCurve RightCurve { get { return m_right; } }
        public WarpCurve BottomCurve { get { return m_bottom; } }
        public WarpCurve LeftCurve { get { return m_left; } }

        /// <summary>
        /// verts and uvs are the quad's BL, TL, TR, BR. Fills a (n+1)x(n+1) grid, row by row from
        /// the bottom, left to right (index = row*(n+1)+column), two triangles per cell.
        /// </summary>
        public void PopulateMesh(Vector3[] verts, Vector2[] uvs, WarpSettings settings, ref WarpManagerMeshData meshData)
        {
            m_originalBL = verts[0];
            m_originalTL = verts[1];
            m_originalTR = verts[2];
            m_originalBR = verts[3];
            m_xDiff = m_originalTR - m_originalTL;
            m_yDiff = m_originalTL - m_originalBL;

            CroppedCorners(settings.m_cropLeft, settings.m_cropRight, settings.m_cropTop, settings.m_cropBottom,
                out m_cornerTL, out m_cornerTR, out m_cornerBR, out m_cornerBL);
            m_cornerTL += settings.m_cornerOffsetTL;
            m_cornerTR += settings.m_cornerOffsetTR;
            m_cornerBR += settings.m_cornerOffsetBR;
            m_cornerBL += settings.m_cornerOffsetBL;

            m_top.Set(m_cornerTL, m_cornerTL + settings.m_topCurveHandleA, m_cornerTR + settings.m_topCurveHandleB, m_cornerTR);
            m_right.Set(m_cornerTR, m_cornerTR + settings.m_rightCurveHandleA, m_cornerBR + settings.m_rightCurveHandleB, m_cornerBR);
            m_bottom.Set(m_cornerBR, m_cornerBR + settings.m_bottomCurveHandleA, m_cornerBL + settings.m_bottomCurveHandleB, m_cornerBL);
            m_left.Set(m_cornerBL, m_cornerBL + settings.m_leftCurveHandleA, m_cornerTL + settings.m_leftCurveHandleB, m_cornerTL);

            int n = Math.Max(1, settings.m_numSubdivisions);
            int count = (n + 1) * (n + 1);
            if (meshData == null)
            {
                meshData = new WarpManagerMeshData();
            }
            if (meshData.m_positions == null || meshData.m_positions.Length != count)
            {
                meshData.m_positions = new Vector3[count];
                meshData.m_uvs = new Vector2[count];
                meshData.m_indices = new int[n * n * 6];
            }

            bool bezier = settings.m_bezierEdges;
            float uSpan = 1f - settings.m_cropLeft - settings.m_cropRight;
            float vSpan = 1f - settings.m_cropBottom - settings.m_cropTop;
            for (int y = 0; y <= n; y++)
            {
                float v = (float)y / n;
                Vector3 left = m_left.Evaluate(v, bezier);
                Vector3 right = m_right.Evaluate(1f - v, bezier);
                for (int x = 0; x <= n; x++)
                {
                    float u = (float)x / n;
                    // Coons patch: blend of the four edges minus the bilinear corner term.
                    Vector3 bottom = m_bottom.Evaluate(1f - u, bezier);
                    Vector3 top = m_top.Evaluate(u, bezier);
                    Vector3 corners = (1f - u) * (1f - v) * m_cornerBL + u * (1f - v) * m_cornerBR + (1f - u) * v * m_cornerTL + u * v * m_cornerTR;
                    int i = y * (n + 1) + x;
                    meshData.m_positions[i] = (1f - v) * bottom + v * top + (1f - u) * left + u * right - corners;

                    float su = settings.m_cropLeft + u * uSpan;
                    float sv = settings.m_cropBottom + v * vSpan;
                    if (settings.m_flipX) su = 1f - su;
                    if (settings.m_flipY) sv = 1f - sv;
                    meshData.m_uvs[i] = (1f - su) * (1f - sv) * uvs[0] + (1f - su) * sv * uvs[1] + su * sv * uvs[2] + su * (1f - sv) * uvs[3];
                }
            }

            int k = 0;
            for (int y = 0; y < n; y++)
            {
                for (int x = 0; x < n; x++)
                {
                    int bl = y * (n + 1) + x;
                    int tl = bl + n + 1;
                    meshData.m_indices[k++] = bl;
                    meshData.m_indices[k++] = tl;
                    meshData.m_indices[k++] = tl + 1;
                    meshData.m_indices[k++] = tl + 1;
                    meshData.m_indices[k++] = bl + 1;
                    meshData.m_indices[k++] = bl;
                }
            }
        }

        public void ResetAll(IWarpable warp)
        {
            ResetCropping(warp);
            ResetCornerOffsets(warp);
            ResetBezierHandlesToDefault(warp);
        }

        public void ResetCropping(IWarpable warp)
        {
            warp.cropLeft = 0f;
            warp.cropRight = 0f;
            warp.cropTop = 0f;
            warp.cropBottom = 0f;
        }

        public void ResetCornerOffsets(IWarpable warp)
        {
            warp.cornerOffsetTL = Vector3.zero;
            warp.cornerOffsetTR = Vector3.zero;
            warp.cornerOffsetBR = Vector3.zero;
            warp.cornerOffsetBL = Vector3.zero;
        }

        /// <summary>Puts each edge's handles on its straight edge at 1/3 and 2/3.</summary>
        public void ResetBezierHandlesToDefault(IWarpable warp)
        {
            Vector3 tl, tr, br, bl;
            CroppedCorners(warp.cropLeft, warp.cropRight, warp.cropTop, warp.cropBottom, out tl, out tr, out br, out bl);
            tl += warp.cornerOffsetTL;
            tr += warp.cornerOffsetTR;
            br += warp.cornerOffsetBR;
            bl += warp.cornerOffsetBL;

            warp.topBezierHandleA = (tr - tl) / 3f;
            warp.topBezierHandleB = (tl - tr) / 3f;
            warp.rightBezierHandleA = (br - tr) / 3f;
            warp.rightBezierHandleB = (tr - br) / 3f;
            warp.bottomBezierHandleA = (bl - br) / 3f;
            warp.bottomBezierHandleB = (br - bl) / 3f;
            warp.leftBezierHandleA = (tl - bl) / 3f;
            warp.leftBezierHandleB = (bl - tl) / 3f;
        }

        /// <summary>Local position of a handle in the last built mesh.</summary>
        internal Vector3 GetHandlePosition(WarpHandle handle)
        {
            switch (handle)
            {
                case WarpHandle.CornerTL: return m_cornerTL;
                case WarpHandle.CornerTR: return m_cornerTR;
                case WarpHandle.CornerBR: return m_cornerBR;
                case WarpHandle.CornerBL: return m_cornerBL;
                case WarpHandle.TopBezierHandleA: return m_top.GetCurvePointHandleA(0);
                case WarpHandle.TopBezierHandleB: return m_top.GetCurvePointHandleA(1);
                case WarpHandle.RightBezierHandleA: return m_right.GetCurvePointHandleA(0);
                case WarpHandle.RightBezierHandleB: return m_right.GetCurvePointHandleA(1);
                case WarpHandle.BottomBezierHandleA: return m_bottom.GetCurvePointHandleA(0);
                case WarpHandle.BottomBezierHandleB: return m_bottom.GetCurvePointHandleA(1);
                case WarpHandle.LeftBezierHandleA: return m_left.GetCurvePointHandleA(0);
                case WarpHandle.LeftBezierHandleB: return m_left.GetCurvePointHandleA(1);
            }
            return Vector3.zero;
        }

        /// <summary>Stores in settings the offset or handle that puts the handle at a local position.</summary>
        internal void SetHandlePosition(WarpHandle handle, Vector3 position, WarpSettings s)
        {
            Vector3 tl, tr, br, bl;
            CroppedCorners(s.m_cropLeft, s.m_cropRight, s.m_cropTop, s.m_cropBottom, out tl, out tr, out br, out bl);
            switch (handle)
            {
                case WarpHandle.CornerTL: s.m_cornerOffsetTL = position - tl; break;
                case WarpHandle.CornerTR: s.m_cornerOffsetTR = position - tr; break;
                case WarpHandle.CornerBR: s.m_cornerOffsetBR = position - br; break;
                case WarpHandle.CornerBL: s.m_cornerOffsetBL = position - bl; break;
                case WarpHandle.TopBezierHandleA: s.m_topCurveHandleA = position - tl - s.m_cornerOffsetTL; break;
                case WarpHandle.TopBezierHandleB: s.m_topCurveHandleB = position - tr - s.m_cornerOffsetTR; break;
                case WarpHandle.RightBezierHandleA: s.m_rightCurveHandleA = position - tr - s.m_cornerOffsetTR; break;
                case WarpHandle.RightBezierHandleB: s.m_rightCurveHandleB = position - br - s.m_cornerOffsetBR; break;
                case WarpHandle.BottomBezierHandleA: s.m_bottomCurveHandleA = position - br - s.m_cornerOffsetBR; break;
                case WarpHandle.BottomBezierHandleB: s.m_bottomCurveHandleB = position - bl - s.m_cornerOffsetBL; break;
                case WarpHandle.LeftBezierHandleA: s.m_leftCurveHandleA = position - bl - s.m_cornerOffsetBL; break;
                case WarpHandle.LeftBezierHandleB: s.m_leftCurveHandleB = position - tl - s.m_cornerOffsetTL; break;
            }
        }

        // The original corners pulled in by the crop fractions of the full width and height.
        private void CroppedCorners(float left, float right, float top, float bottom,
            out Vector3 tl, out Vector3 tr, out Vector3 br, out Vector3 bl)
        {
            tl = m_originalTL + left * m_xDiff - top * m_yDiff;
            tr = m_originalTR - right * m_xDiff - top * m_yDiff;
            br = m_originalBR - right * m_xDiff + bottom * m_yDiff;
            bl = m_originalBL + left * m_xDiff + bottom * m_yDiff;
        }
    }
}
