/*
 * In Awake, marks every object tagged grid that lies outside the box of plus or minus xlimit times
 * resizer by plus or minus zlimit times resizer. Each such object gets a true gridbool entry and a
 * disabled BoxCollider.
 */
using UnityEngine;

public class floorGrid : MonoBehaviour {
	public int xlimit;
	public int zlimit;
	public GameObject[] grid;
	public bool[] gridbool;
	private float resizer;

	void Awake () {
		if(!PlayerPrefs.HasKey("resizer"))
		{
			resizer = 30;
		}
		else
		{			
			resizer = PlayerPrefs.GetFloat("resizer");
		}
		grid = GameObject.FindGameObjectsWithTag("grid");
		gridbool = new bool[grid.Length];
		for(int i = 0; i < grid.Length; i++)
		{
			// With xlimit 2 and resizer 30, a cell at x 61 is outside, while one at x 60 stays
			// inside.
			if (grid[i].transform.position.x > xlimit * resizer ||
							grid [i].transform.position.x < -xlimit * resizer || 
							grid [i].transform.position.z > zlimit * resizer ||  
							grid [i].transform.position.z < -zlimit * resizer)
			{
				gridbool [i] = true;
				grid[i].GetComponent<BoxCollider> ().enabled = false;
			}
			else
			{
				gridbool[i] = false;
			}
		}
	}
	

}
