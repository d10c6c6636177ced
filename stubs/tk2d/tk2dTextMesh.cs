// Stand-in for 2D Toolkit's text mesh: keeps the text and its colour; Commit() is where the mesh
// would be rebuilt, and here the text simply stays what was set.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {

	[SerializeField]
	private string meshText = "";
	[SerializeField]
	private Color meshColor = Color.white;

	public string text {
		get { return meshText; }
		set { meshText = value; }
	}

	public Color color {
		get { return meshColor; }
		set { meshColor = value; }
	}

	public void Commit() {
	}
}
