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
