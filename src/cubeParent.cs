/*
 * A block destroyed by a single hit. It falls a row per round toward its camRay.posArr slot like
 * the other blocks. When hit, it scores, counts toward the combo, spawns par and destroys itself.
 * A block of type 1 also spawns an explosion and sets the pyMove clip, and Explode lets camRay
 * detonate only those. Des handles falling past the last slot or the shared des flag, costing one
 * HP unless the result screen is up.
 */
using UnityEngine;

public class cubeParent : MonoBehaviour {
	public Transform par;
	private bool isDes=false;
	public byte cubeNum;

	private byte posNum;
	private bool arrive;

	public Transform[] boom;
	public static bool des;

	void Start () {
	
	}
	
	void Update () {
		if(camRay.actionNum==2){
			// Past slot 47 the block has left the grid, so it goes through Des.
			if(posNum>camRay.posArr.Length-1){
				Des();
			}else{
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

		if(des) Des();
	}

	public void CubeDestroy(){
		if(!isDes){
			camRay.listCube.Remove(transform);
			camRay.score++;
			pyMove.hitNum++;
			// When hitNum reaches 5, this block's type is stored in hit5Num.
			if(pyMove.hitNum==5)pyMove.hit5Num=cubeNum;
			Instantiate(par,transform.position,Quaternion.identity);

			if(cubeNum==1){
				Transform boomP;
				// From the third hit on, the larger boom prefab is used; both prefabs are scaled
				// to 0.4.
				if(pyMove.hitNum>=3)boomP=Instantiate(boom[1],transform.position,Quaternion.identity) as Transform;
				else boomP=Instantiate(boom[0],transform.position,Quaternion.identity) as Transform;
				boomP.localScale=new Vector3(0.4f,0.4f,1);
				pyMove.ac=Resources.Load("music/cube1Audio") as AudioClip;
			}
			Destroy(gameObject);
			// isDes stops a second CubeDestroy, from boom or Explode, before the destroy takes
			// effect at the end of the frame.
			isDes=true;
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
		Destroy(gameObject);
	}
	public void Explode(){ //引爆
		if(cubeNum==1) CubeDestroy();
	}

	//報訊息給Scripts/camRay為了在此Scripts移動
	public void NextMove(){
		arrive=false;
		posNum+=6;
	}

	//其它地方叫的
	public void PosNum(byte pN){
		posNum=pN;
	}
}
