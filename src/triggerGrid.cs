/*
 * Looks up the seCondShooter on zController at Start and keeps it.
 */
using UnityEngine;

public class triggerGrid : MonoBehaviour
{
	private seCondShooter seco;
	
	void Start ()
	{
		seco = GameObject.Find("zController").GetComponent<seCondShooter>();
	}
}
