/*
 * Passes the player collider's contacts to the ControllerGioco7 on zGameController: TastoPressione
 * keys and the first laser contact lose the round after a short delay, the sink wins it, and
 * sponge or paper hits play effects and take away points.
 */
using System.Collections;

using UnityEngine;

public class ControllerPlayer : MonoBehaviour
{
    public GameObject zGameController;
    public GameObject splash;

    private ControllerGioco7 cl;
    private ParticleEmitter splashEmitter;
    
    void Start()
    {

        cl = zGameController.GetComponent<ControllerGioco7>();


        splash.particleSystem.Stop();

    }

    public void ResetWacko()
    {
        StopAllCoroutines();
    }

    void OnTriggerEnter(Collider hit)
    {
        //#### PER LA MACCHINA DA SCRIVERE ####
        if (hit.tag == "TastoPressione")
        {
            hit.gameObject.renderer.enabled = true;
            StartCoroutine(AspettaSconfitta());
        }

        //#### PER LE COLLISIONI CON I LASER ######
        if (hit.tag == "Laser")
        {
            // Clearing laserPrimaVolta below stops repeated laser contacts from starting more
            // losses or replaying the sound while it stays false.
            if (cl.laserPrimaVolta == true)
            {
                StartCoroutine(AspettaSconfitta());
                hit.particleSystem.Play();
                cl.PlaySuoniZController(cl.suonoLaser);
                cl.laserPrimaVolta = false;
            }
           

        }

        //#### PER LE COLLISIONI CON LO SPUGNA ####
        if (hit.tag == "Spugna")
        {
            cl.animatorWackos.SetTrigger("Pugno2");


            cl.splatEffect.Play();
            cl.PlaySuoniZController(cl.spugnaColpisce);

            // Returns Wackos to its starting height, keeping its current x and z.
            cl.wackos.transform.position = new Vector3(cl.wackos.transform.position.x, cl.yInizialeWackos, cl.wackos.transform.position.z);
            cl.DecrementaPunti();
            cl.BloccaWackos();
            cl.BloccaLancio(true);

            splash.particleSystem.Play();

            // The sponge is moved to a distant point rather than destroyed.
            hit.gameObject.transform.position = new Vector3(400f, 0f, 400f);




        }

        //#### PER LE COLLISIONI CON IL LAVANDINO ####
        if (hit.tag == "Lavandino")
        {
            
            cl.YouWin();


        }
    }

    //#### PER LE COLLISIONI CON OGGETTO DI IGIENICA ####

    void OnCollisionEnter(Collision hit)
    {


        //COLLISIONE IGIENICA
        if (hit.gameObject.tag == "Igienica")
        {



            cl.animatorWackos.SetTrigger("Pugno2");


            cl.bamEffect.Play();
            cl.SuoniWackos(cl.cartColpisceWac);



            cl.DecrementaPunti();

            if (cl.start == true)
            {

                cl.PosizionaWackosInizioLivello();
            }

            // Velocity is zeroed and the body made kinematic before the move, so physics does not
            // carry the object on from its new position.
            hit.gameObject.rigidbody.velocity = Vector3.zero;
            hit.gameObject.rigidbody.isKinematic = true;
            hit.gameObject.transform.position = new Vector3(500f, 0f, 500f);
        }
    }

    //#### ATTENDE UN RITARDO PER LA SCONFITTA ####
    IEnumerator AspettaSconfitta()
    {
        // YouLose runs 0.1 seconds after the hit, and ResetWacko's StopAllCoroutines cancels it if
        // called within that time.
        yield return new WaitForSeconds (.1f);

        cl.YouLose();
    }
}
