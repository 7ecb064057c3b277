/*
 * Plays a timed tutorial that shows one panel of help_all at a time, starting at index help_id.
 * The panels stay up for 4, 5, 4, 12, 6, 6 and 6 seconds, and then the scene named "loading" is
 * loaded with "mainbar" as its target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class help : MonoBehaviour {

	public GameObject[] help_all;
	public int help_id;

	public virtual IEnumerator Start () {
		PlayerPrefs.SetInt("help",1);
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;	
		yield return new WaitForSeconds(4);
		ingame.player_ship_id = 0;
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;
		yield return new WaitForSeconds(5);
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;		
		yield return new WaitForSeconds(4);
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;		
		yield return new WaitForSeconds(12);
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;		
		yield return new WaitForSeconds(6);
		off_help();
		help_all[help_id].SetActive(true);
		help_id += 1;		
		yield return new WaitForSeconds(6);
		off_help();
		// help_id is not advanced before this panel, so it is index help_id+6 and help_all must
		// have more entries than that.
		help_all[help_id].SetActive(true);
		yield return new WaitForSeconds(6);
		off_help();
		loading.levelname = "mainbar";
		Application.LoadLevel("loading");
	}

	public virtual void off_help () {
		int i = 0;
		while ( i < help_all.Length ){
			help_all[i].SetActive(false);
		
			++i;
		}
	}
}
