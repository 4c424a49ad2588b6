using System.Linq;
using UnityEngine;
using Xunit;

public class SurfaceDeformTests
{
    // The scene's main camera looks at the screens' origin, one pixel per unit, centred on display 0.
    static Vector3 Scr(Vector3 world) => new Vector3(world.x + 960, world.y + 540, 0);

    static void Drag(Vector3 from, Vector3 to, int frames)
    {
        UnityHost.MousePosition = Scr(from);
        UnityHost.SetMouseButton(0, true);
        UnityHost.Step(1);
        UnityHost.MousePosition = Scr(to);
        UnityHost.Step(frames);
        UnityHost.SetMouseButton(0, false);
        UnityHost.Step(2);
    }

    static (BellenixScene s, MP_ScreenGrid g, MeshFilter f) Start(DeformType type)
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        MP_ScreenGrid g = s.surfaceDeform.GetComponent<MP_ScreenGrid>();
        MeshFilter f = g.GetComponent<MeshFilter>();
        s.surfaceDeform.OnStartDeform(f, type);
        s.Run(1);
        return (s, g, f);
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " vs " + actual);

    static Vector2 Pt(MP_ScreenGrid g, int c, int r) => g.grid_array.pCol[c].pRow[r].pt;

    static int Handles(SurfaceDeform d) => d.transRoot.Cast<Transform>().Count();

    [Fact]
    public void StartBuildsHandlesInTheChosenLayout_StopRemovesThem()
    {
        var (s, g, f) = Start(DeformType.Step3);
        SurfaceDeform d = s.surfaceDeform;
        Assert.True(d.bReady);
        Assert.Equal(9, Handles(d));
        Vector3[] v = f.mesh.vertices;
        Near(new Vector3(v[0].x, v[0].y, -3), d.listDrags[0].transform.position);
        Near(new Vector3(v[24].x, v[24].y, -3), d.listDrags[8].transform.position);
        Assert.Equal("8", d.listDrags[8].txtMesh.text);

        // The default type after a step session gives the per-vertex layout again (one handle per vertex).
        d.OnStartDeform(f);
        s.Run(1);
        Assert.Equal(1, d.controlStep);
        Assert.Equal(25, Handles(d));
        Near(new Vector3(v[7].x, v[7].y, -3), d.listDrags[7].transform.position);

        d.OnStopDeform();
        s.Run(1);
        Assert.False(d.bReady);
        Assert.Equal(0, Handles(d));
    }

    [Fact]
    public void SelectByCornerAndByStep_TintsSelectedBlueAndPreviousRed()
    {
        var (s, g, f) = Start(DeformType.All_Point);
        SurfaceDeform d = s.surfaceDeform;
        d.OnSelectCornerPoint(2);
        Assert.Equal(20, d.selDragPoint.index);
        Near(new Vector3(Pt(g, 4, 0).x, Pt(g, 4, 0).y, -3), d.selDragPoint.transform.position);
        DeformPointDragger corner = d.selDragPoint;
        d.OnMoveSelPoint(1);
        Assert.Equal(21, d.selDragPoint.index);
        Assert.Equal((Color)new Color32(0, 0, 255, 130), d.selDragPoint.matCube.color);
        Assert.Equal((Color)new Color32(255, 0, 0, 100), corner.matCube.color);
        d.OnMoveSelPoint(3);
        Assert.Equal(16, d.selDragPoint.index);
        d.OnSelectCornerPoint(3);
        d.OnMoveSelPoint(2);
        Assert.Equal(24, d.selDragPoint.index);
    }

    [Fact]
    public void MouseDragOfAHandleDeformsTheScreenGrid()
    {
        var (s, g, f) = Start(DeformType.Step3);
        SurfaceDeform d = s.surfaceDeform;
        DeformPointDragger centre = d.listDrags[4];
        Vector3 p = centre.transform.position;
        Vector2 corner = Pt(g, 0, 0), inner = Pt(g, 1, 1), mid = Pt(g, 2, 2);

        Drag(p, p + new Vector3(100, 50, 0), 5);

        Assert.Same(centre, d.selDragPoint);
        Near(p + new Vector3(100, 50, 0), centre.transform.position);
        Near(mid + new Vector2(100, 50), Pt(g, 2, 2));
        Near(corner, Pt(g, 0, 0));
        Vector2 moved = Pt(g, 1, 1) - inner;
        Assert.True(moved.x > 1 && moved.x < 100 && moved.y > 0.5f && moved.y < 50, moved.ToString());
        Vector3 mv = f.mesh.vertices[2 * 5 + 2];
        Near(Pt(g, 2, 2), new Vector2(mv.x, mv.y));
    }

    [Fact]
    public void CornerOnlyLayoutMovesTheWholeGrid_FullGridMovesOnlyTheDraggedVertex()
    {
        var (s, g, f) = Start(DeformType.Step2);
        DeformPointDragger br = s.surfaceDeform.listDrags[3];
        Vector3 p = br.transform.position;
        Vector2 mid = Pt(g, 2, 2), brPt = Pt(g, 4, 4);

        // Corner-only: the handle waits for a 0.3 s hold before it follows the mouse.
        Drag(p, p + new Vector3(80, -40, 0), 10);
        Near(p, br.transform.position);
        Near(brPt, Pt(g, 4, 4));
        Drag(p, p + new Vector3(80, -40, 0), 25);
        Near(brPt + new Vector2(80, -40), Pt(g, 4, 4));
        Near(mid + new Vector2(20, -10), Pt(g, 2, 2));

        (s, g, f) = Start(DeformType.All_Point);
        DeformPointDragger h = s.surfaceDeform.listDrags[24];
        p = h.transform.position;
        Drag(p, p + new Vector3(80, -40, 0), 5);
        Near(brPt + new Vector2(80, -40), Pt(g, 4, 4));
        Near(mid, Pt(g, 2, 2));
        Near(Pt(g, 3, 3), new Vector2(Pt(g, 3, 0).x, Pt(g, 0, 3).y));
    }

    [Fact]
    public void SetWeightReshapesTheInnerPointsOnTheNextFrame()
    {
        var (s, g, f) = Start(DeformType.Step3);
        SurfaceDeform d = s.surfaceDeform;
        Vector3 p = d.listDrags[4].transform.position;
        Drag(p, p + new Vector3(100, 0, 0), 5);
        Vector2 inner = Pt(g, 1, 1), mid = Pt(g, 2, 2);

        d.OnSetWeight(0.5f);
        s.Run(1);

        Assert.True(Pt(g, 1, 1).x < inner.x - 1, Pt(g, 1, 1) + " vs " + inner);
        Near(mid, Pt(g, 2, 2));
    }

    [Fact]
    public void RefreshPutsTheHandlesOnTheDeformedShapeWithoutMovingIt()
    {
        var (s, g, f) = Start(DeformType.All_Point);
        SurfaceDeform d = s.surfaceDeform;
        Vector3 p = d.listDrags[6].transform.position;
        Drag(p, p + new Vector3(50, 30, 0), 5);
        Vector2 moved = Pt(g, 1, 1);

        d.OnRefrehControlPoints();
        s.Run(2);

        Assert.Equal(25, Handles(d));
        Near(new Vector3(moved.x, moved.y, -3), d.listDrags[6].transform.position);
        Near(moved, Pt(g, 1, 1));
        p = d.listDrags[6].transform.position;
        Drag(p, p + new Vector3(-50, -30, 0), 5);
        Near(moved - new Vector2(50, 30), Pt(g, 1, 1));
    }

    [Fact]
    public void HoverTurnsGreen_LeftClickPicksTheParent_RightClickOnGroundMovesItThere()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        Transform unit = GameObject.Find("Unit").transform;
        Renderer body = GameObject.Find("UnitBody").GetComponent<Renderer>();
        UnityHost.MousePosition = Scr(unit.position);
        s.Run(1);
        Assert.Equal(Color.green, body.material.color);
        UnityHost.SetMouseButton(0, true);
        s.Run(1);
        UnityHost.SetMouseButton(0, false);

        s.select.speed = 60;
        Vector3 start = unit.position;
        UnityHost.MousePosition = Scr(new Vector3(-300, 0, 0));
        s.Run(1);
        Assert.Equal(Color.white, body.material.color);
        UnityHost.SetMouseButton(1, true);
        s.Run(1);
        UnityHost.SetMouseButton(1, false);
        s.Run(30);
        Vector3 target = new Vector3(-300, 0, 99.5f);
        Assert.InRange((unit.position - start).magnitude, 29f, 31.5f);
        Assert.True(Vector3.Angle(unit.forward, target - unit.position) < 0.5f);
        s.select.speed = 100000;
        s.Run(2);
        Near(target, unit.position);
    }

    [Fact]
    public void MovingStraightFromOneObjectToAnotherTurnsTheFirstWhiteAgain()
    {
        var s = BellenixScene.Build(TestFolder.Make());
        s.Run(2);
        Renderer a = GameObject.Find("UnitBody").GetComponent<Renderer>();
        var other = new GameObject("Other", typeof(BoxCollider), typeof(MeshRenderer)) { layer = BellenixScene.PlacementLayer };
        other.GetComponent<BoxCollider>().size = new Vector3(100, 100, 100);
        other.transform.position = new Vector3(-700, 400, 45);
        UnityHost.MousePosition = Scr(a.transform.position);
        s.Run(1);
        UnityHost.MousePosition = Scr(other.transform.position);
        s.Run(1);
        Assert.Equal(Color.green, other.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, a.material.color);
    }
}
