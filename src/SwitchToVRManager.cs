/*
 * Waits one second after the scene starts, then loads ApplicationModel.nextScene.
 */
using UnityEngine;
using System.Collections;

public class SwitchToVRManager : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        Application.LoadLevel(ApplicationModel.nextScene);
    }
}
