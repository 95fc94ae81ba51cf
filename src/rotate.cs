/*
 * Spins its object about z, 6 degrees a frame while camRay.actionNum is 1 and 1 degree otherwise,
 * and while the static shake flag is set it jitters the object 0.14 left and right, one step per
 * 0.04 s.
 */
using UnityEngine;
using System.Collections;

public class rotate : MonoBehaviour {

    public static bool shake;
    bool leftSide;
    bool delay;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (camRay.actionNum == 1)
            transform.Rotate(new Vector3(0, 0, 6));
        else
            transform.Rotate(new Vector3(0, 0, 1));

        if (shake)
        {
            // The delay flag blocks new steps until the Delay coroutine's wait ends; ReSetPos
            // restores the rest position if shaking stops on the left step.
            if (!leftSide && !delay) {
                transform.localPosition -= new Vector3(0.14f, 0, 0);
                leftSide = true;
                delay = true;
                StartCoroutine(Delay());
            } else if (leftSide && !delay) {
                transform.localPosition += new Vector3(0.14f, 0, 0);
                leftSide = false;
                delay = true;
                StartCoroutine(Delay());
            }
        }

    }

    IEnumerator Delay() {
        yield return new WaitForSeconds(0.04f);
        delay = false;
    }

    public void ReSetPos()
    {
        transform.localPosition = new Vector3(0, 0, -0.2f);
    }
}
