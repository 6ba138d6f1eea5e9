// Stand-in for the host: scene "007" (the bathroom floor): ControllerGioco7 on "zController" with its floor mat
// "GuiTappeto", the wacko (ControllerPlayer), the sink "Lavandino" on the far row, the prefabs it pools (tiles
// "TastoPressione", lasers, sponges, paper rolls "Igienica"), the spotlight, and the walls (ColliderPareti).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game007Scene
    {
        static GameObject Shown(GameObject go)
        {
            go.AddComponent<MeshRenderer>();
            return go;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        static GameObject Particles(string path, float x, float y, float z)
        {
            var go = Kit.Point(path, x, y, z);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        [Scene("007")]
        static void Build()
        {
            Kit.MainCamera(new Vector3(0, 9, -16), new Vector3(0, 0, -4));
            MiniGameGui.Build("Fai uno swipe per far saltare il wacko da una piastrella all'altra",
                "Ricorda dove sono le piastrelle a pressione: poi spariscono",
                "Evita i laser, il faro e quello che ti tirano e raggiungi il lavandino");
            Kit.Point("CameraEndPos", 4, 5, -10).transform.LookAt(new Vector3(4, 0, 1));

            // The floor: 7 columns of 1.9 from x -6.05, 5 rows of 1.9 from z -1 towards the camera.
            var pavimento = Shown(Kit.Point("Pavimento", 0, 0, 0));
            pavimento.transform.localScale = new Vector3(14, 0.1f, 10);
            Kit.Obj("ContenitorePosizione");
            Kit.Obj("ContenitoreLaser");
            Kit.Obj("ContenitoreSpugna");
            Kit.Obj("ContenitoreCarta");
            Kit.Obj("Tasti");
            Shown(Kit.Point("vasca", 4, 0, 1));
            Box(Kit.Point("Lavandino", -0.35f, 0.5f, -1, "Lavandino"), new Vector3(1, 1, 1), true);

            var posizione = Kit.Prefab("Posizione", typeof(MeshRenderer));
            var tasto = Kit.Prefab("Tasto", typeof(MeshRenderer));
            tasto.tag = "TastoPressione";
            Box(tasto, new Vector3(1.2f, 1.5f, 1.2f), true);
            var laser = Kit.Prefab("Laser", typeof(ParticleSystem), typeof(Rigidbody));
            laser.tag = "Laser";
            laser.GetComponent<Rigidbody>().useGravity = false;
            Box(laser, new Vector3(0.4f, 0.4f, 0.4f), true);
            var spugna = Kit.Prefab("Spugna", typeof(MeshRenderer));
            spugna.tag = "Spugna";
            Box(spugna, new Vector3(0.5f, 0.5f, 0.5f), true);
            var carta = Kit.Prefab("Carta", typeof(MeshRenderer), typeof(Rigidbody));
            carta.tag = "Igienica";
            carta.GetComponent<Rigidbody>().isKinematic = true;
            carta.GetComponent<Rigidbody>().useGravity = false;
            Box(carta, new Vector3(0.5f, 0.5f, 0.5f), false);

            var z = Kit.Obj("zController", typeof(AudioSource));
            var wackos = Shown(Kit.Point("Wackos", -0.35f, 0.5f, -8.6f));
            wackos.AddComponent<Animator>();
            wackos.AddComponent<AudioSource>();
            wackos.AddComponent<Rigidbody>().isKinematic = true;
            Box(wackos, new Vector3(0.8f, 0.8f, 0.8f), false);
            var player = wackos.AddComponent<ControllerPlayer>();
            player.zGameController = z;
            player.splash = Particles("Wackos/Splash", -0.35f, 1, -8.6f);

            foreach (var side in new[] { -1, 1 })
                Box(Kit.Point(side < 0 ? "PareteSx" : "PareteDx", side * 8.5f, 0.5f, -5), new Vector3(1, 3, 12), true)
                    .gameObject.AddComponent<ColliderPareti>().gameController = z;
            Box(Kit.Point("PareteDietro", 0, 0.5f, -11.5f), new Vector3(18, 3, 1), false)
                .gameObject.AddComponent<ColliderPareti>().gameController = z;

            var bambino = Shown(Kit.Point("Bambino", 5, 0, 2));
            bambino.AddComponent<Animator>();
            var uomo = Kit.Point("Uomo", -5, 0, 2);
            uomo.AddComponent<Animator>();
            Kit.Point("Uomo/Mesh", -5, 1, 2).AddComponent<SkinnedMeshRenderer>();
            var gest = Shown(Kit.Point("GestMovimento", 0, 1, -8));
            Kit.Clips(gest, "GestSwipe");
            var musica = Kit.Obj("Musica", typeof(AudioSource));
            musica.GetComponent<AudioSource>().clip = Kit.Clip("musica", 30);
            musica.GetComponent<AudioSource>().loop = true;
            musica.GetComponent<AudioSource>().playOnAwake = false;

            var tappeto = Kit.Point("zController/GuiTappeto", 0, 0, 0);
            tappeto.transform.localScale = Vector3.zero;
            tappeto.AddComponent<GUITexture>().texture = Kit.Tex("tappeto");
            foreach (var t in new[] { "Text", "Ombra1", "Ombra2" })
                Kit.Obj("zController/GuiTappeto/" + t).AddComponent<GUIText>().text = "Ricorda le piastrelle!";

            var gc = Kit.Fill(z.AddComponent<ControllerGioco7>());
            gc.riga = 5;
            gc.colonna = 7;
            gc.dimObiettivoSfocato = 10;
            gc.dimObiettivoFuoco = 6;
            gc.swipeMin = 0.1f;
            gc.cadenzaSpostamentoTelecamera = 3;
            gc.cadenzaSpugna = 5;
            gc.cadenzaCarta = 6;
            gc.altezzaSaltoWackos = 1.5f;
            gc.tempoTelecameraAccesa = 2;
            gc.velLaser = 3;
            gc.velCarta = 4;
            gc.timeCadutaSpugna = 0.5f;
            gc.costParabola = 25;
            gc.timeWackosBloccato = 1.5f;
            gc.timeSmoCarta = 0.3f;
            gc.contoAllaRovescia = 40;
            gc.lunghezzaMatrice = pavimento;
            gc.posizione = posizione;
            gc.tasto = tasto;
            gc.wackos = wackos;
            gc.pivotTelecamera = Kit.Point("PivotTelecamera", 0, 6, 2);
            gc.laser = laser;
            gc.spugna = spugna;
            gc.carta = carta;
            gc.gabbia = Kit.Point("Gabbia", 1000, 1000, 1000);
            gc.gabbia.AddComponent<Rigidbody>().isKinematic = true;
            var obiettivoCamera = Kit.Point("ObiettivoCamera", 0, 10, -5);
            obiettivoCamera.AddComponent<Projector>().enabled = false;
            gc.obiettivoCamera = obiettivoCamera;
            gc.uomo = uomo;
            gc.posBersaglioVittoria = Kit.Point("PosBersaglioVittoria", -2, 0, 0);
            gc.posBersaglioSconfitta = Kit.Point("PosBersaglioSconfitta", -3, 0, -6);
            gc.bambino = bambino;
            gc.stelleFilanti = Shown(Kit.Point("StelleFilanti", 4, 2, 1));
            gc.stelleFilantiMano = Shown(Kit.Point("StelleFilantiMano", 5, 1.5f, 2));
            gc.schiuma = Shown(Kit.Point("vasca/Schiuma", 4, 0.5f, 1));
            gc.bam = Particles("Bam", 0, 1, -8);
            gc.splat = Particles("Splat", 0, 1, -8);
            Particles("Poof", 4, 1, 1);
            gc.particelleStelleFilanti = Particles("ParticelleStelleFilanti", 4, 2, 1);
            gc.obiettivo = Particles("vasca/Obiettivo", 4, 1, 1);
            gc.gestMovimento = gest;
            gc.posizioneLancio = Kit.Point("Bambino/PosizioneLancio", 5, 1.5f, 2);
            gc.trailFinger = Kit.Point("TrailFinger", 0, 0, -15).AddComponent<TrailRenderer>().transform;
            gc.musica = musica.GetComponent<AudioSource>();
            gc.water = Kit.Mat("water");
        }
    }
}
