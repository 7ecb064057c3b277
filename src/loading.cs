/*
 * Its Start loads the scene whose name is in the static levelname.
 */
using UnityEngine;

[System.Serializable]
public class loading : MonoBehaviour {

	public static string levelname;

	public virtual void Start () {
		Application.LoadLevel(levelname);
	}
}
