/*
 * While the mouse is held on this object, a timer sweeps a power value up and down, drawn as a
 * bar, and the pointer's screen x sets this object's z. On release, the rounded position and power
 * are compared with the target's cell, and a sphere is placed there on a match.
 */
using UnityEngine;

public class WackoMover : MonoBehaviour {

	public float speed;
	public float timer;
	public float shoot;
    public float normalShoot;
    public float normalPos;
	public GameObject barra;

    private bool pressing;
    private targetRandomMover tgmove;
    
	void Start () {
		tgmove = GameObject.Find("Target").GetComponent<targetRandomMover>();
	}
	
	// Update is called once per frame
	void Update () {
		if(pressing)
		{
			timer += Time.deltaTime*speed;
			if(timer <= 3)
			{
				// Timer 1.5 gives shoot 50 and normalShoot 5; on the falling half, timer 4.5 gives
				// 200-150 = 50 and 20-15 = 5, and past 6 the cycle restarts at zero.
				shoot = Mathf.Ceil((timer*100)/(3));
                normalShoot = Mathf.Ceil((timer * 10) / (3));
			}
			else if(timer <= 6)
			{
				shoot = 200-Mathf.Ceil((timer*100)/3);
                normalShoot = 20 - Mathf.Ceil((timer * 10) / 3);
			}
			else
			{
				timer = 0;
			}
		}
		
		barra.transform.localScale = new Vector3(shoot*0.1f,1,0.25f);
		barra.transform.position = new Vector3((10-shoot*0.1f)*0.5f, barra.transform.position.y, transform.position.z);
	}
	
	void OnMouseDown()
	{
		pressing = true;
		moveTheMouse();
	}
	
	void OnMouseUp()
	{
		pressing = false;
		timer = 0;
        Debug.Log(shoot);
        realShoot();
	}
	
	void OnMouseDrag()
	{
        
        moveTheMouse();
        
	}

    void moveTheMouse()
    {
        float newPos = Input.mousePosition.x;
        // Screen x becomes a 0 to 100 percentage, so z spans -5 to 5 and normalPos 0 to 10; a
        // pointer at 37% gives z -1.3 and normalPos 4.
        newPos = ((newPos * 100) / Screen.width);
		transform.position = new Vector3(transform.position.x, 0, ((newPos/10)-5));
        normalPos = Mathf.Round(newPos / 10);
    }

    void realShoot()
    {
        Debug.Log("X:" + normalPos + " : sparo:" + normalShoot);
        Debug.Log("p:" + tgmove.tarPos.z + " : sparo:" + tgmove.tarPos.x);
        // The hit needs normalPos - 5 to equal the target z and 5 - normalShoot to equal the
        // target x, the same cell where the sphere is placed.
        if (normalPos - 5 == tgmove.tarPos.z && (10 - normalShoot - 5) == tgmove.tarPos.x) 
        {
            Debug.Log("bloody banana");
            GameObject newEn = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            newEn.transform.position = new Vector3(5 - normalShoot, 0, normalPos-5);
        }
    }

	void OnGUI()
	{
		GUI.Label(new Rect(10,40,100,30), ""+shoot);
        GUI.Label(new Rect(10,80,100,30), "" + normalShoot);
	}
}
