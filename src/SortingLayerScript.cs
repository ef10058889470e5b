/*
 * On start, draws this object's renderer in the Player sorting layer at order 7.
 */
using UnityEngine;

public class SortingLayerScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Renderer rend = gameObject.GetComponent<Renderer>();
        rend.sortingLayerName = "Player";
        rend.sortingOrder = 7;
	}
}
