// Stand-in for the host: what every mini-game scene ("001".."010") holds besides its game: its in-game GUI and photo camera.
using UnityEngine;

namespace WackAttackPlayer
{
    // The "GUI" object with guiController, its ranking page (WackoGUIAR), its countdown GUIText and the "Tutorial"
    // page below it, and the camera that takes guiController's photo, with its "GuiFlash". ScreenshotCamera turns its
    // own camera off for the countdown, so it has a "ScreenshotCamera" of its own, not the Main Camera: the games
    // read Camera.main meanwhile.
    static class MiniGameGui
    {
        // The Tutorial shows the pages of the game that the scene's name numbers, one per text.
        public static guiController Build(params string[] pages)
        {
            var gui = Kit.Obj("GUI", typeof(AudioSource));
            var gc = Kit.Fill(gui.AddComponent<guiController>());
            var count = Kit.Obj("GUI/CountDown", typeof(GUIText));
            count.transform.position = new Vector3(0.5f, 0.5f, 0);
            count.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
            count.GetComponent<GUIText>().fontSize = 120;
            gc.guiCountDown = new[] { count.GetComponent<GUIText>() };

            var rank = Kit.Fill(gui.AddComponent<WackoGUIAR>());
            rank.avatar = new Texture2D[6];
            for (int i = 0; i < rank.avatar.Length; i++) rank.avatar[i] = Kit.Tex("avatar" + i);
            rank.textStyleColor = new[] { Color.white, Color.yellow, Color.black };
            rank.stringSceneName = Application.loadedLevelName;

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

            var flash = Kit.Obj("GuiFlash", typeof(GUITexture));
            flash.transform.position = new Vector3(0.5f, 0.5f, 0);
            flash.transform.localScale = Vector3.zero;
            flash.GetComponent<GUITexture>().texture = Kit.Tex("flash");
            Kit.Obj("ScreenshotCamera", typeof(Camera), typeof(ScreenshotCamera));
            return gc;
        }
    }
}
