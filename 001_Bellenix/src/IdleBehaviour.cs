using DG.Tweening;
using UnityEngine;

/// <summary>
/// Empty per-frame hooks that run HandleStart and HandleUpdate.
/// </summary>
public class IdleBehaviour : MonoBehaviour
{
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
}
