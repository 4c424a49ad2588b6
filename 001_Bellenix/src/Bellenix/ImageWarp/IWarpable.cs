using UnityEngine;

namespace Bellenix.ImageWarp
{
    /// <summary>
    /// The warp values that WarpManager reads and resets: corner offsets, Bezier handles (relative
    /// to their anchoring corner) and crop fractions.
    /// </summary>
    public interface IWarpable
    {
        Vector3 cornerOffsetTL { get; set; }
        Vector3 cornerOffsetTR { get; set; }
        Vector3 cornerOffsetBR { get; set; }
        Vector3 cornerOffsetBL { get; set; }
        Vector3 topBezierHandleA { get; set; }
        Vector3 topBezierHandleB { get; set; }
        Vector3 rightBezierHandleA { get; set; }
        Vector3 rightBezierHandleB { get; set; }
        Vector3 bottomBezierHandleA { get; set; }
        Vector3 bottomBezierHandleB { get; set; }
        Vector3 leftBezierHandleA { get; set; }
        Vector3 leftBezierHandleB { get; set; }
        float cropLeft { get; set; }
        float cropRight { get; set; }
        float cropTop { get; set; }
        float cropBottom { get; set; }
    }
}
