/*
 * On each OnGUI call, also in edit mode, copies windowPrefab's name to this object's name and its
 * TextMesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class winList_selfRenamer : MonoBehaviour {
    public GameObject windowPrefab;
    void OnGUI() {
        name = windowPrefab.name;
        GetComponent<TextMesh>().text = windowPrefab.name;
    }
}
