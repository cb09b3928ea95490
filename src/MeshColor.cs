/*
 * Paints every vertex of the shared mesh one editable color, in edit mode too; Start seeds the
 * color from the mesh's first vertex color or opaque cyan.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshColor : MonoBehaviour {
	
	public Color color;
	private Color prevColor;

	void Start () {
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf && mf.sharedMesh) {
			if (mf.sharedMesh.colors32.Length > 0) {
				color = mf.sharedMesh.colors32[0];
				prevColor = mf.sharedMesh.colors32[0];
			} else {
				color = Color.cyan;
				color.a = 1;
				prevColor = color;
			}
		}
	}

	void Update () {
		bool visible = GetComponent<Renderer>().isVisible;
		
		// Comparing as Color32 ignores float changes that round to the same bytes, so only
		// visible, truly changed colors rewrite the mesh.
		if (visible && !Colors32Equal(color, prevColor)) {
			// Editing sharedMesh recolors every object using this mesh.
			Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
			Vector3[] vertices = mesh.vertices;
			Color[] colors = new Color[vertices.Length];
			for (int i = 0; i < vertices.Length; i++) {
				colors[i] = color;
			}
			mesh.colors = colors;
			prevColor = color;
		}
	}

	private bool Colors32Equal(Color32 c1, Color32 c2) {
		return (c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a);
	}
}
