/*
 * Holds a combo count. Once Time.time passes timeStop, it adds the count to timeLimit on the
 * seCondShooter found on zController, then clears the count, flag and text and hides goCombo.
 */
using UnityEngine;

public class VerifyCombo : MonoBehaviour {

    public int nCombo;
    public bool activeCombo;
    public GameObject goCombo;
    private TextMesh txtCombo;
    private Vector3 posCombo;
    public Camera secCamera;
    private float timeStop;
    private seCondShooter sCSt;

    // Use this for initialization
    void Start()
    {
        nCombo = 0;
        activeCombo = false;
        // Adding 99999 puts the deadline so far ahead that Update does nothing until it passes.
        timeStop = Time.time+99999;
        txtCombo = goCombo.GetComponent<TextMesh>();
        sCSt = GameObject.Find("zController").GetComponent<seCondShooter>();
    }
	
	// Update is called once per frame
	void Update () {
	
		if (Time.time > timeStop)
        {

            // With timeLimit 60 and nCombo 3 the limit becomes 63; the count is cleared and the
            // deadline pushed ahead again, so it is added once.
            sCSt.timeLimit = sCSt.timeLimit + nCombo;
            nCombo = 0;
            activeCombo = false;
            goCombo.SetActive(false);
            timeStop = Time.time + 99999;
            txtCombo.text = string.Empty;
        }
	}
}
