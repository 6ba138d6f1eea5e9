/*
 * Moves one target across the floor grid one neighbouring cell at a time and handles its hits by
 * the projectile. Cells are claimed and released in the floor's shared gridbool array, where true
 * means taken, so targets keep off each other's cells. A hit calls back into seCondShooter,
 * through pointer for points and through targetTokenColla or targetTokenPiume for the phase
 * counts, while TimeToColla runs the timed state the hit starts. SetMover has to run first, since
 * it finds the shooter, floor and mesh that the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class targetRandomMover : MonoBehaviour
{
	public float defaultSpeed = 10f;
	private float speed;
	public float timeLimit = 30f;
	private Transform wacko;
	public float[] vetCollaTime;
	/// <summary>
	/// Length in seconds of the first-phase state, taken from vetCollaTime by level.
	/// </summary>
	public float collaTime = 7f;
	public int angryRandom = 0;
	public bool angryStatus = false;
	public bool still = false;
	public Texture textureStart;
	public Texture angryTexture;
	public GameObject piumeParticle;
	public GameObject collaParticle;
	public bool statusColla = false;
	public bool statusPiume = false;
	public Vector3 tarPos;
 	public float damping = 500;
	private Transform son;
	private floorGrid floor;
	private GameObject[] floorGO;
	private GameObject blob;
	private bool[] floorBO;
	private seCondShooter shooter;
	/// <summary>
	/// Grid spacing: a neighbour has to lie exactly this far away on x or z after rounding; read
	/// from PlayerPrefs, 30 when the key is unset.
	/// </summary>
	private float resizer;
	private int ex, ez;
	private float ax, az;
	/// <summary>
	/// Blocked picks so far; it carries across calls until a stay or ResetStatus clears it.
	/// </summary>
	private float iterations = 0f;
	/// <summary>
	/// Stops a second pick while the target is still near the cell it just reached.
	/// </summary>
	private bool once = false;
	public Transform transformMesh;
	/// <summary>
	/// tempPos and tempoVerify hold the latest pick and a time 2 s after it, which GoingToTarget
	/// uses to force the next pick.
	/// </summary>
	private Vector3 tempPos;
	private VerifyCombo combo;
	private float tempoVerify;
	
	void Start()
	{
		tempoVerify = 1f;
		speed = defaultSpeed;
		ResetStatus();
	}
	
	public void SetMover()
	{
		if(!PlayerPrefs.HasKey("resizer")){
			resizer = 30f;
		} else {
			resizer = PlayerPrefs.GetFloat("resizer");
		}
		son = transformMesh;
		wacko = GameObject.Find("wackos").GetComponent<Transform>();
		floor = GameObject.Find("Floor").GetComponent<floorGrid>();
		shooter = GameObject.Find("zController").GetComponent<seCondShooter>();
		floorBO = floor.gridbool;
		floorGO = floor.grid;
		tarPos = this.transform.position;
		collaParticle.SetActive(false);
		angryRandom = shooter.angryRand[shooter.level-1];
		// The walk animation speed scales with speed: 10 gives a third of normal.
		animation["standard walk"].speed = 1f * (speed) / 30f;
		animation.Play("standard walk");
		NextLevelMover();
	}
	
	public void NextLevelMover()
	{
		collaTime = vetCollaTime[shooter.level-1];
		// speed/10 * level - 1 is added: from 10, level 1 adds 0 and level 3 adds 2.
		speed = speed + (speed/10f * shooter.level - 1f);
	}
	
	/// <summary>
	/// SetMover runs first because son and the shooter are only set there; speed then goes back to
	/// defaultSpeed after SetMover has changed it.
	/// </summary>
	public void ResetStatus()
	{
		SetMover();
		StopAllCoroutines();
		angryStatus = false;
		son.renderer.material.SetTexture("_MatCap", textureStart);
		statusColla = false;
		statusPiume = false;
		speed = defaultSpeed;
		piumeParticle.SetActive(false);
		collaParticle.SetActive(false);
		once = false;
		iterations = 0f;
		still = false;
	}
	
	/// <summary>
	/// Runs in the fixed step, so Time.deltaTime in the movement code is the fixed step length.
	/// </summary>
	void FixedUpdate()
	{
		if(shooter.start && !still){
			GoingToTarget();
		}
	}
	
	IEnumerator StayThere()
	{
		still = true;
		this.animation.CrossFade("happy_idle");
		// Evaluated when the coroutine starts inside FixedUpdate: speed 10 with a 0.02 s step
		// gives a 0.1 s pause.
		yield return new WaitForSeconds(speed * 0.5f * Time.deltaTime);
		once = false;
		still = false;
	}
	
	
	/// <summary>
	/// Frees the cell the target stands on, looks at the four cells one resizer away (-x, +z, +x,
	/// -z), gives taken ones the 1000 sentinel, and lets PickFreeNeighbour choose.
	/// </summary>
	Vector3 RandomTargetSet()
	{
		Vector3[] neighbours = new Vector3[4];
		int[] neighbourCells = new int[4];
		int ownCell = 0;
		
		neighbourCells[0] = 0;
		neighbourCells[1] = 0;
		neighbourCells[2] = 0;
		neighbourCells[3] = 0;
		// A neighbour missing at the edge of the grid stays blocked, as a taken one.
		for(int i = 0; i < 4; i++) neighbours[i] = Vector3.one * 1000f;
		
		int ex = Mathf.RoundToInt(this.transform.position.x);
		int ez = Mathf.RoundToInt(this.transform.position.z);
		
		for(int i = 0; i < floorGO.Length;i++){
			int exe = Mathf.RoundToInt(floorGO[i].transform.position.x);
			int ezi = Mathf.RoundToInt(floorGO[i].transform.position.z);
			
			if(ex == exe && ez == ezi){
				// The own cell is released here and taken back only if the target ends up staying.
				floorBO[i] = false;
				ownCell = i;
			} else if(ex - resizer == exe && ez == ezi){
				neighbourCells[0] = i;
				if(floorBO[i]){
					neighbours[0] = Vector3.one * 1000f;
				} else {
					neighbours[0] = floorGO[i].transform.position;
				}
			} else if(ex == exe && ez + resizer == ezi){
				neighbourCells[1] = i;
				if(floorBO[i]){
					neighbours[1] = Vector3.one * 1000f;
				} else {
					neighbours[1] = floorGO[i].transform.position;
				}
			} else if(ex + resizer == exe && ez == ezi){
				neighbourCells[2] = i;
				if(floorBO[i]){
					neighbours[2] = Vector3.one * 1000f;
				} else {
					neighbours[2] = floorGO[i].transform.position;
				}
			} else if(ex == exe && ez - resizer == ezi){
				neighbourCells[3] = i;
				if(floorBO[i]){
					neighbours[3] = Vector3.one * 1000f;
				} else {
					neighbours[3] = floorGO[i].transform.position;
				}
			}
		}
		Vector3 nextPos = PickFreeNeighbour(neighbours, neighbourCells, ownCell);
		tempPos = nextPos;
		tempoVerify = Time.time + 2f;
		return nextPos;
	}
	
	/// <summary>
	/// Draws a random direction, repeats allowed; a blocked draw retries until three misses, after
	/// which the target reclaims its own cell and pauses. A 1 in 15 roll sets the count to 3 at
	/// once, so the next blocked draw stops it. Each retry raises iterations, so the recursion is
	/// bounded.
	/// </summary>
	Vector3 PickFreeNeighbour(Vector3[] neighbours, int[] neighbourCells, int ownCell)
	{
		int rand = UnityEngine.Random.Range(0,4);
		
		int forDifficult = UnityEngine.Random.Range(0, 15);
		if(forDifficult == 3){
			iterations = 3f;
		}
		
		if(neighbours[rand] == Vector3.one * 1000f){
			if(iterations >= 3){
				floorBO[ownCell] = true;
				iterations = 0f;
				StartCoroutine(StayThere());
				return floorGO[ownCell].transform.position;
			} else {
				iterations++;
				return PickFreeNeighbour(neighbours, neighbourCells, ownCell);
			}
		} else {
			// Claims the chosen cell before walking into it.
			floorBO[neighbourCells[rand]] = true;
		}
		
		animation["standard walk"].speed = 1f * (speed) / 30f;
		animation.CrossFade("standard walk");
		return neighbours[rand];
	}
	
	/// <summary>
	/// Within 3.2 units the target snaps onto its cell and picks the next one; once then blocks
	/// another pick until the distance is over 3.5, which happens as soon as the new cell is
	/// farther away.
	/// </summary>
	void GoingToTarget()
	{
		float tarPosY = this.transform.position.y;
		Vector2 tarPoint = new Vector2(tarPos.x,tarPos.z);
		Vector2 origPoint = new Vector2(this.transform.position.x, this.transform.position.z);
		
		if(Vector2.Distance(tarPoint, origPoint) < 3.2f && !once){
			once = true;
			if(!still){
				this.transform.position = new Vector3(tarPos.x,tarPosY, tarPos.z);
				tarPos = RandomTargetSet();
			}
		} else {
			ax = tarPos.x;
			az = tarPos.z;
			// Moves along x first, then z, at speed units per second: speed 10 with a 0.02 s step
			// moves 0.2 units.
			if(!Mathf.Approximately(this.transform.position.x, tarPos.x) && !still){
				ax = this.transform.position.x + speed * Time.deltaTime * Mathf.Sign(tarPos.x - this.transform.position.x);
			} else if(!Mathf.Approximately(this.transform.position.z, tarPos.z) && !still){
				az = this.transform.position.z +  speed * Time.deltaTime * Mathf.Sign(tarPos.z - this.transform.position.z);
			}
			
			if(!still){
				this.transform.position = new Vector3(ax, tarPosY, az);
				Vector3 relativePos = new Vector3(tarPos.x, tarPosY, tarPos.z) - this.transform.position;
				
				// the second argument, upwards, defaults to Vector3.up
				if(relativePos != Vector3.zero){
					Quaternion rotation = Quaternion.LookRotation(relativePos);
					// With the default damping 500 and a 0.02 s step, t is 10, which Slerp clamps
					// to 1, so the turn completes in one step.
					this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rotation, Time.deltaTime * damping);
				}
			}
			
			// An angry target at x 180 while shooter.angry is set stops, faces the wacko and sets
			// shooter.end, which ends the level.
			if(Mathf.Approximately(this.transform.position.x, 180)){
				if(angryStatus && !still && shooter.angry){
					still = true;
					
					this.transform.LookAt(wacko);
					this.animation["Angry"].speed = 1.5f;
					this.animation.Play("Angry");
					shooter.end = true;
				}
			}
			
			// Two seconds after a pick, a target within 20 units of it is put on tarPos and picks
			// again.
			if((tempPos - this.transform.position).magnitude < 20f && Time.time > tempoVerify){
				this.transform.position = tempPos;
				this.transform.position = new Vector3(tarPos.x,tarPosY, tarPos.z);
				tarPos = RandomTargetSet();
			}
		}
		if(Vector2.Distance(tarPoint, origPoint) > 3.5f && once){
			once = false;
		}
		
		if(tarPos.y == 0f){
			tarPos = new Vector3(tarPos.x, 15.46311f, tarPos.z);
		}
	}
	
	void genCube()
	{
		GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		sphere.transform.position = tarPos;
	}
	
	/// <summary>
	/// Points are given unless the target is already in the current phase's state. The angry roll
	/// draws 0 to 99 and passes when it is at most angryRandom, so angryRandom 0 still gives 1 in
	/// 100.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Sphere")
		{
			if((!shooter.step && statusColla) || (shooter.step && statusPiume)){
			} else {
				shooter.pointer();
			}
			int numArrab = UnityEngine.Random.Range(0, 100);
			
			if(numArrab <= angryRandom){
				angryStatus = true;
				son.renderer.material.SetTexture("_MatCap", angryTexture);
			}
			// In the second phase only the first hit starts TimeToColla; in the first every hit
			// restarts it, and StopAllCoroutines cancels the running one before it gives back its
			// token and points.
			if(shooter.step){
				if(!statusPiume){
					statusPiume = true;
					StopAllCoroutines();
					StartCoroutine(TimeToColla());
				}
			} else {
				StopAllCoroutines();
				StartCoroutine(TimeToColla());
			}
		}
	}
	
	IEnumerator TimeToColla()
	{
		still = true;
		if(!statusPiume){
			int angryInt = 0;
			if(angryStatus == true){
				angryInt = 10;
			}
			// Speed rises by the level's speedIncrement percent, plus 10 if angry: default 10,
			// increment 20 and angry give 13.
			speed = defaultSpeed * (100 + shooter.speedIncrement[shooter.level-1] + angryInt) * 0.01f;
			animation.Stop();
			this.animation["shakingArm"].speed = 1.5f;
			this.animation.CrossFade("shakingArm");
			shooter.shootSound();
			collaParticle.SetActive(true);
			// Counted once per state, so a re-hit does not add a second token.
			if(!statusColla){
				shooter.targetTokenColla++;
				statusColla = true;
			}
			// collaTime 7 gives six 1 s waits; the target walks again after the first one.
			for(int i = 0; i < Mathf.RoundToInt(collaTime)-1; i++){
				yield return new WaitForSeconds(1f);
				statusColla = true;
				still = false;
				animation.Stop();
				this.animation["standard walk"].speed = 1f * (speed) / 30f;
				this.animation.CrossFade("standard walk");
			}
			if(!shooter.step){
				yield return new WaitForSeconds(0.1f);
			}
			speed = defaultSpeed;
			statusColla = false;
			// Once the second phase has begun, the points and the particle stay.
			if(!shooter.step){
				shooter.Toglipointer();
			}
			if(!shooter.step){
				collaParticle.SetActive(false);
			}
			if(!statusColla){
				shooter.targetTokenColla--;
			}
		} else {
			// Second-phase hit: the target counts once in targetTokenPiume, faces the wacko and
			// stays still, since nothing here clears still before ResetStatus.
			animation.Stop();
			collaParticle.SetActive(true);
			piumeParticle.SetActive(true);
			
			shooter.shootSound();
			this.animation["shakingArm"].speed = 1.5f;
			this.animation.CrossFade("shakingArm");
			shooter.targetTokenPiume++;
			this.transform.LookAt(wacko);
			yield return new WaitForSeconds(1f);
			still = true;
		}
	}
}
