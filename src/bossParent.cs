/*
 * A block that takes two hits. Like the other blocks, it falls one row each round toward its slot
 * in camRay.posArr. The first hit swaps its texture from Tcube6[1] to Tcube6[0]. The second hit
 * scores, spawns par and destroys the block. Passing the last slot, or the shared des flag, sends
 * it through Des instead, which also costs the player one HP unless the result screen is up.
 */
using UnityEngine;

public class bossParent : MonoBehaviour {
	public Transform par;
	private byte hp;
	public Texture2D[] Tcube6;
	private byte cubeNum=4;
	private byte posNum;
	private bool arrive;
	private bool hitCount;
	private float hitTime;
	public static bool des;

	void Start () {
		hp=2;
		renderer.material.mainTexture=Tcube6[hp-1];
	}
	
	void Update () {
		if(camRay.actionNum==2){
			if(posNum>camRay.posArr.Length-1){
				Des();
			}else{
				// Falls at 2 units per second and snaps onto the slot once it drops below it, so
				// the exact equality in the next branch can hold; arrive makes each move count
				// toward posArrive only once.
				if(transform.position.y!=camRay.posArr[posNum].position.y){
					 transform.position-=new Vector3(0,Time.deltaTime*2,0);
					if(transform.position.y<camRay.posArr[posNum].position.y){
						transform.position=camRay.posArr[posNum].position;
					}
				}else if(transform.position.y==camRay.posArr[posNum].position.y && !arrive){
					camRay.posArrive++;
					arrive=true;
				}
			}
		}

		// Hits within 0.2 s of the last counted one are ignored, so a single contact cannot take
		// both HP.
		if(hitCount && Time.time-hitTime>0.2f)hitCount=false;

		if(des) Des();
	}

	public void CubeDestroy(){

		if(hp>1 && !hitCount){
			hp--;
			renderer.material.mainTexture=Tcube6[hp-1];
			pyMove.hitNum++;
			if(pyMove.hitNum==5)pyMove.hit5Num=cubeNum;
			hitCount=true;
			hitTime=Time.time;

		}else if(!hitCount){
			camRay.listCube.Remove(transform);
			camRay.score++;
			pyMove.hitNum++;
			if(pyMove.hitNum==5)pyMove.hit5Num=cubeNum;
			Instantiate(par,transform.position,Quaternion.identity);
			Destroy(this.gameObject);
		}	
	}

	public void Des(){

		if(!camRay.result){
		pyMove.hp--;
		if(!pyMove.hitedAudio)pyMove.hitedAudio=true;
		if(pyMove.hp<=0){
			camRay.actionNum=3;
			camRay.overCounter=true;
			camRay.overTime=Time.time;
			}
		}

		camRay.listCube.Remove(transform);
		Instantiate(par,transform.position,Quaternion.identity);
		Destroy(this.gameObject);
	}

	public void NextMove(){
		arrive=false;
		// Slots run six per row, so adding 6 targets the same column one row lower.
		posNum+=6;
	}

	public void PosNum(byte pN){
		posNum=pN;
	}

	public void Explode(){//無作用
	}
}
