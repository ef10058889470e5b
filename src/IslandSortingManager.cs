using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class IslandSortingManager : MonoBehaviour {

	List<MeshRenderer> allIslands = new List<MeshRenderer> ();

	/// <summary>
	/// The list is never filled, so this loop does nothing.
	/// </summary>
	void Start () {
		foreach (MeshRenderer mr in allIslands) {
			mr.sortingLayerName = "Foreground";
			mr.sortingOrder = 0;
		}
	}

	void Update () {

	}
}
