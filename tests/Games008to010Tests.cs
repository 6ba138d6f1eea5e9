// The mini-game scenes "008".."010" through the Player: taps, drags and waits, then what the games computed.
using System;
using System.Linq;
using UnityEngine;
using WackAttackPlayer;
using Xunit;

namespace WackAttackTests
{
    public class Games008to010Tests : Session
    {
        void Start(string scene, int seed = 1)
        {
            UnityEngine.Random.InitState(seed);
            Start(scene, 1, null);
        }

        /// <summary>
        /// Fills a command template with a screen point's x and y in the invariant culture, so
        /// decimals are written with a dot on any machine: "down {0} {1}" with (540.5, 300) gives
        /// "down 540.5 300". The z from WorldToScreenPoint is dropped.
        /// </summary>
        void Do(string format, Vector3 s) { Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, s.x, s.y)); }
        /// <summary>
        /// Each mini-game keeps its controller on the object named zController; GameObject.Find
        /// only sees active objects, and GetComponent gives null if the type is not there.
        /// </summary>
        static T Game<T>() where T : Component { return GameObject.Find("zController").GetComponent<T>(); }
        /// <summary>
        /// Converts a world position to pixels through the main camera, the space the down, move,
        /// up and tap commands take.
        /// </summary>
        static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

        // Opens "Come giocare", swipes to the last page, closes it (the button without text).
        void Tutorial(int pages)
        {
            // Reached through its parent with Transform.Find, which also finds inactive children;
            // GameObject.Find would miss the tutorial while it is closed.
            var tutorial = GameObject.Find("GUI").transform.Find("Tutorial").gameObject;
            Do("click Come giocare", "frames 1");
            Assert.True(tutorial.activeSelf);
            // Each page turn is a 400-pixel right-to-left drag at y 400 with 20 frames after it;
            // the Tutorial component's private step field must then equal the number of turns.
            for (int i = 0; i < pages; i++) Do("down 1000 400", "move 900 400", "move 600 400", "up 600 400", "frames 20");
            Assert.Equal(pages, Get<int>(tutorial.GetComponent("Tutorial"), "step"));
            // The close button has no text, so it is clicked by its index: the first Button in the
            // recorded GUI pass.
            Do("click " + GUI.Recorded.FindIndex(r => r.Kind == "Button"), "frames 1");
            Assert.False(tutorial.activeSelf);
        }

        // ---- 008: swipes up and down on the clock's gear wind it ----
        void Swipes(int n)
        {
            // The pointer stays down for the whole gesture; each loop goes from y 200 up to 500
            // and back in 100-pixel steps at x 1076, and the test expects one counted swipe per
            // loop, so Swipes(12) gives contSwipe 12.
            Do("down 1076 200");
            for (int i = 0; i < n; i++) Do("move 1076 300", "move 1076 400", "move 1076 500", "move 1076 400", "move 1076 300", "move 1076 200");
            Do("up 1076 200");
        }

        [Fact]
        public void Game008_WindTheClock_WinThenNextLevel()
        {
            Start("008");
            Tutorial(2);
            Do("click Gioca");
            var gc = Game<GameController8>();
            Swipes(12);
            Assert.Equal(12, gc.contSwipe);
            // Winning switches the GUI to page 2; Until returns false if that has not happened
            // within its limit of 17.
            Assert.True(Until(() => Page == 2, 17));
            // Level 1 scores 1000 plus the seconds left, so a win this quick must land between
            // 1051 and 1060.
            Assert.True(gc.punteggio > 1050 && gc.punteggio <= 1060, "level 1: 1000 + seconds left, was " + gc.punteggio);
            // The same score must be saved in SystemaScript's prefs under point_008.
            Assert.Equal(gc.punteggio, GameObject.Find("zSystem").GetComponent<SystemaScript>().ppScript.GetInt("point_008", false));
            int punti = gc.punteggio;
            // The next level is 2 with a target of 16 swipes, and the score won on level 1 is
            // carried over.
            Do("click Livello successivo", "frames 2");
            Assert.Equal(2, gc.livello);
            Assert.Equal(16, gc.swipePerVincere);
            Assert.Equal(punti, gc.punteggio);
        }

        [Fact]
        public void Game008_GlassBreaks_LoseThenRetryAndExit()
        {
            Start("008");
            Do("click Gioca");
            var gc = Game<GameController8>();
            // With no swipes the glass is left to fall; frammenti turning active marks the break,
            // and page 3 with "Hai perso!" follows.
            Assert.True(Until(() => gc.frammenti.activeSelf, 8));
            Assert.True(Until(() => Page == 3, 6));
            Assert.True(Shows("Hai perso!"));
            // Riprova must go back to level 1 with the private start flag set and the fragments
            // hidden; the same break and loss then repeat, showing the round really restarted.
            Do("click Riprova", "frames 2");
            Assert.Equal(1, gc.livello);
            Assert.True(Get<bool>(gc, "start"));
            Assert.False(gc.frammenti.activeSelf);
            Assert.True(Until(() => gc.frammenti.activeSelf, 8));
            // Seeds Unity's random generator before the base Start, so spawns and timings drawn
            // from UnityEngine.Random repeat from run to run; the pillow test passes 3 instead of
            // the default 1.
            Assert.True(Until(() => Page == 3, 6));
            Do("click Esci", "frames 1");
            Assert.Equal("AR_Start", Application.loadedLevelName);
        }

        // Two glasses caught one after the other: the pillow stays under the second while it is held.
        [Fact]
        public void Game008_PillowStaysUnderTheSecondCaughtGlass()
        {
            Start("008", 3);
            Do("click Gioca");
            var gc = Game<GameController8>();
            // livello is forced to 5 before winning, so Livello successivo opens level 6, where
            // the test expects two glasses in the air at once.
            Kit.Set(gc, "livello", 5);
            Swipes(12);
            Assert.True(Until(() => Page == 2, 17));
            Do("click Livello successivo", "frames 1");
            var glasses = Get<GameObject[]>(gc, "bottiglie");
            // Glasses out of play sit at x 100 or beyond, so x below 100 means in the air; the
            // lambda is evaluated again on each call and orders the glasses lowest first.
            Func<GameObject[]> flying = () => glasses.Where(g => g.transform.position.x < 100).OrderBy(g => g.transform.position.y).ToArray();
            Assert.True(Until(() => flying().Length == 2, 10), "two glasses in the air");
            // Tapping the lower glass catches it, which leaves the other one lowest; pressing that
            // one without releasing holds it, after which no glass counts as flying.
            Do("tap {0} {1}", Screen(flying()[0].transform.position));
            Vector3 second = flying()[0].transform.position;
            Do("down {0} {1}", Screen(second));
            Assert.Empty(flying());
            var pillow = Get<GameObject>(gc, "myCuscino");
            // After 0.6 the pillow must be within 2 units of the held glass, and 0.6 after the
            // release it must be back beyond x 100.
            Do("wait 0.6");
            Assert.True(Vector3.Distance(pillow.transform.position, second) < 2, "pillow at " + pillow.transform.position);
            Do("up {0} {1}", Screen(second));
            Do("wait 0.6");
            Assert.True(pillow.transform.position.x > 100);
        }

        // ---- the ranking page of every mini-game's GUI, here 008's: friends, everyone, back, and again ----
        [Fact]
        public void Game008_RankingShowsFriendsThenEveryone_BackAndOpenAgain()
        {
            // Serve gives this test its own server; the second user gets 9000 in Points[8] and is
            // no friend of the user logged in, so only the Globale view may list him.
            var server = Serve();
            server.AddUser("ivan@test.it", "Ivan", "pw12");
            server.AddUser("zed@test.it", "Zeddo", "x").Points[8] = 9000;
            Start("008");
            // Sets the current user directly, without the menu, so the ranking requests are made
            // for that account.
            GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixLogin>().SetCurrentUser(new[] { "ivan@test.it", "Ivan", "pw12", "inApp", "0" });
            Do("click Gioca");
            Assert.True(Until(() => Page == 3, 15));
            Do("click Classifica", "frames 5");
            Assert.True(Shows("Ivan") && !Shows("Zeddo"));
            Do("click Globale", "frames 1");
            Assert.True(Shows("Zeddo") && Shows("Ivan"));
            // The back button is a picture drawn with style custom11 and is clicked by its index;
            // it must return to the loss page, and opening Classifica again must show the friends
            // view once more with no host errors.
            Do("click " + GUI.Recorded.FindIndex(r => r.Kind == "Button" && r.Style == "custom11"), "frames 1");
            Assert.True(Shows("Hai perso!"));
            Do("click Classifica", "frames 5");
            Assert.Empty(Host.Errors);
            Assert.True(Shows("Ivan") && !Shows("Zeddo"));
        }

        // ---- 009: swipes shoot the mice before they spring the traps ----
        [Fact]
        public void Game009_ShootTheMice_WinThenNextLevel()
        {
            Start("009");
            Tutorial(2);
            Do("click Gioca", "frames 4");
            var gc = Game<ControllerGame9>();
            var mice = Get<GameObject[]>(gc, "arrayTopi");
            var shot = new System.Collections.Generic.Dictionary<GameObject, float>();
            // Runs for at most 1500 iterations while GetInziaPartita reports the match running;
            // each iteration either waits a frame or shoots one mouse.
            for (int i = 0; i < 1500 && gc.GetInziaPartita(); i++)
            {
                // Picks a moving mouse in play (x below 100) that has not been shot at within the
                // last second, so a mouse that survived a shot gets another try.
                var mouse = mice.FirstOrDefault(m => m.transform.position.x < 100 && m.rigidbody.velocity.sqrMagnitude > 0
                    && (!shot.ContainsKey(m) || Time.time > shot[m] + 1));
                if (mouse == null) { Do("frames 1"); continue; }
                shot[mouse] = Time.time;
                // Aims ahead of the mouse by its velocity times an estimated flight time: its
                // distance from the world origin over forzaBullet, plus 0.1. A mouse 5 units out
                // with forzaBullet 10 and speed 2 is aimed 0.6 × 2 = 1.2 units ahead.
                Vector3 at = mouse.transform.position + mouse.rigidbody.velocity * (mouse.transform.position.magnitude / gc.forzaBullet + 0.1f);
                Vector3 s = Screen(at);
                // The shot is a vertical swipe of 120 pixels whose release point is the aim point.
                Do("down {0} {1}", s - new Vector3(0, 120, 0));
                Do("up {0} {1}", s);
            }
            Assert.True(Until(() => Page == 2, 12), "won; traps left " + Get<int>(gc, "trappoleNonScattate"));
            int topi = Get<int>(gc, "topiColpiti"), trappole = Get<int>(gc, "trappoleNonScattate");
            Assert.True(topi > 0);
            // The score must equal 1000 plus the traps not sprung plus the mice hit.
            Assert.Equal(1000 + trappole + topi, Get<int>(gc, "punteggio"));
            Do("click Livello successivo", "frames 2");
            Assert.Equal(2, gc.livello);
            Assert.Equal(9, gc.trappole);
        }

        [Fact]
        public void Game009_MiceInTheTraps_LoseThenRestart()
        {
            Start("009");
            Do("click Gioca", "frames 4");
            var gc = Game<ControllerGame9>();
            // Without shots the match ends by itself within 30, and at least one trap must have
            // sprung by then.
            Assert.True(Until(() => !gc.GetInziaPartita(), 30));
            Assert.True(Get<int>(gc, "trappoleNonScattate") < gc.trappole);
            Assert.True(Until(() => Page == 3, 12));
            // Ricomincia must reset the cupboard counter to 0 and bring back all 8 traps, each
            // with its collider enabled again under ContenitoreTrappole.
            Do("click Ricomincia", "frames 5");
            Assert.True(gc.GetInziaPartita());
            Assert.Equal(0, Get<int>(gc, "contAperturaArmadio"));
            Assert.Equal(8, Get<int>(gc, "trappoleNonScattate"));
            Assert.Equal(8, GameObject.Find("ContenitoreTrappole").GetComponentsInChildren<Collider>().Count(c => c.enabled));
        }

        // ---- 010: drag the piece onto its outline, pull the lever down ----
        static Vector3 At(string path) { return Screen(GameObject.Find(path).transform.position); }

        /// <summary>
        /// Holds the press for 0.5 before moving, reaches the target in three equal steps (a third,
        /// two thirds, all), lets 3 frames pass before the release, then waits 1.5 for the piece to
        /// settle.
        /// </summary>
        void Drag(Vector3 from, Vector3 to)
        {
            Do("down {0} {1}", from);
            Do("wait 0.5");
            for (int i = 1; i <= 3; i++) Do("move {0} {1}", Vector3.Lerp(from, to, i / 3f));
            Do("frames 3");
            Do("up {0} {1}", to);
            Do("wait 1.5");
        }

        /// <summary>
        /// Presses on the lever's screen position and drags it 210 pixels down in 70-pixel steps.
        /// </summary>
        void PullLever()
        {
            Vector3 l = At("leva");
            Do("down {0} {1}", l);
            for (int i = 1; i <= 3; i++) Do("move {0} {1}", l - new Vector3(0, 70 * i, 0));
            Do("up {0} {1}", l - new Vector3(0, 210, 0));
        }

        [Fact]
        public void Game010_PieceOnItsOutline_LeverWins_ThenNextLevel()
        {
            Start("010");
            Tutorial(2);
            Do("click Gioca", "frames 3");
            var gc = Game<GameControllerTromba>();
            Drag(At("FrigoLivello1/Nutella"), At("FrigoLivello1/NutellaSagoma"));
            // Dropping the piece on its outline must set inSuggerimento on its GestElemento.
            Assert.True(GameObject.Find("FrigoLivello1/Nutella").GetComponent<GestElemento>().inSuggerimento);
            PullLever();
            Assert.True(Until(() => Page == 2, 25));
            Assert.True(gc.spaventati);
            // After the lever the game must scare (spaventati) and show the win page with "Punti:
            // 1100".
            Assert.True(Shows("Punti: 1100"));
            Do("click Livello successivo", "frames 3");
            Assert.Equal(2, Get<int>(gc, "livelloSelezionato"));
            // Level 2 swaps fridges: FrigoLivello2 with its Latte appears and FrigoLivello1 is
            // gone.
            Assert.True(GameObject.Find("FrigoLivello2/Latte") != null && GameObject.Find("FrigoLivello1") == null);
        }

        // Hints cost a star each; the ball let go by "TxtGoSfera" stops on the stopper and the level starts over.
        [Fact]
        public void Game010_HintsAndEarlyBall_RetryTheLevel()
        {
            Start("010");
            Do("click Gioca", "frames 3");
            var gc = Game<GameControllerTromba>();
            // hit presses GUI objects by name; after TxtAiuto and BottoneSOS, nStelle must be 1
            // and the HUD must read "Errori: 2".
            Do("hit TxtAiuto", "hit BottoneSOS", "frames 2");
            Assert.Equal(1, Get<int>(gc, "nStelle"));
            Assert.True(Shows("Errori: 2"));
            Do("hit TxtGoSfera", "frames 2");
            Assert.True(gc.sferaAttiva);
            // Letting the ball go early must count as error 1; then gioca and the mouse controller
            // come back on, and the ball is back at y 5.5 to two decimal places.
            Assert.True(Until(() => Get<int>(gc, "errore") == 1, 6));
            Assert.True(Until(() => Get<bool>(gc, "gioca") && GameObject.Find("yMouseController").GetComponent<MouseControllerTromba>().enabled, 6));
            Assert.Equal(5.5f, gc.sfera.transform.position.y, 2);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Game010_PieceFallsOutOfTheFridge_LoseThenRetry()
        {
            Start("010");
            Do("click Gioca", "frames 3");
            var nutella = GameObject.Find("FrigoLivello1/Nutella");
            // Drops the piece on a world point away from its outline, so it falls out of the
            // fridge and the loss page follows within 20.
            Drag(At("FrigoLivello1/Nutella"), Screen(new Vector3(-4.5f, 2.2f, 0)));
            Assert.True(Until(() => Page == 3, 20));
            Do("click Riprova", "frames 3");
            Assert.Equal(1, Page);
            Assert.True(nutella.activeInHierarchy);
            // Riprova must put the piece back, active, within 0.05 of its start at (-6.8, 2, 0).
            Assert.True(Vector3.Distance(new Vector3(-6.8f, 2, 0), nutella.transform.position) < 0.05f);
        }

        // After the last level "Livello successivo" plays the last level again.
        [Fact]
        public void Game010_NextAfterTheLastLevel_StaysOnIt_RestartFromZero()
        {
            Start("010");
            var gc = Game<GameControllerTromba>();
            // livelloPartenza is set before Gioca, so play starts on level 6.
            gc.livelloPartenza = 6;
            Do("click Gioca", "frames 3");
            Drag(At("FrigoLivello6/Yogurt"), At("FrigoLivello6/YogurtSagoma"));
            PullLever();
            Assert.True(Until(() => Page == 2, 25));
            Do("click Livello successivo", "frames 3");
            Assert.Empty(Host.Errors);
            Assert.Equal(6, Get<int>(gc, "livelloSelezionato"));
            Assert.Equal(1, Page);
            // "Ricomincia" after a win starts over from zero points on the HUD too
            Drag(At("FrigoLivello6/Yogurt"), At("FrigoLivello6/YogurtSagoma"));
            PullLever();
            Assert.True(Until(() => Page == 2, 25));
            // The second win is followed by Ricomincia, and the HUD score must read 0.
            Do("click Ricomincia", "frames 3");
            Assert.True(Shows("Punti: 0"));
        }
    }
}
