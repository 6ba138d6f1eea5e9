// Stand-in for the host: the mini-game scene "010" (the fridge to set in order, the lever that drops the ball onto the trumpet).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game010
    {
        static readonly string[] Pezzi = { "Nutella", "Latte", "Burro", "Formaggio", "Succo", "Yogurt" };

        // The camera faces the open fridge on the plane z = 0: the bottom shelf (left) ends at x = -5.5, the
        // top shelf spans x -6..-4 at y 3.5, under it on the right an open drawer lets a piece fall to the floor.
        // Right of the fridge the ball's chute: the ball at y 5.5, the two stoppers, the trumpet at the bottom.
        // Further right the lever and the buttons.
        [Scene("010")]
        static void Build()
        {
            var cam = Kit.MainCamera(new Vector3(-5.7f, 3.7f, -13), new Vector3(-5.7f, 3.7f, 0));
            var inizio = Kit.Obj("PosizioneCameraInizio");
            inizio.transform.position = cam.transform.position;
            inizio.transform.rotation = cam.transform.rotation;
            var fine = Kit.Obj("PosizioneCameraFine");
            fine.transform.position = new Vector3(-3, 3, -11);
            fine.transform.LookAt(new Vector3(-4, 1, 0));
            MiniGameGui.Build("Trascina ogni cosa al suo posto", "Tira la leva");

            var gc = Kit.Fill(Kit.Obj("zController", typeof(AudioSource)).AddComponent<GameControllerTromba>());
            gc.CameraPrincipale = cam;
            gc.posizioneCameraInizio = inizio;
            gc.PosizioneCameraFine = fine;
            gc.musicaLivello = Kit.Obj("MusicaLivello", typeof(AudioSource));
            gc.frigo = Kit.Obj("Frigo");
            gc.frigo.transform.position = new Vector3(-5.7f, 0, 2);
            Solid("Frigo/RipianoBasso", new Vector3(-6.5f, 1, 0), new Vector3(2, 1, 1.2f));
            Solid("Frigo/RipianoAlto", new Vector3(-5, 3.25f, 0), new Vector3(2, 0.5f, 1.2f));
            gc.antaDx = Kit.Obj("Frigo/AntaDx");
            Kit.Clips(gc.antaDx, "AntaDx");
            gc.antaSx = Kit.Obj("Frigo/AntaSx");
            Kit.Clips(gc.antaSx, "AntaSx");
            var pavimento = Trigger("Pavimento", new Vector3(-4, -1, 0), new Vector3(20, 1, 6));
            pavimento.tag = "OverCollisioni";

            gc.leva = Kit.Obj("leva", typeof(BoxCollider));
            gc.leva.layer = 14;
            gc.leva.transform.position = new Vector3(-1.5f, 3.7f, 0);
            gc.leva.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
            Kit.Clips(gc.leva, "Leva");
            gc.btnSos = Kit.Obj("BottoneSOS", typeof(BoxCollider), typeof(ParticleSystem));
            gc.btnSos.transform.position = new Vector3(1.5f, 7, 0);
            Kit.Clips(gc.btnSos, "Sos");
            Kit.Obj("TxtAiuto", typeof(TextMesh), typeof(BoxCollider), typeof(TxtAiuto)).transform.position = new Vector3(1.5f, 5, 0);
            Kit.Obj("TxtGoSfera", typeof(TextMesh), typeof(BoxCollider), typeof(TxtGoSfera)).transform.position = new Vector3(1.5f, 1, 0);
            gc.aiutiRimasti = Kit.Obj("AiutiRimasti", typeof(TextMesh)).GetComponent<TextMesh>();
            gc.puntiTotale = Kit.Obj("PuntiTotale", typeof(TextMesh)).GetComponent<TextMesh>();

            gc.uomo = Kit.Obj("Uomo", typeof(Animator));
            gc.uomo.transform.position = new Vector3(3, 0, -2);
            gc.uomo.transform.eulerAngles = new Vector3(0, 180, 0);
            gc.posizioneArrivo = Kit.Obj("PosizioneArrivo");
            gc.posizioneArrivo.transform.position = new Vector3(-3.5f, 0, 1);
            gc.posizioneArrivo.transform.eulerAngles = new Vector3(0, 250, 0);
            gc.posizioneSpavento = Kit.Obj("PosizioneSpavento");
            gc.posizioneSpavento.transform.eulerAngles = new Vector3(0, 150, 0);
            gc.wacko = Kit.Obj("Wacko", typeof(Animator));
            gc.posizioneWackoStart = Kit.Obj("PosizioneWackoStart");
            gc.posizioneWackoStart.transform.position = new Vector3(-9, 0, -1);
            gc.posizioneWackoVittoria = Kit.Obj("PosizioneWackoVittoria");
            gc.posizioneWackoVittoria.transform.position = new Vector3(-8, 0, -2);
            gc.bidoncino = Kit.Obj("Bidoncino");
            gc.partenzaBidoncino = Kit.Obj("PartenzaBidoncino");
            gc.arrivoBidoncino = Kit.Obj("ArrivoBidoncino");
            gc.particleCalcio = Kit.Obj("ParticleCalcio", typeof(ParticleSystem));
            gc.trombaDx = Kit.Obj("TrombaDx");
            Kit.Clips(gc.trombaDx, "Suona");
            gc.trombaSx = Kit.Obj("TrombaSx");
            Kit.Clips(gc.trombaSx, "Suona");
            gc.effettoUova = Kit.Obj("EffettoUova");
            gc.tutorialObj1 = Kit.Obj("Tutorial1");
            gc.tutorialObj2 = Kit.Obj("Tutorial2");

            // The pointer: MouseControllerTromba drags the pieces and reads the lever and the SOS button; the
            // outlines talk to ControllerMouseTronba beside it; the trail follows the finger.
            var vuota = Kit.Obj("TransformVuota", typeof(Rigidbody));
            vuota.GetComponent<Rigidbody>().useGravity = false;
            var mouse = Kit.Obj("yMouseController", typeof(MeshRenderer), typeof(Light));
            var mct = mouse.AddComponent<MouseControllerTromba>();
            mct.CameraPrincipale = cam;
            mct.tranformVuota = vuota.transform;
            mct.timeRateHold = 0.3f;
            mct.ombraGen = Kit.Obj("OmbraGen");
            mct.trialRender = Kit.Obj("TrialRender", typeof(TrailRenderer));
            mct.trialRender.AddComponent<DisegnoMouse>().CameraPrincipale = cam;
            var cmt = mouse.AddComponent<ControllerMouseTronba>();
            cmt.CameraPrincipale = cam;
            cmt.tranformVuota = vuota.transform;
            cmt.timeRateHold = 0.3f;

            gc.goLivelli = new GameObject[Pezzi.Length];
            for (int n = 1; n <= Pezzi.Length; n++) gc.goLivelli[n - 1] = Livello(n);
            gc.sfera = gc.goLivelli[0].transform.Find("Sfera").gameObject;
            gc.livelloPartenza = 1;
            gc.timeMaxLivello = 60;
            gc.nStelleLivello = 3;
            gc.puntiLivelloBase = 1000;
            gc.incrementoPuntiErrore = 100;
            gc.puntiAiuto = 200;
            gc.puntiMossa = 10;
            gc.maxPuntiLivello = 2000;
        }

        // Level n: one piece on the bottom shelf whose outline is on the top shelf, the ball, the stoppers and the trumpet.
        static GameObject Livello(int n)
        {
            string root = "FrigoLivello" + n, nome = Pezzi[n - 1];
            var livello = Kit.Obj(root);
            var pf = livello.AddComponent<PosizioniFrigo>();

            var pezzo = Kit.Obj(root + "/" + nome, "Elemento", typeof(BoxCollider), typeof(Rigidbody));
            pezzo.transform.position = new Vector3(-6.8f, 2, 0);
            var ge = pezzo.AddComponent<GestElemento>();
            ge.effettoBlob = Kit.Obj(root + "/" + nome + "Blob");
            ge.particleCollisione = Kit.Obj(root + "/" + nome + "Collisione");
            ge.particleRottura = Kit.Obj(root + "/" + nome + "Rottura");

            var sagoma = Trigger(root + "/" + nome + "Sagoma", new Vector3(-5, 4, 0), Vector3.one);
            var sp = sagoma.AddComponent<SuggerimentoPosizione>();
            sp.partiElemento = new[] { sagoma.AddComponent<MeshRenderer>() };
            sp.partiElemento[0].enabled = false;
            sp.colliderAiuto = Kit.Obj(root + "/" + nome + "Sagoma/ColliderAiuto");
            sp.colliderAiuto.SetActive(false);

            var sfera = Kit.Obj(root + "/Sfera", "Sfera", typeof(SphereCollider), typeof(Rigidbody));
            sfera.transform.position = new Vector3(-3.3f, 5.5f, 0);
            sfera.GetComponent<SphereCollider>().radius = 0.4f;
            sfera.GetComponent<SphereCollider>().isTrigger = true;
            sfera.GetComponent<Rigidbody>().isKinematic = true;
            pf.stopper1 = Stopper(root + "/Stopper1", new Vector3(-3.3f, 4.5f, 0), sfera);
            pf.stopper2 = Stopper(root + "/Stopper2", new Vector3(-3.3f, 3, 0), sfera);

            pf.trombaLivello = Solid(root + "/Tromba", new Vector3(-3.3f, 1, 0), new Vector3(1, 1, 1));
            pf.atitvatromba = pf.trombaLivello.AddComponent<AttivaTromba>();
            pf.atitvatromba.trombetta = Kit.Obj(root + "/Tromba/Trombetta");
            Kit.Clips(pf.atitvatromba.trombetta, "Suona");
            pf.atitvatromba.effettoAria = Kit.Obj(root + "/Tromba/Aria", typeof(ParticleSystem));
            // Where the chute ends, past the trumpet.
            Trigger(root + "/Uscita", new Vector3(-3.3f, -3, 0), new Vector3(1, 1, 1)).AddComponent<LivellosuperaetoFrigo>();

            pf.areaGioco = Trigger(root + "/AreaGioco", new Vector3(-5.7f, 3.7f, 0), new Vector3(3.6f, 4.6f, 2));
            pf.areaGioco.AddComponent<VerificaAreaGiocoTromba>();
            pf.elementiFrigo = new[] { pezzo, sfera };
            pf.elementiSagomeSuggerimenti = new[] { sagoma };
            pf.elementiInGioco = new[] { pezzo };
            pf.elementiFuorigioco = new GameObject[0];
            livello.SetActive(false);
            return livello;
        }

        // A stopper holds the ball; its sensor shows the hit.
        static GameObject Stopper(string path, Vector3 position, GameObject sfera)
        {
            var stopper = Solid(path, position, new Vector3(1, 0.5f, 1));
            var stop = Trigger(path + "/Sensore", position, new Vector3(1.2f, 1.2f, 1.2f)).AddComponent<ElementoStop>();
            stop.sfera = sfera;
            stop.effettoCollisione = Kit.Obj(path + "/Effetto");
            stop.effettoCollisione.SetActive(false);
            return stopper;
        }

        static GameObject Solid(string path, Vector3 position, Vector3 size)
        {
            var go = Kit.Obj(path, typeof(BoxCollider));
            go.transform.position = position;
            go.GetComponent<BoxCollider>().size = size;
            return go;
        }

        // Triggers are out of the rays' way ("Ignore Raycast").
        static GameObject Trigger(string path, Vector3 position, Vector3 size)
        {
            var go = Solid(path, position, size);
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.layer = 2;
            return go;
        }
    }
}
