/*
 * Works as an editor button: ticking sort triggers one pass on the next Update that moves every
 * scene MeshRenderer to the Foreground layer at order 0, then clears itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class IslandSortingScript : MonoBehaviour {

	public bool sort;

	List<MeshRenderer> allIslands = new List<MeshRenderer> ();

	void Update () {
		if (sort) {
			allIslands = FindObjectsOfType<MeshRenderer> ().ToList ();
			sort = false;

			foreach (MeshRenderer mr in allIslands) {
				mr.sortingLayerName = "Foreground";
				mr.sortingOrder = 0;
			}
		}
	}
}
