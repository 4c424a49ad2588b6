/*
 * Lets a user reshape a mesh by dragging handles spawned from a prefab, and mirrors the result
 * into an MP_ScreenGrid. OnStartDeform takes a snapshot of the mesh vertices and picks a handle
 * layout from the DeformType. MakeControlPoints then spawns either one handle per vertex or an N
 * by N grid between four corner vertices, and builds a SurfaceMeshDeformer from the handles' world
 * positions. Each frame, Update calls ApplyPendingDeform, which does nothing until bReady is set.
 * After that it reruns UpdateDeform when the weight changes or bRefreshDeform is raised, pushing
 * either the four corner handles or the full deformed vertex set into the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chooses the handle layout used by OnStartDeform. The members take implicit values: None is 0,
/// PointALl is 1, Step1 to Step10 are 2 to 11, and All_Point is 12. So a StepN member's number is N
/// + 1, not N, and the mapping to controlStep goes through the if chain in OnStartDeform rather
/// than the numeric value. None, PointALl, Step1 and All_Point all lead to the same per-vertex
/// layout.
/// </summary>
public enum DeformType
{

    None = 0,



    PointALl,

    Step1,

    Step2,

    Step3,

    Step4,

    Step5,

    Step6,

    Step7,

    Step8,

    Step9,

    Step10,

    All_Point



}
public class SurfaceDeform : MonoBehaviour
{


    /// <summary>
    /// Gate for ApplyPendingDeform: while false, Update never touches deformer, which stays
    /// unassigned until the first MakeControlPoints call. OnStopDeform clears it again when a
    /// session ends.
    /// </summary>
    public bool bReady = false;

    /// <summary>
    /// One-shot request flag read by ApplyPendingDeform: when true, the next Update clears it and
    /// runs UpdateDeform once. It is public, so anything holding this component can request a
    /// refresh. Inside this class it is raised by a weight change and by OnRefrehControlPoints, and
    /// InitReferences clears it.
    /// </summary>
    public bool bRefreshDeform = false;


    /// <summary>
    /// Grid size used to locate the corner vertices. OnStartDeform overwrites both fields from
    /// screenGrid.ROW and screenGrid.COL, so these inspector values are replaced before
    /// MakeControlPoints reads them on that path. The mesh is read as (countCPRows + 1) *
    /// (countCPCols + 1) vertices laid out column by column.
    /// </summary>
    [Header(">메시 가로세로 버텍스 값정 (설정해야함)")]
    public int countCPRows = 3;
    public int countCPCols = 3;

    /// <summary>
    /// Screen grid that receives the deformed shape. It supplies ROW and COL, the camera given to
    /// every handle, and the cells that UpdateDeform writes. InitReferences fills it from the same
    /// GameObject when nothing was assigned, and OnStartDeform requires it to be non-null because
    /// it reads COL and ROW without a check.
    /// </summary>
    public MP_ScreenGrid screenGrid;


    /// <summary>
    /// Mesh being deformed. It is set by OnStartDeform, read for the vertex snapshot, handed to
    /// each new SurfaceMeshDeformer and passed by ref to updateMeshDeformation.
    /// </summary>
    public MeshFilter filter;
    /// <summary>
    /// Vertex count of the snapshot taken in OnStartDeform; in the per-vertex layout it equals the
    /// number of handles created.
    /// </summary>
    public int meshVertexCount;



    /// <summary>
    /// Layout requested by the last OnStartDeform. Besides choosing controlStep there, it is
    /// checked again in UpdateDeform, where Step2 takes a separate corner-only path.
    /// </summary>
    [Header(">컨트롤 스탭(1-4)(1일경우만 다 생성)")]
    public DeformType curDeformType;

    /// <summary>
    /// Handle density set by OnStartDeform: 1 means one handle per mesh vertex, and 2 to 10 mean an
    /// N by N grid. It also serves as the up and down stride in OnMoveSelPoint for grid layouts and
    /// as N in the corner id formula at the end of MakeControlPoints.
    /// </summary>
    public int controlStep = 1;


    /// <summary>
    /// Base scale of grid handles. MakeControlPoints multiplies it by 1.4 for 2 by 2, 1.3 for 3 by
    /// 3 and 1.2 for 4 by 4, and uses it unchanged for 5 by 5 and denser. With the value 5 that
    /// gives sizes 7, 6.5, 6 and 5.
    /// </summary>
    float fControlSize = 5f;

    /// <summary>
    /// Uniform scale of each handle in the per-vertex layout, applied whether handles are placed on
    /// resting or on deformed vertices.
    /// </summary>
    float fControlSingleSize = 3f;

    /// <summary>
    /// Local z given to every handle under transRoot. The x and y come from mesh vertices or corner
    /// positions, but their z is always discarded in favour of this value.
    /// </summary>
    float fControlZ = -3f;
    /// <summary>
    /// Weight passed to SurfaceMeshDeformer. The Range limit only applies in the inspector.
    /// MakeControlPoints overwrites the value per layout: 10 for per-vertex, 1.5 for 2 by 2, then
    /// 0.5 more per step up to 5.5 for 10 by 10. OnSetWeight can set any value, and a change after
    /// a build reaches the deformer on the next Update.
    /// </summary>
    [Header(">weight값은 그리드 사이즈에 따라 달라짐")]
    [Range(0,50)]
    public float weight = 1.5f;
    /// <summary>
    /// Forwarded to updateMeshDeformation in UpdateDeform. InitReferences forces it to false in
    /// Awake, so the declared default of true is replaced before any deformation runs.
    /// </summary>
    public bool useRotation = true;

    public Vector3 screenPosition = Vector3.zero;
    public Vector3 offset = Vector3.zero;


    /// <summary>
    /// Currently highlighted handle. OnSelctDragpoint is the only method here that assigns it.
    /// OnMoveSelPoint moves relative to it, and the Step2 path of UpdateDeform writes nothing while
    /// it is null.
    /// </summary>
    [TooltipAttribute("선택 point")]
    [Header(">선택 포인트")]
    public DeformPointDragger selDragPoint;
    /// <summary>
    /// Dragger components in creation order, so a handle's list position equals the index given to
    /// SetIdx. OnMoveSelPoint and OnSelectCornerPoint index it by position, while
    /// FindDragPointByIndex searches by the stored index.
    /// </summary>
    public List<DeformPointDragger> listDrags;

    /// <summary>
    /// Positions in listDrags of the four corner handles, in the same order as cornerPositions.
    /// OnSelectCornerPoint reads slots 0 to 3. The array is reallocated by every MakeControlPoints
    /// call and filled at the end of the branch that runs.
    /// </summary>
    [Header(">코너 갯수별 코너인덱스")]
    public int[] cornerIds;
    // ===
    // 1:1 원본 메시로부터 점을 복제하는게 필요한 배열들
    // ===
    
    [Header(">버텍스 위치")]
    [SerializeField]
    protected Vector3[] originalMeshVertices;

    //이게 컨트롤 포인트 값
    public Vector3[] distortedMeshVertices;
    /// <summary>
    /// Four corner points of the resting mesh: vertex 0, vertex countCPRows, vertex (countCPRows +
    /// 1) * countCPCols and the last grid vertex. Every grid layout from 2 by 2 upward interpolates
    /// between these, even when handles are rebuilt after a deformation.
    /// </summary>
    [Header(">쿼너위치")]
    public Vector3[] cornerPositions;


    /// <summary>
    /// Parent of all handles. OnStartDeform and OnStopDeform destroy every child of it.
    /// OnStartDeform also replaces it with the child named MP_Grid_Center when that child exists.
    /// OnRefrehControlPoints uses it without a null check, so it must be set before that call.
    /// </summary>
    public Transform transRoot;
    public Transform transRootChange;

    
    /// <summary>
    /// Prefab for each handle. It must carry a DeformPointDragger, because MakeControlPoints calls
    /// GetComponent on each instance and uses the result without checking.
    /// </summary>
    [Header(">prefab")]
    public GameObject controlPointPrefab = null;

    /// <summary>
    /// Handle transforms indexed like listDrags. Their world positions, not their local ones, are
    /// what gets sent to the deformer.
    /// </summary>
    [Header(">컨트롤 포인트 위치 값 ")]
    public Transform[] controlPoints;

    /// <summary>
    /// Copy of the handles' world positions, rebuilt before each deformer construction and before
    /// each updateMeshDeformation call.
    /// </summary>
    [SerializeField]
    Vector3[] controlPointArray;

    
    /// <summary>
    /// Created only in MakeControlPoints. ApplyPendingDeform and UpdateDeform therefore rely on a
    /// build having happened first, an order that bReady enforces.
    /// </summary>
    [Header(">메시 디폼")]
    [SerializeField]
    SurfaceMeshDeformer deformer;


    
    /// <summary>
    /// Weight last handed to the deformer. ApplyPendingDeform compares weight against it to detect
    /// changes. MakeControlPoints syncs it so that its own per-layout weight does not trigger an
    /// extra updateWeights call.
    /// </summary>
    [Header("weight 설정")]
    float lastWeight;



    [Header(">타겟 오브젝트")]
    public GameObject target = null;
    public bool isMouseDragging = false;
    /// <summary>
    /// Layers considered by the raycast in ClickedObject; colliders on other layers are ignored.
    /// </summary>
    public LayerMask placementLayerMask;



    /// <summary>
    /// Awake runs before Start and before any Update, so screenGrid is resolved and useRotation
    /// reset before ApplyPendingDeform can run.
    /// </summary>
    private void Awake()
    {
        InitReferences();
    }

    private void Start()
    {
        StartupHook();
    }

    /// <summary>
    /// Drives all deformation. Every frame it hands off to ApplyPendingDeform, which returns at
    /// once until a deform session has been built.
    /// </summary>
    private void Update()
    {
        ApplyPendingDeform();
    }

    /// <summary>
    /// Falls back to an MP_ScreenGrid on the same GameObject only when none was assigned, so
    /// screenGrid can still be null afterwards. It also resets useRotation and any pending refresh
    /// request.
    /// </summary>
    public void InitReferences()
    {
        if (screenGrid == null)
        {
            screenGrid =  this.GetComponent<MP_ScreenGrid>();

        }

        useRotation = false;

        bRefreshDeform = false;
    }

    public void StartupHook()
    {

        


    }


    /// <summary>
    /// Begins a deform session for meshFilter. The order matters: old handles are destroyed,
    /// controlStep is derived from the type, and the grid size is read from screenGrid. Then the
    /// mesh vertices are copied and transRoot is resolved, and only after that are handles built,
    /// since MakeControlPoints reads all of these. Calling it again restarts from the mesh's
    /// vertices at that moment.
    /// </summary>
    public void OnStartDeform(MeshFilter meshFilter, DeformType deformType = DeformType.All_Point)
    {

        curDeformType = deformType;

        //기존 오브젝트 삭제
        if (transRoot != null)
        {
            // Unity defers Destroy until the end of the frame, so this loop visits every child,
            // and the old handles still exist while new ones are created in the same call. The
            // loop uses transRoot as it was before the MP_Grid_Center lookup further down.
            foreach (Transform item in transRoot.transform)
            {

                Destroy(item.gameObject);
            }
        }




        // Each StepN type sets controlStep to N, and MakeControlPoints builds an N by N handle
        // grid from that value. The other types give the per-vertex layout (1).
        if (curDeformType == DeformType.None || curDeformType == DeformType.PointALl || curDeformType == DeformType.Step1 || curDeformType == DeformType.All_Point)
        {
            controlStep = 1;



        }else if(curDeformType == DeformType.Step2)
        {
            controlStep = 2;




        }
        else if (curDeformType == DeformType.Step3)
        {
            controlStep = 3;




        }
        else if (curDeformType == DeformType.Step4)
        {
            controlStep = 4;




        }
        else if (curDeformType == DeformType.Step5)
        {
            controlStep = 5;




        }
        else if (curDeformType == DeformType.Step6)
        {
            controlStep = 6;




        }
        else if (curDeformType == DeformType.Step7)
        {
            controlStep = 7;




        }
        else if (curDeformType == DeformType.Step8)
        {
            controlStep = 8;




        }
        else if (curDeformType == DeformType.Step9)
        {
            controlStep = 9;




        }
        else if (curDeformType == DeformType.Step10)
        {
            controlStep = 10;




        }



        // The grid dimensions come from the screen grid, overriding inspector values. This keeps
        // the corner vertex indices and the column-major cell walk in UpdateDeform based on the
        // same grid.
        countCPCols = screenGrid.COL;
        countCPRows = screenGrid.ROW;



        // Cleared during the rebuild and set again only after MakeControlPoints returns. If
        // anything in between throws, for example reading a corner vertex beyond the mesh's vertex
        // count, Update stays idle.
        bReady = false;

        filter = meshFilter;
        // MeshFilter.mesh gives this filter's own mesh instance, and the vertices property returns
        // a copy. So originalMeshVertices is a separate array that later writes to the mesh do not
        // change.
        originalMeshVertices = filter.mesh.vertices;
        meshVertexCount = originalMeshVertices.Length;



        // Looked up by name among direct children only. If no such child exists, transRoot keeps
        // its previous or inspector value.
        Transform transRoot_Add = this.transform.Find("MP_Grid_Center");


        
        if (transRoot_Add)
        {
            transRoot = transRoot_Add;
        }

        
        
        
        // ===
        // 컨트롤 포인트들을 생성한다. (그리드에 육안으로 보이는 것이 컨트롤 포인트)
        // ===
        MakeControlPoints();



        

        bReady = true;






        
    }








    /// <summary>
    /// Ends a session. Clearing bReady first stops ApplyPendingDeform from calling the deformer,
    /// and then the handles are destroyed. listDrags, controlPoints and selDragPoint still
    /// reference the destroyed objects. Unity's overloaded bool test treats those as null, so the
    /// if (selDragPoint) check in OnMoveSelPoint skips them.
    /// </summary>
    public void OnStopDeform()
    {
        bReady = false;
        if (transRoot != null)
        {
            foreach (Transform item in transRoot.transform)
            {

                Destroy(item.gameObject);
            }
        }

    }

    /// <summary>
    /// Moves the selection to a neighbouring handle by arithmetic on its index. Direction 0 steps
    /// back one, 1 forward one, 2 forward one row and 3 back one row. Any other value reselects the
    /// same handle. Example with a 4 by 4 grid: from index 5, direction 2 gives 9 and direction 3
    /// gives 1.
    /// </summary>
    public void OnMoveSelPoint(int direction)
    {
        int Inow = 0;

        if (selDragPoint)
        {
            Inow = selDragPoint.index;

            if (direction == 0)
            {
                Inow -= 1;
            }
            else if (direction == 1)
            {
                Inow += 1;
            }
            else if (direction == 2)
            {
                // In the per-vertex layout the row stride is one line of vertices, taken from
                // MP_MultiScreen.Instance.ROWS + 1 rather than countCPRows. The two must agree for
                // this move to land at the same position in the next line. Grid layouts use
                // controlStep as the stride.
                if (controlStep == 1)
                {
                    Inow += (MP_MultiScreen.Instance.ROWS + 1);
                }
                else
                {
                    Inow += controlStep;
                }
                
            }
            else if (direction == 3)
            {
                if (controlStep == 1)
                {
                    Inow -= (MP_MultiScreen.Instance.ROWS + 1);
                }
                else
                {
                    Inow -= controlStep;
                }
               
            }


            // The index is clamped rather than wrapped. Stepping back from handle 0 stays on 0,
            // and in a 4 by 4 grid, direction 2 from index 14 gives 18, which is clamped to 15.
            if (Inow < 0)
            {
                Inow = 0;
            }



            if (Inow > listDrags.Count - 1)
            {
                Inow = listDrags.Count - 1;
            }


            // Indexed by list position, which equals the handle index because MakeControlPoints
            // adds handles in index order.
            DeformPointDragger dragPoint = listDrags[Inow];

                if (dragPoint)
                {
                OnSelctDragpoint(dragPoint);
                
                }


            

        }


        

    }
    /// <summary>
    /// Swaps the highlight. The old selection's material goes back to translucent red (alpha 100),
    /// and the new one turns blue (alpha 130). dragPoint must be non-null, since its matCube is
    /// read without a check. Selecting the handle that is already selected paints it red and then
    /// blue again.
    /// </summary>
    public void OnSelctDragpoint(DeformPointDragger dragPoint)
    {

        if (selDragPoint)
        {

            if (selDragPoint.matCube)
            {
                selDragPoint.matCube.color = new Color32(255, 0, 0, 100);
            }
            
            
        }
        selDragPoint = dragPoint;

        if (selDragPoint.matCube)
        {
            selDragPoint.matCube.color = new Color32(0, 0, 255, 130);
        }
        
        
    }

    /// <summary>
    /// cornerSlot must be 0 to 3, since cornerIds always has four entries, and the slots follow
    /// cornerPositions order. Example: slot 1 selects handle 3 in a 4 by 4 grid. In the per-vertex
    /// layout with countCPRows = 3 it also selects handle 3, the end of the first vertex column.
    /// </summary>
    public void OnSelectCornerPoint(int cornerSlot)
    {
        int Inow = 0;

        Inow = cornerIds[cornerSlot];

        if (Inow < listDrags.Count)
        {
            DeformPointDragger dragPoint = listDrags[Inow];

            if (dragPoint)
            {
                OnSelctDragpoint(dragPoint);

            }
        }
        

    }

    /// <summary>
    /// Only stores the value. The deformer sees it on the next Update, when ApplyPendingDeform
    /// notices it differs from lastWeight. A later MakeControlPoints call overwrites it with the
    /// layout default.
    /// </summary>
    public void OnSetWeight(float newWeight)
    {
        weight = newWeight;
    }




    /// <summary>
    /// Spawns one draggable handle per control point and builds a new SurfaceMeshDeformer from
    /// their world positions. With fromDeformed set to true, the per-vertex layout is placed on the current
    /// deformed vertices instead of the resting ones. Afterwards listDrags, controlPoints and
    /// handle indices line up one to one in creation order.
    /// </summary>
    public void MakeControlPoints(bool fromDeformed=false)
    {


        // controlStep 만큼 자름

        cornerIds = new int[4];
        cornerPositions = new Vector3[4];
        //왼쪽상단부터 왼쪽 아래 방향
        cornerPositions[0] = originalMeshVertices[0];
        // Vertices are read as columns of countCPRows + 1 points. The four corners are therefore
        // the first vertex, the end of the first column, the start of the last column and the last
        // vertex. Example with countCPRows = 3 and countCPCols = 3: indices 0, 3, 12 and 15 of 16.
        // The mesh needs at least (R + 1) * (C + 1) vertices for these reads.
        cornerPositions[1] = originalMeshVertices[countCPRows];
        cornerPositions[2] = originalMeshVertices[(countCPRows+1)*(countCPCols)];
        cornerPositions[3] = originalMeshVertices[(countCPRows + 1) * (countCPCols+1)-1];



        // A fresh list for each build. Handles from an earlier build are not removed here;
        // OnStartDeform and OnRefrehControlPoints destroy transRoot's children before calling
        // this.
        listDrags = new List<DeformPointDragger>();





        if (controlStep == 1)
        {


            // The per-vertex layout uses a fixed weight of 10. lastWeight is synced at the end of
            // this method, so this reset is not seen as a change by ApplyPendingDeform.
            weight = 10;


            // controlStep is 1 here, so this is one handle per mesh vertex. vertexIndex advances by 1
            // and stays equal to i.
            int handleCount = meshVertexCount / controlStep;

            controlPoints = new Transform[handleCount];



            

            int vertexIndex = 0;

            for (int i = 0; i < handleCount; i++)
            {
                GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);
                
                if (handle)
                {
                    // Each handle receives the screen grid's camera, a back reference to this
                    // component and its index. That index is also its position in listDrags and
                    // controlPoints.
                    handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                    handle.GetComponent<DeformPointDragger>().defom = this;
                    handle.GetComponent<DeformPointDragger>().SetIdx(i);


                    listDrags.Add(handle.GetComponent<DeformPointDragger>());
                    
                    // Assigning transform.parent keeps the world position, so the spawn at the
                    // origin has no lasting effect; the localPosition set next is what places the
                    // handle in transRoot's space.
                    handle.transform.parent = transRoot;

                    // With fromDeformed set, handles are put on the deformed vertices held in
                    // distortedMeshVertices, which therefore must already be filled. Otherwise
                    // they go on the resting snapshot. Only this per-vertex branch looks at
                    // fromDeformed.
                    if (!fromDeformed)
                    {
                        handle.transform.localPosition = new Vector3(originalMeshVertices[vertexIndex].x, originalMeshVertices[vertexIndex].y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSingleSize, fControlSingleSize, fControlSingleSize);
                    }
                    else
                    {
                        handle.transform.localPosition = new Vector3(distortedMeshVertices[vertexIndex].x, distortedMeshVertices[vertexIndex].y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSingleSize, fControlSingleSize, fControlSingleSize);
                    }
                    controlPoints[i] = handle.transform;
                }


                vertexIndex += controlStep;


            }
            // Same corners as cornerPositions, expressed as handle indices. Since handleCount
            // equals the vertex count, the last entry is the last vertex. Example with R = 3, C =
            // 3 and 16 vertices: 0, 3, 12 and 15.
            cornerIds = new int[] { 0, countCPRows, (countCPRows + 1) * countCPCols, handleCount - 1 };





        }
        else
        {

            if (controlStep == 2)
            {

                weight = 1.5f;

                // The 2 by 2 layout is one handle on each corner position, in cornerPositions
                // order, so handle ids 0 to 3 are corner slots 0 to 3. UpdateDeform treats this
                // layout separately and writes the screen grid corners directly.
                controlPoints = new Transform[4];


                for (int i = 0; i < 4; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(cornerPositions[i].x, cornerPositions[i].y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize * 1.4f, fControlSize * 1.4f, fControlSize * 1.4f);
                        controlPoints[i] = handle.transform;


                    }
                }

            }
            else if (controlStep == 3)
            {
                weight = 2;


                controlPoints = new Transform[9];


                Vector3 vLocalPos = Vector3.zero;

                // The 3 by 3 layout fills row by row. The first row is corner 0, the top-edge
                // midpoint and corner 1. The second is the left-edge midpoint, the centre and the
                // right-edge midpoint. The last is corner 2, the bottom-edge midpoint and corner
                // 3.
                for (int i = 0; i < 9; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        if (i == 0)
                        {
                            vLocalPos = cornerPositions[0];
                        }
                        else if (i == 1)
                        {
                            vLocalPos = (cornerPositions[0] + cornerPositions[1]) / 2;
                        }
                        else if (i == 2)
                        {
                            vLocalPos = cornerPositions[1];
                        }
                        else if (i == 3)
                        {
                            vLocalPos = (cornerPositions[0] + cornerPositions[2]) / 2;
                        }
                        else if (i == 4)
                        {
                            // Averaging the two side midpoints gives the mean of all four corners.
                            // Example with corners (0,0), (10,0), (0,-10) and (10,-10): the side
                            // midpoints are (0,-5) and (10,-5), so the centre is (5,-5).
                            vLocalPos = ((cornerPositions[0] + cornerPositions[2]) / 2 + (cornerPositions[1] + cornerPositions[3]) / 2) / 2;
                        }
                        else if (i == 5)
                        {
                            vLocalPos = (cornerPositions[1] + cornerPositions[3]) / 2;
                        }
                        else if (i == 6)
                        {
                            vLocalPos = cornerPositions[2];
                        }
                        else if (i == 7)
                        {
                            vLocalPos = (cornerPositions[2] + cornerPositions[3]) / 2;
                        }
                        else if (i == 8)
                        {
                            vLocalPos = cornerPositions[3];
                        }



                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize * 1.3f, fControlSize * 1.3f, fControlSize * 1.3f);
                        controlPoints[i] = handle.transform;


                    }
                }

            }
            else if (controlStep == 4)
            {

                weight = 2.5f;
                controlPoints = new Transform[16];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = cornerPositions[0]+cornerPositions[1] / 3;
                Vector3 GridV3Col = Vector3.zero;


                // Handle i sits at row i / 4 and column i % 4. The top row divides the edge from
                // corner 0 to corner 1 into thirds. Each lower row starts at corner 0 plus row/3
                // of the left edge (corner 0 to corner 2) and steps by thirds of the bottom edge
                // vector (corner 2 to corner 3). Example i = 9: row 2, column 1, giving corner 0 +
                // 2/3 of the left edge + 1/3 of the bottom edge.
                for (int i = 0; i < 16; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        vLocalPos = Vector3.zero;
                        GridV3Col = Vector3.zero;
                        if (i == 0)
                        {
                            vLocalPos = cornerPositions[0];
                        }
                        else if (i == 1)
                        {
                            GridV3Row = cornerPositions[1] -cornerPositions[0];
                            vLocalPos = cornerPositions[0]+ GridV3Row/3;
                        }
                        else if (i == 2)
                        {


                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 3 * 2;
                            
                        }
                        else if (i == 3)
                        {
                            vLocalPos = cornerPositions[1];
                        }
                        else if (i == 4)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3;

                        }
                        else if (i == 5)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 + GridV3Row / 3;

                        }
                        else if (i == 6)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 + GridV3Row / 3*2;
                            
                        }
                        else if (i == 7)
                        {


                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            // A row ends at its left-edge point plus the whole bottom edge vector.
                            // When the four corners form a rectangle, that point lands on the
                            // right edge.
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 + GridV3Row ;



                        }
                        else if (i == 8)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 * 2 ;

                        }
                        else if (i == 9)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 * 2 + GridV3Row / 3;
                            
                            
                        }
                        else if (i == 10)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 * 2 + GridV3Row / 3 * 2;


                            
                        }
                        else if (i == 11)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 3 * 2 + GridV3Row;



                        }
                        else if (i == 12)
                        {
                            vLocalPos = cornerPositions[2];
                        }
                        else if (i == 13)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col + GridV3Row / 3;

                        }
                        else if (i == 14)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col + GridV3Row / 3 * 2;

                        }
                        else if (i == 15)
                        {
                            vLocalPos = cornerPositions[3];
                        }




                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize * 1.2f, fControlSize * 1.2f, fControlSize * 1.2f);
                        controlPoints[i] = handle.transform;

                    }
                }
            }
            else if (controlStep == 5)
            {

                weight = 3f;
                controlPoints = new Transform[25];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                // Same scheme as the 4 by 4 layout, but in quarters: handle i is at row i / 5 and
                // column i % 5. Example i = 13: row 2, column 3, so corner 0 + 2/4 of the left
                // edge + 3/4 of the bottom edge. Handles 0, 4, 20 and 24 take the corner positions
                // directly.
                for (int i = 0; i < 25; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        vLocalPos = Vector3.zero;
                        GridV3Col = Vector3.zero;
                        if (i == 0)
                        {
                            vLocalPos = cornerPositions[0];
                        }
                        else if (i == 1)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 4;
                        }
                        else if (i == 2)
                        {

                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 4 * 2;

                        }else if (i == 3)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 4 * 3;

                        }else if (i == 4)
                        {
                            vLocalPos = cornerPositions[1];
                        }
                        else if (i == 5)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4;

                        }
                        else if (i == 6)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 + GridV3Row / 4 ;

                        }
                        else if (i == 7)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4+ GridV3Row / 4*2;

                        }
                        else if (i == 8)
                        {
                            
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 + GridV3Row / 4 * 3 ;

                           
                        }
                        else if (i == 9)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col/4 + GridV3Row;



                        }
                        else if (i == 10)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4*2;



                        }
                        else if (i == 11)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col/4 * 2 + GridV3Row/4 ;

                        }else if (i == 12)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 2 + GridV3Row / 4*2 ;

                        }else if(i ==13)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 2 + GridV3Row / 4 * 3;

                        }else if( i== 14)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 2 + GridV3Row ;

                        }else if(i == 15)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 3;

                        }
                        else if (i == 16)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 3+ GridV3Row/4;

                        }
                        else if (i == 17)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 3 + GridV3Row/4*2;

                        }
                        else if (i == 18)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 3 + GridV3Row/4*3;

                        }
                        else if (i == 19)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 4 * 3 + GridV3Row;
                            


                        }
                        else if (i == 20)
                        {
                            vLocalPos = cornerPositions[2];
                        }
                        else if (i == 21)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col  + GridV3Row/4;

                        }
                        else if (i == 22)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col  + GridV3Row / 4*2;

                        }else if(i == 23)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col + GridV3Row / 4 * 3;

                        }
                        else if (i == 24)
                        {
                            vLocalPos = cornerPositions[3];
                        }





                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize , fControlSize , fControlSize );
                        controlPoints[i] = handle.transform;

                    }
                }
            }
            else if (controlStep == 6)
            {

                weight = 3.5f;
                controlPoints = new Transform[36];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                // Fifths with six handles per row: handle i is at row i / 6 and column i % 6.
                // Example i = 21: row 3, column 3, giving corner 0 + 3/5 of the left edge + 3/5 of
                // the bottom edge. The corner handles are 0, 5, 30 and 35.
                for (int i = 0; i < 36; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                       
                        vLocalPos = Vector3.zero;
                
                        GridV3Col = Vector3.zero;
                        if (i == 0)
                        {
                            vLocalPos = cornerPositions[0];
                        }
                        else if (i == 1)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 5;
                        }
                        else if (i == 2)
                        {

                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 5 *2;

                        }else if (i == 3)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 5 * 3;

                        }
                        else if (i == 4)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 5 * 4;

                        }
                        else if (i == 5)
                        {
                            vLocalPos = cornerPositions[1];
                        }
                        else if (i == 6)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5;

                        }
                        else if (i == 7)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 + GridV3Row / 5;

                        }
                        else if (i == 8)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5+ GridV3Row / 5*2;

                        }
                        else if (i == 9)
                        {
                            
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 + GridV3Row / 5 * 3 ;

                           
                        }
                        else if (i == 10)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col/5 + GridV3Row / 5*4;



                        }
                        else if (i == 11)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col/5 + GridV3Row;



                        }
                        else if(i == 12)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 *2;
                        }
                        else if (i == 13)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5*2 + GridV3Row/5 ;
                           
                        }
                        else if (i == 14)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 2 + GridV3Row / 5*2;

                        }
                        else if (i == 15)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 2 + GridV3Row / 5 * 3;

                        }
                        else if (i == 16)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 2 + GridV3Row / 5 * 4;

                        }
                        else if (i == 17)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 2 + GridV3Row;

                        }
                        else if (i == 18)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 3 ;

                        }
                        else if (i == 19)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 3 + GridV3Row / 5;

                        }
                        else if (i == 20)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 3 + GridV3Row / 5*2;


                            

                        }
                        else if (i == 21)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col/5  *3+ GridV3Row / 5*3;

                        }
                        else if (i == 22)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col /5 *3 + GridV3Row / 5*4;

                        }else if(i == 23)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 3 + GridV3Row ;

                        }
                        else if (i == 24)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 4 ;

                        }else if (i == 25)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 4 
                                + GridV3Row / 5;

                        }
                        else if (i == 26)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 4 
                                + GridV3Row / 5 * 2;

                        }
                        else if (i == 27) 
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 4 
                                + GridV3Row / 5 * 3;

                        }
                        else if (i == 28)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5 * 4 
                                + GridV3Row / 5 * 4;

                        }
                        else if (i == 29)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 5*4 
                                + GridV3Row;

                        }
                        else if (i == 30)
                        {
                            vLocalPos = cornerPositions[2];
                        }
                        else if (i == 31)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col   + GridV3Row / 5;

                        }
                        else if (i == 32)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col   + GridV3Row / 5 * 2;

                        }
                        else if (i == 33)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col  + GridV3Row / 5 * 3 ;

                        }
                        else if (i == 34)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col    + GridV3Row / 5 * 4;

                        }
                        else if (i == 35)
                        {
                            vLocalPos = cornerPositions[3];
                        }

                        






                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize, fControlSize , fControlSize );
                        controlPoints[i] = handle.transform;

                    }
                }
               

            }
            else if (controlStep == 7)
            {
                

                weight = 4;
                controlPoints = new Transform[49];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                // Sixths with seven handles per row: handle i is at row i / 7 and column i % 7.
                // Example i = 38: row 5, column 3, giving corner 0 + 5/6 of the left edge + 3/6 of
                // the bottom edge. The corner handles are 0, 6, 42 and 48.
                for (int i = 0; i < 49; i++)
                {
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        
                        vLocalPos = Vector3.zero;

                        GridV3Col = Vector3.zero;
                        if (i == 0)
                        {
                            vLocalPos = cornerPositions[0];
                        }
                        else if (i == 1)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 6;
                        }
                        else if (i == 2)
                        {

                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 6 * 2;


                        }else if(i == 3)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 6 * 3;

                        }else if (i == 4)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 6 * 4;

                        }
                        else if (i == 5)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Row / 6 * 5;

                        }
                        else if (i == 6)
                        {
                            vLocalPos = cornerPositions[1];
                            
                        }
                        else if (i == 7)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6;

                        }
                        else if (i == 8)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 + GridV3Row / 6;

                        }
                        else if (i == 9)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6+GridV3Row / 6*2;

                        }
                        else if (i == 10)
                        {
                            
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 + GridV3Row / 6 * 3;
                            
                        }
                        else if (i == 11)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 + GridV3Row / 6 * 4;

                        }
                        else if (i == 12)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 + GridV3Row / 6 * 5 ;
                        }
                        else if (i == 13)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 + GridV3Row ;

                        }
                        else if (i == 14)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6*2 ;

                        }
                        else if (i == 15)
                        {

                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 +GridV3Row / 6;

                        }
                        else if (i == 16)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 + GridV3Row / 6*2;

                        }
                        else if (i == 17)
                        {


                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 + GridV3Row / 6*3;




                        }
                        else if (i == 18)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 + GridV3Row / 6 * 4;

                        }
                        else if (i == 19)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 + GridV3Row / 6*5;



                        }
                        else if (i == 20)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 2 + GridV3Row;
                        }
                        else if (i == 21)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3;
                        }
                        else if (i == 22)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                +GridV3Row / 6;
                        }
                        else if (i == 23)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                + GridV3Row / 6*2;

                        }
                        else if (i == 24)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                + GridV3Row / 6 * 3;

                        }else if (i == 25)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                + GridV3Row / 6 * 4;

                        }
                        else if ( i == 26)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                + GridV3Row / 6 * 5;

                        }
                        else if (i == 27)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 3
                                + GridV3Row ;

                        }
                        else if (i == 28)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4;

                        }
                        else if (i == 29)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row / 6 ;

                        }else if (i == 30)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row / 6 * 2;

                        }

                        else if (i == 31)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row / 6 * 3;

                        }
                        else if (i == 32)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row / 6 * 4;

                        }
                        else if (i == 33)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row / 6 * 5;

                        }
                        else if (i == 34)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 4
                                + GridV3Row ;

                        }
                        else if (i == 35)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5;
                        }
                        else if (i == 36)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row / 6;

                        }
                        else if (i == 37)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row / 6 * 2;

                        }else if (i == 38)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row / 6*3;

                        }else if (i == 39)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row / 6*4;

                        }else if (i == 40)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row / 6 * 5;

                        }else if (i == 41)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col / 6 * 5
                                + GridV3Row;

                        }
                        else if (i == 42)
                        {
                            vLocalPos = cornerPositions[2];
                        }
                        else if (i == 43)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col
                                + GridV3Row / 6;

                        }
                        else if (i == 44)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col
                                + GridV3Row / 6 * 2;

                        }
                        else if (i == 45)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col 
                                + GridV3Row / 6*3;

                        }else if (i == 46)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col 
                                + GridV3Row / 6 * 4;

                        }else if (i == 47)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + GridV3Col
                                + GridV3Row / 6 * 5;

                        }else if (i == 48)
                        {
                            vLocalPos = cornerPositions[3];
                        }

                        






                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(i);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize , fControlSize, fControlSize);
                        controlPoints[i] = handle.transform;

                    }
                }


            }
            else if (controlStep == 8)
            {
                

                weight = 4.5f;
                controlPoints = new Transform[64];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                // G_row is the handle's row, found by range tests; for j from 8 to 63 it equals j
                // / 8. It lives across iterations, but every lower-row handle reassigns it before
                // use.
                int G_row = 0;
                for (int j = 0; j < 64; j++)
                {
                    


                    
                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        //스폰
                        vLocalPos = Vector3.zero;

                        // The top row interpolates from corner 0 to corner 1 in sevenths, so j = 7
                        // adds the whole edge and lands exactly on corner 1.
                        if (j<8)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] +( j* GridV3Row/7);

                            
                        }
                        else if (j >= 8)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];

                            if (j >= 8 && j < 16)
                            {
                                G_row = 1;
                            }
                            else if (j >= 16 && j < 24)
                            {
                                G_row = 2;
                            }
                            else if (j >= 24 && j < 32)
                            {
                                G_row = 3;
                            }
                            else if (j >= 32 && j < 40)
                            {
                                G_row = 4;
                            }
                            else if (j >= 40 && j < 48)
                            {
                                G_row = 5;
                            }
                            else if (j >= 48 && j < 56)
                            {
                                G_row = 6;
                            }
                            else
                            {
                                G_row = 7;
                            }



                            // Lower rows are placed at corner 0 + G_row sevenths of the left edge
                            // + (j % 8) sevenths of the bottom edge. Example j = 27: G_row 3,
                            // column 3, so 3/7 along each vector. j = 63 gives corner 0 + left
                            // edge + bottom edge, which is exactly corner 3.
                            vLocalPos = cornerPositions[0] + G_row * (GridV3Col / 7)
                                +(j %8)*(GridV3Row/7);
                            
                        }
                      
                        
                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(j);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize, fControlSize, fControlSize);
                        controlPoints[j] = handle.transform;

                    }
                    

                    
                }


            }
            else if (controlStep == 9)
            {
                

                weight = 5;

                controlPoints = new Transform[81];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                int G_row = 0;
                // Nine handles per row in eighths, using the same scheme as 8 by 8. G_row equals j
                // / 9 for j from 9 to 80, and the column is j % 9. Example j = 40: G_row 4, column
                // 4, the point halfway along both edge vectors.
                for (int j = 0; j < 81; j++)
                {





                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        //스폰
                        vLocalPos = Vector3.zero;

                        

                        

                        if (j < 9)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] +( j* GridV3Row/8);
                        }
                        else if (j >= 9)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];

                            if(j>=9 && j < 18)
                            {
                                G_row = 1;
                            }
                            else if (j >= 18 && j < 27)
                            {
                                G_row = 2;
                            }
                            else if (j >= 27 && j < 36)
                            {
                                G_row = 3;
                            }
                            else if (j >= 36 && j < 45)
                            {
                                G_row = 4;
                            }
                            else if (j >= 45 && j < 54)
                            {
                                G_row = 5;
                            }
                            else if (j >= 54 && j < 63)
                            {
                                G_row = 6;
                            }
                            else if (j >= 63 && j < 72)
                            {
                                G_row = 7;
                            }
                            else if (j >= 72 && j < 81)
                            {
                                G_row = 8;
                            }




                            vLocalPos = cornerPositions[0] + G_row * (GridV3Col / 8)
                                +(j % 9 )* (GridV3Row / 8);
                        }
                        
                        


                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(j);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize, fControlSize , fControlSize );
                        controlPoints[j] = handle.transform;

                    }



                }


            }
            else if (controlStep == 10)
            {

                weight = 5.5f;
                controlPoints = new Transform[100];



                Vector3 vLocalPos = Vector3.zero;

                Vector3 GridV3Row = Vector3.zero;
                Vector3 GridV3Col = Vector3.zero;

                int G_row = 0;
                // Ten handles per row in ninths. G_row equals j / 10 for the lower rows, and the
                // column is j % 10. Example j = 57: G_row 5, column 7, giving corner 0 + 5/9 of
                // the left edge + 7/9 of the bottom edge.
                for (int j = 0; j < 100; j++)
                {





                    GameObject handle = Instantiate(controlPointPrefab, Vector3.zero, Quaternion.identity);

                    if (handle)
                    {
                        //스폰
                        vLocalPos = Vector3.zero;



                        if (j < 10)
                        {
                            GridV3Row = cornerPositions[1] - cornerPositions[0];
                            vLocalPos = cornerPositions[0] + (j * GridV3Row/9) ;
                        }
                        else if (j >= 10)
                        {
                            GridV3Row = cornerPositions[3] - cornerPositions[2];
                            GridV3Col = cornerPositions[2] - cornerPositions[0];

                            if (j >= 10 && j < 20)
                            {
                                G_row = 1;
                            }
                            else if (j >= 20 && j < 30)
                            {
                                G_row = 2;
                            }
                            else if (j >= 30 && j < 40)
                            {
                                G_row = 3;
                            }
                            else if (j >= 40 && j < 50)
                            {
                                G_row = 4;
                            }
                            else if (j >= 50 && j < 60)
                            {
                                G_row = 5;
                            }
                            else if (j >= 60 && j < 70)
                            {
                                G_row = 6;
                            }
                            else if (j >= 70 && j < 80)
                            {
                                G_row = 7;
                            }
                            else if (j >= 80 && j < 90)
                            {
                                G_row = 8;
                            }
                            else if (j >= 90 && j < 100)
                            {
                                G_row = 9;
                            }




                            vLocalPos = cornerPositions[0] + G_row * (GridV3Col / 9)
                                +(j % 10) * (GridV3Row / 9);
                        }

                        





                        handle.GetComponent<DeformPointDragger>().curCamera = screenGrid.screen_cam;
                        handle.GetComponent<DeformPointDragger>().defom = this;
                        handle.GetComponent<DeformPointDragger>().SetIdx(j);



                        listDrags.Add(handle.GetComponent<DeformPointDragger>());




                        handle.transform.parent = transRoot;




                        handle.transform.localPosition = new Vector3(vLocalPos.x, vLocalPos.y, fControlZ);

                        handle.transform.localScale = new Vector3(fControlSize, fControlSize, fControlSize);
                        controlPoints[j] = handle.transform;

                    }



                }
            }



            // Corner handle ids in an N by N layout are 0, N - 1, N*N - N and N*N - 1. Example: N
            // = 4 gives 0, 3, 12 and 15.
            cornerIds[0] = 0;
            cornerIds[1] = controlStep - 1;
            cornerIds[2] = controlPoints.Length - 1 - (controlStep - 1);
            cornerIds[3] = controlPoints.Length - 1;

        }




        // The deformer receives the handles' world positions, which include transRoot's transform,
        // not the local coordinates they were placed with. So moving or scaling transRoot changes
        // the deformer's input.
        controlPointArray = new Vector3[controlPoints.Length];
        for (int i = 0; i < controlPoints.Length; i++)
        {
            controlPointArray[i] = controlPoints[i].position;
        }



        // A new deformer replaces the previous one on every build. distortedMeshVertices is read
        // back right away, so OnRefrehControlPoints and later UpdateDeform calls see this
        // deformer's vertex array.
        deformer = new SurfaceMeshDeformer(filter, controlPointArray,weight);
        distortedMeshVertices = deformer.distortedMeshVertices;
        lastWeight = weight;


    }



    
    /// <summary>
    /// Rebuilds the handles on top of the current deformation. The old handles are destroyed,
    /// distortedMeshVertices is taken from the existing deformer before MakeControlPoints(true)
    /// replaces it, and the flag makes the next Update run UpdateDeform with the new deformer. In
    /// grid layouts the new handles still come from the resting-mesh corners. transRoot and
    /// deformer must already exist.
    /// </summary>
    public void OnRefrehControlPoints()
    {
        //기존 오브젝트 삭제
        foreach (Transform item in transRoot.transform)
        {

            Destroy(item.gameObject);
        }




        // Read before MakeControlPoints replaces deformer, because the per-vertex branch places
        // handles from this array when fromDeformed is true.
        distortedMeshVertices = deformer.distortedMeshVertices;
        cornerPositions = new Vector3[4];
        //왼쪽상단부터 왼쪽 아래 방향
        cornerPositions[0] = originalMeshVertices[0];
        cornerPositions[1] = originalMeshVertices[countCPRows];
        cornerPositions[2] = originalMeshVertices[(countCPRows + 1) * (countCPCols)];
        cornerPositions[3] = originalMeshVertices[(countCPRows + 1) * (countCPCols + 1) - 1];

        MakeControlPoints(true);
        bRefreshDeform = true;

    }

    /// <summary>
    /// Linear search by each dragger's stored index rather than list position. It returns null when
    /// no handle has that index, and the Step2 path of UpdateDeform checks for that.
    /// </summary>
    DeformPointDragger FindDragPointByIndex(int index)
    {
        for (int i = 0; i < listDrags.Count; i++)
        {
            if (listDrags[i].index == index)
            {
                return listDrags[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Pushes the handles' current state into the screen grid. The Step2 type only writes four grid
    /// corners and then calls move_gird_four_conner_deform. Every other type runs the deformer and
    /// copies all deformed vertices into the grid cells. It is called from ApplyPendingDeform after
    /// bReady has confirmed that a deformer exists.
    /// </summary>
    public void UpdateDeform()
    {


        // The branch tests curDeformType, not controlStep; OnStartDeform sets both together, with
        // Step2 giving controlStep 2.
        if (curDeformType == DeformType.Step2)
        {
            
            
            int ColValue = 0;
            int RowValue = 0;
            // With no selected handle the corners are not written, yet the method still returns
            // below without running the deformer.
            if (screenGrid && selDragPoint)
            {
                //왼쪽상단 
                DeformPointDragger cornerPoint = FindDragPointByIndex(0);
                if (cornerPoint != null)
                {
                    // Row k of CONNERS_INDEXS holds a grid cell's column and row. The handle's
                    // world x and y are converted with getScreenPt and stored as that cell's
                    // point.
                    ColValue = screenGrid.CONNERS_INDEXS[0, 0];
                    RowValue = screenGrid.CONNERS_INDEXS[0, 1];
                    screenGrid.grid_array.pCol[ColValue].pRow[RowValue].pt = screenGrid.getScreenPt(new Vector2(cornerPoint.transform.position.x,cornerPoint.transform.position.y));
                }
                cornerPoint = FindDragPointByIndex(1);
                if (cornerPoint != null)
                {
                    ColValue = screenGrid.CONNERS_INDEXS[1, 0];
                    RowValue = screenGrid.CONNERS_INDEXS[1, 1];
                    screenGrid.grid_array.pCol[ColValue].pRow[RowValue].pt = screenGrid.getScreenPt(new Vector2(cornerPoint.transform.position.x, cornerPoint.transform.position.y));
                }
                cornerPoint = FindDragPointByIndex(2);
                if (cornerPoint != null)
                {
                    // Handles 2 and 3 write CONNERS_INDEXS rows 3 and 2, crossed compared with
                    // handles 0 and 1. So handle order, which is cornerPositions order, differs
                    // from the screen grid's corner table order for the last two corners.
                    ColValue = screenGrid.CONNERS_INDEXS[3, 0];
                    RowValue = screenGrid.CONNERS_INDEXS[3, 1];
                    screenGrid.grid_array.pCol[ColValue].pRow[RowValue].pt = screenGrid.getScreenPt(new Vector2(cornerPoint.transform.position.x, cornerPoint.transform.position.y));
                }
                cornerPoint = FindDragPointByIndex(3);
                if (cornerPoint != null)
                {
                    ColValue = screenGrid.CONNERS_INDEXS[2, 0];
                    RowValue = screenGrid.CONNERS_INDEXS[2, 1];
                    screenGrid.grid_array.pCol[ColValue].pRow[RowValue].pt = screenGrid.getScreenPt(new Vector2(cornerPoint.transform.position.x, cornerPoint.transform.position.y));
                }
                





                // Runs only after all four corner cells have been written; UpdateAll(false) then
                // refreshes the grid from them.
                screenGrid.move_gird_four_conner_deform();
                 
                //메쉬의 위치가 바껴서 업데이트
                screenGrid.UpdateAll(false);


            }

            return;
            
        }




        // == 디폼
        controlPointArray = new Vector3[controlPoints.Length];
        // The handle world positions are gathered fresh on each call, so any handle movement since
        // the last update is picked up.
        for (int i = 0; i < controlPoints.Length; i++)
        {
            controlPointArray[i] = controlPoints[i].position;
        }
     



        // Deforms the mesh behind filter, which is passed by ref, using the handle positions and
        // the current useRotation and weight field values.
        deformer.updateMeshDeformation(ref filter, controlPointArray, useRotation,weight, 10);

        Debug.Log("<color=yellow> updateMeshDeformation </color>");

        // Re-read after each update so that the grid copy below uses the deformer's latest
        // vertices.
        distortedMeshVertices = deformer.distortedMeshVertices;




        if (screenGrid)
        {
            // Cells are walked column by column, one vertex per cell, which matches the
            // column-major vertex order used for the corner indices. Example with 4 cells per
            // column: the cell at column 1, row 2 takes vertex 6. There must be at least as many
            // deformed vertices as grid cells.
            int vertexIndex = 0;
            for (int col=0;col< screenGrid.grid_array.pCol.Count; col++)
            {
                for (int row = 0; row < screenGrid.grid_array.pCol[col].pRow.Count; row++)
                {
                    screenGrid.grid_array.pCol[col].pRow[row].pt = screenGrid.getScreenPt(distortedMeshVertices[vertexIndex]);
                    vertexIndex++;
                }
            }

        }




        //X변경사항에 변경이 있으면 스크린 쪽 모양도  변경함
        if (screenGrid)
        {
            // UpdateAll(false) is called after every non-Step2 deformation, whether or not any
            // cell actually changed.
            screenGrid.UpdateAll(false);
        }

        


    }

    /// <summary>
    /// Per-frame check that returns early until a session is ready. A weight change is sent to the
    /// deformer and turned into a refresh request, so both kinds of change lead to at most one
    /// UpdateDeform call per frame.
    /// </summary>
    public void ApplyPendingDeform()
    {



        if (!bReady)
        {
            return;
        }



        // This is an exact float comparison, so any difference triggers updateWeights. Example:
        // OnSetWeight(3) while lastWeight is 2.5 calls updateWeights(3), records 3 and queues a
        // refresh for this same frame.
        if (weight != lastWeight)
        {
            deformer.updateWeights(weight);
            lastWeight = weight;
            bRefreshDeform = true;
        }



        //디폼하면 True
        if (bRefreshDeform)
        {
            // The flag is cleared before UpdateDeform runs, so a request raised during that call
            // is kept for the next frame.
            bRefreshDeform = false;
            UpdateDeform();
        }

        



    }




    /// <summary>
    /// Casts a ray from the screen grid's camera through the mouse position, up to 1000 units,
    /// against placementLayerMask. It returns the hit collider's GameObject, or null on a miss. The
    /// local target hides the field of the same name, so the field is not changed. When nothing is
    /// hit, hit is left at its default value.
    /// </summary>
    GameObject ClickedObject(out RaycastHit hit)
    {
        GameObject target = null;

        if (Physics.Raycast(screenGrid.screen_cam.ScreenPointToRay(Input.mousePosition), out hit, 1000, placementLayerMask.value))
        {
            target = hit.collider.gameObject;
        }

        return target;
    }

    
}
