/*
 * Highlights the object under the cursor on the placement layers, lets a left click pick that
 * object's parent as the unit to control, and moves that unit to right-clicked points on the
 * ground layers. Update runs the hover check each frame, and once a unit is chosen that check also
 * handles ground clicks. Movement runs in a coroutine, and the move flag keeps a second one from
 * starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Select : MonoBehaviour {
    GameObject outgoingObject;
    GameObject incomingObject;

    public float speed = 5f;
    public LayerMask placementLayerMask;
    public LayerMask ground;
    RaycastHit hit;
    bool move = true;
    RaycastHit groundHit;
    public Material mouseOver;
    public Material mouseExit;
    Vector3 position;

    // Use this for initialization
    void Start () {
        HandleStart();
    }

    // Update is called once per frame
    void Update ()
    {
        UpdateHover();
    }

    public void HandleStart()
    {
    }

    public void UpdateHover()
    {
        if (incomingObject)
        {
            MouseRingt();
        }
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, placementLayerMask))
        {
            // A left click on a hovered child selects its parent, so the whole parent object is
            // what moves later.
            if (outgoingObject && Input.GetMouseButtonDown(0))
            {
                outgoingObject.GetComponent<Renderer>().material.color = Color.white;
                incomingObject = outgoingObject.transform.parent.gameObject;
            }
            // Whatever is under the cursor turns green every frame; the one it leaves turns white again.
            if (outgoingObject && outgoingObject != hit.collider.gameObject)
            {
                outgoingObject.GetComponent<Renderer>().material.color = Color.white;
            }
            outgoingObject = hit.collider.gameObject;
            outgoingObject.GetComponent<Renderer>().material.color = Color.green;
        }
        else
        {
            // When the ray hits nothing on those layers, the last highlight is cleared.
            if (outgoingObject)
            {
                outgoingObject.GetComponent<Renderer>().material.color = Color.white;
                outgoingObject = null;
            }
        }
    }

    void MouseRingt()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out groundHit, 1000, ground))
        {
            if (Input.GetMouseButtonDown(1))
            {
                position = groundHit.point;
                // While a move is running, only the target changes; the running loop reads
                // position on each step, so it heads for the new point.
                if (move == true)
                {
                    StartCoroutine(MoveCharacter());
                    move = false;
                }
            }
        }
    }

    IEnumerator MoveCharacter()
    {
        // MoveTowards never passes the target, so the position ends up exactly equal and the loop
        // ends; speed is in units per second because each step scales it by Time.deltaTime.
        while (incomingObject.transform.position != position)
        {
            incomingObject.transform.position = Vector3.MoveTowards(incomingObject.transform.position, position, speed * Time.deltaTime);
            incomingObject.transform.LookAt(position);
            yield return new WaitForSeconds(.002f);
        }
        move = true;
    }
}
