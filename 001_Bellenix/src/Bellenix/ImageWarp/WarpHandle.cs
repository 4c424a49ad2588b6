namespace Bellenix.ImageWarp
{
    public enum WarpHandle
    {
        CornerTL,
        CornerTR,
        CornerBR,
        CornerBL,
        TopBezierHandleA,
        TopBezierHandleB,
        RightBezierHandleA,
        RightBezierHandleB,
        BottomBezierHandleA,
        BottomBezierHandleB,
        LeftBezierHandleA,
        LeftBezierHandleB,
    }
}
