/*
 * Runs on every Update, also in edit mode, laying out the Windows objects in a grid with a name
 * label for each. It destroys every child except the first and creates a fresh TextsParent child.
 * It then instantiates TextPrefab for each window with the window's name as its text, and places
 * the windows row by row, with rows spaced 1000 units apart.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WinLister : MonoBehaviour {
    private Transform tf;
    private Transform txtParent;

    private List<TextMesh> texts;
    public GameObject TextPrefab;
    public List<GameObject> Windows;

    private void Update() {
        tf = transform;
        string txtName = "TextsParent";
        // i stays 1 because each destroy removes the child at index 1 immediately; the loop ends
        // when only the first child remains.
        for(int i = 1; i < tf.childCount;) {
            DestroyImmediate(tf.GetChild(i).gameObject);
        }
        txtParent = new GameObject().transform;
        txtParent.parent = tf;
        txtParent.name = txtName;

        texts = new List<TextMesh>();

        int z = 0;

        int windowsCount = Windows.Count;

        int ysize = (int)(Mathf.Sqrt(windowsCount) * 1.5f) ;

        Debug.Log(windowsCount);

        foreach (GameObject window in Windows) {
            string windowName = window.name;
            GameObject global = GameObject.Instantiate(TextPrefab) as GameObject;
            global.transform.parent = txtParent;
            global.transform.name = windowName;

            TextMesh textObject = global.GetComponent<TextMesh>();
            textObject.text = windowName;

            texts.Add(textObject);

            // Columns per row are sqrt(count)*1.5 truncated; e.g. 9 windows give 4 columns, so
            // window 5 lands in column 1, row 1, at (1000, 1100, 0).
            int x = z % ysize;
            int y = z / ysize;
            window.transform.position = new Vector3(x, y * 1.1f, 0) * 1000f;
            // The label sits 400 units left of its window and 1000 units lower in z.
            global.transform.position = window.transform.position + new Vector3(-0.4f, 0, -1) * 1000f;
            z++;
        }
    }
}
