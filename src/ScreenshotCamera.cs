/*
 * Runs a photo countdown and flash. ScattaFoto arms it. The next LateUpdate turns this camera off
 * and starts one-second ticks on unscaled time, so pausing does not stop it. The ticks show the
 * numbers in the guiController's countdown texts. After the last tick, ClickClickShoot waits for
 * ScreenshotManager.Save, then fades a full-screen white flash and turns the camera back on two
 * seconds later.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenshotCamera : MonoBehaviour {

	int resWidth = Screen.width;
	int resHeight = Screen.height;
	
	int cont;
	float timeCountDown;
	float timeWait;
	float alphaFlash;
	
	bool takeHiResShot;
	bool primaVolta;
	bool flashGui;
	
	GUITexture guiFlash;
	guiController gc;
	
	void Awake(){
		guiFlash = GameObject.Find("GuiFlash").guiTexture;
		// Offsets the inset by half the screen so a full-screen rectangle sits centred on the
		// GUITexture.
		guiFlash.pixelInset = new Rect(-Screen.width*0.5f, -Screen.height*0.5f, Screen.width, Screen.height);
		guiFlash.enabled = false;
	}
	
	void Start(){
		takeHiResShot = false;
		timeCountDown = float.PositiveInfinity;
		gc = GameObject.Find("GUI").GetComponent<guiController>();
		primaVolta = false;
	}
	
	IEnumerator ClickClickShoot(){
		yield return StartCoroutine (ScreenshotManager.Save("wack", "wack_attack", false) );
		flashGui = true;
		guiFlash.enabled = true;
		alphaFlash = 1;
		timeWait = Time.unscaledTime+2f;
		primaVolta = true;
	}
	
	void LateUpdate(){
		// Starting from cont = 3, the ticks show 3, 2, 1 and 0 one second apart. The tick that
		// takes cont to -1 hides the countdown and starts the shot.
		if(Time.unscaledTime>timeCountDown && cont >= 0){
			ChangeNumCountDown();
			cont--;
			timeCountDown = Time.unscaledTime + 1;
			if(cont<0){
				gc.AccendiSpegniCountDown(false);
				gc.audio.PlayOneShot(gc.photo);
				StartCoroutine(ClickClickShoot());
			}
		}
		if(timeWait<Time.unscaledTime && primaVolta){
			camera.enabled = true;
			primaVolta = false;
		}
		
		if(takeHiResShot){
			
			camera.enabled = false;
			takeHiResShot = false;
			timeCountDown = Time.unscaledTime + 1;
			
		}
		
		if(flashGui){
			guiFlash.color = new Color(1,1,1, alphaFlash);
			if(alphaFlash>0){
				// Alpha drops by 2 per unscaled second, so the flash fades in about half a second.
				alphaFlash-=Time.unscaledDeltaTime*2;
			}else{
				
				flashGui = false;	
				guiFlash.enabled = false;
			}
		}
	}
		
	/// <summary>
	/// Builds a PNG name from the width, the height and the current local time.
	/// </summary>
	string ScreenShotName(int width, int height) {
		return string.Format("{0}/wacko_{1}x{2}_{3}.png",
		                     "/Users/Telbetor/Desktop",
		                     width, height,
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
	void ChangeNumCountDown(){
		foreach (GUIText g in gc.guiCountDown){
			g.text = cont.ToString();
		}
	}
	
	/// <summary>
	/// Both timers are set to infinity so that nothing fires until LateUpdate consumes
	/// takeHiResShot and schedules the first tick.
	/// </summary>
	public void ScattaFoto(){
		cont = 3;
		ChangeNumCountDown();
		takeHiResShot = true;
		timeCountDown = float.PositiveInfinity;
		timeWait = float.PositiveInfinity;
		gc.AccendiSpegniCountDown(true);
		primaVolta = false;
	}
}
