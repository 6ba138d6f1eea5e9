// Stand-in for the host: scene "006" (the parcel in the park): GameControllerPacco on "zController", the parcel
// "Pacco" (PaccoBomba, its blast sphere), the walker (ControllerBersaglioPrimario), the target prefabs
// (BersagliPacco), the hiding wacko (GestWackoParco), the detonators "telecomando"/"idrante" on layer 14,
// the wacko on layer 13, and ControlelrMousePacco on "yMouseController".
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game006Scene
    {
        static GameObject Body(GameObject go, Vector3 size, bool trigger = false)
        {
            go.AddComponent<MeshRenderer>();
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        // A walking figure: animator, collider and a kinematic body (so the park's triggers see it).
        static GameObject Walker(GameObject go)
        {
            Body(go, new Vector3(1, 2, 1));
            go.AddComponent<Animator>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            return go;
        }

        [Scene("006")]
        static void Build()
        {
            var cam = Kit.MainCamera(new Vector3(0, 4, -8), new Vector3(0, 0, 8));
            MiniGameGui.Build("Scorri a destra o a sinistra per spostare il wacko dietro al riparo",
                "Tocca il wacko per nasconderlo quando il passante si gira",
                "Quando il passante e' vicino al pacco tocca il telecomando per farlo esplodere");

            var camGioco = Kit.Point("PosizioneCameraGioco", 0, 4, -8);
            camGioco.transform.LookAt(new Vector3(0, 0, 8));
            var tocca = Kit.Point("PrefabTocca", 0, 1, 6);
            Kit.Obj("Parco");
            var inizio = Kit.Point("Parco/InizioParco", 0, 0, 2);
            var fine = Kit.Point("Parco/FineParco", 0, 0, 20);
            var murettoSx = Kit.Point("Parco/MurettoSx", -9, 0, 10);
            var murettoDx = Kit.Point("Parco/MurettoDx", 9, 0, 10);

            var wacko = Body(Kit.Point("wacko", -1.5f, 0.5f, -1), new Vector3(1, 1, 1));
            wacko.layer = 13;
            wacko.AddComponent<Animator>();
            wacko.AddComponent<Rigidbody>().isKinematic = true;
            var colpito = Kit.Point("wacko/ParticleColpito", -1.5f, 1.2f, -1);
            colpito.AddComponent<ParticleSystem>();
            wacko.AddComponent<GestWackoParco>().particleColpito = colpito;
            var telecomando = Body(Kit.Point("telecomando", 3, 0.5f, -3), new Vector3(1, 1, 1));
            telecomando.layer = 14;
            var idrante = Body(Kit.Point("idrante", -5, 0.5f, 12), new Vector3(1, 1, 1), true);
            idrante.layer = 14;
            Body(Kit.Point("ColliderEsclamativo", 0, 1, 4, "ColliderEsclamativo"), new Vector3(12, 2, 2), true);
            // An obstacle the parcel must not land on, and a bird that the blast sends away.
            Body(Kit.Point("Parco/Panchina", 6, 0.5f, 17, "OverCollisioni"), new Vector3(3, 1, 1)).AddComponent<Rigidbody>().isKinematic = true;
            Body(Kit.Point("Parco/Piccione", -4, 0.2f, 9, "BersaglioNascondi"), new Vector3(0.4f, 0.4f, 0.4f)).AddComponent<Rigidbody>().isKinematic = true;

            var primario = Walker(Kit.Point("BersaglioPrimario", -2.5f, 0, 2.5f, "BersaglioPrimario"));
            var interrogativo = Kit.Point("BersaglioPrimario/PuntoInterrogativo", -2.5f, 2.5f, 2.5f);
            var esclamativo = Kit.Point("BersaglioPrimario/PuntoEsclamativo", -2.5f, 2.5f, 2.5f);
            interrogativo.AddComponent<OrientaAvvisi>();
            esclamativo.AddComponent<OrientaAvvisi>();
            primario.AddComponent<ControllerBersaglioPrimario>();
            var secondari = new[] { Kit.Prefab("Passante1"), Kit.Prefab("Passante2") };
            foreach (var s in secondari) Walker(s).AddComponent<BersagliPacco>();
            var errato = Kit.Prefab("Arrabbiato");
            Walker(errato).AddComponent<BersagliPacco>();

            var pacco = Kit.Point("Pacco", 0, -0.2f, 8);
            pacco.AddComponent<MeshRenderer>();
            var sfera = pacco.AddComponent<SphereCollider>();
            sfera.radius = 3;
            sfera.isTrigger = true;
            Kit.Clips(pacco, "PaccoEsplode:2");
            var pb = pacco.AddComponent<PaccoBomba>();
            pb.bersaglioPrimario = primario;
            pb.materialeBagnata = Kit.Mat("Bagnata");
            pb.effettoSplat = Kit.Point("EffettoSplat", 0, 2, 6);
            pb.idrante = idrante;

            var bambino = Kit.Point("Bambino", 6, 0, 3);
            bambino.AddComponent<Animator>();
            var posGhianda = Kit.Point("Bambino/PosizioneGhianda", 6, 1.5f, 3);
            var ghianda = Body(Kit.Point("Bambino/PosizioneGhianda/Ghianda", 6, 1.5f, 3, "Ghianda"), new Vector3(0.2f, 0.2f, 0.2f), true);

            var mouse = Kit.Point("yMouseController", 0, 0, -7);
            mouse.AddComponent<MeshRenderer>();
            Kit.Clips(mouse, "LuceMouse");
            mouse.AddComponent<AudioSource>();
            var cm = Kit.Fill(mouse.AddComponent<ControlelrMousePacco>());
            cm.CameraPrincipale = cam;
            cm.timeRateHold = 2;

            var musica = Kit.Obj("MusicaLivello", typeof(AudioSource));
            musica.GetComponent<AudioSource>().clip = Kit.Clip("musicaLivello", 30);
            musica.GetComponent<AudioSource>().loop = true;
            musica.GetComponent<AudioSource>().playOnAwake = false;

            var z = Kit.Obj("zController", typeof(AudioSource));
            var gc = Kit.Fill(z.AddComponent<GameControllerPacco>());
            gc.scenaGioco = Kit.Obj("Parco");
            gc.cameraPrincipale = cam.gameObject;
            gc.posizioneCameraGioco = camGioco;
            gc.posizioneCameraPrimario = new[] { Kit.Point("PosizioniCamera/Primario1", -3, 3, -6), Kit.Point("PosizioniCamera/Primario2", 3, 3, -6) };
            gc.centroNuvolette = Kit.Point("CentroNuvolette", 0, 3, 6);
            gc.controlelrMousePacco = cm;
            gc.ArrowSwipeDx = Kit.Point("Frecce/SwipeDx", 1, 1.5f, -1);
            gc.ArrowSwipeSx = Kit.Point("Frecce/SwipeSx", -1, 1.5f, -1);
            gc.ArrowHold = Kit.Point("Frecce/Hold", 0, 1.5f, -1);
            gc.ArrowHoldDx = Kit.Point("Frecce/HoldDx", 1.5f, 1.5f, -1);
            gc.ArrowHoldSx = Kit.Point("Frecce/HoldSx", -1.5f, 1.5f, -1);
            gc.tempo = Kit.Point("TestoTempo", 0, 3, 0).AddComponent<TextMesh>();
            gc.txtPuntiLivello = Kit.Point("TestoPunti", 2, 3, 0).AddComponent<TextMesh>();
            gc.wacko = wacko;
            gc.wackoEspostoDx = Kit.Point("PosizioniWacko/EspostoDx", 1.5f, 0.5f, -1).transform;
            gc.wackoEspostoSx = Kit.Point("PosizioniWacko/EspostoSx", -1.5f, 0.5f, -1).transform;
            gc.wackoNascostoDx = Kit.Point("PosizioniWacko/NascostoDx", 3, 0.5f, -2).transform;
            gc.wackoNascostoSx = Kit.Point("PosizioniWacko/NascostoSx", -3, 0.5f, -2).transform;
            gc.wackoNascostoCentro = Kit.Point("PosizioniWacko/NascostoCentro", 0, 0.5f, -2.5f).transform;
            gc.paccoBomba = pb;
            gc.esplosione = Kit.Point("Esplosione", 0, 1, 8);
            gc.indicatoreEsplosione = Kit.Point("IndicatoreEsplosione", 0, 0, 8).AddComponent<MeshRenderer>();
            gc.entrateBersagli = new[] { Kit.Point("Entrate/Sx", -9, 0, 10), Kit.Point("Entrate/Dx", 9, 0, 10) };
            gc.padreBersagli = Kit.Obj("Bersagli");
            gc.bersaglioPrimario = primario;
            gc.bersaglioSecondario = secondari;
            gc.bersaglioErrato = errato;
            gc.semaforo = Kit.Point("Semaforo", 0, 0, 3);
            gc.puntoInterrogativo = interrogativo;
            gc.puntoEsclamativo = esclamativo;
            gc.murettoSx = murettoSx;
            gc.murettoDx = murettoDx;
            gc.ingressiSx = new[] { Kit.Point("Ingressi/Sx1", -9, 0, 6), Kit.Point("Ingressi/Sx2", -9, 0, 10), Kit.Point("Ingressi/Sx3", -9, 0, 14) };
            gc.ingressiDx = new[] { Kit.Point("Ingressi/Dx1", 9, 0, 6), Kit.Point("Ingressi/Dx2", 9, 0, 10), Kit.Point("Ingressi/Dx3", 9, 0, 14) };
            gc.zInizioParco = inizio;
            gc.zFineParco = fine;
            gc.bambinoAnimator = bambino.GetComponent<Animator>();
            gc.posizioneGhianda = posGhianda;
            gc.ghianda = ghianda;
            gc.nuvolettaBambino = Kit.Point("Bambino/Nuvoletta", 6, 2.5f, 3);
            gc.musicaLivello = musica;
            gc.tempoLivello = 60;
            gc.timeRateScoperto = 5;
            gc.nBersagliSecondari = 8;
            gc.nBersagliErrati = 4;
            gc.timeRateStop = 3;
            gc.timeRateSecondari = 4;
            gc.xParco = 16;
            gc.zParco = 20;
            gc.livello = 1;
            gc.timeRateLancioGhianda = 10;
            gc.puntiPrimario = 100;
            gc.incrementoPuntiPrimario = 20;
            gc.puntiSecondario = 10;
            gc.puntiErrati = 15;
            gc.puntiFineLivello = 50;
            tocca.SetActive(true);
        }
    }
}
