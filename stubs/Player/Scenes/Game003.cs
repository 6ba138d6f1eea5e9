// Stand-in for the host: scene "003" (water balloons): Wackos throws balloons at the girl walking on a 4 x 4 grid and stops the running child with a tap.
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game003
    {
        // The board "Matrice" is 8 wide from x 0 to 8 (cells of 2, centres x 1..7) and its rows run from z 5 to -1;
        // Wackos stands before it at z -4, the child starts behind it and runs along z -4 towards him.
        [Scene("003")]
        static void Build()
        {
            Kit.MainCamera(new Vector3(4, 7, -13), new Vector3(4, 0, 1));
            MiniGameGui.Build("Tieni premuto per muovere Wackos", "Scorri in alto per lanciare il gavettone", "Tocca il bambino per fermarlo");
            Kit.Obj("PrefabTocca");
            Kit.Obj("ContenitorePosizione");
            var matrice = Kit.Obj("Matrice");
            matrice.transform.position = new Vector3(4, 0, 6);
            matrice.transform.localScale = new Vector3(8, 0.1f, 8);
            var lancio = Kit.Obj("Main Camera/TutorialLancio");
            lancio.transform.localPosition = new Vector3(0, -1.5f, 7.5f);
            var bimboTutorial = Kit.Obj("Main Camera/TutorialBambino");

            var ragazza = Kit.Obj("Cicciona", typeof(Animator), typeof(BoxCollider), typeof(GestioneCollisione));
            ragazza.GetComponent<BoxCollider>().isTrigger = true;
            ragazza.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            ragazza.GetComponent<BoxCollider>().size = new Vector3(1.2f, 2, 1.2f);
            // Built in code here. In Unity, this controller would come from an animator controller
            // asset, since RuntimeAnimatorController has no AddState.
            ragazza.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle1", 2, true).AddState("Cammina", 1, true).AddState("Colpita", 1).AddState("Arrabbiata", 1).AddState("Vittoria", 2, true)
                .AddTransition("Any", "Cammina", "triggerCammina").AddTransition("Any", "Idle1", "triggerIdle").AddTransition("Idle1", "Idle1", "triggerIdle")
                .AddTransition("Idle1", "Colpita", "boolColpita").AddTransition("Cammina", "Colpita", "boolColpita")
                .AddTransition("Colpita", "Arrabbiata").AddTransition("Arrabbiata", "Idle1").AddTransition("Any", "Vittoria", "triggerVittoria");
            var splash = Kit.Obj("Cicciona/Splash", typeof(TextMesh));
            Kit.Obj("Cicciona/Splash/Gocce", typeof(ParticleSystem));
            var gc = ragazza.GetComponent<GestioneCollisione>();
            gc.effettoAcqua = Kit.Obj("EffettoAcqua", typeof(ParticleSystem));
            gc.splash = splash.GetComponent<TextMesh>();

            var bambino = Kit.Obj("Bambino", typeof(Animator), typeof(BoxCollider), typeof(Rigidbody), typeof(GestioneBambino));
            bambino.transform.position = new Vector3(10, 0, 8);
            bambino.GetComponent<BoxCollider>().center = new Vector3(0, 0.6f, 0);
            bambino.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1.2f, 0.8f);
            bambino.GetComponent<Rigidbody>().isKinematic = true;
            bambino.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle1", 2, true).AddState("Cammina", 1, true).AddState("Colpito", 1).AddState("Colpisce", 1).AddState("Idle3", 1)
                .AddTransition("Any", "Cammina", "triggerCammina").AddTransition("Any", "Colpito", "triggerColpito").AddTransition("Any", "Colpisce", "triggerColpisce")
                .AddTransition("Any", "Idle3", "triggerIdle3").AddTransition("Any", "Idle1", "triggerIdle1").AddTransition("Idle3", "Idle1");
            var coordinata = Kit.Obj("CoordinataBambino");
            coordinata.transform.position = new Vector3(10, 0, -4);

            var wakos = Kit.Obj("Wakos", typeof(AudioSource), typeof(Animator));
            wakos.transform.position = new Vector3(4, 0, -4);
            wakos.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle", 2, true).AddState("Ride", 2).AddState("Arrabiato", 2).AddState("TestataGavettone", 1).AddState("Pugno2", 1)
                .AddTransition("Any", "Idle", "Idle").AddTransition("Any", "Ride", "Ride").AddTransition("Any", "Arrabiato", "Arrabiato")
                .AddTransition("Any", "TestataGavettone", "TestataGavettone").AddTransition("Any", "Pugno2", "Pugno2")
                .AddTransition("TestataGavettone", "Idle").AddTransition("Pugno2", "Idle");
            var root = Kit.Obj("Wakos/ROOT_WACKOS", typeof(BoxCollider));
            root.GetComponent<BoxCollider>().isTrigger = true;
            root.GetComponent<BoxCollider>().center = new Vector3(0, 0.8f, 0);
            root.GetComponent<BoxCollider>().size = new Vector3(1, 1.6f, 1);
            var mano = Kit.Obj("Wakos/Mano");
            mano.transform.localPosition = new Vector3(0.5f, 1.2f, 0);
            var gavettone = Kit.Obj("Wakos/Mano/gavettone", typeof(SphereCollider), typeof(Rigidbody));
            gavettone.GetComponent<SphereCollider>().isTrigger = true;
            gavettone.GetComponent<SphereCollider>().radius = 0.15f;
            gavettone.GetComponent<Rigidbody>().isKinematic = true;

            // zController: its own AudioSource, then SottoFondo (effects) and Musica, in that order.
            var zc = Kit.Obj("zController", typeof(AudioSource), typeof(GameControllerGioco3), typeof(ControllerInput));
            Kit.Obj("zController/SottoFondo", typeof(AudioSource)).GetComponent<AudioSource>().clip = Kit.Clip("sottofondo");
            Kit.Obj("zController/Musica", typeof(AudioSource)).GetComponent<AudioSource>().clip = Kit.Clip("musica");
            gc.zController = zc;
            bambino.GetComponent<GestioneBambino>().gameController = zc;

            var gm = Kit.Fill(zc.GetComponent<GameControllerGioco3>());
            gm.riga = 4;
            gm.colonna = 4;
            gm.lunghezzaMatrice = matrice;
            gm.distanziatore = Kit.Prefab("Distanziatore", typeof(MeshRenderer));
            gm.posizione = Kit.Prefab("Posizione");
            gm.ragazza = ragazza;
            gm.bambino = bambino;
            gm.coordinataBambino = coordinata;
            gm.wakos = wakos;
            gm.tutorialObj = lancio;
            gm.tutorialObj2 = bimboTutorial;

            var input = zc.GetComponent<ControllerInput>();
            input.swipeMin = 10;
            input.swipeMax = 40;
            input.costanteParabolaGavettone = 8;
            input.velWakos = 6;
            input.velMovimento = 14;
            input.velMirino = 10;
            input.prossimitaGav = 0.04f;
            input.timeCadutaGavettone = 0.25f;
            input.tempoTastoPremuto = 0.2f;
            input.gavettone = gavettone;
            input.wakos = wakos;
            input.effettoAcquaPavimento = Kit.Obj("EffettoAcquaPavimento", typeof(ParticleSystem));
            input.mirino = Kit.Prefab("Mirino", typeof(MeshRenderer));
            input.padreGavettone = mano;
        }
    }
}
