using System;
using System.IO;
using Bellenix.ImageWarp;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ImageWarpTests
{
    const int N = 10, Last = (N + 1) * (N + 1) - 1;

    // An ImageWarp of 200x100 (local -100..100, -50..50) on the scene's UI canvas, drawn once.
    static ImageWarp NewImageWarp(BellenixScene s)
    {
        var go = new GameObject("ImageWarp");
        go.transform.SetParent(s.uiCanvas.transform, false);
        ImageWarp w = go.AddComponent<ImageWarp>();
        w.rectTransform.sizeDelta = new Vector2(200, 100);
        s.Run(1);
        return w;
    }

    static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < eps, $"expected {expected} got {actual}");
    }

    static Vector3 Vert(Graphic g, int i) => g.BuiltVertices[i].position;
    static Vector2 Uv(Graphic g, int i) => g.BuiltVertices[i].uv0;

    [Fact]
    public void ImageWarp_DrawsSubdividedGridMovedByCornerOffsets()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);

        Assert.Equal((N + 1) * (N + 1), w.BuiltVertices.Count);
        Assert.Equal(N * N * 6, w.BuiltIndices.Count);
        for (int y = 0; y <= N; y++)
            for (int x = 0; x <= N; x++)
            {
                int i = y * (N + 1) + x;
                Near(new Vector3(-100 + 200f * x / N, -50 + 100f * y / N, 0), Vert(w, i));
                Near(new Vector2((float)x / N, (float)y / N), Uv(w, i));
            }

        w.cornerOffsetTR = new Vector3(20, 10, 0);
        s.Run(1);
        Near(new Vector3(120, 60, 0), Vert(w, Last));
        Near(new Vector3(-100, -50, 0), Vert(w, 0));
        // Top edge stays straight from TL to the moved TR; the middle of the grid follows by a quarter.
        Near(new Vector3(10, 55, 0), Vert(w, N * (N + 1) + N / 2));
        Near(new Vector3(5, 2.5f, 0), Vert(w, (N / 2) * (N + 1) + N / 2));
    }

    [Fact]
    public void UntouchedSceneWarpsAreEvenGrids_MovieCopyOverItsWholeSource()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(1);
        for (int y = 0; y <= N; y++)
            for (int x = 0; x <= N; x++)
                Near(new Vector3(-960 + 1920f * x / N, -540 + 1080f * y / N, 0), Vert(s.warp.rawWarpMovie, y * (N + 1) + x));
        Vector3[] quickCorner = s.multiScreen.getScreenGrids()[0].meshWarp.GetComponent<MeshFilter>().mesh.vertices;
        Near(new Vector3(-0.4f, -0.5f, 0), quickCorner[1]);
    }

    [Fact]
    public void BezierEdges_BendTheEdgeThroughItsHandlesOnlyWhenOn()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.topBezierHandleA = new Vector3(200f / 3, 40, 0);
        w.topBezierHandleB = new Vector3(-200f / 3, 40, 0);
        int topMid = N * (N + 1) + N / 2;

        s.Run(1);
        Near(new Vector3(0, 50, 0), Vert(w, topMid));

        w.bezierEdges = true;
        s.Run(1);
        // Cubic at t = 0.5: 0.75 of the handles' common lift.
        Near(new Vector3(0, 80, 0), Vert(w, topMid));
        Near(new Vector3(-100, 50, 0), Vert(w, N * (N + 1)));
        // Inner points blend the edges: half the top edge's lift reaches the centre.
        Near(new Vector3(0, 15, 0), Vert(w, (N / 2) * (N + 1) + N / 2));
    }

    [Fact]
    public void Crop_PullsTheQuadInAndCutsTheUvRange()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.cropLeft = 0.25f;
        w.cropTop = 0.1f;
        s.Run(1);

        Near(new Vector3(-50, -50, 0), Vert(w, 0));
        Near(new Vector3(100, 40, 0), Vert(w, Last));
        Near(new Vector2(0.25f, 0), Uv(w, 0));
        Near(new Vector2(1, 0.9f), Uv(w, Last));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void Flip_MirrorsTheUvs(bool flipX, bool flipY)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.flipX = flipX;
        w.flipY = flipY;
        s.Run(1);

        Near(new Vector3(-100, -50, 0), Vert(w, 0));
        Near(new Vector2(flipX ? 1 : 0, flipY ? 1 : 0), Uv(w, 0));
        Near(new Vector2(flipX ? 0 : 1, flipY ? 0 : 1), Uv(w, Last));
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(0.2f)]
    public void EveryHandleSetLocallyReadsBackAndMovesTheMesh(float crop)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.bezierEdges = true;
        w.cropLeft = w.cropRight = w.cropTop = w.cropBottom = crop;
        s.Run(1);

        foreach (WarpHandle h in Enum.GetValues(typeof(WarpHandle)))
        {
            var p = new Vector3(7 * (int)h - 40, 30 - 5 * (int)h, 0);
            w.SetHandleLocalPosition(h, p);
            s.Run(1);
            Near(p, w.GetHandleLocalPosition(h));
        }
        Near(new Vector3(-40, 30, 0), Vert(w, N * (N + 1)));
        Near(new Vector3(-33, 25, 0), Vert(w, Last));
        Near(new Vector3(-26, 20, 0), Vert(w, N));
        Near(new Vector3(-19, 15, 0), Vert(w, 0));
    }

    [Fact]
    public void WorldPositionGoesThroughAMovedAndScaledTransform()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.transform.position = new Vector3(300, 200, 0);
        w.transform.localScale = new Vector3(2, 3, 1);
        s.Run(1);
        Near(new Vector3(500, 350, 0), w.GetHandleWorldPosition(WarpHandle.CornerTR));

        var p = new Vector3(520, 380, 0);
        w.SetHandleWorldPosition(WarpHandle.CornerTR, p);
        s.Run(1);
        Near(new Vector3(10, 10, 0), w.cornerOffsetTR);
        Near(p, w.GetHandleWorldPosition(WarpHandle.CornerTR));
        Near(p, w.transform.TransformPoint(Vert(w, Last)));
    }

    [Fact]
    public void ResetsPutTheValuesBackAndRebuildAtOnce()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        ImageWarp w = NewImageWarp(s);
        w.cornerOffsetBL = new Vector3(-10, -10, 0);
        w.cropRight = 0.5f;
        w.leftBezierHandleA = new Vector3(30, 0, 0);
        s.Run(1);

        w.ResetCropping();
        Assert.Equal(0f, w.cropRight);
        Near(new Vector3(100, 50, 0), Vert(w, Last));

        w.ResetBezierHandlesToDefault();
        Near(new Vector3(200f / 3, 0, 0), w.topBezierHandleA);
        Near(new Vector3(10f / 3, 110f / 3, 0), w.leftBezierHandleA);

        w.ResetCornerOffsets();
        Near(Vector3.zero, w.cornerOffsetBL);
        Near(new Vector3(-100, -50, 0), Vert(w, 0));

        w.cornerOffsetTL = new Vector3(5, 5, 0);
        w.cropBottom = 0.5f;
        w.ResetAll();
        Near(Vector3.zero, w.cornerOffsetTL);
        Assert.Equal(0f, w.cropBottom);
        Near(new Vector3(0, 100f / 3, 0), w.leftBezierHandleA);
        Near(new Vector3(-100, 50, 0), Vert(w, N * (N + 1)));
    }

    [Fact]
    public void QuickCornerWarpIsSavedAndLoadedWithItsTwelveHandles()
    {
        string dir = TestFolder.Make();
        var s = BellenixScene.Build(dir);
        s.Run(2);
        NativeImageWarp warp = s.multiScreen.getScreenGrids()[0].meshWarp;
        warp.cornerOffsetTR = new Vector3(0.1f, 0.2f, 0);
        warp.leftBezierHandleB = new Vector3(0.05f, -0.3f, 0);
        Vector3[] saved = warp.GetComponent<MeshFilter>().mesh.vertices;
        Near(new Vector3(0.6f, 0.7f, 0), saved[saved.Length - 1]);
        s.mappingData.SaveData();
        Assert.True(File.Exists(Path.Combine(dir, "data", "mapping.dat")));

        s = BellenixScene.Build(dir);
        s.Run(2);
        Assert.True(s.mappingData.LoadData());
        s.Run(2);
        warp = s.multiScreen.getScreenGrids()[0].meshWarp;
        Near(new Vector3(0.1f, 0.2f, 0), warp.cornerOffsetTR);
        Near(new Vector3(0.05f, -0.3f, 0), warp.leftBezierHandleB);
        Assert.Equal(saved, warp.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void CurveDataSnapshotsAndRestoresTheFourSourceWarps()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        RawImageWarp[] warps = { s.warp.rawWarpMovie, s.warp.rawWarpWindow, s.warp.rawWarpDesktopLeft, s.warp.rawWarpDesktopRight };
        for (int i = 0; i < 4; i++)
        {
            warps[i].cornerOffsetBR = new Vector3(i + 1, 0, 0);
            warps[i].bottomBezierHandleB = new Vector3(0, i + 1, 0);
        }
        ScreenCurveData data = s.warp.OnGetCurveData();
        Assert.Equal(new Vector3(3, 0, 0), data.handleDesktopLeftPos[2]);
        Assert.Equal(new Vector3(0, 4, 0), data.handleDesktopRightPos[9]);

        s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        s.warp.OnSetCurveData(data);
        s.warp.OnUpdateCurveData();
        s.Run(1);
        RawImageWarp movie = s.warp.rawWarpMovie;
        Assert.Equal(new Vector3(1, 0, 0), movie.cornerOffsetBR);
        Assert.Equal(new Vector3(0, 2, 0), s.warp.rawWarpWindow.bottomBezierHandleB);
        Near(movie.transform.TransformPoint(Vert(movie, N)), movie.GetHandleWorldPosition(WarpHandle.CornerBR));
        Assert.Equal(new Vector3(4, 0, 0), s.warp.rawWarpDesktopRight.cornerOffsetBR);
    }

    [Theory]
    [InlineData(ScreenType.Movie)]
    [InlineData(ScreenType.Window)]
    public void MoveButtonsNudgeTheChosenHandleOfTheCurrentSource(ScreenType type)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        RawImageWarp target = type == ScreenType.Movie ? s.warp.rawWarpMovie : s.warp.rawWarpWindow;
        s.screenManager.curScreenType = type;
        s.warp.spinnerMoveAmount.Value = 10;
        s.warp.OnEnterMenu();
        s.warp.OnSetCurveDirection((int)WarpHandle.CornerTR);
        Assert.Equal(Color.green, s.warp.btnDirImages[(int)WarpHandle.CornerTR].color);
        Vector3 start = target.GetHandleWorldPosition(WarpHandle.CornerTR);

        s.warp.OnMoveCurve(2);
        s.warp.OnMoveCurve(0);
        s.Run(1);
        Near(start + new Vector3(1.5f, 1.5f, 0), target.GetHandleWorldPosition(WarpHandle.CornerTR));
        Near(start + new Vector3(1.5f, 1.5f, 0), target.transform.TransformPoint(Vert(target, Last)));
    }

    [Fact]
    public void ResourceSwitchesAndColourReachTheMultiScreen()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        MP_MultiScreen ms = s.multiScreen;

        s.warp.OnSetWindowResource();
        Assert.True(ms.rawWarpWindow.gameObject.activeSelf);
        Assert.False(s.warp.objResourcePanels[0].activeSelf);

        s.warp.OnSetMovieResource();
        Assert.False(ms.rawWarpWindow.gameObject.activeSelf);
        Assert.Equal(ResourceType.Movie, s.warp.curRscType);
        Assert.True(s.warp.objResourcePanels[0].activeSelf);

        s.warp.switchImage.IsOn = true;
        Assert.True(ms.imgResource.gameObject.activeSelf);
        Assert.Same(ms.texResource, ms.imgResource.texture);
        Assert.True(s.warp.objResourcePanels[1].activeSelf);

        s.warp.comboColorList.ListView.Select((int)ToolColorType.Blue);
        s.warp.switchColor.IsOn = true;
        Assert.Equal(Color.blue, ms.imgResource.color);
        Assert.True(s.warp.objResourcePanels[2].activeSelf);
        Assert.False(s.warp.switchImage.IsOn);
    }
}
