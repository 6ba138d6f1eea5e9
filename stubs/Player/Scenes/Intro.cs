// Stand-in for the host: scene "Intro", the host's splash in its plainest working form: no script of src/ is in it, so it has its camera and goes straight on to the menu "Wackattack".
using UnityEngine;

namespace WackAttackPlayer
{
    static class IntroScene
    {
        [Scene("Intro")]
        static void Build()
        {
            Host.EmptyScene();
            Application.LoadLevel("Wackattack");
        }
    }
}
