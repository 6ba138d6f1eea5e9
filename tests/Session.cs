// What the test classes share: a new Player on a data folder of the test's own, its commands and what it printed,
// and, where a class asks for it, the game server stand-in at WACKATTACK_SERVER.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using WackAttackPlayer;

namespace WackAttackTests
{
    public abstract class Session : IDisposable
    {
        protected Player p;
        protected string log = "";
        protected string data = NewFolder();
        Server server;

        // Without the server stand-in the game's requests go to a closed port of this machine, never out.
        protected Session() { Environment.SetEnvironmentVariable("WACKATTACK_SERVER", "http://127.0.0.1:1/"); }

        protected static string NewFolder() { return Path.Combine(Path.GetTempPath(), "wack-" + Guid.NewGuid().ToString("N")); }

        // Starts the game server stand-in and points the game at it until the test ends.
        protected Server Serve()
        {
            server = new Server();
            server.Start(Server.FreePort());
            Environment.SetEnvironmentVariable("WACKATTACK_SERVER", server.BaseUrl);
            return server;
        }

        public virtual void Dispose()
        {
            if (server != null) server.Stop();
            Environment.SetEnvironmentVariable("WACKATTACK_SERVER", null);
        }

        // A new Player on the data folder (or the one given), started at the scene, then run for some frames.
        protected void Start(string scene, int frames = 0, string folder = null)
        {
            p = new Player();
            Host.DataPath = folder ?? data;
            log += p.Start(scene);
            if (frames > 0) Do("frames " + frames);
        }

        protected void Do(params string[] commands) { foreach (var c in commands) log += p.Run(c); }
        protected static bool Shows(string text) { return GUI.Recorded.Any(r => r.Text == text); }
        protected static T Get<T>(object o, string field) { return (T)Kit.Get(o, field); }

        // Runs frames until the condition holds (false when it never did within the seconds given).
        protected bool Until(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 30; i++) { if (done()) return true; Do("frames 1"); }
            return done();
        }

        // The mini-games' GUI: its page (playing, won, lost...), the points shown, and what the game saved.
        protected static int Page { get { return Get<int>(GameObject.Find("GUI").GetComponent<guiController>(), "pagina"); } }
        protected static string Points { get { return Get<string>(GameObject.Find("GUI").GetComponent<guiController>(), "punti"); } }
        protected static int Saved(string key) { return GameObject.Find("zSystem").GetComponent<SystemaScript>().ppScript.GetInt(key, false); }
    }
}
