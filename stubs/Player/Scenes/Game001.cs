// Stand-in for the host: scene "001" (glue and feathers) and its tuning screen "CameraSetup".
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game001
    {
        // The grid is 7 x 7 cells of 30 (PlayerPrefs "resizer"); xlimit/zlimit 2 keep the inner 5 x 5 free.
        [Scene("001")]
        static void Build()
        {
            // Layer 9 is named in code here. In Unity, layer names come from the project's tag and
            // layer settings and can't be set at runtime.
            Host.SetLayerName("mortale", 9);

            // zController first: seCondShooter.Start finds "GUI" before RayButton.Start hides it.
            var zc = Kit.Obj("zController", typeof(AudioSource), typeof(seCondShooter), typeof(VerifyCombo));
            foreach (var name in new[] { "GuiColla", "GuiPiume" })
            {
                var g = Kit.Obj("zController/" + name, typeof(GUITexture));
                g.transform.position = new Vector3(0.5f, 0.5f, 0f);
                g.transform.localScale = Vector3.zero;
                for (int i = 0; i < 3; i++) Kit.Obj("zController/" + name + "/Testo" + i, typeof(GUIText)).GetComponent<GUIText>().text = name.Substring(3);
            }

            var floor = Kit.Obj("scene/Floor", typeof(floorGrid), typeof(triggerGrid));
            var fg = floor.GetComponent<floorGrid>();
            fg.xlimit = 2;
            fg.zlimit = 2;
            for (int x = -3; x <= 3; x++)
                for (int z = -3; z <= 3; z++)
                {
                    var tile = Kit.Obj("scene/Floor/Cella" + (x + 3) + (z + 3), "grid", typeof(BoxCollider), typeof(GridTarget));
                    tile.transform.position = new Vector3(x * 30, 0, z * 30);
                    tile.GetComponent<BoxCollider>().size = new Vector3(30, 1, 30);
                }

            var wackos = Kit.Obj("scene/wackos", typeof(AudioSource), typeof(Animator));
            wackos.transform.position = new Vector3(0, 0, -85);
            wackos.GetComponent<AudioSource>().clip = Kit.Clip("lancio");
            var testa = Kit.Obj("scene/wackos/Testa");
            testa.transform.position = new Vector3(0, 30, -80);
            var friend = Kit.Obj("scene/WackoFriend");
            friend.transform.position = new Vector3(20, 0, -110);
            Kit.Clips(friend, "Take 001");
            Kit.Clips(Kit.Obj("scene/WackoFriend/Secchio"), "Take 001");
            Kit.Obj("scene/ShootPoint").transform.position = new Vector3(0, 30, -80);
            Kit.Obj("scene/MusicaLivello", typeof(AudioSource)).GetComponent<AudioSource>().clip = Kit.Clip("musica");

            // The thrown blob: a trigger sphere that targetRandomMover knows by the name "Sphere".
            var sphere = Kit.Obj("scene/Sphere", typeof(SphereCollider), typeof(Rigidbody));
            sphere.GetComponent<SphereCollider>().isTrigger = true;
            sphere.GetComponent<Rigidbody>().isKinematic = true;
            sphere.transform.localScale = Vector3.one * 3;
            Kit.Obj("scene/Sphere/Colla", typeof(MeshRenderer));
            Kit.Obj("scene/Sphere/Piume");

            var combo = Kit.Obj("scene/Combo", typeof(TextMesh), typeof(ParticleSystem));
            combo.GetComponent<ParticleSystem>().enableEmission = false;
            Kit.Obj("Tap");
            Kit.Obj("PrefabTocca");

            // The prototype bar shooter (WackoMover) aims at "Target"; it stands left of the grid.
            var target = Kit.Obj("Target", typeof(targetRandomMover));
            target.GetComponent<targetRandomMover>().enabled = false;
            var mover = Kit.Obj("WackoMover", "gui", typeof(BoxCollider), typeof(WackoMover));
            mover.transform.position = new Vector3(-130, 0, 0);
            mover.GetComponent<BoxCollider>().size = new Vector3(20, 2, 20);
            var wm = mover.GetComponent<WackoMover>();
            wm.speed = 1;
            wm.barra = Kit.Obj("Barra");

            // The characters: one prefab, cloned by seCondShooter on free cells.
            var prefab = Kit.Prefab("Target", typeof(BoxCollider), typeof(Rigidbody), typeof(targetRandomMover));
            prefab.transform.position = new Vector3(0, 15.46311f, 0);
            var box = prefab.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(12, 30, 12);
            prefab.GetComponent<Rigidbody>().isKinematic = true;
            Kit.Clips(prefab, "standard walk", "happy_idle", "shakingArm", "Angry");
            var mesh = new GameObject("Mesh");
            mesh.AddComponent<MeshRenderer>();
            mesh.transform.SetParent(prefab.transform, false);
            var piume = new GameObject("Piume");
            piume.transform.SetParent(prefab.transform, false);
            var colla = new GameObject("Colla");
            colla.transform.SetParent(prefab.transform, false);
            foreach (var t in new[] { mesh, piume, colla }) Host.MakePrefab(t);
            var trm = Kit.Fill(prefab.GetComponent<targetRandomMover>());
            trm.vetCollaTime = new float[] { 7, 6, 5, 4, 3 };
            trm.transformMesh = mesh.transform;
            trm.piumeParticle = piume;
            trm.collaParticle = colla;

            Kit.Obj("ImageTargetReal/Finalpos", typeof(TelbeTorMover));
            Kit.Obj("targeting").transform.position = new Vector3(0, 0, -10);
            var campos = Kit.Obj("Camerapos");
            campos.transform.position = new Vector3(0, 150, -190);
            campos.transform.LookAt(new Vector3(0, 0, -10));

            // The camera glides to Camerapos at the start; RayButton reads its 3D buttons by name: "GuiGioca" in
            // front of the camera, the others under "GUI/Pulsanti", in front of Camerapos.
            var cam = Kit.MainCamera(new Vector3(0, 260, -300), new Vector3(0, 0, -10), "SecondCamera");
            Button("SecondCamera/GuiGioca", new Vector3(0, -2, 10));
            var gui = MiniGameGui.Build("Tocca i Wackos per incollarli", "Poi tocca di nuovo per le piume").gameObject;
            var pausa = gui.AddComponent<ControllerPausa>();
            var pulsanti = Kit.Obj("GUI/Pulsanti").transform;
            pulsanti.position = campos.transform.position;
            pulsanti.rotation = campos.transform.rotation;
            Button("GUI/Pulsanti/GuiPausa", new Vector3(9, 4.5f, 10));
            Button("GUI/Pulsanti/GuiRestart", new Vector3(-9, 4.5f, 10));
            pausa.guiPausa = Kit.Obj("GUI/Pulsanti/Pausa");
            Button("GUI/Pulsanti/Pausa/GuiRiprendi", new Vector3(0, 1, 10));
            Button("GUI/Pulsanti/Pausa/GuiRicominciaLivello", new Vector3(0, -1.5f, 10));
            pausa.guiHaiVinto = Kit.Obj("GUI/Pulsanti/HaiVinto");
            Button("GUI/Pulsanti/HaiVinto/GuiLivelloSucessivo", new Vector3(7, -4, 10));
            pausa.guiHaiPerso = Kit.Obj("GUI/Pulsanti/HaiPerso");
            Button("GUI/Pulsanti/HaiPerso/GuiRicominciaLivello", new Vector3(7, -4, 10));
            foreach (var panel in new[] { pausa.guiPausa, pausa.guiHaiVinto, pausa.guiHaiPerso }) panel.SetActive(false);
            cam.gameObject.AddComponent<RayButton>();

            var sc = Kit.Fill(zc.GetComponent<seCondShooter>());
            sc.gameObjectMusicaLivello = Kit.Obj("scene/MusicaLivello");
            sc.moTarget = sphere.transform;
            sc.moTargetColla = Kit.Obj("scene/Sphere/Colla").transform;
            sc.moTargetPiume = Kit.Obj("scene/Sphere/Piume").transform;
            sc.timeLimit = 60;
            sc.targetPrefab = new[] { prefab };
            sc.pointsinc = 100;
            sc.timeLaunch = 0.3f;
            sc.numberTarget = new[] { 2, 3, 4, 5, 6 };
            sc.speedIncrement = new[] { 20, 25, 30, 35, 40 };
            sc.angryRand = new[] { 10, 15, 20, 25, 30 };
            sc.wackoAnimator = wackos.GetComponent<Animator>();
            sc.wacko = wackos.transform;
            sc.wackofriend = friend.transform;
            sc.wackofriendSecchio = Kit.Obj("scene/WackoFriend/Secchio").transform;
            sc.testaWacko = testa.transform;
            sc.cam = cam;
            sc.goCombo = combo;
            zc.GetComponent<AudioSource>().clip = Kit.Clip("effetti");
            var vc = zc.GetComponent<VerifyCombo>();
            vc.goCombo = combo;
            vc.secCamera = cam;
        }

        // A 3D button of the game's own GUI, tagged "gui" so that a tap on it throws nothing.
        static void Button(string path, Vector3 local)
        {
            var b = Kit.Obj(path, "gui", typeof(BoxCollider));
            b.transform.localPosition = local;
            b.transform.localRotation = Quaternion.identity;
            b.GetComponent<BoxCollider>().size = new Vector3(3, 1.2f, 0.1f);
        }

        // The tuning screen of game 001: guiCameraSetup saves its values and loads build index 1.
        [Scene("CameraSetup")]
        static void Setup()
        {
            Kit.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
            Kit.Obj("Setup", typeof(guiCameraSetup));
        }
    }
}
