// Stand-in for the host: the "Collector" scene, the card collection drawn by Collector.
using UnityEngine;

namespace WackAttackPlayer
{
    static class CollectorScene
    {
        [Scene("Collector")]
        static void Build()
        {
            Host.EmptyScene();
            var collector = Kit.Fill(Kit.Obj("Collector", typeof(Collector)).GetComponent<Collector>());
            var names = new string[10];
            for (int g = 1; g <= 10; g++)
            {
                names[g - 1] = g.ToString("000");
                var cards = new Texture[4];
                for (int p = 0; p < 4; p++) cards[p] = Kit.Tex("card" + g.ToString("000") + "_" + p);
                Kit.Set(collector, "gioco" + g, cards);
            }
            collector.nomeGioco = names;
        }
    }
}
