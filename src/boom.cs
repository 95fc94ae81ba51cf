/*
 * When a collider carrying one of the twelve listed cube tags enters this trigger, CubeDestroy is
 * sent up that collider's hierarchy so the block's handler runs.
 */
using UnityEngine;

public class boom : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
		
	}

	void OnTriggerEnter(Collider other){

		if(other.tag == "cubeY" || other.tag == "cube0Y" || other.tag == "cube2Y" || other.tag == "cube3Y"
		   || other.tag == "cube4Y" || other.tag == "cube5Y" || other.tag == "cubeX" || other.tag == "cube0X"
		   || other.tag == "cube2X" || other.tag == "cube3X" || other.tag == "cube4X" || other.tag == "cube5X")
			other.SendMessageUpwards("CubeDestroy");
	}
}
