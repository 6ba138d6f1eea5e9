// Stand-in for the host: the "AR_Start" scene, the card scanner (arGUI, one root per card game with its arController, 40 card handlers).
using System;
using UnityEngine;
using Vuforia;

namespace WackAttackPlayer
{
    static class ArStartScene
    {
        [Scene("AR_Start")]
        static void Build()
        {
            // `track N` / `lose N`: the camera finds or loses card N (1..40); a script's exception is logged as Unity would.
            Player.Tracker = (n, found) =>
            {
                bool heard;
                try { heard = found ? Trackable.Track(n) : Trackable.Lose(n); }
                catch (Exception e) { Host.Errors.Add(e); Debug.LogError(e.GetType().Name + ": " + e.Message); return; }
                if (!heard) Host.Print("no card " + n + " in this scene");
            };

            // The first prototype of the scanner: startController's "Gioca" button, shown while a card's
            // targetTaken renderer is on. It comes first so that targetTaken finds it as "zController".
            Kit.Obj("zController", typeof(startController));
            Gui("Gioca", 0.5f, 0.12f);

            // The ARCamera here is a plain Unity camera, tagged MainCamera and fixed at (0, 150,
            // -150) facing the origin; it carries no Vuforia behaviour, so no device camera moves
            // it or feeds it video.
            var ar = Kit.MainCamera(new Vector3(0, 150, -150), Vector3.zero, "ARCamera");
            Kit.Obj("ARCamera/CameraLive", typeof(MeshRenderer), typeof(cameraLive)).transform.localPosition = new Vector3(0, 0, 900);
            ar.farClipPlane = 1000;
            Kit.Obj("LoadCamera", typeof(Camera));
            Kit.Obj("LoadAnim");

            // "GUI": arGUI with the scan hints, exit and skip buttons, and the play box with its three buttons.
            var gui = Kit.Obj("GUI", typeof(AudioSource));
            foreach (var n in new[] { "GuiInquadra", "GuiInquadraText", "Loading", "GuiFuoco" }) Gui("GUI/" + n, 0.5f, 0.5f);
            Gui("GUI/ExitButton", 1f, 1f);
            Gui("GUI/SkipButton", 0.85f, 0.08f);
            Kit.Obj("GUI/GuiBoxGioca");
            foreach (var n in new[] { "GuiSfondo", "GuiBlu", "GuiIcona", "GuiForza" }) Gui("GUI/GuiBoxGioca/" + n, 0.5f, 0.5f);
            Kit.Obj("GUI/GuiBoxGioca/GuiBravo", typeof(GUIText));
            Texts("GUI/GuiBoxGioca/GuiBravo", 4, "");
            var buttons = new[] { "GuiVaialgioco", "Vai al gioco", "GuiWackattacca", "Wack'attacca", "GuiInquadraNuovaCard", "Inquadra nuova card" };
            for (int i = 0; i < buttons.Length; i += 2)
            {
                Gui("GUI/GuiBoxGioca/" + buttons[i], 0.5f, 0.5f);
                Texts("GUI/GuiBoxGioca/" + buttons[i], 3, buttons[i + 1]);
            }
            var ag = Kit.Fill(gui.AddComponent<arGUI>());
            ag.icone = new Texture[10];
            // Blank 64 by 64 textures named icona001 to icona010 stand in for the icon art, and
            // forze gets four blank textures likewise, so `gui` shows them by name only.
            for (int g = 0; g < 10; g++) ag.icone[g] = Kit.Tex("icona" + (g + 1).ToString("000"));
            ag.forze = new Texture[] { Kit.Tex("forza2"), Kit.Tex("forza3"), Kit.Tex("forza4"), Kit.Tex("forza5") };

            // One root per card game, on at load (each arController's first OnEnable is spent there).
            Game001(); Game002(); Game003(); Game004(); Game005();
            Game006(); Game007(); Game008(); Game009(); Game010();

            // The 40 printed cards, four strengths a game. A targetTaken clears the scene of any card of its
            // game that it does not see, so only one card a game (strength 2) carries one, under its "Target".
            for (int g = 1; g <= 10; g++)
                for (int f = 2; f <= 5; f++)
                {
                    // Unlike a Vuforia image target, a card here has no target behaviour or
                    // dataset behind it, and no printed image is ever detected; finding or losing
                    // a card comes only from the `track` and `lose` commands.
                    var card = Kit.Obj("Carta" + g.ToString("000") + "_" + f, typeof(arTrackableHandler));
                    var h = card.GetComponent<arTrackableHandler>();
                    h.nGioco = g;
                    h.forza = f;
                    if (f == 2) Kit.Obj(card.name + "/Target", typeof(MeshRenderer), typeof(targetTaken)).GetComponent<targetTaken>().sceneToLoad = g.ToString("000");
                }
        }

        // A GUITexture placed at a viewport point (its pixelInset set by the script), with a blank texture.
        static GUITexture Gui(string path, float x, float y)
        {
            var go = Kit.Obj(path, typeof(GUITexture));
            go.transform.position = new Vector3(x, y, 0);
            go.transform.localScale = Vector3.zero;
            var t = go.GetComponent<GUITexture>();
            // The piece gets a blank texture named after its object in place of its art, and `gui`
            // prints that name in brackets.
            t.texture = Kit.Tex(go.name);
            return t;
        }

        // The text of a GUI piece (at path) and its shadow copies: count GUITexts below it, at its place.
        static void Texts(string path, int count, string text)
        {
            var on = Kit.Obj(path);
            foreach (var t in on.GetComponents<GUIText>()) Say(t, text);
            for (int i = 0; i < count; i++) Say(Kit.Obj(path + "/Testo" + i, typeof(GUIText)).GetComponent<GUIText>(), text);
        }

        static void Say(GUIText t, string text)
        {
            t.transform.position = new Vector3(0.5f, 0.5f, 0);
            t.text = text;
            t.anchor = TextAnchor.MiddleCenter;
        }

        // ---- the card scenes: RootScene/N with its "zController" ----
        static T Ctrl<T>(int g) where T : Component
        {
            return Kit.Fill(Kit.Obj("RootScene/" + g + "/zController", typeof(AudioSource)).AddComponent<T>());
        }

        static GameObject O(int g, string path, float x, float y, float z, params Type[] components)
        {
            var go = Kit.Obj("RootScene/" + g + "/" + path, components);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        static Animation Wacko(int g, params string[] clips)
        {
            return Kit.Clips(O(g, "Wacko", 0, 0, -60), clips);
        }

        static Animator Anim(GameObject go) { return go.GetComponent<Animator>() ?? go.AddComponent<Animator>(); }

        static void Game001()
        {
            var c = Ctrl<arController001>(1);
            c.animWacko = Wacko(1, "Idle", "Ride", "Testata");
            c.testaWacko = O(1, "Wacko/Testa", 0, 30, -60).transform;
            c.wackofriend = Kit.Clips(O(1, "WackoFriend", 30, 0, -60), "Take 001").transform;
            c.wackofriendSecchio = Kit.Clips(O(1, "WackoFriend/Secchio", 30, 10, -60), "Take 001").transform;
            var girl = O(1, "Ragazza", 0, 0, 60);
            c.enemyRagazza = girl.transform;
            c.antipatica = Kit.Clips(girl, "happy_idle", "shakingArm");
            c.collaParticle = O(1, "Ragazza/Colla", 0, 10, 60, typeof(ParticleSystem));
            c.piumeParticle = O(1, "Ragazza/Piume", 0, 10, 60, typeof(ParticleSystem));
            c.moTarget = O(1, "Target", 0, 30, -60).transform;
            c.moTargetColla = O(1, "Target/Colla", 0, 30, -60, typeof(MeshRenderer)).transform;
            c.moTargetPiume = O(1, "Target/Piume", 0, 30, -60, typeof(ParticleSystem)).transform;
        }

        static void Game002()
        {
            var c = Ctrl<arController002>(2);
            c.animWacko = Wacko(2, "Idle", "Ride");
            c.ragazza = O(2, "Ragazza", 0, 0, 40, typeof(Animator));
            c.animRagazza = Anim(c.ragazza);
            c.phon = O(2, "Phon", 10, 20, 40, typeof(Animator));
            c.animatorPhon = Anim(c.phon);
            // The dryer's states: back to "PosIniziale" on triggerRitornaIdle, picked up, then the win spray.
            c.animatorPhon.runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("PosIniziale", 1, true).AddState("Phon", 1).AddState("Vittoria", 3)
                .AddTransition("PosIniziale", "Phon", "prendiPhon").AddTransition("Phon", "Vittoria", "triggerWin")
                .AddTransition("Any", "PosIniziale", "triggerRitornaIdle");
            c.animationPhon = Kit.Clips(c.phon, "PhonGira");
            c.meshPhon = O(2, "Phon/Mesh", 10, 20, 40).transform;
            c.effettoTalcoPhon = O(2, "Phon/Talco", 10, 20, 40, typeof(ParticleSystem));
        }

        static void Game003()
        {
            var c = Ctrl<arController003>(3);
            c.animWacko = Wacko(3, "Idle", "Ride", "TestataGavettone");
            c.wacko = c.animWacko.transform;
            c.ragazza = O(3, "Cicciona", 0, 0, 60, typeof(Animator));
            c.animatorCicciona = Anim(c.ragazza);
            c.pallaDiLardo = c.ragazza.transform;
            c.target = O(3, "TargetCicciona", 0, 0, 20);
            c.gavettone = O(3, "Gavettone", 0, 30, -60, typeof(MeshRenderer));
            c.gavet = c.gavettone.GetComponent<MeshRenderer>();
            c.effettoAcqua = O(3, "EffettoAcqua", 0, 20, 20, typeof(ParticleSystem));
            c.bambino = O(3, "Bambino", -40, 0, 40, typeof(Animator));
            c.animatorìBamb = Anim(c.bambino);
            c.targetBimbo = new[] { O(3, "TargetBimbo0", -40, 0, 40).transform, O(3, "TargetBimbo1", 40, 0, 40).transform };
        }

        static void Game004()
        {
            var c = Ctrl<arController004>(4);
            c.animWacko = Wacko(4, "Idle", "Ride");
            c.wackoMesh = O(4, "Wacko/Mesh", 0, 0, -60, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            var girl = O(4, "Ragazza", 40, 0, 40, typeof(Animator));
            c.ragazza = girl.transform;
            c.ragazzaAnimator = Anim(girl);
            c.target = O(4, "Target", 0, 0, 40).transform;
            c.ciambellaMano = O(4, "Ragazza/CiambellaMano", 40, 15, 40);
            c.ciambellaTavolo = O(4, "Tavolo/Ciambella", -10, 10, 40);
        }

        static void Game005()
        {
            var c = Ctrl<arController005>(5);
            c.animWacko = Wacko(5, "Idle", "Ride");
            c.animVecchia = Anim(O(5, "Vecchia", 40, 0, 40, typeof(Animator)));
            O(5, "Scatola", 0, 0, 20);
            c.coperchioScatola = O(5, "Scatola/Coperchio", 0, 10, 20);
            c.molla = O(5, "Scatola/Molla", 0, 5, 20);
            Kit.Clips(c.molla, "Molleggia");
            c.mostro = O(5, "Scatola/Mostro", 0, 15, 20);
            Kit.Clips(c.mostro, "IdleMostro", "EntraScatola");
        }

        static void Game006()
        {
            var c = Ctrl<arController006>(6);
            c.animWacko = Wacko(6, "Idle", "Ride", "Testata");
            var idrante = O(6, "Idrante", 0, 0, 0);
            c.animIdrante = Kit.Clips(idrante, "Innaffia");
            c.splashGO = O(6, "Idrante/Splash", 0, 10, 0, typeof(ParticleSystem));
            // The walker: from its start, three stops around the hydrant, the last one beside it.
            var m = O(6, "Ragazzo", -40, 0, 40, typeof(Animator), typeof(SkinnedMeshRenderer)).AddComponent<Mov1Ar006>();
            m.anim = m.GetComponent<Animator>();
            m.mat = m.GetComponent<SkinnedMeshRenderer>();
            m.materials = new[] { Kit.Mat("asciutto"), Kit.Mat("bagnato") };
            m.arController = c;
            m.idrante = idrante.transform;
            m.target = new[] { O(6, "Target0", 0, 0, 40).transform, O(6, "Target1", 30, 0, 30).transform, O(6, "Target2", 10, 0, 10).transform };
            c.script01 = m;
        }

        static void Game007()
        {
            var c = Ctrl<arController007>(7);
            c.animWacko = Wacko(7, "Idle", "Ride");
            var man = O(7, "Uomo", 40, 0, 40, typeof(Animator));
            c.uomo = man.transform;
            c.animuomo = Anim(man);
            c.targetuomo = O(7, "TargetUomo", 0, 0, 40).transform;
            c.bomboletta1 = O(7, "Uomo/Bomboletta1", 40, 10, 40);
            c.bomboletta2 = O(7, "Uomo/Bomboletta2", 40, 10, 40);
            c.schiuma = O(7, "Uomo/Schiuma", 40, 15, 40, typeof(ParticleSystem));
        }

        static void Game008()
        {
            var c = Ctrl<arController008>(8);
            c.animWacko = Wacko(8, "Idle", "Ride");
            c.bersaglio = O(8, "Bersaglio", 0, 0, 40, typeof(Animator));
            c.animatorBersaglio = Anim(c.bersaglio);
            c.uomoRender = O(8, "Bersaglio/Mesh", 0, 0, 40, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            c.zzz = O(8, "Bersaglio/Zzz", 0, 20, 40, typeof(ParticleSystem));
            c.positionBersaglioCamminata = O(8, "Camminata", 40, 0, 40).transform;
            c.sveglia = Kit.Clips(O(8, "Sveglia", -20, 10, 40), "Suona");
        }

        static void Game009()
        {
            var c = Ctrl<arController009>(9);
            c.animWacko = Wacko(9, "Idle", "Ride");
            c.uomo = O(9, "Uomo", 0, 0, 40, typeof(Animator));
            c.animatoruomo = Anim(c.uomo);
            c.zzz = O(9, "Uomo/Zzz", 0, 20, 40, typeof(ParticleSystem));
            c.posuomoCamminata = O(9, "Trappola", 40, 0, 40);
            c.bam = O(9, "Trappola/Bam", 40, 10, 40, typeof(ParticleSystem));
            c.posuomoTarget = O(9, "TargetUomo", 60, 0, 40).transform;
            c.sveglia = Kit.Clips(O(9, "Sveglia", -20, 10, 40), "Suona");
        }

        static void Game010()
        {
            var c = Ctrl<arController010>(10);
            c.animWacko = Wacko(10, "Idle", "Ride");
            var man = O(10, "Uomo", 40, 0, 0, typeof(Animator));
            c.uomo = man.transform;
            c.animUomo = Anim(man);
            c.target = O(10, "TargetFrigo", 0, 0, 0).transform;
            c.antaDx = Kit.Clips(O(10, "Frigo/AntaDx", 10, 20, 20), "AntaDx");
            c.antaSx = Kit.Clips(O(10, "Frigo/AntaSx", -10, 20, 20), "AntaSx");
            c.arancia = O(10, "Frigo/Arancia", 0, 20, 20, typeof(SphereCollider), typeof(Rigidbody), typeof(ConstantForce));
        }
    }
}
