using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class IslandSortingManager : MonoBehaviour {

	List<MeshRenderer> allIslands = new List<MeshRenderer> ();

	/// <summary>
	/// Moves every MeshRenderer in the scene to Foreground order 0.
	/// </summary>
	void Start () {
		allIslands = FindObjectsOfType<MeshRenderer> ().ToList ();

		foreach (MeshRenderer mr in allIslands) {
			mr.sortingLayerName = "Foreground";
			mr.sortingOrder = 0;
		}
	}

	void Update () {

	}
}
