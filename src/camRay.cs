/*
 * Runs the game: builds a grid of 48 slot transforms, spawns rows of six blocks, turns a touch
 * drag into a launch for the player, and draws the title and in-game GUI. Static fields are shared
 * with the block scripts: listCube holds live blocks, posArr the slots, and posArrive counts
 * blocks that reached their slot. actionNum is the phase: 0 aiming, 1 after a shot, 2 blocks
 * moving, 3 title or game over. NextRound enters phase 2, and Update then spawns a row and
 * switches back to aiming once every listed block has arrived.
 */
using UnityEngine;
using System.Collections.Generic;

public class camRay : MonoBehaviour {
	public Transform posObj;
	private bool pyClick;
	private Vector2 orgPos;
	public Transform arrow;
	private float valX,valY;
	private pyMove SpyMove;
	private Transform py;
	public static int score=0;
	public static byte actionNum=3;
	private int runTime=0;
	public GUIStyle scoreStyle,yellowStyle,purpleStyle,pinkStyle,blackStyle;
	private byte styleNum;
	private bool isShoot;
	/// <summary>
	/// Slot n sits at x = -2.5 + n%6, y = 3.5 - n/6; for example slot 13 is column 1 of row 2, at
	/// (-1.5, 1.5).
	/// </summary>
	public static Transform[] posArr=new Transform[48];
	public static List<Transform> listCube=new List<Transform>();
	public static byte posArrive;
	public Transform[] cubeArr;
	public Texture2D[] numArr,Tui;
	private bool nextRoundCount=false;
	private float nextRoundTime;
	public static bool result=false;
	private bool hit5;
	private float hit5Time;
	public Texture2D hpBar;
	private bool bufMsgCount;
	private float bufMsgTime;
	private string bufStr=System.String.Empty;
	/// <summary>
	/// 0 draws the title screen and 1 the game; the same value picks the clip from bgmAudio.
	/// </summary>
	private byte SceneB;
	public static bool overCounter;
	public static float overTime;
	private int bestScore;
	public AudioClip[] bgmAudio;
	private AudioSource audioMgr;
	private bool musicOff;
	public rotate Srotate;
	public scale Sscale;
	private bool team;
	private bool isCk;
	public Texture2D[] Telement;
	private bool tour;
	private byte tourTNum;
	private float tourTime;
	public GUISkin applySkin;
	/// <summary>
	/// HP shown by the bar, eased toward pyMove.hp by 0.05 per OnGUI call so that changes animate.
	/// </summary>
	private float hpChange;
	private Rect iconRect=new Rect(Screen.width+200,Screen.height-160,300,200);

	void Start () {
		for(int i=0;i<8;i++){
			for(int j=0;j<6;j++){
				Transform p=Instantiate(posObj, 
				                        new Vector3(-2.5f+j, 3.5f-i, 0), 
				                        Quaternion.identity) as Transform;
				p.name="p"+(j+i*6);
				posArr[j+i*6]=p;
			}
		}
	
		//找Player
		GameObject Player = GameObject.FindWithTag("Player");
		py=Player.transform;
		SpyMove=Player.GetComponent<pyMove>();

		// GetInt yields 0 when no best score has been saved yet.
		bestScore=PlayerPrefs.GetInt("bestScore");

		//找音樂撥放器
		audioMgr=gameObject.GetComponent<AudioSource>();
	}

	void OnGUI(){
		GUI.skin=applySkin;

		switch(SceneB){

		case 0:
			Stage();
			break;

		case 1: 
			Gameing();
			break;
		}
	}

	/// <summary>
	/// Places the reward icon at the right screen edge, sized from Tui[hit5Num+1]; Gameing slides
	/// it left 20 pixels per call and Update hides it after 3 s.
	/// </summary>
	public void setHit5T(){
		hit5Time=Time.time;
		hit5=true;
		iconRect=new Rect(Screen.width,Screen.height-Tui[pyMove.hit5Num+1].height-40,
		                  Screen.width,Tui[pyMove.hit5Num+1].height);
	}

	/// <summary>
	/// Enters the block-moving phase and resets the arrival count; Update calls Create 0.9 s later,
	/// and only after that, with nextRoundCount cleared, can phase 0 return.
	/// </summary>
	public void NextRound(){
		actionNum=2;
		nextRoundCount=true;
		nextRoundTime=Time.time;
		posArrive=0;
	}

	//觸控捲動視窗
	void Scroll(){
		if(Input.touchCount==1){
			Touch tc=Input.GetTouch(0);
			if(tc.phase==TouchPhase.Began)isCk=true;
			if(tc.phase==TouchPhase.Ended)isCk=false;
			if(isCk && tc.phase==TouchPhase.Moved){
				// Touch y grows upward but scroll y grows downward, so y is negated to make the
				// content follow the finger.
				scrollPos-=new Vector2(tc.deltaPosition.x,-tc.deltaPosition.y);
			}
		}
	}


	//DrapShoot for Web
	void DragShootWeb(){

		if(Input.GetMouseButton(0)){
			
			// The start point is recorded once per press, and only while aiming in phase 0.
			if(!pyClick && actionNum==0){//pyClick check是否要記錄起始座標
				orgPos=new Vector2(Input.mousePosition.x,Input.mousePosition.y);
				pyClick=true;
			}

			if(pyClick && actionNum==0){//對player做動作

				Vector2 endPos=Input.mousePosition;

				// Drags under 3.5 pixels count as no aim: the arrow returns to its rest size and
				// isShoot stays false, so a release at that point fires nothing.
				if(Vector2.Distance(orgPos, endPos)<3.5f){
					isShoot=false;
					arrow.localScale=new Vector3(0.5f,0.5f,1);//箭頭大小
					return;//避免連續撥放音效，檢查用
				}

				isShoot=true;
				rotate.shake=true;

				// While aiming, the arrow grows each frame by 0.3 in x and 0.1 in y, until x
				// reaches 6 and y reaches 2.
				if(arrow.localScale.x<6)arrow.localScale+=new Vector3(0.3f,0,0);//箭頭大小
				if(arrow.localScale.y<2)arrow.localScale+=new Vector3(0,0.1f,0);//箭頭大小

				// Atan only spans -90 to 90 degrees, so leftward drags add 180; a drag of (-3, 3)
				// gives -45 + 180 = 135 degrees.
				valX=endPos.x-orgPos.x;//X差值
				valY=endPos.y-orgPos.y;//Y差值

				//箭頭角度
				if(valX>=0){
					arrow.rotation=Quaternion.Euler(0,0,Mathf.Atan(valY/valX)*Mathf.Rad2Deg);
				}else{

					arrow.rotation=Quaternion.Euler(0,0,Mathf.Atan(valY/valX)*Mathf.Rad2Deg+180);
				}
			}
		}
		
		// A release without a valid aim only clears pyClick, so the next press records a fresh
		// start.
		if(Input.GetMouseButtonUp(0) && !isShoot)pyClick=false;
		if(Input.GetMouseButtonUp(0) && pyClick && isShoot){//玩家按下時執行
			
			// The player is sent opposite to the drag, slingshot style, with the raw pixel
			// difference; actionNum 1 then blocks aiming until phase 0 returns.
			SpyMove.Velocity(new Vector2(-valX,-valY));//量太快圖會跑掉
			pyClick=false;//復歸參試

			rotate.shake=false;//詢問是否震動
			Srotate.ReSetPos();//復歸org
			Sscale.ReSetScale();//復歸大小

			arrow.localScale=new Vector3(0.5f,0.5f,1);//箭頭大小
			isShoot=false;
			actionNum=1;
		}
	}

	//DrapShoot for Mobile
	void DragShootMobile(){
		
		if(Input.touchCount==1){

			Touch tc=Input.GetTouch(0);

			if(!pyClick && actionNum==0 && tc.phase==TouchPhase.Began){//pyClick check是否要記錄起始座標
				orgPos=tc.position;
				pyClick=true;
			}


			if(pyClick && actionNum==0){//對player做動作

				Vector2 endPos=tc.position;
				
				if(Vector2.Distance(orgPos, endPos)<3.5f){
					isShoot=false;
					arrow.localScale=new Vector3(0.5f,0.5f,1);//箭頭大小
					// Lifting the finger inside the dead zone ends the gesture here, because the
					// return skips the release check below.
					if(tc.phase==TouchPhase.Ended)pyClick=false;
					return;//避免連續撥放音效，檢查用
				}
				
				isShoot=true;
				rotate.shake=true;

				if(arrow.localScale.x<6)arrow.localScale+=new Vector3(0.3f,0,0);//箭頭大小
				if(arrow.localScale.y<2)arrow.localScale+=new Vector3(0,0.1f,0);//箭頭大小
				
				valX=endPos.x-orgPos.x;//X差值
				valY=endPos.y-orgPos.y;//Y差值
				
				//箭頭角度
				if(valX>=0){
					arrow.rotation=Quaternion.Euler(0,0,Mathf.Atan(valY/valX)*Mathf.Rad2Deg);
				}else{
					
					arrow.rotation=Quaternion.Euler(0,0,Mathf.Atan(valY/valX)*Mathf.Rad2Deg+180);
				}
			}


			if(tc.phase==TouchPhase.Ended && pyClick && isShoot){//玩家按下時執行
					
					SpyMove.Velocity(new Vector2(-valX,-valY));//量太快圖會跑掉
					pyClick=false;//復歸參試
					
					rotate.shake=false;//詢問是否震動
					Sscale.ReSetScale();//復歸大小
					Srotate.ReSetPos();//復歸org
					
					arrow.localScale=new Vector3(0.5f,0.5f,1);//箭頭大小
					isShoot=false;
					actionNum=1;
			}


		}

	}

	//遊戲主畫面
	void Stage(){ 
		Scroll();

		// The start button resets score, HP and runTime and clears the des flags that the result
		// screen left set, before any block exists. The two Create calls fill two rows: the first
		// row, retargeted by the second call's NextMove, heads for slots 12-17, and the new row
		// heads for slots 6-11.
		if(GUI.Button(new Rect(Screen.width/2-Screen.width/4,Screen.height-Screen.height/5-20,
		                       Screen.width/2,Screen.height/5), Tui[7])){
			score=0;
			pyMove.hp=3;
			runTime=0;
			bossParent.des=false;
			cubeParent.des=false;
			Create();
			Create();
			actionNum=2;
			SceneB=1;
			result=false;
			audioMgr.clip=bgmAudio[SceneB];
			if(!musicOff)audioMgr.Play();
			// The tutorial overlay then holds Update until the next mouse press.
			tour=true;
			tourTime=Time.time;
			tourTNum=0;
		}
		GUI.Label(new Rect(0,Screen.height-40,200,70), "BestScore "+bestScore, blackStyle);


		//音樂播放控制紐
		if(musicOff){
			if(GUI.Button(new Rect(Screen.width-60,Screen.height-140,60,60),"BGM \nON")){
				audioMgr.Play();
				musicOff=false;
			}
		}else{
			if(GUI.Button(new Rect(Screen.width-60,Screen.height-140,60,60),"BGM\nOFF")){
				audioMgr.Stop();
				musicOff=true;
			}
		}
		//遊戲界面按紐
		if(GUI.Button(new Rect(Screen.width-60,Screen.height-60,60,60),"Game\nInfo")){team=!team;}

		//相關話
		if(team){
			GUI.Window(0, new Rect(Screen.width/2-175,60,350,310), TeamWin, "Game Info");
		} 

		GUI.DrawTexture(new Rect(0,0,Screen.width,Tui[11].height),Tui[11]);
	}

	//相關話視窗
	Vector2 scrollPos=Vector2.zero;
	void TeamWin(int windowID){
		// The content is 1100 pixels tall inside a 235-pixel view, so it scrolls; Scroll updates
		// the same scrollPos from touch.
		scrollPos = GUI.BeginScrollView(new Rect(0, 30, 340, 235), scrollPos, new Rect(0, 0, 320, 1100));
		GUI.Label(new Rect(20,0,330,60), "Produce by LORLANIA Studio");
		GUI.Label(new Rect(20,35,330,60), "2014/04");
		if(GUI.Button(new Rect(60,75,120,80), "GaldeRo website")){Application.OpenURL("http://home.example/creationDetail.php?sn=1000000");}
		
		GUI.DrawTexture(new Rect(10,180,40,40),Telement[0]);
		GUI.Label(new Rect(55,180,260,60), "Directly across.");
		GUI.DrawTexture(new Rect(10,230,40,40),Telement[1]);
		GUI.Label(new Rect(55,230,260,120), "Explosion near range,more hit more larger range.");
		GUI.DrawTexture(new Rect(10,360,40,40),Telement[2]);
		GUI.Label(new Rect(55,360,260,140), "Player scale double.when lareger one,deceleration less.");
		GUI.DrawTexture(new Rect(10,510,40,40),Telement[3]);
		GUI.Label(new Rect(55,510,260,120), "Player accelerate,more hit more speeded-up.");
		GUI.DrawTexture(new Rect(10,640,40,40),Telement[4]);
		GUI.Label(new Rect(55,640,260,120), "Player decelerate,more hit deceleration less.");
		GUI.DrawTexture(new Rect(10,780,40,40),Telement[5]);
		GUI.Label(new Rect(55,780,260,120), "Player increase HP,more hit increase more.");
		GUI.Label(new Rect(20,910,330,160), "BGM Resources:rengoku-teien");
		GUI.EndScrollView();
	}

	//實際遊戲
	void Gameing(){
		//數字0
		GUI.Label(new Rect(Screen.width/2-30,0,160,60), score.ToString(), scoreStyle);

		//次數秀出
		if(pyMove.hitNum>0){

			int numL=pyMove.hitNum;

			// Hit counts of 10 or more draw a tens digit and then a units digit; for 23 that is
			// numArr[2] then numArr[3].
			if(pyMove.hitNum>=10){
				GUI.Label(new Rect(Screen.width/2+Screen.width/10,Screen.height/4,
				                             Screen.width/10,Screen.height/10),numArr[numL/10]);
				numL%=10;
				GUI.Label(new Rect(Screen.width/2+Screen.width/10*1.55f,Screen.height/4,
				                             Screen.width/10,Screen.height/10),numArr[numL]);

			}else{
				GUI.Label(new Rect(Screen.width/2+Screen.width/10*1.55f,Screen.height/4,
				                             Screen.width/10,Screen.height/10),numArr[numL]);
			}
			
			GUI.DrawTexture(new Rect(Screen.width/2+Screen.width/10*2.4f,Screen.height/4,
			                         Screen.width/6,Screen.height/10),Tui[0]);
		}

		//HP bar 漸變
		if(pyMove.hp>hpChange){
			hpChange+=0.05f;
		}else if(pyMove.hp<hpChange){
			hpChange-=0.05f;
		}

		//每五次animi隨機秀出一個能力值
		if(hit5){
			// Slides in 20 pixels per call and stops once x is at 20 or less.
			if(iconRect.x>20)iconRect.x-=20;
			GUI.DrawTexture(iconRect,Tui[pyMove.hit5Num+1]);
		}

		//GetBuff message shown at Player
		if(bufMsgCount){
			//將Player世界座標轉成螢幕座標
			Vector3 objpos=Camera.mainCamera.WorldToScreenPoint(py.position);
			
			// WorldToScreenPoint measures y from the bottom while GUI measures it from the top,
			// hence Screen.height minus objpos.y; styleNum picks the label colour.
			if(styleNum==0){
				GUI.Label(new Rect(objpos.x-Screen.width/35f,
				                   Screen.height-objpos.y+Screen.height/10f, 80, 10),bufStr,yellowStyle);
			}else if(styleNum==1){
				GUI.Label(new Rect(objpos.x-Screen.width/35f,
				                   Screen.height-objpos.y+Screen.height/10f, 80, 10),bufStr,purpleStyle);
			}else if(styleNum==2){
				GUI.Label(new Rect(objpos.x-Screen.width/35f,
				                   Screen.height-objpos.y+Screen.height/10f, 80, 10),bufStr,pinkStyle);
			}
		}

		//HP bar
		GUI.DrawTexture(new Rect(0,Screen.height-15,Screen.width*hpChange/3f,15),hpBar);

		//玩家HP
		GUI.Label(new Rect(80,Screen.height-18,220,40), "HP "+pyMove.hp+" / 3", blackStyle);


		//Game結束
		if(result){

			GUI.Window(0, new Rect(Screen.width/2-165,60,330,310), Result, "Result");

		}

		//操作教學
		if(tour){
			Vector3 plPos=Camera.mainCamera.WorldToScreenPoint(py.position);
			// tourTNum selects one third of Tui[9] as the current animation frame.
			GUI.DrawTextureWithTexCoords(new Rect(plPos.x-Screen.width/9f,Screen.height-plPos.y-Screen.height/4f,
			                                      Screen.width/4,Screen.height/1.5f),Tui[9],new Rect(0.33f*tourTNum,0,0.33f,1));
			GUI.DrawTexture(new Rect(0,Screen.height/2,Screen.width/2,Screen.height/3),Tui[10]);
		}

		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height/3.5f),Tui[12]);
	}

	//Message
	public void BuffMsg(string str,byte sN){
		bufMsgTime=Time.time;
		bufStr=str;
		styleNum=sN;
		bufMsgCount=true;
	}

	//Game Over 結果畫面
	void Result(int windowID){
		GUI.Label(new Rect(100,30,200,60), "Game Over");
		GUI.Label(new Rect(100,80,200,60), "Best:");
		GUI.Label(new Rect(120,130,200,60), bestScore.ToString());
		if(GUI.Button(new Rect(75,230,180,70), Tui[8])){
			// Sets des so that every block removes itself through Des on its next Update; result
			// is still true, so Des takes no HP. Stage clears des before new blocks spawn.
			cubeParent.des=true;
			bossParent.des=true;
			pyMove.boomAudio=true;
			actionNum=3;
			SceneB=0;

			py.transform.position=new Vector3(0,-1,0);
			py.transform.localScale=new Vector3(0.7f,0.7f,1);
			RenderSettings.ambientLight=new Color(1,1,1);

			audioMgr.clip=bgmAudio[SceneB];
			if(!musicOff)audioMgr.Play();
		}
	}

	void Update () {

		//操作教學動畫，點擊後關閉
		if(tour){
			// Tutorial frames cycle 0, 1, 2 every 0.35 s; the early return holds drag input and
			// round logic until a press closes the tutorial.
			if(Time.time-tourTime>0.35f){
				if(tourTNum==2)tourTNum=0;
				else tourTNum++;
				tourTime=Time.time;
			}
			if(Input.GetMouseButton(0))tour=false;
			return;
		}

		DragShootMobile();

		//route 創造Port
		if(actionNum==2 && nextRoundCount && Time.time-nextRoundTime>0.9f){
			nextRoundCount=false;
			Create ();
		}

		//確認cube位置到否
		if(actionNum==2 && posArrive>=listCube.Count && !nextRoundCount){
			actionNum=0;
		}

		//hit5 圖片秀出控制
		if(hit5 && Time.time-hit5Time>3f)
			hit5=false;

		//BufMessage秀出控制
		if(bufMsgCount && Time.time-bufMsgTime>1f)
			bufMsgCount=false;

		//遊戲結束
		if(overCounter){
			//遊戲變色
			if(RenderSettings.ambientLight.r>0.4f){ 
				RenderSettings.ambientLight-=new Color(0.05f,0.05f,0.05f);}


			if(Time.time-overTime>1.5f){
				Resources.UnloadUnusedAssets();
				audioMgr.Stop();
				SpyMove.FailAudio();

				if(score>bestScore){
					PlayerPrefs.SetInt("bestScore", score);
					bestScore=score;
				}

				result=true;
				overCounter=false;
				actionNum=3;
			}
		}
	}

	//創造方塊
	public void Create(){

		// Existing blocks are retargeted one row lower before the new row is added. The new row
		// starts 0.2 below row 0 and heads for slot i+6 in row 1.
		for(int i=0;i<listCube.Count;i++)  listCube[i].SendMessage("NextMove");

		for(int i=0;i<6; i++){
		
			// runTime counts the blocks spawned this game.
			runTime+=1;//持續時間加1
			int cubeN=Random.Range(0,6);//欲創造方塊決定
			
			// Beyond 60 spawns, multiples of 7 force type 4 and multiples of 9 force type 6, with
			// 9 winning when both apply: runTime 63 gives 6. From 31 to 60, only multiples of 7
			// force type 4.
			if(runTime>60){//產生特殊方塊控制

				if(runTime%7==0)cubeN=4;

				if(runTime%9==0)cubeN=6;
			}else if(runTime>30 && runTime%7==0){
				cubeN=4;
			}

			// Random.Range(0,6) yields 0 to 5; within the first 18 spawns a random 4 becomes 5.
			if(runTime<=18 && cubeN==4)cubeN=5;

			Transform cube=Instantiate(cubeArr[cubeN],
			                           new Vector3(posArr[i].position.x,posArr[i].position.y-0.2f,0),
			                           Quaternion.identity) as Transform;
			cube.SendMessage("PosNum",System.Convert.ToByte(i+6));
			listCube.Add(cube);
			cube.localScale=new Vector3(1,1,1);//設定大小
		}
		SpyMove.FallAudio();//掉落方塊聲音
	}

	//創造Fake方塊
	public void CreateFake(byte[] setCubeNum){
		
		// Works like Create, but the block types come from setCubeNum, which needs six entries;
		// runTime, the fall sound and the scale reset are skipped.
		for(int i=0;i<listCube.Count;i++)  listCube[i].SendMessage("NextMove");
		
		for(int i=0;i<6; i++){
			
			Transform cube=Instantiate(cubeArr[setCubeNum[i]],
			                           new Vector3(posArr[i].position.x,posArr[i].position.y-0.2f,0),
			                           Quaternion.identity) as Transform;
			cube.SendMessage("PosNum",System.Convert.ToByte(i+6));
			listCube.Add(cube);
		}
	}

	//全方塊引爆
	public void Explode(){

		// Runs backwards because blocks that explode remove themselves from listCube during the
		// loop, which would shift unvisited entries if it ran forwards.
		for(int i=listCube.Count-1;i>=0;i--){

			//Send message to cube
			listCube[i].SendMessage("Explode");
		}
	}
}
