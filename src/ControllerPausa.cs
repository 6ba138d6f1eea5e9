/*
 * Switches the game between paused and running by setting Time.timeScale to 0 or 1 and showing the
 * pause, win or lose panel; winning and losing freeze time like a pause, and TogliGui hides all
 * three panels and restores time.
 */
using UnityEngine;

public class ControllerPausa : MonoBehaviour {
    public GameObject guiPausa, guiHaiVinto, guiHaiPerso;


    void Start() {

    }

    public void inPausa() {
        Time.timeScale = 0;
        guiPausa.SetActive(true);
    }
    public void noPausa() {
        Time.timeScale = 1;
        guiPausa.SetActive(false);
    }

    public void TogliGui() {
        Time.timeScale = 1;
        guiPausa.SetActive(false);
        guiHaiVinto.SetActive(false);
        guiHaiPerso.SetActive(false);
    }

    public void HaiVinto() {
        Time.timeScale = 0;
        guiHaiVinto.SetActive(true);

    }
    // quando finisco la partita per perdita vite
    public void HaiPerso() {
        Time.timeScale = 0;
        guiHaiPerso.SetActive(true);
    }
}
