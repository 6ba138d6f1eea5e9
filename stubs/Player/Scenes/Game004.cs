// Stand-in for the host: scene "004" (the doughnut game): src/ holds no controller for it, so the scene has
// its camera, an empty "zController" and the mini-games' GUI (MiniGameGui).
using UnityEngine;

namespace WackAttackPlayer
{
    static class Game004Scene
    {
        [Scene("004")]
        static void Build()
        {
            Kit.MainCamera(new Vector3(0, 3, -8), Vector3.zero);
            MiniGameGui.Build("Il gioco della ciambella");
            Kit.Obj("zController");
        }
    }
}
