/*
 * On click, sends message_name with values to target, and no error is raised if target has no
 * receiver.
 */
using UnityEngine;

[System.Serializable]
public class ui_message : MonoBehaviour {

	public GameObject target;
	public string message_name;
	public int values;

	public virtual void OnClick () {
		target.SendMessage ( message_name ,values,SendMessageOptions.DontRequireReceiver);

	}
}
