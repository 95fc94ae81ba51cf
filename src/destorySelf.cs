/*
 * Destroys its GameObject once more than dtime seconds have passed since Start.
 */
using UnityEngine;

public class destorySelf : MonoBehaviour {
	private float ctime;
	public float dtime;

	void Start () {
		ctime=Time.time;
	}
	
	void Update () {
	
		if(Time.time-ctime>dtime) Destroy(this.gameObject);
	}
}
