using UnityEngine;

public class scale : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // While actionNum is 0, grows 0.1 per frame up to 2, then snaps back to 1. This loop makes
        // the pulse.
        if (camRay.actionNum == 0)
        {
            if (transform.localScale.x < 2)
            {
                transform.localScale += new Vector3(0.1f, 0.1f, 0);
            }
            else { transform.localScale = new Vector3(1f, 1f, 1); }
        }
	}

    public void ReSetScale()
    {
        transform.localScale = new Vector3(1f, 1f, 1);
    }
}
