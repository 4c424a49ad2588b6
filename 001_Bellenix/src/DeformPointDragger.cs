/*
 * Lets a point object be dragged with the mouse in a plane facing the camera, at the object's own
 * depth, and tells an assigned SurfaceDeform when a drag starts and when a moved point needs the
 * deformation refreshed. The mouse events forward to the public BeginDrag, UpdateDrag and EndDrag,
 * so other code can drive the same steps. BeginDrag must run before UpdateDrag because it stores
 * the depth and grab offset that UpdateDrag projects with.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class DeformPointDragger : MonoBehaviour
{
    public Camera curCamera;
    Vector3 screenPoint;
    Vector3 offset;
    public int index;
    public bool isPointDefrom=false;
    public TextMesh txtMesh;
    public SurfaceDeform defom;
    public SpriteRenderer matCube;
    public Material matSphere;
    public bool isMoving;

    /// <summary>
    /// Stores the index and shows it on the text mesh as a string, so 3 becomes "3".
    /// </summary>
    public void SetIdx(int newIndex)
    {
        index = newIndex;
        txtMesh.text = index + "";
    }
    
    // Start is called before the first frame update
    void Start()
    {
        HandleStart();
    }

    // Update is called once per frame
    void Update()
    {
        HandleUpdate();
    }

    public void HandleStart()
    {
    }

    public void HandleUpdate()
    {
    }

    public bool IsPointerOverUIObject(Vector2 _touchScreenPos) {

        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = _touchScreenPos;

        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
    private void OnMouseDown()
    {
        BeginDrag();
    }
    public void BeginDrag()
    {
        // The object's screen-space z is kept so that later mouse positions project back to the
        // same distance from the camera.
        screenPoint = curCamera.WorldToScreenPoint(gameObject.transform.position);
        // The offset between the object and the cursor's world point keeps the grab point under
        // the cursor, so the object's centre does not snap to the mouse.
        offset = gameObject.transform.position -
                 curCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        if (matCube)
        {
            matCube.color = new Color32(0,0,255,100);
        }
        if (defom)
        {
            defom.OnSelctDragpoint(this);
            // In control step 2 the drag is held back: setting bStarted arms a delay that
            // UpdateDrag counts before any movement.
            if (defom.controlStep == 2)
            {
                bStarted = true;
                pressTime = 0;
            }
        }
    }
    float pressTime = 0;
    bool bStarted = false;
    private void OnMouseDrag()
    {
        UpdateDrag();
    }
    public void UpdateDrag()
    {
        if (defom && defom.controlStep == 2 && bStarted)
        {
            // Press time adds up frame by frame; once it passes 0.3 seconds, bStarted clears and
            // the point starts following the cursor.
            pressTime = pressTime + Time.deltaTime;
            if (pressTime > 0.3f)
            {
                bStarted = false;
            }
        }
        Vector3 CurScreenPointVector3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 TargetVector3 = curCamera.ScreenToWorldPoint(CurScreenPointVector3) + offset;
        // With no SurfaceDeform assigned, the object is not moved at all.
        if (defom)
        {
            if (defom.controlStep == 2)
            {
                if (!bStarted)
                {
                    gameObject.transform.position = TargetVector3;
                    if (isPointDefrom && defom)
                    {
                        Debug.Log(">drag step 2");
                        // Only deformation points raise the refresh flag; other draggers just
                        // move.
                        defom.bRefreshDeform = true;
                    }
                }
            }
            else
            {
                gameObject.transform.position = TargetVector3;
                if (isPointDefrom && defom)
                {
                    Debug.Log(">drag step" + defom.controlStep);
                    defom.bRefreshDeform = true;
                }
            }
        }
    }
    private void OnMouseUp()
    {
        EndDrag();
    }
    public void EndDrag()
    {
        isMoving = false;
    }
}
