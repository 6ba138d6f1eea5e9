// Stand-in for the host: the Player's console entry, one command a line from stdin (see Player.Execute).
using System;

namespace WackAttackPlayer
{
    static class Program
    {
        static int Main(string[] args)
        {
            var player = new Player();
            Console.Write(player.Start(args.Length > 0 ? args[0] : null));
            string line;
            while (!player.Quit && (line = Console.ReadLine()) != null)
                player.Execute(line);
            return 0;
        }
    }
}
