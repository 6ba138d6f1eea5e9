// Stand-in for the host: scene "004" (the doughnut game): src/ holds no controller for it, so the scene has
// its camera, an empty "zController" and the mini-games' GUI (guiController, WackoGUIAR, Tutorial, photo camera).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game004Scene
    {
        [Scene("004")]
        static void Build()
        {
            MiniGameGui.Build(MiniGameGui.Camera(new Vector3(0, 3, -8), Vector3.zero), "Il gioco della ciambella");
            Kit.Obj("zController");
        }
    }

    // What every mini-game scene ("001".."010") holds besides its game: the "GUI" object with guiController,
    // its ranking page (WackoGUIAR), its countdown GUITexts and the "Tutorial" page below it, and the photo
    // camera (ScreenshotCamera on the Main Camera, with its "GuiFlash").
    static class MiniGameGui
    {
        // The Main Camera, with the ScreenshotCamera that guiController's "Foto" button starts.
        public static Camera Camera(Vector3 position, Vector3 lookAt)
        {
            var cam = Kit.MainCamera(position, lookAt);
            cam.gameObject.AddComponent<AudioSource>();
            cam.gameObject.AddComponent<ScreenshotCamera>();
            var flash = Kit.Obj("GuiFlash", typeof(GUITexture));
            flash.transform.position = new Vector3(0.5f, 0.5f, 0);
            flash.transform.localScale = Vector3.zero;
            flash.GetComponent<GUITexture>().texture = Kit.Tex("flash");
            return cam;
        }

        // "GUI" with guiController and WackoGUIAR, and "GUI/Tutorial" with one page per text.
        public static guiController Build(Camera cam, params string[] pages)
        {
            var gui = Kit.Obj("GUI", typeof(AudioSource));
            var gc = Kit.Fill(gui.AddComponent<guiController>());
            var count = Kit.Obj("GUI/CountDown", typeof(GUIText));
            count.transform.position = new Vector3(0.5f, 0.5f, 0);
            count.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
            count.GetComponent<GUIText>().fontSize = 120;
            gc.guiCountDown = new[] { count.GetComponent<GUIText>() };

            var rank = Kit.Fill(gui.AddComponent<WackoGUIAR>());
            rank.avatar = new[] { Kit.Tex("avatar0"), Kit.Tex("avatar1"), Kit.Tex("avatar2") };
            rank.textStyleColor = new[] { Color.white, Color.yellow, Color.black };
            rank.stringSceneName = "Classifica";

            var tutorial = Kit.Fill(Kit.Obj("GUI/Tutorial").AddComponent<Tutorial>());
            var textures = new Texture[pages.Length];
            for (int i = 0; i < pages.Length; i++) textures[i] = Kit.Tex("pagina" + (i + 1));
            int game;
            int.TryParse(Application.loadedLevelName, out game);
            Kit.Set(tutorial, "gioco" + game, textures);
            Kit.Set(tutorial, "giocoText" + game, pages);
            foreach (var n in new[] { "step1", "step2", "step3", "step4", "gioco1", "gioco2", "gioco3", "gioco4", "gioco5", "gioco6", "gioco7", "gioco8", "gioco9", "gioco10" })
                if (Kit.Get(tutorial, n) == null) Kit.Set(tutorial, n, new Texture[0]);
            tutorial.lastStepText = "Buon divertimento!";
            tutorial.titleColor = tutorial.textColor = Color.white;
            tutorial.titleShadow = tutorial.textShadow = Color.black;
            return gc;
        }
    }
}
