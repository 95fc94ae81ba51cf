/*
 * Moves a ball-like body with a CharacterController, turning the speed value km into motion and
 * bouncing it off four boundary transforms and tagged trigger colliders. Velocity launches it;
 * each Update then moves it, turns it back from the walls and lowers km. When km runs out, Update
 * clears the hit counters and either resets camRay.actionNum or asks the camRay on the main camera
 * for the next round. Trigger hits flip the direction, cut or set km, resize the body, heal hp and
 * destroy cubes. The public static hp, hitNum, hit5Num and audio flags can be read or set by other
 * classes, and they drive a reward chosen by hit5Num that fires once per round.
 */
using UnityEngine;

public class pyMove : MonoBehaviour
{
    /// <summary>
    /// Launch speed in km units; Update moves km/16 world units per second, so 170 gives about
    /// 10.6.
    /// </summary>
    const int shotKm = 170;
    Vector3 moveDirection;
	public static short hp = 3;
	CharacterController controller;
    /// <summary>
    /// Current speed value; zero means stopped, and Update lowers it every frame until the round
    /// ends.
    /// </summary>
    float km;
    /// <summary>
    /// The boundaries are read by position only: index 0 is the left edge, 1 the right, 2 the top
    /// and 3 the bottom.
    /// </summary>
    public Transform[] wallArr;
    camRay ScamRay;
    public static short hitNum;
    /// <summary>
    /// Prefabs spawned by the hit-five reward; only indices 2, 3 and 4 are used.
    /// </summary>
    public Transform[] skill;
    /// <summary>
    /// Latch that lets the hit-five reward fire once, until km runs out and clears it.
    /// </summary>
    bool hit5;
	public static byte hit5Num;
    /// <summary>
    /// Set by reward 0 so that the end of the round resets camRay.actionNum instead of calling
    /// NextRound.
    /// </summary>
    bool NextRoundDir;
    AudioSource audioMgr;
    public static AudioClip ac;
    public static bool hitedAudio;
    public static bool boomAudio;

    void Start ()
    {
		controller = GetComponent<CharacterController>();
        ScamRay = GameObject.FindWithTag("MainCamera").GetComponent<camRay>();
        audioMgr = gameObject.GetComponent<AudioSource>();
    }
	
    void Update ()
    {
        // moveDirection still holds last frame's scaled vector, so it is normalized again before
        // km/16 sets its length; without this the speed would compound every frame.
        moveDirection = moveDirection.normalized;
        moveDirection = transform.TransformDirection(moveDirection);
        moveDirection *= km / 16;
		controller.Move(moveDirection * Time.deltaTime);
         // Near the left edge the x component is forced positive, and an x of zero becomes 1, so a
         // body sliding along the wall is pushed off it.
         if (transform.position.x < wallArr[0].position.x + 0.75f)
         {
			if (moveDirection.x < 0)
			{
				moveDirection.x *= -1;
			}
			else if (moveDirection.x == 0)
			{
				moveDirection.x = 1;
			}
            // A nearly stopped body near a wall gets 12 added, e.g. km 4 becomes 16, so it keeps
            // moving away instead of stopping in the margin.
            if (km < 10)
            {
                km += 12;
            }
         }
         // The right, top and bottom edges repeat the same rule, mirrored for their axis and sign.
         if (transform.position.x > wallArr[1].position.x - 0.75f)
        {
			if (moveDirection.x > 0)
			{
				moveDirection.x *= -1;
			}
			else if (moveDirection.x == 0)
			{
				moveDirection.x = -1;
			}
            if (km < 10)
            {
                km += 12;
            }
        }
        if (transform.position.y > wallArr[2].position.y - 0.75f)
        {
			if (moveDirection.y > 0)
			{
				moveDirection.y *= -1;
			}
			else if (moveDirection.y == 0)
			{
				moveDirection.y = -1;
			}
            if (km < 10)
            {
                km += 12;
            }
        }
        if (transform.position.y < wallArr[3].position.y + 0.75f)
        {
			if (moveDirection.y < 0)
			{
				moveDirection.y *= -1;
			}
            else if (moveDirection.y == 0)
            {
                moveDirection.y = 1;
            }
            if (km < 10)
            {
                km += 12;
            }
        }

        // The decay is per frame, not per second: from 170 km loses 0.5 a frame down to about 90
        // (about 160 frames), then 3 a frame, and at 5 or below it snaps to 0.
        if (km > 0)
        {
            if (km >= 90) {
                km -= 0.5f;
            } else if (km > 5 && km < 90) {
                km -= 3f;
            } else {
                // The stopping frame ends the round: the hit counter and the reward latch are
                // cleared, then either the camera's action mode is reset or the next round is
                // requested.
                km = 0;
                hitNum = 0;
                hit5 = false;
            
                if (NextRoundDir) {
                    camRay.actionNum = 0;
                    NextRoundDir = false;
                } else {
				    ScamRay.NextRound();
                }
            }
        }
        if (!hit5)
        { 
			// Five hits unlock one reward chosen by hit5Num: 0 marks the round end, 1 calls
			// Explode, 2 and 3 spawn a double-size skill at the body, 4 spawns one at x 0 on the
			// height of the last camRay.posArr entry, and 5 heals one hp, up to 3.
			if (hitNum >= 5)
			{
                if (hit5Num == 0)
                {
                    NextRoundDir = true;
                    ac = Resources.Load("music/hit5Audio" + 0) as AudioClip;
                }
                else if(hit5Num == 1)
                {
                    ScamRay.Explode();
                }              
                if (hit5Num == 2 | hit5Num == 3)
                {
                    Transform x5 = Instantiate(skill[hit5Num], transform.position, Quaternion.identity) as Transform;
                    ac = Resources.Load("music/hit5Audio" + 1) as AudioClip;
                    x5.localScale = new Vector3(2f, 2f, 1f);
                }
                else if (hit5Num == 4)
                {
                    Instantiate(skill[hit5Num], new Vector3(0, camRay.posArr[camRay.posArr.Length - 1].position.y, 0), Quaternion.identity);
                    ac = Resources.Load("music/hit5Audio" + 1) as AudioClip;
                }
                else if (hit5Num == 5)
                {
                    if (hp < 3) hp += 1;
                    ac = Resources.Load("music/hit5Audio" + 2) as AudioClip;
                }
                // Explode plays no clip here; the other rewards play the clip loaded above.
                if (hit5Num != 1)
                {
                    audioMgr.clip = ac;
                    audioMgr.Play();
                }

                // Only values 0 to 5 set the latch and notify the camera through setHit5T.
                if (hit5Num <= 5)
                {
                    hit5 = true;
                    ScamRay.setHit5T();
                }
			}
        }

        // One-shot sound requests: nothing here sets these flags true, and each flag is cleared
        // after its clip starts, so one request gives one play.
        if (hitedAudio)
        {
            ac = Resources.Load("music/hited") as AudioClip;
            audioMgr.clip = ac;
            audioMgr.Play();
            hitedAudio = false;
        }
        if (boomAudio)
        {
            ac = Resources.Load("music/cube1Audio") as AudioClip;
            audioMgr.clip = ac;
            audioMgr.Play();
            boomAudio = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
		// Y-tagged colliders reverse vertical motion. A bare wall costs 10% of km, while a cube
		// costs km/13 times the body's x scale, e.g. km 130 at scale 1.4 loses 14.
		if (other.tag == "wallY" | other.tag == "cubeY" | other.tag == "cube2Y" | other.tag == "cube3Y" | other.tag == "cube4Y" | other.tag == "cube5Y")
        {
			moveDirection.y *= -1;
            if (other.tag != "wallY")
            {
                km -= km / 13 * transform.localScale.x;
                // Every cube type is sent CubeDestroy up its hierarchy.
                other.SendMessageUpwards("CubeDestroy");
                 // cube2 grows the body and every other cube shrinks it back, which changes the
                 // scale-weighted losses on later hits.
                 if (other.tag == "cube2Y")
				{
					ScaleVal(true);
					ac = Resources.Load("music/cube2Audio") as AudioClip;
				}
				else {
					ScaleVal(false);
					if (other.tag == "cube3Y")
					{
                        // cube3 replaces km with a boost that grows with hitNum: 170 below 3 hits,
                        // 204 from 3, about 243 from 6.
                        if (hitNum >= 6)
                        {
                            km = shotKm * 1.3f * 1.1f;
                            ScamRay.BuffMsg("spd+++", 0);
                        }
                        else if (hitNum >= 3)
                        {
                            km = shotKm * 1.2f;
                            ScamRay.BuffMsg("spd++", 0);
                        }
                        else
                        {
                            km = shotKm;
                            ScamRay.BuffMsg("spd+", 0);
                        }
                        ac = Resources.Load("music/cube3Audio") as AudioClip;
                    }
					else if (other.tag == "cube4Y")
					{
                        // cube4 removes a quarter of km times the scale, or a fifth once hitNum
                        // reaches 3, e.g. km 100 at scale 1 drops to 75 or to 80.
                        if (hitNum >= 3)
                        {
                            km -= km / 5 * transform.localScale.x;
                            ScamRay.BuffMsg("spd-", 1);
                        }
                        else
                        {
                            km -= km / 4 * transform.localScale.x;
                            ScamRay.BuffMsg("spd--", 1);
                        }
                        ac = Resources.Load("music/cube4Audio") as AudioClip;
                    }
                    else if (other.tag == "cube5Y")
                    {
                        if (hitNum >= 3)
                        {
                            // hp is capped at 3. hp++ adds 2 when that stays within the cap,
                            // otherwise 1 up to the cap.
                            if (hp + 2 <= 3)
                            {
                                hp += 2;
                            }
                            else if (hp < 3)
                            {
                                hp += 1;
                            }
                            ScamRay.BuffMsg("hp++",2);
                        }   else {
                            if (hp < 3)
					        {
						        hp += 1;
					        }
                            ScamRay.BuffMsg("hp+", 2);
				        }
					ac = Resources.Load("music/cube5Audio") as AudioClip;
					}
				}
				// A plain cube loads no clip of its own, so ac still holds the clip loaded last,
				// and that clip is replayed.
				audioMgr.clip = ac;
				audioMgr.Play();
            } else {
                km -= km / 10;
            }
		}
		else if (other.tag == "wallX" | other.tag == "cubeX" | other.tag == "cube2X" | other.tag == "cube3X" | other.tag == "cube4X" | other.tag == "cube5X")
        {
			// X-tagged colliders run the same sequence as the Y branch above, on the x component.
			moveDirection.x *= -1;
            if (other.tag != "wallX")
            {
                km -= km / 13 * transform.localScale.x;
                other.SendMessageUpwards("CubeDestroy");
                 if (other.tag == "cube2X")
				{
					ScaleVal(true);
					ac = Resources.Load("music/cube2Audio") as AudioClip;
				}
				 else {
					ScaleVal(false);
					if (other.tag == "cube3X")
					{
				        if (hitNum >= 6)
                        {
                            km = shotKm * 1.3f * 1.1f;
                            ScamRay.BuffMsg("spd+++", 0);
                        }
                        else if (hitNum >= 3)
                        {
                            km = shotKm * 1.2f;
                            ScamRay.BuffMsg("spd++", 0);
                        }
                        else
                        {
                            km = shotKm;
                            ScamRay.BuffMsg("spd+", 0);
                        }
                        ac = Resources.Load("music/cube3Audio") as AudioClip;
                    }
					else if (other.tag == "cube4X")
					{
                        if (hitNum >= 3)
                        {
                            km -= km / 5 * transform.localScale.x;
                            ScamRay.BuffMsg("spd-", 1);
                        }
                        else
                        {
                            km -= km / 4 * transform.localScale.x;
                            ScamRay.BuffMsg("spd--", 1);
                        }
					    ac = Resources.Load("music/cube4Audio") as AudioClip;
					}
                    else if (other.tag == "cube5X")
                    {
                        if (hitNum >= 3)
                        {
                            if (hp + 2 <= 3)
                            {
                                hp += 2;
                            }
                            else if (hp < 3)
                            {
                                hp += 1;
                            }
                            ScamRay.BuffMsg("hp++", 2);
                        }
                        else
                        {
                            if (hp < 3)
                            {
                                hp += 1;
                            }
                            ScamRay.BuffMsg("hp+", 2);
                        }
                        ac = Resources.Load("music/cube5Audio") as AudioClip;
                    }
                 }
			    audioMgr.clip = ac;
				audioMgr.Play();
            } else {
                km -= km / 10;
            }
		}
        else if (other.tag == "cube0Y")
        {
            // cube0 hits keep the direction and only slow the body, by a sixth, or by an eighth
            // from 3 hits, e.g. km 120 drops to 100 or to 105.
            if (hitNum >= 3)
            {
                km -= km / 8;
            } else {
                km -= km / 6;
            }
            other.SendMessageUpwards("CubeDestroy");
        }
        else if (other.tag == "cube0X")
        {
            if (hitNum >= 3)
            {
                km -= km / 8;
            } else {
                km -= km / 6;
            }
            other.SendMessageUpwards("CubeDestroy");
        }
    }

    /// <summary>
    /// Launches the body: sets the x and y of the direction and restarts km at full launch speed;
    /// Update normalizes the direction, so val only needs to point the right way.
    /// </summary>
    public void Velocity(Vector2 val)
    {
        moveDirection.x = val.x;
        moveDirection.y = val.y;
        km = shotKm;
    }
	
    /// <summary>
    /// Toggles only between the exact scales 0.7 and 1.4; any other scale is left as is, and z
    /// stays 1.
    /// </summary>
    public void ScaleVal(bool isBig)
    {
		if (isBig) {
			if (transform.localScale.x == 0.7f){
				transform.localScale = new Vector3(1.4f, 1.4f, 1.0f);
			}
		} else if(!isBig) {
			if (transform.localScale.x == 1.4f) {
				transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
			}
		}
    }

    /// <summary>
    /// Both audio methods overwrite the shared static ac as they play.
    /// </summary>
    public void FailAudio()
    {
        ac = Resources.Load("music/fail2") as AudioClip;
        audioMgr.clip = ac;
        audioMgr.Play();
    }

    public void FallAudio()
    {
        ac = Resources.Load("music/fall") as AudioClip;
        audioMgr.clip = ac;
        audioMgr.Play();
    }
}
