// Stand-in for the host: the "Wackattack" menu scene (GUI with WackoGUI and MultiWackAttack, the Main Camera playing the music).
using UnityEngine;

namespace WackAttackPlayer
{
    static class WackattackScene
    {
        [Scene("Wackattack")]
        static void Build()
        {
            var cam = Kit.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
            cam.gameObject.AddComponent<AudioSource>();
            var gui = Kit.Obj("GUI", typeof(AudioSource));
            var w = Kit.Fill(gui.AddComponent<WackoGUI>());
            var m = Kit.Fill(gui.AddComponent<MultiWackAttack>());
            // The art the inspector would hold: home page pieces 0..5, five avatars, one icon per card game.
            w.login = Texs("login", 6);
            w.avatar = Texs("avatar", 5);
            w.attackIcon = Texs("attackIcon", 10);
            w.defenseIcon = Texs("defenseIcon", 10);
            w.audioSound = new[] { Kit.Clip("tap") };
            w.textStyleColor = new[] { Color.white, Color.black, Color.black, Color.white };
            w.attacksName = new string[10];
            for (int i = 0; i < 10; i++) w.attacksName[i] = "card " + (i + 1).ToString("000");
            m.imgTmp = Kit.Tex("imgTmp");
        }

        static Texture2D[] Texs(string name, int n)
        {
            var t = new Texture2D[n];
            for (int i = 0; i < n; i++) t[i] = Kit.Tex(name + i);
            return t;
        }
    }
}
