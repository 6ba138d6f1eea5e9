// Stand-in for the host: scene "005" (the jack-in-the-box): GameControllerPupazzo on "zController", the spring
// "Molla" (ControllerMolla), the monster on its head (TestaMolla), the crank, the lid, the wacko's jump points
// tagged by swipe direction, the arrows, and MouseController on "yMouseController".
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game005Scene
    {
        static GameObject Shown(string path, float x, float y, float z)
        {
            var go = Kit.Point(path, x, y, z);
            go.AddComponent<MeshRenderer>();
            return go;
        }

        [Scene("005")]
        static void Build()
        {
            var cam = Kit.MainCamera(new Vector3(0, 3, -8), new Vector3(0, 1.5f, 0));
            MiniGameGui.Build("Trascina su e giu' per girare la manovella e caricare la molla",
                "Quando il coperchio si apre tocca lo schermo per riempire la barra",
                "Quando compare una freccia fai uno swipe nella sua direzione");

            var tap = Kit.Point("PosizioneCameraTap", 0, 2.5f, -5);
            tap.transform.LookAt(new Vector3(0, 1.5f, 0));
            var anim = Kit.Point("PosizioneCameraAnim", 0, 4, -10);
            anim.transform.LookAt(new Vector3(0, 2, 0));

            var scatola = Shown("Scatola", 0, 0, 0);
            Kit.Clips(scatola, "AnimScatolaInTap", "AnimScatolaNord", "AnimScatolaSud", "AnimScatolaEst", "AnimScatolaOvest", "AnimScatolaFerma");
            var coperchio = Shown("Scatola/Coperchio", 0, 1, 0);
            var manovella = Shown("Scatola/Manovella", 1, 0.5f, 0);
            Kit.Clips(manovella, "AnimManovellaGiro:0.66");
            var riferimento = Kit.Point("Scatola/Manovella/Riferimento", 1, 0.8f, 0);

            var molla = Shown("Molla", 0, 0.5f, 0);
            molla.AddComponent<ControllerMolla>();
            molla.transform.localScale = new Vector3(0.3f, 1, 0.3f);
            Kit.Clips(molla, "MollaFerma", "Molleggia");
            var testa = Kit.Point("Molla/PosizioneTesta", 0, 1.5f, 0);
            var mostro = Shown("Mostro", 0, 1.5f, 0);
            Kit.Clips(mostro, "IdleMostro", "EntraScatola:1.5");
            mostro.AddComponent<TestaMolla>().posizioneTestaMolla = testa;

            var wacko = Shown("Wacko", 1.3f, 0.8f, 0);
            wacko.AddComponent<Animator>();
            var vecchia = Shown("Vecchia", -3, 0, 2);
            vecchia.AddComponent<Animator>();

            var gestTop = Shown("GestTop", 2.5f, 3, 0);
            var gestDown = Shown("GestDown", 2.5f, 1, 0);
            var posizioni = new[]
            {
                Kit.Point("PosizioniWacko/Nord", 0, 3.2f, 0, "VericalePositivo"),
                Kit.Point("PosizioniWacko/Sud", 0, 1.2f, -1, "VerticaleNegativo"),
                Kit.Point("PosizioniWacko/Est", 1.2f, 2.2f, 0, "OrizzontalePositivo"),
                Kit.Point("PosizioniWacko/Ovest", -1.2f, 2.2f, 0, "OrizzontaleNegativo"),
                Kit.Point("PosizioniWacko/Riposo", 0, 2.2f, 0),
            };
            var frecce = new[] { Shown("Frecce/Nord", 0, 3.6f, 0), Shown("Frecce/Sud", 0, 0.8f, -1), Shown("Frecce/Est", 1.6f, 2.2f, 0), Shown("Frecce/Ovest", -1.6f, 2.2f, 0) };
            var allarme = Shown("Frecce/Allarme", 0, 2.8f, -1);
            var frecciaTap = Shown("Frecce/Tap", 0.6f, 1.8f, -1);

            var particle = Kit.Point("ParticleVittoria", 0, 3, 0);
            particle.AddComponent<ParticleSystem>();
            var musica = Kit.Obj("MusicaLivello", typeof(AudioSource));
            musica.GetComponent<AudioSource>().clip = Kit.Clip("musicaLivello", 30);
            musica.GetComponent<AudioSource>().loop = true;
            musica.GetComponent<AudioSource>().playOnAwake = false;

            var mouse = Kit.Point("yMouseController", 0, 0, -7);
            var mc = mouse.AddComponent<MouseController>();
            mc.CameraPrincipale = cam;

            var z = Kit.Obj("zController", typeof(AudioSource));
            var gc = Kit.Fill(z.AddComponent<GameControllerPupazzo>());
            gc.wackoAnimator = wacko.GetComponent<Animator>();
            gc.CameraPrincipale = cam;
            gc.posizioneCameraTap = tap;
            gc.posizioneCameraAnim = anim;
            gc.mostro = mostro;
            gc.molla = molla;
            gc.mouseController = mouse;
            gc.posizioneMouse = mouse;
            gc.vecchia = vecchia;
            gc.wacko = wacko;
            gc.posizioneWackoStart = Kit.Point("PosizioneWackoStart", 1.3f, 0.8f, 0);
            gc.posizioneVittoriaWacko = Kit.Point("PosizioneVittoriaWacko", 0, 4, -1);
            gc.posizioneWackoLanciato = Kit.Point("PosizioneWackoLanciato", 4, 3, 3);
            gc.vetPosizioniWacko = posizioni;
            gc.arrow = frecce;
            gc.gestTop = gestTop;
            gc.gestDown = gestDown;
            gc.alertArrow = allarme;
            gc.arrowTap = frecciaTap;
            gc.manovella = manovella;
            gc.riferimentoManovella = riferimento;
            gc.coperchioScatola = coperchio;
            gc.coperchioScatolaAnimazioni = scatola;
            gc.particleVittoria = particle;
            gc.musicaLivello = musica;
            gc.tempoPartita = 60;
            gc.maxErroriPartita = 3;
            gc.nSwipeT = 10;
            gc.nSwipeSezione = new[] { 1, 2 };
            gc.nSizeSezione = new[] { 1f, 0.5f };
            gc.timeRateRipristinaMolla = 2;
            gc.stepMollaUp = 0.02f;
            gc.stepMollaDown = 5;
            gc.timeRatePosizone = 1;
            gc.timeRateArrow = 2;
            gc.timeSaltoWacko = 1;
            gc.nTapScatola = 10;
            gc.timeVelGest = 2;
            gc.puntiTap = 10;
            gc.puntiSwipe = 100;
            gc.puntiFineLivello = 500;
        }
    }
}
