/*
 * Writes "v " and the build version into this object's Text at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using static Core.Client;

public class VersionShow : MonoBehaviour {
    void Start() {
        GetComponent<Text>().text = "v " + PlayFabSessionController.PlayFabConnectionData.BuildVersion;
    }
}
