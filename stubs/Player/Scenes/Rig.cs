// Stand-in for the host: the persistent rig that lives through every scene (zSystem, zSystem/Core, Pushwoosh).
using UnityEngine;

namespace WackAttackPlayer
{
    public static class Rig
    {
        // Components are added by class name, so the rig takes each class as soon as it exists.
        public static void Build()
        {
            var system = Kit.Obj("zSystem");
            foreach (var c in new[] { "SystemaScript", "CustomPlayerPrefs", "SocialBehave", "StoreBehave", "MultiplayerTaccheScript", "SystemGUI" })
                Fill(Kit.Add(system, c));
            var gui = system.GetComponent("SystemGUI");
            if (gui != null) Kit.Set(gui, "bgLoadScene", new Texture[] { Kit.Tex("bgLoadScene") });
            // The power keys that MultiplayerTaccheScript refills, one per card game (it writes maxes[0..9]).
            var tacche = system.GetComponent("MultiplayerTaccheScript");
            if (tacche != null) Kit.Set(tacche, "chiaviPP", new[] { "power_001", "power_002", "power_003", "power_004", "power_005", "power_006", "power_007", "power_008", "power_009", "power_010" });
            var core = Kit.Obj("zSystem/Core");
            foreach (var c in new[] { "NetworkGalvalixBased", "NetworkGalvalixLogin", "LanguageController", "SystemPlayerPrefs" })
                Fill(Kit.Add(core, c));
            var push = Kit.Obj("Pushwoosh");
            foreach (var c in new[] { "PushwooshBehave", "PushNotificationsAndroid" })
                Fill(Kit.Add(push, c));
            Object.DontDestroyOnLoad(system);
            Object.DontDestroyOnLoad(push);
        }

        static void Fill(Component c) { if (c != null) Kit.Fill(c); }
    }
}
