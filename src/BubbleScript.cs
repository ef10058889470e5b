/*
 * Plain class, not a MonoBehaviour, with empty Start and Update.
 */
using UnityEngine;

public class BubbleScript {

	private void Start () {
		
	}
	
	private void Update () {
		
	}
}
