// Stand-in for the host: the boot scene (build index 0), where DownloadObb checks the expansion file and loads "Intro";
// and "BundleBoot", the asset-bundle boot used for testing (TestDownloadManager), started by name instead of "Boot".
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

        // Not in the build order: TestDownloadManager downloads the scene bundles, then loads "Intro" as "Boot" does.
        [Scene("BundleBoot")]
        static void BuildBundleBoot()
        {
            Host.EmptyScene();
            Kit.Fill(Kit.Obj("TestDownloadManager", typeof(TestDownloadManager)).GetComponent<TestDownloadManager>());
        }
    }
}
