// Stand-in for the host: the mini-game scene "009" (the mice from the burrows, the traps on the floor, the gun that shoots them, the wardrobe).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game009
    {
        // The room seen from above and behind the gun at (0,1,0): it shoots along +z. The burrows are on the
        // far wall (mice run toward the gun) and on the two side walls (mice run across), in line with the
        // trap grid: columns x = -4..4, rows z = 8..2, two units apart. Everything that runs is at y = 1.
        [Scene("009")]
        static void Build()
        {
            Kit.MainCamera(new Vector3(0, 12, -6), new Vector3(0, 0, 7));
            var end = Kit.Obj("CameraEndPos");
            end.transform.position = new Vector3(0, 5, -3);
            end.transform.LookAt(new Vector3(0, 1, 12));
            MiniGameGui.Build("Spara ai topi", "Non farli finire nelle trappole");

            var gc = Kit.Fill(Kit.Obj("zController", typeof(AudioSource)).AddComponent<ControllerGame9>());
            gc.musica = Kit.Obj("Musica", typeof(AudioSource)).GetComponent<AudioSource>();

            var pavimento = Kit.Obj("Stanza/Pavimento", typeof(BoxCollider));
            pavimento.transform.position = new Vector3(0, 0, 6);
            pavimento.GetComponent<BoxCollider>().size = new Vector3(16, 1, 18);
            // Inside the room a mouse starts to look ahead (AttivazioneTopo); at its walls mice and bullets leave play (Collisioni).
            Box("Stanza/AreaTopi", new Vector3(0, 1, 6), new Vector3(14, 0.2f, 16), typeof(AttivazioneTopo));
            Box("Stanza/MuroFondo", new Vector3(0, 1, 15), new Vector3(20, 3, 1), typeof(Collisioni));
            Box("Stanza/MuroVicino", new Vector3(0, 1, -3), new Vector3(20, 3, 1), typeof(Collisioni));
            Box("Stanza/MuroSx", new Vector3(-8, 1, 6), new Vector3(1, 3, 20), typeof(Collisioni));
            Box("Stanza/MuroDx", new Vector3(8, 1, 6), new Vector3(1, 3, 20), typeof(Collisioni));

            gc.tane = new GameObject[9];
            for (int i = 0; i < 3; i++)
            {
                gc.tane[i] = Kit.Obj("Tane/Fondo" + i);
                gc.tane[i].transform.position = new Vector3(-2 + 2 * i, 1, 12);
                gc.tane[3 + i] = Kit.Obj("Tane/Sinistra" + i);
                gc.tane[3 + i].transform.position = new Vector3(-6.5f, 1, 8 - 2 * i);
                gc.tane[6 + i] = Kit.Obj("Tane/Destra" + i);
                gc.tane[6 + i].transform.position = new Vector3(6.5f, 1, 8 - 2 * i);
            }
            gc.lunghezzaMatrice = Kit.Obj("LunghezzaMatrice");
            gc.lunghezzaMatrice.transform.position = new Vector3(0, 1, 9);
            gc.lunghezzaMatrice.transform.localScale = new Vector3(10, 1, 1);
            gc.riga = 4;
            gc.colonna = 5;
            gc.posizione = Kit.Prefab("Posizione");
            Kit.Obj("Posizioni");
            Kit.Obj("ContenitoreTrappole");
            Kit.Obj("Pooling");
            Kit.Obj("Topi");

            gc.trappola = Kit.Prefab("Trappola", typeof(BoxCollider));
            gc.trappola.tag = "Trappola";
            gc.trappola.GetComponent<BoxCollider>().isTrigger = true;
            Kit.Clips(gc.trappola, "animationTrappola");
            gc.trappolaScherzo = Kit.Obj("TrappolaScherzo");
            Kit.Clips(gc.trappolaScherzo, "animationTrappola");

            gc.corpoFucile = Kit.Obj("Fucile");
            gc.corpoFucile.transform.position = new Vector3(0, 1, 0);
            gc.boccaFucile = Kit.Obj("Fucile/Bocca");
            gc.boccaFucile.transform.localPosition = new Vector3(0, 0, 1);
            gc.bullet = Kit.Prefab("Bullet", typeof(SphereCollider), typeof(Rigidbody));
            gc.bullet.tag = "Bullet";
            gc.bullet.GetComponent<SphereCollider>().isTrigger = true;
            gc.bullet.GetComponent<Rigidbody>().useGravity = false;
            Kit.Clips(gc.bullet, "Proiettile");

            // A mouse: ControllerTopo, its trap seat "posTrappola" and its hit effect "Colpito".
            gc.topo = Kit.Prefab("Topo", typeof(BoxCollider), typeof(Rigidbody), typeof(Animator), typeof(ControllerTopo));
            gc.topo.tag = "Topo";
            gc.topo.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
            gc.topo.GetComponent<Rigidbody>().useGravity = false;
            gc.topo.GetComponent<Rigidbody>().freezeRotation = true;
            new GameObject("posTrappola").transform.SetParent(gc.topo.transform, false);
            var colpito = new GameObject("Colpito");
            colpito.AddComponent<ParticleSystem>();
            colpito.transform.SetParent(gc.topo.transform, false);
            Host.MakePrefab(gc.topo);

            Kit.Obj("uomo", typeof(Animator), typeof(AudioSource)).transform.position = new Vector3(-4, 1, -1);
            gc.posBersaglioCamminata = Kit.Obj("PosBersaglioCamminata");
            gc.posBersaglioCamminata.transform.position = new Vector3(-6, 1, -1);
            Kit.Obj("mostro").transform.position = new Vector3(0, 2, 16);
            gc.targetMostroCaduta = Kit.Obj("TargetMostroCaduta");
            gc.targetMostroCaduta.transform.position = new Vector3(0, 0.5f, 13);
            Kit.Clips(Kit.Obj("ANTADX/anta_dx"), "shockAnta");
            Kit.Clips(Kit.Obj("ANTASX/anta_sx"), "shockAnta");
            Kit.Clips(Kit.Obj("sveglia"), "animationSveglia");
            Kit.Obj("zZz");
            gc.bam = Kit.Obj("Bam", typeof(ParticleSystem));
            gc.wackos = Kit.Obj("Wackos", typeof(Animator), typeof(AudioSource));
            gc.tutorialObj = Kit.Obj("Main Camera/TutorialSwipe");

            gc.swipMin = 10;
            gc.minAngArm = 0;
            gc.maxAngArm = 90;
            gc.rateo = 2;
            gc.r = 10;
            gc.forzaBullet = 40;
            gc.tempoLimiteTrappola = 3;
        }

        static void Box(string path, Vector3 position, Vector3 size, System.Type script)
        {
            var go = Kit.Obj(path, typeof(BoxCollider), script);
            go.transform.position = position;
            go.GetComponent<BoxCollider>().size = size;
            go.GetComponent<BoxCollider>().isTrigger = true;
        }
    }
}
