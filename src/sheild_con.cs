/*
 * Each frame, orbits sheild_obj around this object at 20 degrees per second and bobs its world
 * height.
 */
using UnityEngine;

[System.Serializable]
public class sheild_con : MonoBehaviour {

	public GameObject sheild_obj;
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
		sheild_obj.transform.RotateAround ( transform.position , Vector3.up , 20 * Time.deltaTime );
		// Height runs from 1 at time 0 down to 0 near 3.14 s.
		var lerp = Mathf.Cos (Time.time) * 0.5f + 0.5f;
		Vector3 pos  = sheild_obj.transform.position;
		pos.y = lerp;
		sheild_obj.transform.position = pos;
	}
}
