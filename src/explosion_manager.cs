/*
 * Spawns hit, explosion, smoke and spark effects at world positions. Start hides every child
 * object, then turns the three shared particle emitters back on. Small hits, shield hits and small
 * explosions emit from those single emitters, while the other effects clone their template object
 * and activate the clone.
 */
using UnityEngine;

[System.Serializable]
public class explosion_manager : MonoBehaviour {

	public GameObject hit_sheild;
	public GameObject hit_small;

	public GameObject explosion_big;
	public GameObject explosion_mid;
	public GameObject explosion_small;

	public GameObject smoke_big;
	public GameObject smoke_trail;
	public GameObject smoke_trail_small;
	public GameObject spark;

	public AudioClip hitsound;
	public AudioClip hitSound_b;
	public AudioClip sheildsound;


	public virtual void Start () {
		foreach (Transform i in transform) {
			i.gameObject.SetActive(false);
		}

		// These three stay active because their emitters are reused in place rather than cloned.
		explosion_small.SetActive(true);
		hit_small.SetActive(true);
		hit_sheild.SetActive(true);

	}

	public virtual void do_hit_sheild (Vector3 pos ) {
		// Emits one particle at pos with zero velocity, size 1.6–3.1 and lifetime 0.2–0.4 seconds,
		// and plays no sound.
		hit_sheild.GetComponent < ParticleEmitter > ().Emit(pos,Vector3.zero, Random.Range(1.6f,3.1f), Random.Range(0.2f,0.4f), Color.white);
	}

	public virtual void do_hit_small (Vector3 pos ) {
		hit_small.GetComponent < ParticleEmitter > ().Emit(pos,Vector3.zero, Random.Range(0.9f,1.7f), Random.Range(0.2f,0.4f), Color.white,Random.Range(0,360),0);
		// Volume is 1 minus the stored "sound" int, so 0 gives full volume and 1 gives silence.
		AudioSource.PlayClipAtPoint( hitSound_b, pos , (1 - PlayerPrefs.GetInt("sound") ) );
	}

	public virtual void do_explosion_big (Vector3 pos ) {
		GameObject big_exp = null;
		// A clone of an inactive template starts inactive, so the next line is needed for it to
		// appear.
		big_exp = (GameObject)Object.Instantiate(explosion_big,pos,transform.rotation);
		
		big_exp.SetActive(true);
	}

	public virtual void do_explosion_mid (Vector3 pos ) {
		GameObject big_exp = null;
		big_exp = (GameObject)Object.Instantiate(explosion_mid,pos,transform.rotation);
		
		big_exp.SetActive(true);
	}

	public virtual void do_explosion_small (Vector3 pos ) {
		// The int overload of Random.Range gives a starting rotation from 0 to 359 degrees.
		explosion_small.GetComponent < ParticleEmitter > ().Emit(pos,Vector3.zero, Random.Range(1.5f,6.1f), Random.Range(0.2f,0.9f), Color.white,Random.Range(0,360),0);
		AudioSource.PlayClipAtPoint( hitsound,pos , (1 - PlayerPrefs.GetInt("sound") ) );
	}

	public virtual void do_smoke_big (Vector3 pos ) {
		GameObject s = null;
		s = (GameObject)Object.Instantiate(smoke_big,pos,transform.rotation);
		s.SetActive(true);
	}

	public virtual void do_spark (Vector3 pos ) {
		GameObject s = null;
		s = (GameObject)Object.Instantiate(spark,pos,transform.rotation);
		s.SetActive(true);
	}

	public virtual void do_smoke_trail(int num, Vector3 pos ) {
		// A num of zero or less spawns nothing.
		for ( int i = 0; i < num; i++) {
			GameObject s = null;
			s = (GameObject)Object.Instantiate(smoke_trail,pos,transform.rotation);
			s.SetActive(true);
		}
	}

	public virtual void do_smoke_trail_small(int num, Vector3 pos ) {
		for ( int i = 0; i < num; i++) {
			GameObject s = null;
			s = (GameObject)Object.Instantiate(smoke_trail_small,pos,transform.rotation);
			s.SetActive(true);

		}
	}
}
