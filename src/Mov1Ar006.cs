using UnityEngine;

/// <summary>
/// Walks a character through the target points in order, pausing about a second at each, and raises
/// arController.splash on reaching the last one.
/// </summary>
public class Mov1Ar006 : MonoBehaviour {
	
	public Animator anim;
	
	private float timer;
	private int targetIndex;
	public arController006 arController;
	public Transform idrante;
	public Transform[] target;
	public Material[] materials;
	public SkinnedMeshRenderer mat;
	
	private Vector3 posStart;
	private Vector3 posRandom;
	private Quaternion rotStart;
	
	void Awake(){
		// salvo valori origine
		posStart = transform.position;
		rotStart = transform.rotation;
		
		// setto a false le animazioni
		anim.SetBool("Camminata3",false);
		anim.SetBool("GuardaIntorno1",false);
		anim.SetBool("Colpito1",false);
	}
	
	private void OnEnable(){	
		// resetto scena
		transform.position = posStart;
		transform.rotation = rotStart;
		
		// Random.Range with int arguments returns an int from 1 to 99, so the start facing is
		// always toward positive x and z, at the character's own height.
		posRandom = new Vector3(Random.Range(1,100), transform.position.y, Random.Range(1,100));
		transform.LookAt(posRandom);
		anim.SetBool("GuardaIntorno1",true);
		Change(0);
		
		timer = 0;
		targetIndex=0;
	}
	
	void Update () {
		
		// timer per dare enfasi
		timer += Time.deltaTime;
		
		// With an empty target array the character never moves and splash stays false.
		if(timer > 1 && targetIndex<target.Length)
		{ 
			// ruoto nella direzione target[targetIndex]
			Quaternion start = transform.localRotation;
			transform.LookAt(target[targetIndex].position);
			Quaternion end = transform.localRotation;
	 		// Lerp by Time.deltaTime*5 turns only part of the way each frame, so the turn eases in
	 		// rather than snapping to the target.
	 		transform.localRotation = Quaternion.Lerp(start, end, Time.deltaTime*5);
			
			// fissiamo anim
			anim.SetBool("GuardaIntorno1", false);
			anim.SetBool("Camminata3", true);
			
			// lento movimento alla target[targetIndex]
	        transform.position = Vector3.MoveTowards(transform.position, target[targetIndex].position, 80 * Time.deltaTime);

			// aggiorno destinazione
			if((transform.position-target[targetIndex].position).sqrMagnitude < 0.5f)
			{
				// Only arriving at the last target sets splash; the else branch clears it on the
				// next frame once targetIndex passes the end.
				if(targetIndex == target.Length-1)
				{
					arController.splash = true;
				}
				
				anim.SetBool("Camminata3",false);
				anim.SetBool("GuardaIntorno1",true);
		
				timer = 0;
				targetIndex++;
			}
		}
		else
		{
			arController.splash = false;
		}		
	}
	
	public void Hit(){
		
		// ruoto nella direzione target[targetIndex]
		transform.LookAt(idrante.position);
		
		// anim e material
		anim.SetBool("GuardaIntorno1",false);
		anim.SetBool("Colpito1",true);
		Change(1);
	}
	
	/// <summary>
	/// materialIndex must be a valid index into materials; OnEnable uses 0 and Hit uses 1, so at least two
	/// materials are needed.
	/// </summary>
	public void Change(int materialIndex){
		mat.material = materials[materialIndex];
	}
}
