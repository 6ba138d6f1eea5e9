// Stand-in for the host: the boot scene (build index 0), where DownloadObb checks the expansion file and loads "Intro".
using UnityEngine;

namespace WackAttackPlayer
{
    static class BootScene
    {
        [Scene("Boot")]
        static void Build()
        {
            Host.EmptyScene();
            Kit.Obj("DownloadObb", typeof(DownloadObb));
        }
    }
}
