// Stand-in for the host: scene "002" (the hair dryer): Wackos pours talc from a box over the girl's hair while she is not looking.
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game002
    {
        // The box hangs over the girl: tilted right (acceleration x > 0) the talc falls from its right end onto
        // her hair (BersaglioColpito), tilted left it falls from its left end to the floor (BersaglioMancato).
        [Scene("002")]
        static void Build()
        {
            var cam = Kit.MainCamera(new Vector3(0, 1.8f, -4), new Vector3(0, 1.4f, 0));
            MiniGameGui.Build("Inclina il telefono per versare il talco sui capelli", "Tocca le scintille della lavatrice", "Fermati quando lei si gira!");
            Kit.Obj("PrefabTocca");
            Kit.Obj("PrefabInclina");
            Kit.Obj("ContenitoreTalco");

            var ragazza = Kit.Obj("Ragazza", typeof(Animator));
            // The girl's states and transitions are built in code here. In Unity, a
            // RuntimeAnimatorController has no AddState and comes from an animator controller
            // asset.
            ragazza.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle", 2, true).AddState("LavaDenti", 5).AddState("GuardaAttorno", 3).AddState("SistemaCapelli", 3)
                .AddState("GiraLentamente", 1, true).AddState("Beccato", 2).AddState("Phon", 2).AddState("Win", 2)
                .AddTransition("Any", "LavaDenti", "triggerLavaDenti").AddTransition("LavaDenti", "Idle")
                .AddTransition("Any", "GuardaAttorno", "triggerGuardaAttorno").AddTransition("GuardaAttorno", "Idle")
                .AddTransition("Any", "GiraLentamente", "triggerGiraLentamente").AddTransition("Any", "Beccato", "triggerBeccato")
                .AddTransition("Any", "Phon", "prendiPhon").AddTransition("Phon", "Win", "triggerWin")
                .AddTransition("Any", "Idle", "triggerRitornaIdle").AddTransition("Idle", "Idle", "triggerRitornaIdle");
            var capelli = Kit.Obj("Ragazza/Capelli", typeof(BoxCollider), typeof(BersaglioColpito));
            capelli.transform.position = new Vector3(0.7f, 1.6f, 0);
            capelli.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.3f, 0.8f);
            var pavimento = Kit.Obj("Pavimento", typeof(BoxCollider), typeof(BersaglioMancato));
            pavimento.GetComponent<BoxCollider>().size = new Vector3(10, 0.4f, 10);
            foreach (var bersaglio in new[] { capelli, pavimento })
            {
                bersaglio.GetComponent<BoxCollider>().isTrigger = true;
                Kit.Set(bersaglio.GetComponent(bersaglio == capelli ? "BersaglioColpito" : "BersaglioMancato"), "gameController", Kit.Obj("zController"));
            }
            var talcoCapelli = Kit.Obj("Ragazza/TalcoCapelli");
            var talcoSuiCapelli = Kit.Obj("Ragazza/TalcoSuiCapelli");
            var punto = Kit.Obj("Ragazza/PuntoInterrogativo");
            punto.transform.position = new Vector3(0, 2.2f, 0);
            var spazzolinoMano = Kit.Obj("Ragazza/SpazzolinoMano", typeof(MeshRenderer));
            var spazzolino = Kit.Obj("Lavandino/Spazzolino", typeof(MeshRenderer));

            var scatola = Kit.Obj("Wackos/Scatola");
            scatola.transform.position = new Vector3(0, 2.6f, 0);
            scatola.transform.eulerAngles = new Vector3(0, 0, 90);
            var wackos = Kit.Obj("Wackos", typeof(AudioSource), typeof(Animator));
            wackos.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle", 2, true).AddState("Ride", 2).AddState("Spavento", 1, true).AddState("SiSporge", 1, true).AddState("Arrabiato", 2)
                .AddTransition("Any", "Idle", "Idle").AddTransition("Any", "Ride", "Ride").AddTransition("Any", "Spavento", "Spavento")
                .AddTransition("Any", "SiSporge", "SiSporge").AddTransition("Any", "Arrabiato", "Arrabiato").AddTransition("Ride", "Idle");

            var talco = Kit.Prefab("Talco", typeof(SphereCollider), typeof(Rigidbody));
            talco.tag = "talco";
            talco.GetComponent<SphereCollider>().radius = 0.04f;
            talco.GetComponent<SphereCollider>().isTrigger = true;

            var lavatrice = Kit.Obj("Lavatrice", typeof(AudioSource));
            lavatrice.transform.position = new Vector3(-1.6f, 0, 0);
            var scintille = new GameObject[3];
            for (int i = 0; i < scintille.Length; i++)
            {
                scintille[i] = Kit.Obj("Lavatrice/Scintilla" + i, "Scintilla", typeof(BoxCollider), typeof(ParticleSystem));
                scintille[i].transform.position = new Vector3(-1.6f + i * 0.3f, 0.9f - i * 0.2f, -0.4f);
                scintille[i].GetComponent<BoxCollider>().size = Vector3.one * 0.25f;
            }
            Kit.Clips(lavatrice, "anim_lavatrice_simo");
            var fon = Kit.Obj("Lavandino/Phon", typeof(BoxCollider));
            Kit.Clips(fon, "animation_phon");
            var fonAnimato = Kit.Obj("Lavandino/PhonAnimato", typeof(Animator));
            fonAnimato.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("PosIniziale", 1, true).AddState("Phon", 2).AddState("Win", 2)
                .AddTransition("Any", "Phon", "prendiPhon").AddTransition("Any", "Win", "triggerWin").AddTransition("Any", "PosIniziale", "triggerRitornaIdle");

            // zController: its own AudioSource, then SottoFondo (effects) and Musica, in that order.
            var zc = Kit.Obj("zController", typeof(AudioSource), typeof(GameControllerGioco2), typeof(GameController2Gioco2), typeof(Livello));
            Kit.Obj("zController/SottoFondo", typeof(AudioSource)).GetComponent<AudioSource>().clip = Kit.Clip("sottofondo");
            Kit.Obj("zController/Musica", typeof(AudioSource)).GetComponent<AudioSource>().clip = Kit.Clip("musica");
            var gm = Kit.Fill(zc.GetComponent<GameControllerGioco2>());
            gm.scintille = scintille;
            gm.ragazza = ragazza;
            gm.talco = talco;
            gm.scatola = scatola;
            gm.wackos = wackos;
            gm.talcoCapelli = talcoCapelli;
            gm.talcoSuiCapelli = talcoSuiCapelli;
            gm.gestAcc = Kit.Obj("GestureInclina");
            gm.gestTap = Kit.Obj("GestureTocca");
            gm.frequenza = 10;
            gm.limiteTalcoDentro = 60;
            gm.tempoGioco = 40;
            gm.tolleranzaAcc = 0.3f;
            var gm2 = Kit.Fill(zc.GetComponent<GameController2Gioco2>());
            gm2.fon = fon;
            gm2.fonConAnimator = fonAnimato;
            gm2.lavatrice = lavatrice;
            gm2.spazzolino_orig = spazzolino;
            gm2.spazzolino_mano = spazzolinoMano;
            gm2.puntoInterrogativo = punto;
            gm2.mainCamera = cam;
            gm2.tempoPrimaDiVoltarsi = 2;
            gm2.tempoPrimaDiRiposo = 2;
        }
    }
}
