/*
 * Finds the seCondShooter on the zController object at start; its coroutine passes it this
 * object's position, waits that component's timeLaunch seconds, then sets enab back to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridTarget : MonoBehaviour{
    
    public bool enab;
	
	private seCondShooter control;
	
	void Start () {
		enab = true;
		control = GameObject.Find("zController").GetComponent<seCondShooter>();
	}
	
	IEnumerator JumpToConclusion () {
		control.PositionTheTarget(transform.position);
		yield return new WaitForSeconds(control.timeLaunch);
		enab=true;
	}

}
