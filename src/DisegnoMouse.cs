using UnityEngine;

public class DisegnoMouse : MonoBehaviour {

	public Camera CameraPrincipale;

	Ray ray;

	void Update ()
	{

		
		//SE IL DEVICE E' UN DISPOSITIVO TOUCH
		
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			this.ray = CameraPrincipale.ScreenPointToRay(Input.touches[0].position);
			// The object stays 1 unit along the ray from the camera, so it follows the pointer at
			// a fixed distance.
			this.transform.position = this.ray.GetPoint(1);
		}
		
		//SE IL DEVICE E' UN DISPOSITIVO MOUSE BASED
		else
		{
			if (Input.GetMouseButton(0))
			{
				this.ray = CameraPrincipale.ScreenPointToRay(Input.mousePosition);
				this.transform.position = this.ray.GetPoint(1);
				
			}
		}

	}
}
