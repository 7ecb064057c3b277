/*
 * Keeps on-screen markers over ships and aircraft seen by this camera. Start spawns fixed pools of
 * marker objects as children of the camera and then schedules check_all, which refreshes the
 * tagged ship and aircraft arrays twice a second. Update reads those arrays every frame. It moves
 * a marker to each tracked object's viewport position and parks every unused marker at the
 * camera's local origin.
 */
using UnityEngine;

[System.Serializable]
public class mark_con : MonoBehaviour {

	public int player_air_count;
	public int enemy_air_count;
	public GameObject boss_mark;
	public GameObject enemy_air_mark;
	public GameObject player_air_mark;
	public GameObject enemy_mark;
	public GameObject[] enemy_mark_all;
	public GameObject[] enemy_air_mark_all;
	public GameObject[] player_air_mark_all;
	public GameObject[] all_ship;
	public GameObject[] all_air;
	public Vector3 view_pos;

	public void Start ()
	{
		// Each pool holds 20 markers. Update indexes enemy markers by ship index and aircraft
		// markers by per-side count, so those numbers must stay within 20.
		enemy_mark_all = new GameObject[20];
		enemy_air_mark_all = new GameObject[20];
		player_air_mark_all = new GameObject[20];

		for(var x=0;x<enemy_mark_all.Length;x++)
		{
			enemy_mark_all[x] = (GameObject)(Instantiate(enemy_mark,transform.position,enemy_mark.transform.rotation));
			// Parenting to the camera means a localPosition of zero parks a marker at the camera
			// itself.
			enemy_mark_all[x].transform.parent = transform;
		}
		for(var x=0;x<enemy_air_mark_all.Length;x++)
		{
			enemy_air_mark_all[x] = (GameObject)(Instantiate(enemy_air_mark,transform.position,enemy_air_mark.transform.rotation));
			enemy_air_mark_all[x].transform.parent = transform;
		}
		for(var x=0;x<player_air_mark_all.Length;x++)
		{
			player_air_mark_all[x] = (GameObject)(Instantiate(player_air_mark,transform.position,player_air_mark.transform.rotation));
			player_air_mark_all[x].transform.parent = transform;
		}
		Main();
	}
	public void check_all ()
	{
		// These are snapshots, so objects tagged after a refresh get markers only at the next
		// call.
		all_ship = GameObject.FindGameObjectsWithTag("Player");
		all_air = GameObject.FindGameObjectsWithTag("air");
	}
	public void move_mark ()
	{
	}
	public void Update ()
	{
		var x=0;
		// The boss marker is parked first each frame and only moved if a qualifying ship is found
		// below. If several qualify, the last one wins.
		boss_mark.transform.localPosition = Vector3.zero;
		for(x=0;x<all_ship.Length;x++)
		{
			if(all_ship[x].layer==9)
			{		
				view_pos = GetComponent<Camera>().WorldToViewportPoint(all_ship[x].transform.position);
				// z is the depth along the camera's forward axis. Only points with depth of at
				// most 1 are placed.
				if(view_pos.z<=1)
				{
					// Putting the marker 0.35 units in front of the camera at the same viewport
					// x,y makes it overlay the ship on screen.
					enemy_mark_all[x].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_pos.x,view_pos.y,0.35f));
					if(all_ship[x].transform.localScale.x!=1)
						boss_mark.transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_pos.x,view_pos.y,0.35f));
					
				}
				else
				enemy_mark_all[x].transform.localPosition = Vector3.zero;	
			}
		}
		// This pass covers all 20 slots and parks those without a layer-9 ship. With 3 ships,
		// slots 3 to 19 are parked.
		for(x=0;x<enemy_mark_all.Length;x++)
		{
			if(x<all_ship.Length)
			{
				if(all_ship[x].layer==9)
				{		
					view_pos = GetComponent<Camera>().WorldToViewportPoint(all_ship[x].transform.position);
					if(view_pos.z<=1)
					{
						enemy_mark_all[x].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_pos.x,view_pos.y,0.35f));
					}
					else
						enemy_mark_all[x].transform.localPosition = Vector3.zero;
				}
				else
						enemy_mark_all[x].transform.localPosition = Vector3.zero;
			}
			else
				enemy_mark_all[x].transform.localPosition = Vector3.zero;
		}
		// Air markers placed this frame; higher slots are parked below.
		player_air_count = 0;
		enemy_air_count = 0;
		for(var g=0;g<all_air.Length;g++)
		{
			view_pos = GetComponent<Camera>().WorldToViewportPoint(all_air[g].transform.position);
			if(view_pos.z<=1)
			if(all_air[g].layer==8)
			{
				// Using the running count as the slot packs markers from slot 0, whatever order
				// all_air has.
				player_air_mark_all[player_air_count].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_pos.x,view_pos.y,0.35f));
				player_air_count++;
			}
			else
			{
				enemy_air_mark_all[enemy_air_count].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_pos.x,view_pos.y,0.35f));
				enemy_air_count++;
			}
		}
		for(var g=0;g<enemy_air_mark_all.Length;g++)
		{
			// With 2 enemy aircraft placed, slots 2 to 19 are parked.
			if(g>=enemy_air_count)
				enemy_air_mark_all[g].transform.localPosition = Vector3.zero;
			
		}
		for(var g=0;g<player_air_mark_all.Length;g++)
		{
			if(g>=player_air_count)
				player_air_mark_all[g].transform.localPosition = Vector3.zero;
			
		}
	}
	public void Main ()
	{
		// The first call comes after 1 second, then every 0.5 seconds. The method is found by name
		// string, so renaming check_all silently stops the refresh.
		InvokeRepeating("check_all",1,0.5f);
	}
}
