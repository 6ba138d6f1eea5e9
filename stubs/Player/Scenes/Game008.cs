// Stand-in for the host: the mini-game scene "008" (the sleeper, the falling glasses and the clock wound by swipes on its gear).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game008
    {
        // The camera looks at the room from (0,0,-10): the cupboard on the left, the sleeper under the tap, the clock's gear on the right.
        [Scene("008")]
        static void Build()
        {
            Kit.MainCamera(new Vector3(0, 0, -10), Vector3.zero);
            Kit.Obj("CameraEndPos").transform.position = new Vector3(2, 1, -6);
            MiniGameGui.Build("Prendi i bicchieri", "Gira la sveglia");

            var gc = Kit.Fill(Kit.Obj("zController", typeof(AudioSource)).AddComponent<GameController8>());
            gc.musica = Kit.Obj("Musica", typeof(AudioSource)).GetComponent<AudioSource>();
            gc.posBottiglie = new GameObject[3];
            for (int i = 0; i < 3; i++)
                (gc.posBottiglie[i] = Kit.Obj("Credenza/PosBottiglia" + (i + 1))).transform.position = new Vector3(-7 + 2 * i, 4, 0);
            Kit.Obj("ContenitoreBottiglia");
            Kit.Clips(Kit.Obj("Credenza/anta_dx"), "animationAntaDx");
            Kit.Clips(Kit.Obj("Credenza/anta_sx"), "animationAntaSx");
            gc.bicchiere1 = Bicchiere("Bicchiere1");
            gc.bicchiere2 = Bicchiere("Bicchiere2");
            gc.cuscino = Kit.Prefab("Cuscino");
            Kit.Clips(gc.cuscino, "Take 001");
            gc.goccia = Kit.Prefab("Goccia", typeof(SphereCollider), typeof(Rigidbody));
            gc.goccia.tag = "Goccia";
            gc.goccia.GetComponent<SphereCollider>().radius = 0.4f;
            Kit.Obj("PosGoccia").transform.position = new Vector3(3, 4, 0);
            gc.vasca = Kit.Obj("Vasca");
            gc.vasca.transform.position = new Vector3(3, -5, 0);

            // The floor: a glass that reaches it breaks.
            var pavimento = Kit.Obj("Stanza/Pavimento", typeof(BoxCollider), typeof(CollisioniStanza));
            pavimento.transform.position = new Vector3(0, -5, 0);
            pavimento.GetComponent<BoxCollider>().size = new Vector3(40, 1, 10);
            pavimento.GetComponent<BoxCollider>().isTrigger = true;

            // The sleeper under the tap: a drop that reaches him wakes him.
            gc.bersaglio = Kit.Obj("Uomo", typeof(Animator), typeof(AudioSource), typeof(BoxCollider), typeof(CollisioneBersaglio));
            gc.bersaglio.transform.position = new Vector3(3, -3, 0);
            gc.bersaglio.GetComponent<BoxCollider>().size = new Vector3(3, 1, 1);
            gc.bersaglio.GetComponent<BoxCollider>().isTrigger = true;
            Kit.Obj("Uomo/ossa_uomo");
            Kit.Obj("PositionBersaglioCamminata").transform.position = new Vector3(-3, -3, 0);
            Kit.Obj("zZz");

            // The clock: the hands and the gear that the swipes turn.
            gc.pivotOra = Kit.Obj("Orologio/PivotOra");
            gc.pivotMin = Kit.Obj("Orologio/PivotMin");
            var ingranaggio = Kit.Obj("Orologio/Ingranaggio", "Ingranaggio", typeof(BoxCollider));
            ingranaggio.transform.position = new Vector3(7, 0, 0);
            ingranaggio.GetComponent<BoxCollider>().size = new Vector3(3, 8, 1);
            Kit.Clips(Kit.Obj("sveglia"), "animationSveglia");
            Kit.Clips(Kit.Obj("Canna"), "Take 001");
            gc.wackos = Kit.Obj("Wackos", typeof(Animator), typeof(AudioSource));

            gc.bicchierePreso = Kit.Obj("ParticellareBicchierePreso", typeof(ParticleSystem));
            gc.bicchiereCaduto = Kit.Obj("ParticellareBicchiereCaduto", typeof(ParticleSystem));
            gc.gmParticellaGoccia = Kit.Obj("ParticellareGoccia", typeof(ParticleSystem));
            Kit.Obj("Frammenti");
            gc.svegliaHud = Kit.Obj("SvegliaHud");
            gc.gestSveglia = Kit.Obj("GestSveglia");
            Kit.Clips(gc.gestSveglia, "animSveglia");
            gc.gestTap = Kit.Obj("GestTap");
            Kit.Obj("PrefabTrascina");

            gc.swipMin = 15;
            gc.dragBottiglia = 3;
            gc.dragGoccia = 3;
            gc.cadenzaGocciaMin = 5;
            gc.cadenzaGocciaMax = 7;
        }

        // A glass: tapped it is caught, on the floor it breaks.
        static GameObject Bicchiere(string name)
        {
            var go = Kit.Prefab(name, typeof(BoxCollider), typeof(Rigidbody));
            go.tag = "Bicchiere";
            return go;
        }
    }
}
