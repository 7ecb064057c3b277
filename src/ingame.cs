/*
 * A ship id in a static field, so it outlives scene loads.
 */
using UnityEngine;

[System.Serializable]
public class ingame : MonoBehaviour {

	public static int player_ship_id;
}
