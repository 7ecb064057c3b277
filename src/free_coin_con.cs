/*
 * Hides the free-coin button and timer label on start, runs a device-info upload coroutine, and
 * credits rewarded-video amounts to the money stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class free_coin_con : MonoBehaviour {

	public UILabel next_time_uilabel;
	public GameObject free_coin_button;
	public mainbar mainbar;
	
	public virtual void Start () {
	    free_coin_button.SetActive(false);
		next_time_uilabel.gameObject.SetActive (false);
		StartCoroutine(UploadDeviceInfo());
	}
	
	public virtual void check_time (){
	
	}

	public virtual void ui_free_coin (int id){
	}

	public virtual void get_ad (){
	}

	public virtual void show_ad_inter (){
	}


	/// <summary>
	/// Stops early if Device.CheckUploadState returns true or UploadData returns null; otherwise
	/// waits for the request to finish before passing it to CheckUploadResult.
	/// </summary>
	private IEnumerator UploadDeviceInfo()
	{
		if (Device.CheckUploadState())
			yield break;
		
		WWW www = Device.UploadData();
		
		if (www == null)
			yield break;
		
		yield return www;
		
		Device.CheckUploadResult(www);
	}


	public void onRewardVideoAdSuccess (string moneyText){
		
		int now_money = PlayerPrefs.GetInt ("money");
		int new_money = int.Parse (moneyText) ;

		// Only positive amounts are added; a credit then sends refresh_ship to UI Root.
		if( new_money > 0 ){
			now_money +=  new_money;
			PlayerPrefs.SetInt ("money",now_money);
			GameObject.Find("UI Root").SendMessage("refresh_ship");
		}
		
	}
	
}
