// The mini-game scenes "001".."003" through the Player: taps, swipes, tilts and waits, then what the games computed.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
    /// <summary>
    /// Plays the scenes 001, 002 and 003 through the Do command strings of Session, then checks
    /// what the games computed by reading their controllers on zController. Private fields are read
    /// by name through Get.
    /// </summary>
    public class Games001to003Tests : Session
    {
        // Each start on a new data folder, unless it keeps the last one.
        void Start(string scene, bool keepData = false)
        {
            // Without keepData each start gets a folder of its own from NewFolder rather than one
            // an earlier test wrote point_001 and the like into. Setup001 passes keepData to
            // reopen CameraSetup and read back the tlevel it has just saved.
            if (!keepData) data = NewFolder();
            // The seed is fixed before the scene starts, so Random draws, such as where targets
            // are placed, begin from the same state on every run and the frame-by-frame play below
            // repeats.
            UnityEngine.Random.InitState(1);
            Start(scene, 3);
        }

        /// <summary>
        /// Formatting with the invariant culture keeps a dot as the decimal separator whatever the
        /// machine's culture, so a point prints as tap 640.5 360 and never as tap 640,5 360.
        /// </summary>
        void DoF(string format, params object[] args) { Do(string.Format(CultureInfo.InvariantCulture, format, args)); }
        /// <summary>
        /// Every controller these tests read sits on the object named zController. If the scene has
        /// none, Find returns null and GetComponent throws NullReferenceException, so call this
        /// only once the scene is loaded.
        /// </summary>
        static T Controller<T>() where T : Component { return GameObject.Find("zController").GetComponent<T>(); }
        /// <summary>
        /// Gives pixels from the bottom-left of the screen in x and y, and the camera distance in
        /// z, which the tap command does not take.
        /// </summary>
        static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
        /// <summary>
        /// Taps where the world point shows on screen at this moment, so a tap follows the object
        /// even when it or the camera moves.
        /// </summary>
        void TapAt(Vector3 world) { var s = Screen(world); DoF("tap {0} {1}", s.x, s.y); }

        // ---- 001 ----
        static seCondShooter Shooter { get { return Controller<seCondShooter>(); } }

        // Throws ahead of a target to glue (then to feather): it reaches its next cell at tempoVerify and walks
        // on; the blob (0.5 s plus 1 s per 81 units of flight) lands there 0.35 s later, while it is in reach.
        void GlueAndFeathers(int frames)
        {
            // The head is where every throw starts; its distance to the aimed cell sets the flight
            // time used in the timing check.
            var head = GameObject.Find("scene/wackos/Testa").transform.position;
            // Shooter.end stops the loop once the game is over, so frames is only an upper bound
            // on the passes, each being one tap or one frame.
            for (int i = 0; i < frames && !Shooter.end; i++)
            {
                // Read again on each pass, since Controller calls GameObject.Find every time.
                var s = Shooter;
                // Nothing is aimed while shoot is set. Otherwise the candidates are moving targets
                // still needing the current phase: feathers once step is set, glue before. A
                // target's cell, the grid object within 1 unit of tarPos in x and z, is kept only
                // when tempoVerify − now equals 0.46 + distance/81 − 0.35 within 0.12. At distance
                // 81 that is 1.11 s, so the blob lands 1.46 s out, 0.35 s after the target
                // arrives.
                var aim = s.shoot ? null : s.GetComponentsInChildren<targetRandomMover>()
                    .Where(t => !t.still && (s.step ? !t.statusPiume : !t.collaParticle.activeSelf))
                    .Select(t => GameObject.FindGameObjectsWithTag("grid").FirstOrDefault(g =>
                        Mathf.Abs(g.transform.position.x - t.tarPos.x) < 1 && Mathf.Abs(g.transform.position.z - t.tarPos.z) < 1
                        && Mathf.Abs(Get<float>(t, "tempoVerify") - Time.time + 0.35f - 0.46f - Vector3.Distance(head, g.transform.position) / 81f) < 0.12f))
                    .FirstOrDefault(g => g != null);
                // With no cell in the window only one frame passes, and the next pass looks again
                // a frame later.
                if (aim != null) TapAt(aim.transform.position);
                else Do("frames 1");
            }
        }

        [Fact]
        public void Glue001_GlueThenFeathersWinsAndNextLevelAddsTheBonus()
        {
            Start("001");
            // The GUI object does not exist until GuiGioca on the second camera is hit.
            Assert.False(GameObject.Find("GUI"));
            Do("hit SecondCamera/GuiGioca", "wait 1");
            Assert.True(GameObject.Find("GUI"));
            Assert.True(Shows("Livello 1"), log);
            GlueAndFeathers(1750);
            // step set and targetTokenPiume at 2 mean the feather phase was reached and counted
            // two, as many as the two level-1 targets the restart test checks for.
            Assert.True(Shooter.step && Shooter.targetTokenPiume == 2, log);
            // The game is given 2.5 s to end the level after the last throw.
            Do("wait 2.5");
            // Page 2 goes with the HaiVinto panel; page 3 goes with HaiPerso in the tests below.
            Assert.Equal(2, Page);
            Assert.True(GameObject.Find("GUI/Pulsanti/HaiVinto"));
            // The game stands frozen at timeScale 0 behind the win panel; going on to the next
            // level sets it back to 1.
            Assert.Equal(0f, Time.timeScale);
            int points = Shooter.points;
            // A level-1 win gives at least 400, and the same number is saved under point_001.
            Assert.True(points >= 400);
            Assert.Equal(points, Saved("point_001"));
            Do("hit GUI/Pulsanti/HaiVinto/GuiLivelloSucessivo", "frames 2");
            Assert.Equal(2, Shooter.level);
            // Going on adds a bonus of 200 to the points carried over, e.g. 450 becomes 650.
            Assert.Equal(points + 200, Shooter.points);
            // Level 2 has a 54 s limit, compared to three decimals, and three targets against the
            // two of level 1.
            Assert.Equal(54f, Shooter.timeLimit, 3);
            Assert.Equal(3, Shooter.GetComponentsInChildren<targetRandomMover>().Length);
            Assert.False(GameObject.Find("GUI/Pulsanti/HaiVinto"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Glue001_TimeUpLosesRestartGoesBackToLevel1AndEsciLeaves()
        {
            Start("001");
            // 62.5 s runs past the level-1 clock, which starts at 59 as the restart check shows,
            // so the lose page is up.
            Do("hit SecondCamera/GuiGioca", "wait 62.5");
            Assert.Equal(3, Page);
            Assert.True(GameObject.Find("GUI/Pulsanti/HaiPerso"));
            Assert.True(Shows("Hai perso!") && !Shows("Foto"), log);
            Do("hit GUI/Pulsanti/HaiPerso/GuiRicominciaLivello", "wait 1");
            Assert.False(GameObject.Find("GUI/Pulsanti/HaiPerso"));
            Assert.Equal(1, Shooter.level);
            // A restart brings back level 1 and the full 59 on the clock.
            Assert.Equal(59f, Shooter.time);
            // While paused the clock stays at 59 over 2 s; after GuiRiprendi it counts on and
            // reads exactly 57 two seconds later.
            Do("hit GUI/Pulsanti/GuiPausa", "wait 2");
            Assert.Equal(59f, Shooter.time);
            Do("hit GUI/Pulsanti/Pausa/GuiRiprendi", "wait 2");
            Assert.Equal(57f, Shooter.time);
            // 59.5 s more runs the remaining 57 out and brings the lose page back.
            Do("wait 59.5");
            Assert.Equal(3, Page);
            // Esci on the lose page loads the AR_Start scene.
            Do("click Esci", "frames 2");
            Assert.Equal("AR_Start", Application.loadedLevelName);
        }

        [Fact]
        public void Glue001_WackoMoverBarShotOnTheTargetCell()
        {
            Start("001");
            Do("hit SecondCamera/GuiGioca", "wait 1");
            // The bar is pressed where WackoMover shows on screen, dragged to screen x 640 at the
            // same height, held 1.35 s and released.
            var bar = Screen(GameObject.Find("WackoMover").transform.position);
            DoF("down {0} {1}", bar.x, bar.y);
            DoF("move 640 {0}", bar.y);
            Do("wait 1.35", "up 640 100");
            var mover = GameObject.Find("WackoMover").GetComponent<WackoMover>();
            // Both normalPos and normalShoot must end at 5 after the release.
            Assert.Equal(5f, mover.normalPos);
            Assert.Equal(5f, mover.normalShoot);
            Assert.Contains("bloody banana", log);
        }

        // Each (re)start of a level puts every target on a free cell of its own.
        [Fact]
        public void Glue001_RestartsPutEachTargetOnACellOfItsOwn()
        {
            Start("001");
            Do("hit SecondCamera/GuiGioca");
            for (int i = 0; i < 20; i++)
            {
                // Each position becomes a cell key of 10 × round(x/30) + round(z/30), cells being
                // 30 units apart; a target at (60, 0, 90) gives 23.
                var cells = Shooter.GetComponentsInChildren<targetRandomMover>()
                    .Select(t => Mathf.RoundToInt(t.transform.position.x / 30) * 10 + Mathf.RoundToInt(t.transform.position.z / 30)).ToList();
                // Two keys, both distinct, mean two targets on two cells; the message names the
                // restart that broke it.
                Assert.True(cells.Count == 2 && cells.Distinct().Count() == 2, "restart " + i);
                // Each GuiRestart places the targets anew, so 20 restarts try 20 placements from
                // the one seed.
                Do("hit GUI/Pulsanti/GuiRestart");
            }
            Assert.Empty(Host.Errors);
        }

        // A target near the thrower, glued, and glued again by the next throw while it still stands (its first
        // second of glue), counts once toward the feather phase.
        [Fact]
        public void Glue001_GlueAgainWithinASecondCountsTheTargetOnce()
        {
            Start("001");
            Do("hit SecondCamera/GuiGioca", "wait 1");
            var head = GameObject.Find("scene/wackos/Testa").transform.position;
            targetRandomMover glued = null;
            for (int i = 0; i < 900 && glued == null; i++)
            {
                // Only targets within 40 units of the head are thrown at, and only while no throw
                // is in flight; up to 900 passes are made.
                var near = Shooter.GetComponentsInChildren<targetRandomMover>().FirstOrDefault(t => Vector3.Distance(head, t.transform.position) < 40);
                if (near != null && !Shooter.shoot) TapAt(near.transform.position); else Do("frames 1");
                // A target counts as glued once its glue particle object is active.
                glued = Shooter.GetComponentsInChildren<targetRandomMover>().FirstOrDefault(t => t.collaParticle.activeSelf);
            }
            Assert.NotNull(glued);
            Until(() => !Shooter.shoot, 1);
            // As soon as the first throw is over, the same target is hit again, within its first
            // second of glue.
            TapAt(glued.transform.position);
            Until(() => !Shooter.shoot, 1);
            // The second glue leaves targetTokenColla at 1, and step, the feather phase, has not
            // begun.
            Assert.Equal(1, Shooter.targetTokenColla);
            Assert.False(Shooter.step);
        }

        [Fact]
        public void Setup001_SavesTheTuningAndLoadsLevel1ButRefusesANonNumber()
        {
            Start("CameraSetup");
            // The value abc makes saving fail with FormatException in the log: the scene stays on
            // CameraSetup and no level key is written.
            Do("type 1 abc", "click Salva ed inizia", "frames 2");
            Assert.Equal("CameraSetup", Application.loadedLevelName);
            Assert.False(PlayerPrefs.HasKey("level"));
            Assert.Contains("FormatException", log);

            // With numbers, saving loads 001 and stores 45 as the float tlevel and False as the
            // string rabbiaend.
            Do("type 1 1", "type 13 45", "click Salva ed inizia", "frames 2");
            Assert.Equal("001", Application.loadedLevelName);
            Assert.Equal(45f, PlayerPrefs.GetFloat("tlevel"));
            Assert.Equal("False", PlayerPrefs.GetString("rabbiaend"));
            // Reopening CameraSetup on the same folder shows the saved 45 again as the text of
            // guiCameraSetup.tlevel.
            Start("CameraSetup", keepData: true);
            Assert.Equal("45", GameObject.Find("Setup").GetComponent<guiCameraSetup>().tlevel);
        }

        // ---- 002 ----
        static GameControllerGioco2 Dryer { get { return Controller<GameControllerGioco2>(); } }
        /// <summary>
        /// riempito is private, so it is read by name; Pour and the win test take 60 as filled.
        /// </summary>
        static int Filled { get { return Get<int>(Dryer, "riempito"); } }

        void TapSparks()
        {
            // Taps each spark whose collider is enabled, each at its own screen point, all in one
            // pass.
            foreach (var s in Dryer.scintille.Where(x => x.collider.enabled)) TapAt(s.transform.position);
        }

        // Tilts the phone (x) while the girl is not looking, puts out the sparks, until done.
        bool Pour(float x, Func<bool> done, float seconds)
        {
            var girl = GameObject.Find("Ragazza").GetComponent<Animator>();
            // At most seconds × 30 passes, 900 for 30, stopping as soon as done holds.
            for (int i = 0; i < seconds * 30 && !done(); i++)
            {
                // The girl counts as looking while the question mark shows or her animator is in,
                // or moving into, GiraLentamente. The phone is then held level with tilt 0, and
                // tilted by x otherwise.
                bool looks = GameObject.Find("Ragazza/PuntoInterrogativo") || girl.GetCurrentAnimatorStateInfo(0).IsName("GiraLentamente")
                    || girl.GetNextAnimatorStateInfo(0).IsName("GiraLentamente");
                DoF("tilt {0}", looks ? 0 : x);
                TapSparks();
            }
            // done is checked once more, so the caller can assert that the goal was met and not
            // just the pass limit.
            return done();
        }

        [Fact]
        public void Dryer002_TalcOnTheHairWinsAndNextLevelIsHarder()
        {
            Start("002");
            Do("click Gioca", "frames 2");
            // A tilt of 0.8 pours until riempito reaches 60.
            Assert.True(Pour(0.8f, () => Filled >= 60, 30), log);
            Do("tilt 0");
            // Sparks are still put out after the phone is level, until the page leaves the play
            // page.
            Assert.True(Until(() => { TapSparks(); return Page != 1; }, 30), log);
            Assert.True(Shows("Hai vinto!") && Shows("Livello successivo"), log);
            int points = Dryer.punteggio;
            // A level-1 win here is worth more than 1000, shown as Points and saved under
            // point_002.
            Assert.True(points > 1000);
            Assert.Equal(points.ToString(), Points);
            Assert.Equal(points, Saved("point_002"));
            Do("click Livello successivo", "frames 2");
            Assert.Equal(2, Dryer.livello);
            // Level 2 starts empty, with to at 45 and limiteTalcoFuori at 72.
            Assert.Equal(0, Filled);
            Assert.Equal(45f, Dryer.to);
            Assert.Equal(72, Dryer.limiteTalcoFuori);
            Assert.True(Shows("Livello 2") && Shows("Punti: " + points), log);
        }

        [Fact]
        public void Dryer002_SpilledTalcLosesAndRetryPutsTheBoxUpright()
        {
            Start("002");
            Do("click Come giocare", "frames 2");
            // There is no main camera while the tutorial is open.
            Assert.True(GameObject.Find("GUI/Tutorial") && !Camera.main);
            // A right-to-left swipe moves the tutorial on to step 1.
            Do("down 900 360", "move 500 360", "up 500 360", "wait 1");
            Assert.Equal(1, Get<int>(GameObject.Find("GUI/Tutorial").GetComponent<Tutorial>(), "step"));
            Do("click 4", "frames 2");
            Assert.False(GameObject.Find("GUI/Tutorial"));
            Do("click Gioca", "frames 2");
            // Tilting the other way, −0.8, spills until the lose page comes, with talcoFuori at 80
            // or more.
            Assert.True(Pour(-0.8f, () => Page != 1, 30), log);
            Assert.True(Shows("Hai perso!") && Shows("Riprova"), log);
            Assert.True(Get<int>(Dryer, "talcoFuori") >= 80);
            // Retry turns the box back to 90° around z within a degree, puts the controller level,
            // clears talcoFuori and returns to the play page.
            Do("tilt 0", "click Riprova", "frames 1");
            Assert.Equal(90f, GameObject.Find("Wackos/Scatola").transform.eulerAngles.z, 1);
            Assert.Equal(0f, Dryer.transform.eulerAngles.z);
            Assert.Equal(1, Page);
            Assert.Equal(0, Get<int>(Dryer, "talcoFuori"));
        }

        [Fact]
        public void Dryer002_SuspicionGrowsWhileTheBoxPours()
        {
            Start("002");
            Do("click Gioca", "frames 2", "tilt 0.8", "wait 3.1");
            var phon = Controller<GameController2Gioco2>();
            // 3.1 s of pouring must raise p by exactly three increments from probIniziale.
            Assert.Equal(phon.probIniziale + 3 * phon.incrementoProb, phon.p);
        }

        // ---- 003 ----
        static GameControllerGioco3 Balloons { get { return Controller<GameControllerGioco3>(); } }
        static ControllerInput Thrower { get { return Controller<ControllerInput>(); } }
        /// <summary>
        /// Screen y of the held finger, 150 pixels up from the bottom.
        /// </summary>
        const float Hold = 150;

        // The screen x whose ray, velMovimento along, has world x (where Wackos walks while the finger is held).
        static float ScreenX(float x)
        {
            // Bisects the screen width, comparing the world x of the point at distance
            // velMovimento along each ray with x. This holds while that x grows with screen x. 30
            // halvings leave a gap of width / 2^30, about a millionth of a pixel on a 1280-wide
            // screen.
            float lo = 0, hi = UnityEngine.Screen.width;
            for (int i = 0; i < 30; i++)
            {
                float mid = (lo + hi) / 2;
                if (Camera.main.ScreenPointToRay(new Vector3(mid, Hold, 0)).GetPoint(Thrower.velMovimento).x < x) lo = mid; else hi = mid;
            }
            // lo is the last screen x found whose point lies left of x.
            return lo;
        }

        // Holds the finger until Wackos stands at x, then swipes up the given percent of the screen height.
        void Throw(float x, float percent)
        {
            float sx = ScreenX(x);
            DoF("down {0} {1}", sx, Hold);
            // The finger stays down until Wackos is within 0.05 of x.
            Until(() => Mathf.Abs(Thrower.wakos.transform.position.x - x) < 0.05f, 3);
            // The release sets the throw: percent of the screen height above Hold. For example, 15
            // on a 720-high screen releases at 150 + 108 = 258.
            DoF("up {0} {1}", sx, Hold + percent * UnityEngine.Screen.height / 100);
        }

        // Plays until the level ends: taps the running child, and throws at the girl while she stands (when throw is set).
        void PlayBalloons(bool throws)
        {
            var gm = Balloons;
            // At most 3000 passes, stopping once the play page is left.
            for (int i = 0; i < 3000 && Page == 1; i++)
            {
                var girl = gm.animatorCicciona;
                // The balloon is ready when it is parented back under padreGavettone.
                bool loaded = Thrower.gavettone.transform.parent == Thrower.padreGavettone.transform;
                // A running child is tapped first; throws wait while its flag is up.
                if (gm.GetFlagTappaBambino()) TapAt(gm.bambino.collider.bounds.center);
                else if (throws && loaded && gm.colpito < gm.ColpiPerVincere() && girl.GetCurrentAnimatorStateInfo(0).IsName("Idle1") && !girl.IsInTransition(0))
                {
                    Vector3 at = gm.ragazza.transform.position;
                    // The row is the girl's distance back from posizioneInizialeRiga in steps of
                    // spostamentoSuRiga. The swipe is 15 percent for row riga − 1 and 10 more for
                    // each row below it, so with riga 4, row 0 takes 45.
                    int row = Mathf.RoundToInt((gm.posizioneInizialeRiga - at.z) / gm.spostamentoSuRiga);
                    Throw(at.x, 15 + 10 * (gm.riga - 1 - row));
                }
                else Do("frames 1");
            }
        }

        [Fact]
        public void Balloon003_FourHitsWinAndNextLevelNeedsEight()
        {
            Start("003");
            Do("click Gioca", "frames 5");
            PlayBalloons(true);
            Assert.True(Shows("Hai vinto!"), log);
            // Four hits win level 1, worth exactly 1000, shown and saved under point_003.
            Assert.True(Balloons.colpito >= 4);
            Assert.Equal(1000, Balloons.punteggio);
            Assert.Equal("1000", Points);
            Assert.Equal(1000, Saved("point_003"));
            Do("click Livello successivo", "frames 5");
            Assert.Equal(2, Balloons.livello);
            // Level 2 asks for 8 hits, shown as Gavettoni: 0/8 with the 1000 points carried.
            Assert.Equal(8, Balloons.ColpiPerVincere());
            Assert.True(Shows("Gavettoni: 0/8") && Shows("Punti: 1000"), log);
        }

        [Fact]
        public void Balloon003_NoHitsLoseAtTimeUpRetryAndEsciLeaves()
        {
            Start("003");
            // Two swipes from x 900 to 100 take the tutorial to step 2.
            Do("click Come giocare", "frames 2", "down 900 360", "move 100 360", "up 100 360", "wait 1", "down 900 360", "move 100 360", "up 100 360", "wait 1");
            Assert.Equal(2, Get<int>(GameObject.Find("GUI/Tutorial").GetComponent<Tutorial>(), "step"));
            Do("click 4", "frames 2", "click Gioca", "frames 5");
            // With no throws the level runs out at 0 of 4.
            PlayBalloons(false);
            Assert.True(Shows("Hai perso!") && Shows("Gavettoni: 0/4"), log);
            Do("click Riprova", "frames 5");
            // Riprova restarts level 1 on the play page at once.
            Assert.True(Balloons.GetInizia() && Balloons.livello == 1 && Page == 1);
            PlayBalloons(false);
            Assert.True(Shows("Hai perso!"), log);
            Assert.Empty(Host.Errors);
            Do("click Esci", "frames 2");
            Assert.Equal("AR_Start", Application.loadedLevelName);
        }

        [Fact]
        public void Balloon003_ThrowGoesToTheColumnWackosStandsIn()
        {
            Start("003");
            Do("click Gioca", "frames 5");
            // A throw at x 5 with a 15 percent swipe goes to column 2, and its splash lands at x
            // 5.
            Throw(5, 15);
            Assert.Equal(2, Get<int>(Thrower, "colonnaDaColpire"));
            Assert.True(Until(() => Thrower.gavettone.transform.parent == Thrower.padreGavettone.transform, 3));
            Assert.Equal(5f, Thrower.effettoAcquaPavimento.transform.position.x, 2);
        }

        [Fact]
        public void Balloon003_AimingBeyondTheBoardShowsTheMarkerOnTheEdge()
        {
            Start("003");
            Do("click Gioca", "frames 5");
            float sx = ScreenX(-4);
            DoF("down {0} {1}", sx, Hold);
            // Holding walks Wackos past x −3.5.
            Assert.True(Until(() => Thrower.wakos.transform.position.x < -3.5f, 3));
            // Dragging up 200 pixels while held aims; the marker mesh must show with its x at 1 to
            // two decimals.
            DoF("move {0} {1}", sx, Hold + 200);
            Do("frames 5");
            Assert.Empty(Host.Errors);
            Assert.True(Thrower.meshMirino.enabled);
            Assert.Equal(1f, Thrower.myMirino.transform.position.x, 2);
        }
    }
}
