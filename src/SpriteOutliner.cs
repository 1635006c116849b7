/*
 * Builds an outline for this object's sprite as a separate child mesh. RefreshOutline removes any
 * earlier outline child and creates a new one that uses OutlineMaterial. It then fills that
 * child's mesh with 16 copies of the sprite's quad, pushed outward in a ring by Offset and tinted
 * OutlineColor, plus one copy without the ring shift, tinted InnerColor.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class SpriteOutliner : MonoBehaviour {
    public Material OutlineMaterial;
    public GameObject OutlineGameobject;
    public float Offset = 5f;
    public Color OutlineColor = new Color32(0, 153, 216, 255);
    public Color InnerColor = new Color32(0, 41, 147, 255);

    /// <summary>
    /// Number of ring copies; their angles step by 2π/16, which is 22.5 degrees.
    /// </summary>
    private int MAX_CLONES = 16;

    private void GenerateOutline() {
        OutlineGameobject = new GameObject(gameObject.name + "_outline");
        
        OutlineGameobject.transform.parent = transform;
        // A local z of 1 puts the outline one unit further along z than the sprite.
        OutlineGameobject.transform.localPosition = new Vector3(0, 0, 1);
        OutlineGameobject.transform.localScale = Vector3.one;

        OutlineGameobject.AddComponent<MeshFilter>();
        OutlineGameobject.AddComponent<MeshRenderer>().sharedMaterial = OutlineMaterial;
    }

    public void RefreshOutline() {
        if (OutlineGameobject != null) {
            // The old child is removed at once, so repeated refreshes don't stack outlines.
            DestroyImmediate(OutlineGameobject);
        }

        GenerateOutline();
        RefreshOutlineInternal();
    }

    private void RefreshOutlineInternal() {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        List<Vector3> vertList = new List<Vector3>();
        List<int> indexList = new List<int>();
        List<Vector2> uvList = new List<Vector2>();
        List<Color> colorList = new List<Color>();

        //рисуем увеличенный меш
        for (int i = 0; i < MAX_CLONES; i++) {
            // Each clone sits 0.01 further along z and is shifted Offset units along its ring
            // angle; e.g. with Offset 5, i = 4 gives an angle of π/2 and an offset of about (0, 5,
            // 0.04).
            Vector3 offset = new Vector3(0, 0, i * 0.01f);
            float angle = (float)i / (float)MAX_CLONES * Mathf.PI * 2f;
            offset += new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * Offset;

            for (int j = 0; j < mesh.vertices.Length; j++) {
                vertList.Add(mesh.vertices[j] + offset);
                uvList.Add(mesh.uv[j]);
                colorList.Add(OutlineColor);
            }

            // Two triangles (0,2,3) and (3,1,0) cover clone i, whose vertices start at i*4; this
            // requires the source mesh to have exactly four vertices.
            indexList.Add(0 + i * 4);
            indexList.Add(2 + i * 4);
            indexList.Add(3 + i * 4);

            indexList.Add(3 + i * 4);
            indexList.Add(1 + i * 4);
            indexList.Add(0 + i * 4);
        }

        for (int j = 0; j < mesh.vertices.Length; j++) {
            vertList.Add(mesh.vertices[j]);
            uvList.Add(mesh.uv[j]);
            colorList.Add(InnerColor);
        }

        // The inner copy's vertices start right after the clones, at 16*4 = 64.
        indexList.Add(0 + MAX_CLONES * 4);
        indexList.Add(2 + MAX_CLONES * 4);
        indexList.Add(3 + MAX_CLONES * 4);
        indexList.Add(3 + MAX_CLONES * 4);
        indexList.Add(1 + MAX_CLONES * 4);
        indexList.Add(0 + MAX_CLONES * 4);

        MeshFilter res = OutlineGameobject.GetComponent<MeshFilter>();
        // A freshly added MeshFilter has no mesh, so one is created here.
        if (res.sharedMesh == null) {
            res.sharedMesh = new Mesh();
        }
        Mesh resMesh = res.sharedMesh;
        // Vertices are assigned before triangles, since Unity checks triangle indices against the
        // current vertex count.
        resMesh.vertices = vertList.ToArray();
        resMesh.triangles = indexList.ToArray();
        resMesh.uv = uvList.ToArray();
        resMesh.colors = colorList.ToArray();
    }
}
