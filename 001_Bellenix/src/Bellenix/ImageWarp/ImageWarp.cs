/*
 * Replaces a Unity UI image's flat quad with a warped mesh. Its four corners can be offset, its
 * edges can bend as Bezier curves with two handles each, and it can be flipped, subdivided and
 * cropped. Each setting lives in a serialized field whose property setter marks the vertices dirty
 * only when the value really changes; the canvas then calls OnPopulateMesh, which copies all
 * settings into a WarpSettings object and passes the base corners and UVs to a WarpManager that
 * produces the final vertices and triangles. The handle getters and setters convert between world
 * or local positions and the stored offsets, reading corner and curve data held by the
 * WarpManager, which OnPopulateMesh creates when it is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bellenix.ImageWarp
{
    /// <summary>
    /// Image subclass that keeps the normal Image fields and adds the warp settings. Only the
    /// Simple image type is warped; other types keep the base mesh and log a warning on each
    /// rebuild.
    /// </summary>
    [AddComponentMenu("UI/Image Warp")]
    public class ImageWarp : Image, IWarpable
    {
        #region IMagewarpProperties

        [SerializeField] private bool m_flipX;
        [SerializeField] private bool m_flipY;

        /// <summary>
        /// Like every property in this region, the setter writes through Set and calls
        /// SetVerticesDirty only when the value changed, so assigning the same value every frame
        /// does not cause a mesh rebuild.
        /// </summary>
        public bool flipX
        {
            get { return m_flipX; }
            set
            {
                if (Set(ref m_flipX, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public bool flipY
        {
            get { return m_flipY; }
            set
            {
                if (Set(ref m_flipY, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Offsets from the original corner positions, in the image's local space. The
        /// SetCornerLocalPosition methods derive them from a wanted corner position after removing
        /// the crop shift, so position, crop and original corner together determine each value.
        /// </summary>
        [SerializeField] private Vector3 m_cornerOffsetTL;
        [SerializeField] private Vector3 m_cornerOffsetTR;
        [SerializeField] private Vector3 m_cornerOffsetBR;
        [SerializeField] private Vector3 m_cornerOffsetBL;

        public Vector3 cornerOffsetTL
        {
            get { return m_cornerOffsetTL; }
            set
            {
                if (Set(ref m_cornerOffsetTL, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 cornerOffsetTR
        {
            get { return m_cornerOffsetTR; }
            set
            {
                if (Set(ref m_cornerOffsetTR, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 cornerOffsetBR
        {
            get { return m_cornerOffsetBR; }
            set
            {
                if (Set(ref m_cornerOffsetBR, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 cornerOffsetBL
        {
            get { return m_cornerOffsetBL; }
            set
            {
                if (Set(ref m_cornerOffsetBL, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Defaults to 10 for new components. The value is passed to WarpManager without clamping
        /// here, so zero or negative values reach it unchanged.
        /// </summary>
        [SerializeField] private int m_numSubdivisions = 10;

        public int numSubdivisions
        {
            get { return m_numSubdivisions; }
            set
            {
                if (Set(ref m_numSubdivisions, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Handle values are stored relative to the corner each handle belongs to: top A and left B
        /// to top-left, top B and right A to top-right, right B and bottom A to bottom-right,
        /// bottom B and left A to bottom-left. The local-position setters below show these anchors.
        /// </summary>
        [SerializeField] private bool m_bezierEdges;
        [SerializeField] private Vector3 m_topBezierHandleA;
        [SerializeField] private Vector3 m_topBezierHandleB;
        [SerializeField] private Vector3 m_leftBezierHandleA;
        [SerializeField] private Vector3 m_leftBezierHandleB;
        [SerializeField] private Vector3 m_rightBezierHandleA;
        [SerializeField] private Vector3 m_rightBezierHandleB;
        [SerializeField] private Vector3 m_bottomBezierHandleA;
        [SerializeField] private Vector3 m_bottomBezierHandleB;

        public bool bezierEdges
        {
            get { return m_bezierEdges; }
            set
            {
                if (Set(ref m_bezierEdges, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 topBezierHandleA
        {
            get { return m_topBezierHandleA; }
            set
            {
                if (Set(ref m_topBezierHandleA, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 topBezierHandleB
        {
            get { return m_topBezierHandleB; }
            set
            {
                if (Set(ref m_topBezierHandleB, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 leftBezierHandleA
        {
            get { return m_leftBezierHandleA; }
            set
            {
                if (Set(ref m_leftBezierHandleA, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 leftBezierHandleB
        {
            get { return m_leftBezierHandleB; }
            set
            {
                if (Set(ref m_leftBezierHandleB, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 rightBezierHandleA
        {
            get { return m_rightBezierHandleA; }
            set
            {
                if (Set(ref m_rightBezierHandleA, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 rightBezierHandleB
        {
            get { return m_rightBezierHandleB; }
            set
            {
                if (Set(ref m_rightBezierHandleB, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 bottomBezierHandleA
        {
            get { return m_bottomBezierHandleA; }
            set
            {
                if (Set(ref m_bottomBezierHandleA, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public Vector3 bottomBezierHandleB
        {
            get { return m_bottomBezierHandleB; }
            set
            {
                if (Set(ref m_bottomBezierHandleB, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// When positions are converted, crop amounts act as fractions of the pre-warp mesh edge
        /// vectors PreWarpMeshXDiff and PreWarpMeshYDiff. For example, cropLeft 0.1 shifts by a
        /// tenth of the X edge vector.
        /// </summary>
        [SerializeField] private float m_cropLeft;
        [SerializeField] private float m_cropRight;
        [SerializeField] private float m_cropTop;
        [SerializeField] private float m_cropBottom;

        public float cropLeft
        {
            get { return m_cropLeft; }
            set
            {
                if (Set(ref m_cropLeft, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public float cropRight
        {
            get { return m_cropRight; }
            set
            {
                if (Set(ref m_cropRight, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public float cropTop
        {
            get { return m_cropTop; }
            set
            {
                if (Set(ref m_cropTop, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        public float cropBottom
        {
            get { return m_cropBottom; }
            set
            {
                if (Set(ref m_cropBottom, value))
                {
                    SetVerticesDirty();
                }
            }
        }

        #endregion

        #region Cached Properties

        /// <summary>
        /// Serialized with the component. When it is null, OnPopulateMesh creates one. Every handle
        /// accessor and reset method dereferences it directly, so those need a mesh build to have
        /// happened first.
        /// </summary>
        [SerializeField]
        private WarpManager m_warpManager;

        /// <summary>
        /// Scratch buffers reused on every rebuild. The list receives the base vertex stream, and
        /// the two four-element arrays hold the corner positions and UVs passed to WarpManager. All
        /// three are created together when the list is null.
        /// </summary>
        private List<UIVertex> m_meshVerts;
        private Vector3[] m_meshVertsVec3;
        private Vector2[] m_meshUvsVec2;
        /// <summary>
        /// Snapshot of the serialized fields, refreshed by CacheMeshProperties before each
        /// PopulateMesh call.
        /// </summary>
        private WarpManager.WarpSettings m_warpManagerData;
        /// <summary>
        /// Result of PopulateMesh, passed by ref so WarpManager can fill or replace it. Its
        /// positions, uvs and indices are copied into the vertex helper afterwards.
        /// </summary>
        private WarpManager.WarpManagerMeshData m_warpedMeshData;
        private RectTransform m_rectTransform;
        private Transform m_transform;

        #endregion

        #region Handle Positions

        /// <summary>
        /// World getters map the WarpManager's local corner and curve positions through this
        /// transform, and the local getters return them unchanged. Both read WarpManager state, not
        /// the serialized offset fields.
        /// </summary>
        public Vector3 cornerWorldPositionTL
        {
            get { return transform.TransformPoint(m_warpManager.CornerPositionTL); }
        }

        public Vector3 cornerLocalPositionTL
        {
            get { return m_warpManager.CornerPositionTL; }
        }

        public Vector3 cornerWorldPositionTR
        {
            get { return transform.TransformPoint(m_warpManager.CornerPositionTR); }
        }

        public Vector3 cornerLocalPositionTR
        {
            get { return m_warpManager.CornerPositionTR; }
        }

        public Vector3 cornerWorldPositionBR
        {
            get { return transform.TransformPoint(m_warpManager.CornerPositionBR); }
        }

        public Vector3 cornerLocalPositionBR
        {
            get { return m_warpManager.CornerPositionBR; }
        }

        public Vector3 cornerWorldPositionBL
        {
            get { return transform.TransformPoint(m_warpManager.CornerPositionBL); }
        }

        public Vector3 cornerLocalPositionBL
        {
            get { return m_warpManager.CornerPositionBL; }
        }

        /// <summary>
        /// Each edge's handle A is read as handle A of curve point 0, and its handle B as handle A
        /// of curve point 1 of that edge's curve.
        /// </summary>
        public Vector3 topBezierWorldPositionHandleA
        {
            get { return transform.TransformPoint(m_warpManager.TopCurve.GetCurvePointHandleA(0)); }
        }

        public Vector3 topBezierLocalPositionHandleA
        {
            get { return m_warpManager.TopCurve.GetCurvePointHandleA(0); }
        }

        public Vector3 topBezierWorldPositionHandleB
        {
            get { return transform.TransformPoint(m_warpManager.TopCurve.GetCurvePointHandleA(1)); }
        }

        public Vector3 topBezierLocalPositionHandleB
        {
            get { return m_warpManager.TopCurve.GetCurvePointHandleA(1); }
        }

        public Vector3 rightBezierWorldPositionHandleA
        {
            get { return transform.TransformPoint(m_warpManager.RightCurve.GetCurvePointHandleA(0)); }
        }

        public Vector3 rightBezierLocalPositionHandleA
        {
            get { return m_warpManager.RightCurve.GetCurvePointHandleA(0); }
        }

        public Vector3 rightBezierWorldPositionHandleB
        {
            get { return transform.TransformPoint(m_warpManager.RightCurve.GetCurvePointHandleA(1)); }
        }

        public Vector3 rightBezierLocalPositionHandleB
        {
            get { return m_warpManager.RightCurve.GetCurvePointHandleA(1); }
        }

        public Vector3 bottomBezierWorldPositionHandleA
        {
            get { return transform.TransformPoint(m_warpManager.BottomCurve.GetCurvePointHandleA(0)); }
        }

        public Vector3 bottomBezierLocalPositionHandleA
        {
            get { return m_warpManager.BottomCurve.GetCurvePointHandleA(0); }
        }

        public Vector3 bottomBezierWorldPositionHandleB
        {
            get { return transform.TransformPoint(m_warpManager.BottomCurve.GetCurvePointHandleA(1)); }
        }

        public Vector3 bottomBezierLocalPositionHandleB
        {
            get { return m_warpManager.BottomCurve.GetCurvePointHandleA(1); }
        }

        public Vector3 leftBezierWorldPositionHandleA
        {
            get { return transform.TransformPoint(m_warpManager.LeftCurve.GetCurvePointHandleA(0)); }
        }

        public Vector3 leftBezierLocalPositionHandleA
        {
            get { return m_warpManager.LeftCurve.GetCurvePointHandleA(0); }
        }

        public Vector3 leftBezierWorldPositionHandleB
        {
            get { return transform.TransformPoint(m_warpManager.LeftCurve.GetCurvePointHandleA(1)); }
        }

        public Vector3 leftBezierLocalPositionHandleB
        {
            get { return m_warpManager.LeftCurve.GetCurvePointHandleA(1); }
        }

        /// <summary>
        /// Every world setter converts to local space with InverseTransformPoint and delegates, so
        /// stored offsets stay in local space.
        /// </summary>
        public void SetCornerWorldPositionTL(Vector3 position)
        {
            SetCornerLocalPositionTL(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Turns a desired local corner position into the stored offset from the original corner,
        /// adding back the shift that cropping applies. For example, with cropLeft 0.1, cropTop
        /// 0.2, PreWarpMeshXDiff (100,0,0) and PreWarpMeshYDiff (0,50,0), the offset is position -
        /// (10,0,0) + (0,10,0) - OriginalCornerPositionTL.
        /// </summary>
        public void SetCornerLocalPositionTL(Vector3 position)
        {
            cornerOffsetTL = position - m_cropLeft*m_warpManager.PreWarpMeshXDiff + m_cropTop * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTL;
        }

        public void SetCornerWorldPositionTR(Vector3 position)
        {
            SetCornerLocalPositionTR(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Right-side corners add the right crop along X, where left-side corners subtract the left
        /// crop. For example, cropRight 0.25 with PreWarpMeshXDiff (200,0,0) adds (50,0,0) before
        /// OriginalCornerPositionTR is subtracted.
        /// </summary>
        public void SetCornerLocalPositionTR(Vector3 position)
        {
            cornerOffsetTR = position + m_cropRight * m_warpManager.PreWarpMeshXDiff + m_cropTop * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTR;
        }

        public void SetCornerWorldPositionBR(Vector3 position)
        {
            SetCornerLocalPositionBR(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Bottom corners subtract the bottom crop along Y, where top corners add the top crop. For
        /// example, cropBottom 0.1 with PreWarpMeshYDiff (0,100,0) subtracts (0,10,0).
        /// </summary>
        public void SetCornerLocalPositionBR(Vector3 position)
        {
            cornerOffsetBR = position + m_cropRight * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionBR;
        }

        public void SetCornerWorldPositionBL(Vector3 position)
        {
            SetCornerLocalPositionBL(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Both crop terms are subtracted here, since this corner is on the left and bottom sides.
        /// </summary>
        public void SetCornerLocalPositionBL(Vector3 position)
        {
            cornerOffsetBL = position - m_cropLeft * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionBL;
        }

        public void SetTopBezierWorldPositionHandleA(Vector3 position)
        {
            SetTopBezierLocalPositionHandleA(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Stored relative to the full top-left corner, meaning the original position plus
        /// m_cornerOffsetTL, after the same crop shift as that corner. With no crop,
        /// OriginalCornerPositionTL (-50,50,0), offset (5,0,0) and position (0,60,0), the stored
        /// value is (45,10,0). The current corner offset is read, so a corner changed later does
        /// not recompute this value here.
        /// </summary>
        public void SetTopBezierLocalPositionHandleA(Vector3 position)
        {
            topBezierHandleA = position + -m_cropLeft * m_warpManager.PreWarpMeshXDiff + m_cropTop * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTL - m_cornerOffsetTL;
        }

        public void SetTopBezierWorldPositionHandleB(Vector3 position)
        {
            SetTopBezierLocalPositionHandleB(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Anchored at the top-right corner and uses that corner's crop terms, so the top edge's
        /// handles sit at its two ends.
        /// </summary>
        public void SetTopBezierLocalPositionHandleB(Vector3 position)
        {
            topBezierHandleB = position + m_cropRight*m_warpManager.PreWarpMeshXDiff + m_cropTop* m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTR - m_cornerOffsetTR;
        }

        public void SetRightBezierWorldPositionHandleA(Vector3 position)
        {
            SetRightBezierLocalPositionHandleA(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Shares the top-right anchor with top handle B, because the right edge starts where the
        /// top edge ends.
        /// </summary>
        public void SetRightBezierLocalPositionHandleA(Vector3 position)
        {
            rightBezierHandleA = position + m_cropRight * m_warpManager.PreWarpMeshXDiff + m_cropTop * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTR - m_cornerOffsetTR;
        }

        public void SetRightBezierWorldPositionHandleB(Vector3 position)
        {
            SetRightBezierLocalPositionHandleB(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Right handle B and bottom handle A are both anchored at the bottom-right corner.
        /// </summary>
        public void SetRightBezierLocalPositionHandleB(Vector3 position)
        {
            rightBezierHandleB = position + m_cropRight * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionBR - m_cornerOffsetBR;
        }

        public void SetBottomBezierWorldPositionHandleA(Vector3 position)
        {
            SetBottomBezierLocalPositionHandleA(transform.InverseTransformPoint(position));
        }

        public void SetBottomBezierLocalPositionHandleA(Vector3 position)
        {
            bottomBezierHandleA = position + m_cropRight * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionBR - m_cornerOffsetBR;
        }

        public void SetBottomBezierWorldPositionHandleB(Vector3 position)
        {
            SetBottomBezierLocalPositionHandleB(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Bottom handle B and left handle A both anchor at bottom-left. Going clockwise from
        /// top-left, each edge's A handle sits by the corner where that edge starts and its B
        /// handle by the corner where it ends.
        /// </summary>
        public void SetBottomBezierLocalPositionHandleB(Vector3 position)
        {
            bottomBezierHandleB = position - m_cropLeft * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionBL - m_cornerOffsetBL;
        }

        public void SetLeftBezierWorldPositionHandleA(Vector3 position)
        {
            SetLeftBezierLocalPositionHandleA(transform.InverseTransformPoint(position));
        }

        public void SetLeftBezierLocalPositionHandleA(Vector3 position)
        {
            leftBezierHandleA = position - m_cropLeft * m_warpManager.PreWarpMeshXDiff - m_cropBottom * m_warpManager.PreWarpMeshYDiff- m_warpManager.OriginalCornerPositionBL- m_cornerOffsetBL;
        }

        public void SetLeftBezierWorldPositionHandleB(Vector3 position)
        {
            SetLeftBezierLocalPositionHandleB(transform.InverseTransformPoint(position));
        }

        /// <summary>
        /// Anchored back at top-left, which closes the loop where the top edge starts.
        /// </summary>
        public void SetLeftBezierLocalPositionHandleB(Vector3 position)
        {
            leftBezierHandleB = position - m_cropLeft * m_warpManager.PreWarpMeshXDiff + m_cropTop * m_warpManager.PreWarpMeshYDiff - m_warpManager.OriginalCornerPositionTL - m_cornerOffsetTL;
        }

        /// <summary>
        /// Dispatches on the handle to the matching world getter. Local and world lookups share the
        /// same handle-to-curve mapping.
        /// </summary>
        public Vector3 GetHandleWorldPosition(WarpHandle handle)
        {
            switch (handle)
            {
                case WarpHandle.CornerTL:
                    return cornerWorldPositionTL;
                case WarpHandle.CornerTR:
                    return cornerWorldPositionTR;
                case WarpHandle.CornerBR:
                    return cornerWorldPositionBR;
                case WarpHandle.CornerBL:
                    return cornerWorldPositionBL;
                case WarpHandle.TopBezierHandleA:
                    return topBezierWorldPositionHandleA;
                case WarpHandle.TopBezierHandleB:
                    return topBezierWorldPositionHandleB;
                case WarpHandle.RightBezierHandleA:
                    return rightBezierWorldPositionHandleA;
                case WarpHandle.RightBezierHandleB:
                    return rightBezierWorldPositionHandleB;
                case WarpHandle.BottomBezierHandleA:
                    return bottomBezierWorldPositionHandleA;
                case WarpHandle.BottomBezierHandleB:
                    return bottomBezierWorldPositionHandleB;
                case WarpHandle.LeftBezierHandleA:
                    return leftBezierWorldPositionHandleA;
                case WarpHandle.LeftBezierHandleB:
                    return leftBezierWorldPositionHandleB;
                // Handle values not listed fall through to Vector3.zero instead of throwing.
                default:
                    break;
            }

            return Vector3.zero;
        }

        public Vector3 GetHandleLocalPosition(WarpHandle handle)
        {
            switch (handle)
            {
                case WarpHandle.CornerTL:
                    return cornerLocalPositionTL;
                case WarpHandle.CornerTR:
                    return cornerLocalPositionTR;
                case WarpHandle.CornerBR:
                    return cornerLocalPositionBR;
                case WarpHandle.CornerBL:
                    return cornerLocalPositionBL;
                case WarpHandle.TopBezierHandleA:
                    return topBezierLocalPositionHandleA;
                case WarpHandle.TopBezierHandleB:
                    return topBezierLocalPositionHandleB;
                case WarpHandle.RightBezierHandleA:
                    return rightBezierLocalPositionHandleA;
                case WarpHandle.RightBezierHandleB:
                    return rightBezierLocalPositionHandleB;
                case WarpHandle.BottomBezierHandleA:
                    return bottomBezierLocalPositionHandleA;
                case WarpHandle.BottomBezierHandleB:
                    return bottomBezierLocalPositionHandleB;
                case WarpHandle.LeftBezierHandleA:
                    return leftBezierLocalPositionHandleA;
                case WarpHandle.LeftBezierHandleB:
                    return leftBezierLocalPositionHandleB;
                default:
                    break;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Routes to the matching world setter. Handle values not listed are ignored, with no
        /// change and no rebuild.
        /// </summary>
        public void SetHandleWorldPosition(WarpHandle handle, Vector3 position)
        {
            switch (handle)
            {
                case WarpHandle.CornerTL:
                    SetCornerWorldPositionTL(position);
                    break;
                case WarpHandle.CornerTR:
                    SetCornerWorldPositionTR(position);
                    break;
                case WarpHandle.CornerBR:
                    SetCornerWorldPositionBR(position);
                    break;
                case WarpHandle.CornerBL:
                    SetCornerWorldPositionBL(position);
                    break;
                case WarpHandle.TopBezierHandleA:
                    SetTopBezierWorldPositionHandleA(position);
                    break;
                case WarpHandle.TopBezierHandleB:
                    SetTopBezierWorldPositionHandleB(position);
                    break;
                case WarpHandle.RightBezierHandleA:
                    SetRightBezierWorldPositionHandleA(position);
                    break;
                case WarpHandle.RightBezierHandleB:
                    SetRightBezierWorldPositionHandleB(position);
                    break;
                case WarpHandle.BottomBezierHandleA:
                    SetBottomBezierWorldPositionHandleA(position);
                    break;
                case WarpHandle.BottomBezierHandleB:
                    SetBottomBezierWorldPositionHandleB(position);
                    break;
                case WarpHandle.LeftBezierHandleA:
                    SetLeftBezierWorldPositionHandleA(position);
                    break;
                case WarpHandle.LeftBezierHandleB:
                    SetLeftBezierWorldPositionHandleB(position);
                    break;
            }
        }

        /// <summary>
        /// Same dispatch for local positions. The target setter writes through its property, so
        /// only a real change marks the vertices dirty.
        /// </summary>
        public void SetHandleLocalPosition(WarpHandle handle, Vector3 position)
        {
            switch (handle)
            {
                case WarpHandle.CornerTL:
                    SetCornerLocalPositionTL(position);
                    break;
                case WarpHandle.CornerTR:
                    SetCornerLocalPositionTR(position);
                    break;
                case WarpHandle.CornerBR:
                    SetCornerLocalPositionBR(position);
                    break;
                case WarpHandle.CornerBL:
                    SetCornerLocalPositionBL(position);
                    break;
                case WarpHandle.TopBezierHandleA:
                    SetTopBezierLocalPositionHandleA(position);
                    break;
                case WarpHandle.TopBezierHandleB:
                    SetTopBezierLocalPositionHandleB(position);
                    break;
                case WarpHandle.RightBezierHandleA:
                    SetRightBezierLocalPositionHandleA(position);
                    break;
                case WarpHandle.RightBezierHandleB:
                    SetRightBezierLocalPositionHandleB(position);
                    break;
                case WarpHandle.BottomBezierHandleA:
                    SetBottomBezierLocalPositionHandleA(position);
                    break;
                case WarpHandle.BottomBezierHandleB:
                    SetBottomBezierLocalPositionHandleB(position);
                    break;
                case WarpHandle.LeftBezierHandleA:
                    SetLeftBezierLocalPositionHandleA(position);
                    break;
                case WarpHandle.LeftBezierHandleB:
                    SetLeftBezierLocalPositionHandleB(position);
                    break;
            }
        }

        #endregion

        #region Misc Properties

        public WarpManager warpManager { get { return m_warpManager; } }

        /// <summary>
        /// Caches the rectTransform lookup on first use. The null test uses Unity's overloaded
        /// comparison, so a destroyed cached reference is also fetched again.
        /// </summary>
        public RectTransform RectTransformComponent
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = rectTransform;
                }

                return m_rectTransform;
            }
        }

        /// <summary>
        /// Same lazy cache as RectTransformComponent, for the plain Transform.
        /// </summary>
        public Transform TransformComponent
        {
            get
            {
                if (m_transform == null)
                {
                    m_transform = transform;
                }

                return m_transform;
            }
        }

        #endregion
        
        /// <summary>
        /// Writes value and returns true only when it differs from field by Equals. For Vector3
        /// that is exact component equality, so even a tiny change counts. The struct constraint
        /// means field can never be null when Equals is called.
        /// </summary>
        private bool Set<T>(ref T field, T value) where T : struct
        {
            if (field.Equals(value))
            {
                return false;
            }

            field = value;
            return true;
        }

        /// <summary>
        /// Rebuilds the mesh now through Graphic.UpdateGeometry instead of waiting for the canvas
        /// to act on the dirty flag. The reset methods call it after their values change.
        /// </summary>
        public void ForceUpdateGeometry()
        {
            UpdateGeometry();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The base Image fills vh first. Its vertices are the source of the four corners
            // below, and they remain as the output when the type is not Simple.
            base.OnPopulateMesh(vh);

            // The check comes after the base pass, so non-simple types still draw as an ordinary
            // image. The warning repeats on every rebuild.
            if (type != Type.Simple)
            {
                Debug.LogWarning(
                    "Slice, Tiled and Filled sprite types aren't supported by UIImageWarp. Please set to 'Simple'.");
                return;
            }

            // Covers a component whose serialized manager is null. The mesh data holder is created
            // once and reused afterwards.
            if (m_warpManager == null)
            {
                m_warpManager = new WarpManager();
            }

            if (m_warpedMeshData == null)
            {
                m_warpedMeshData = new WarpManager.WarpManagerMeshData();
            }

            // Must run before PopulateMesh so the snapshot holds the current field values.
            CacheMeshProperties();

            if (m_meshVerts == null)
            {
                m_meshVerts = new List<UIVertex>();
                m_meshVertsVec3 = new Vector3[4];
                m_meshUvsVec2 = new Vector2[4];
            }

            vh.GetUIVertexStream(m_meshVerts); // stream outs the original uImage verts

            // copy verts and uvs to the arrays
            m_meshVertsVec3[0] = m_meshVerts[0].position;
            m_meshVertsVec3[1] = m_meshVerts[1].position;
            m_meshVertsVec3[2] = m_meshVerts[2].position;
            // For a simple image the stream is a six-entry triangle list for two triangles, whose
            // distinct corners are entries 0, 1, 2 and 4. Entries 3 and 5 repeat corners, so entry
            // 4 supplies the fourth corner.
            m_meshVertsVec3[3] = m_meshVerts[4].position;

            m_meshUvsVec2[0] = m_meshVerts[0].uv0;
            m_meshUvsVec2[1] = m_meshVerts[1].uv0;
            m_meshUvsVec2[2] = m_meshVerts[2].uv0;
            m_meshUvsVec2[3] = m_meshVerts[4].uv0;

            // compute the warped mesh
            m_warpManager.PopulateMesh(m_meshVertsVec3, m_meshUvsVec2, m_warpManagerData, ref m_warpedMeshData);

            // Clearing discards the base quad so only warped geometry is emitted, and every vertex
            // gets the image's current color.
            vh.Clear();

            // Warped vertex i becomes helper vertex i, which is what the triangle indices below
            // refer to.
            for (int i = 0; i < m_warpedMeshData.m_positions.Length; ++i)
            {
                vh.AddVert(m_warpedMeshData.m_positions[i], color, m_warpedMeshData.m_uvs[i]);
            }

            // Indices are read in triples, so the index array length is expected to be a multiple
            // of three.
            for (int i = 0; i < m_warpedMeshData.m_indices.Length; i += 3)
            {
                vh.AddTriangle(m_warpedMeshData.m_indices[i], m_warpedMeshData.m_indices[i + 1], m_warpedMeshData.m_indices[i + 2]);
            }
        }

        /// <summary>
        /// Copies each serialized warp field into the reused WarpSettings. A warp field added to
        /// the component but not copied here would never affect the mesh.
        /// </summary>
        void CacheMeshProperties()
        {
            if (m_warpManagerData == null)
            {
                m_warpManagerData = new WarpManager.WarpSettings();
            }

            m_warpManagerData.m_flipX = m_flipX;
            m_warpManagerData.m_flipY = m_flipY;

            m_warpManagerData.m_bezierEdges = m_bezierEdges;
            m_warpManagerData.m_numSubdivisions = m_numSubdivisions;

            m_warpManagerData.m_cornerOffsetBL = m_cornerOffsetBL;
            m_warpManagerData.m_cornerOffsetTL = m_cornerOffsetTL;
            m_warpManagerData.m_cornerOffsetTR = m_cornerOffsetTR;
            m_warpManagerData.m_cornerOffsetBR = m_cornerOffsetBR;

            m_warpManagerData.m_bottomCurveHandleA = m_bottomBezierHandleA;
            m_warpManagerData.m_bottomCurveHandleB = m_bottomBezierHandleB;
            m_warpManagerData.m_leftCurveHandleA = m_leftBezierHandleA;
            m_warpManagerData.m_leftCurveHandleB = m_leftBezierHandleB;
            m_warpManagerData.m_rightCurveHandleA = m_rightBezierHandleA;
            m_warpManagerData.m_rightCurveHandleB = m_rightBezierHandleB;
            m_warpManagerData.m_topCurveHandleA = m_topBezierHandleA;
            m_warpManagerData.m_topCurveHandleB = m_topBezierHandleB;

            m_warpManagerData.m_cropLeft = m_cropLeft;
            m_warpManagerData.m_cropTop = m_cropTop;
            m_warpManagerData.m_cropRight = m_cropRight;
            m_warpManagerData.m_cropBottom = m_cropBottom;
        }

        #region Utillity

        /// <summary>
        /// Each reset hands this component to the WarpManager, which must already exist. It then
        /// forces an immediate rebuild so the result shows without waiting for the canvas.
        /// </summary>
        public void ResetAll()
        {
            m_warpManager.ResetAll(this);
            ForceUpdateGeometry();
        }

        public void ResetCropping()
        {
            m_warpManager.ResetCropping(this);
            ForceUpdateGeometry();
        }

        public void ResetCornerOffsets()
        {
            m_warpManager.ResetCornerOffsets(this);
            ForceUpdateGeometry();
        }

        public void ResetBezierHandlesToDefault()
        {
            m_warpManager.ResetBezierHandlesToDefault(this);
            ForceUpdateGeometry();
        }

        #endregion
    }
}
