/*
 * Adds a pack's coins by index to PlayerPrefs money, shows the total, and each frame lets AdHelper
 * check for exit.
 */
using UnityEngine;

[System.Serializable]
public class mainbar : MonoBehaviour {

	public UILabel money_uilabel;
	public int[] iab_coin;

	public virtual void Update () {
		AdHelper.CheckExit();
	}

	public virtual void finish_iab ( int id ){
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + iab_coin[id]);
		refresh_ship ();
	}

	public virtual void refresh_ship (){
		money_uilabel.text = "" + PlayerPrefs.GetInt("money");
	}
}
