/*
 * Receives trigger entries for the player area but takes no action on them.
 */
using UnityEngine;

public class PlayerArea : MonoBehaviour {

	void OnTriggerEnter (Collider collider) {
	}
}
