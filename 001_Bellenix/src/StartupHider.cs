/*
 * Waits until the service host reports ready, then hides its own game object unless the mapping
 * data is marked pro.
 */
using UnityEngine;
using System.Collections;
public class StartupHider : MonoBehaviour
{
    IEnumerator Start()
    {
        while (!ServiceHost.intance.bReady)
        {
            yield return new WaitForSeconds(0.01f);
        }
        if (!MappingDataManager.Instance.isPro)
        {
            this.gameObject.SetActive(false);
        }
        yield return null;
    }
}
