// The mini-game scenes "004".."007" through the Player: taps, drags and waits, then what the games computed.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
    /// <summary>
    /// Plays the scenes 004 to 007 through Do commands and reads their controllers on zController,
    /// many private fields by name through Get.
    /// </summary>
    public class Games004to007Tests : Session
    {
        void Start(string scene, int seed = 1)
        {
            // A test can ask for another seed, as the spotted-wacko test does with 7, to reach a
            // run where a given event happens.
            UnityEngine.Random.InitState(seed);
            Start(scene, 3, null);
        }

        // ---- 005 ----
        static GameControllerPupazzo Pupazzo { get { return GameObject.Find("zController").GetComponent<GameControllerPupazzo>(); } }

        // Cranks with vertical drags until the lid opens (phase 2).
        void Crank()
        {
            Do("down 640 100");
            // The finger stays down at x 640 and moves between y 100 and 450, two frames each way,
            // for up to 20 turns, ending once nGameAttivo leaves 1.
            for (int i = 0; i < 20 && Pupazzo.nGameAttivo == 1; i++) Do("move 640 450", "frames 2", "move 640 100", "frames 2");
            Do("up 640 100");
        }

        // Phase 2: taps the box, and answers each arrow with a swipe its way (or lets them pass unanswered).
        void PlayBox(bool answer)
        {
            var gc = Pupazzo;
            for (int i = 0; i < 3000 && Page == 1; i++)
            {
                // An arrow waits for an answer while saltoWacko is set and alertArrowAttivo is
                // not; until then every pass taps the box at the screen centre.
                bool jump = Get<bool>(gc, "saltoWacko") && !Get<bool>(gc, "alertArrowAttivo");
                if (!jump) { Do("tap 640 360"); continue; }
                // Answers wait 0.3 s after timeArrow and stop once swipeCorretto is set; with
                // answer false no swipe is made and the arrows pass.
                if (!answer || Time.time <= Get<float>(gc, "timeArrow") + 0.3f || Get<bool>(gc, "swipeCorretto")) { Do("frames 1"); continue; }
                var to = new Vector2(640, 360);
                // The swipe runs 200 pixels against the direction in the tag: OrizzontaleNegativo
                // ends at 840 360, VericalePositivo at 640 160.
                switch (gc.vetPosizioniWacko[Get<int>(gc, "posizioneRandom")].tag)
                {
                    case "VericalePositivo": to.y -= 200; break;
                    case "VerticaleNegativo": to.y += 200; break;
                    case "OrizzontalePositivo": to.x -= 200; break;
                    case "OrizzontaleNegativo": to.x += 200; break;
                }
                Do("down 640 360", "move " + to.x + " " + to.y, "up " + to.x + " " + to.y);
            }
        }

        [Fact]
        public void Doughnut004_HasGuiAndTutorialButNoGame()
        {
            Start("004");
            Do("click Come giocare", "frames 2");
            Assert.True(Shows("Il gioco della ciambella"));
            // A long right-to-left swipe moves the tutorial on to step 1.
            Do("down 900 300", "move 500 300", "move 200 300", "up 200 300", "frames 40");
            Assert.Equal(1, Get<int>(GameObject.Find("GUI/Tutorial").GetComponent<Tutorial>(), "step"));
            // The button pressed is the first recorded Button with empty text; its index is what
            // click takes.
            Do("click " + GUI.Recorded.FindIndex(r => r.Kind == "Button" && r.Text == ""), "frames 2");
            Assert.True(Shows("Gioca") && Shows("Esci"));
            Do("click Esci", "frames 2");
            Assert.Equal("AR_Start", Application.loadedLevelName);
        }

        [Fact]
        public void Jack005_WinsALevelAndGoesOn()
        {
            Start("005");
            Do("click Gioca", "frames 2");
            Crank();
            // Cranking opens the lid and moves the game to phase 2.
            Assert.Equal(2, Pupazzo.nGameAttivo);
            PlayBox(true);
            // 100 for opening the lid at level 1, 500 for no errors, 10 a tap for 26 taps
            Assert.True(Shows("Hai vinto!"));
            Assert.Equal("860", Points);
            Assert.Equal(860, Saved("point_005"));
            Do("click Livello successivo", "frames 2");
            // Level 2 asks for 43 box taps in 48 s.
            Assert.Equal(43, Pupazzo.nTapScatola);
            Assert.Equal(48f, Pupazzo.tempoLivello);
            Assert.True(Shows("Livello 2") && Shows("Punti: 860"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Jack005_UnansweredArrowsLoseThenRestart()
        {
            Start("005");
            Do("click Gioca", "frames 2");
            Crank();
            // Opening the lid alone is worth 100.
            Assert.Equal("100", Points);
            PlayBox(false);
            Assert.True(Shows("Hai perso!"));
            // The loss comes with erroriPartita at 3.
            Assert.Equal(3, Get<int>(Pupazzo, "erroriPartita"));
            Do("click Ricomincia", "frames 2");
            // Ricomincia goes back to phase 1, level 1 and zero points.
            Assert.True(Pupazzo.nGameAttivo == 1 && Pupazzo.livello == 1 && Points == "0");
        }

        // The time running out ends the round once: cranking on the lose page keeps no record.
        [Fact]
        public void Jack005_TimeUpStopsTheRound()
        {
            Start("005");
            // 56 s without play runs the time out.
            Do("click Gioca", "wait 56");
            Assert.True(Shows("Hai perso!"));
            Crank();
            // Cranking after the loss saves no score, so point_005 stays 0.
            Assert.Equal(0, Saved("point_005"));
            Do("click Riprova", "frames 2");
            // Riprova starts with more than 53 s of tempoPartita.
            Assert.True(Pupazzo.tempoPartita > 53);
        }

        // ---- 006 ----
        static GameControllerPacco Pacco { get { return GameObject.Find("zController").GetComponent<GameControllerPacco>(); } }
        static float Wx { get { return GameObject.Find("wacko").transform.position.x; } }

        [Fact]
        public void Parcel006_BlastCatchesTheWalkerAndGoesOn()
        {
            Start("006");
            Do("click Gioca", "frames 2");
            var walker = Pacco.bersaglioPrimario.transform;
            var parcel = GameObject.Find("Pacco").transform;
            // Waits until the walker is within 2.5 of the parcel before setting the blast off.
            Assert.True(Until(() => Vector3.Distance(walker.position, parcel.position) < 2.5f, 40));
            // tapped twice: the blast goes off once
            Do("hit telecomando", "frames 5", "hit telecomando");
            Assert.True(Until(() => Page == 2, 8));
            var gc = Pacco;
            // 100 + 20 + 50, plus 10 per target hit and minus 15 per wrong one; 2 hits and 1 wrong
            // give 175.
            int expected = 100 + 20 + 50 + 10 * gc.nBersagliColpiti - 15 * gc.nBersagliErratiColpiti;
            Assert.Equal(expected.ToString(), Points);
            Assert.Equal(expected, Saved("point_006"));
            // the passer-by caught in the blast walks the next level as a target again
            Assert.True(gc.nBersagliColpiti + gc.nBersagliErratiColpiti > 0);
            Do("click Livello successivo", "frames 2");
            Assert.True(gc.livello == 2 && !gc.gameOver && Shows("Livello 2"));
            // At level 2 no child of Bersagli keeps the hit tag or a disabled collider.
            Assert.DoesNotContain(GameObject.Find("Bersagli").transform.Cast<Transform>(), t => t.tag == "BersaglioColpito" || !t.GetComponent<Collider>().enabled);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Parcel006_BlastWithoutTheWalkerLosesThenRetryAndExit()
        {
            Start("006");
            // A blast at once misses the walker and loses.
            Do("click Gioca", "frames 2", "hit telecomando");
            Assert.True(Until(() => Page == 3, 8));
            Assert.False(Pacco.bersaglioPrimarioColpito);
            Do("click Riprova", "frames 2");
            Assert.True(!Pacco.gameOver && Pacco.livello == 1 && Points == "0");
            // Left alone after the retry, the level runs to the lose page.
            Assert.True(Until(() => Page == 3, 60));
            Do("click Esci", "frames 2");
            Assert.Equal("AR_Start", Application.loadedLevelName);
        }

        // Side 0 is the left: a swipe leaves the wacko on the side it points to; a drag is no tap.
        [Fact]
        public void Parcel006_SwipesAndDrags()
        {
            Start("006");
            Do("click Gioca", "frames 2");
            // A right swipe leaves the wacko at x 1.5, a left one at −1.5.
            Do("down 300 200", "move 900 200", "up 900 200", "wait 2");
            Assert.Equal(1.5f, Wx, 1);
            Do("down 900 200", "move 300 200", "up 300 200", "wait 2");
            Assert.Equal(-1.5f, Wx, 1);
            // This drag must not end the game.
            Do("down 668 121", "move 968 121", "up 968 121", "frames 2");
            Assert.False(Pacco.gameOver);
            // A tap on the wacko moves it to x −3, checked in whole units.
            Do("hit wacko", "wait 1.5");
            Assert.Equal(-3f, Wx, 0);
        }

        // Once spotted, hiding (a tap on the wacko) turns the light red and the deadline goes.
        [Fact]
        public void Parcel006_HidingAfterBeingSpottedSaves()
        {
            Start("006", 7);
            Do("click Gioca", "frames 2");
            // Seed 7 gives a run where scopriWacko is set within the wait.
            Assert.True(Until(() => Get<bool>(Pacco, "scopriWacko"), 50));
            Do("hit wacko");
            // Waits for a game over that must not come.
            Until(() => Pacco.gameOver, 7);
            Assert.False(Pacco.gameOver);
        }

        // Over the first four spawn intervals each brings one passer-by in (none has crossed the park yet), and the
        // walker stands still only where it was heading.
        [Fact]
        public void Parcel006_PassersByComeInAndTheWalkerReachesItsDestination()
        {
            Start("006");
            Do("click Gioca", "frames 2");
            var gc = Pacco;
            var walker = gc.bersaglioPrimario.transform;
            int intervals = 0;
            while (intervals < 4 && !gc.gameOver)
            {
                float next = Get<float>(gc, "timeSecondari");
                Vector3 at = walker.position, to = Get<Vector3>(gc, "posizioneArrivo");
                bool looking = Get<bool>(gc, "guardaIntrono");
                Do("frames 1");
                // A change of timeSecondari from one frame to the next marks the end of a spawn
                // interval.
                if (Get<float>(gc, "timeSecondari") != next) intervals++;
                // A frame where the walker looks around on neither side, keeps its place and keeps
                // its destination counts as standing, and it must then be within 0.2 of
                // posizioneArrivo.
                if (!looking && !Get<bool>(gc, "guardaIntrono") && walker.position == at && Get<Vector3>(gc, "posizioneArrivo") == to)
                    Assert.True(Vector3.Distance(at, to) < 0.2f, "stopped " + Vector3.Distance(at, to) + " short");
            }
            Assert.Equal(4, intervals);
            // Four children of Bersagli are active after the four intervals.
            Assert.Equal(4, GameObject.Find("Bersagli").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }

        // A scene with more errati than secondari (6 and 9): the level plays on the errati the pool holds.
        [Fact]
        public void Parcel006_MoreErratiThanSecondariPlays()
        {
            UnityEngine.Random.InitState(1);
            // Starts through the base Start so the pool sizes can be set before Gioca is clicked.
            Start("006", 0, null);
            Pacco.nBersagliSecondari = 6;
            Pacco.nBersagliErrati = 9;
            Do("frames 3", "click Gioca", "wait 20");
            Assert.Empty(Host.Errors);
            // After 20 s nothing has been logged as an error and the clock shows Tempo: 33.
            Assert.True(Shows("Tempo: 33"));
        }

        // ---- 007 ----
        static ControllerGioco7 Bagno { get { return GameObject.Find("zController").GetComponent<ControllerGioco7>(); } }

        // Swipes the wacko one cell (dr rows, dc columns), waiting first for the hop to be allowed and the cell to be clear.
        void Hop(int dr, int dc)
        {
            var gc = Bagno;
            var m = Get<GameObject[,]>(gc, "matrice");
            // matrice holds the cells by row and column; r and c name the cell to hop to.
            int r = Get<int>(gc, "posRigaWackos") + dr, c = Get<int>(gc, "posColonnaWackos") + dc;
            Func<bool> free = () =>
            {
                // The hop waits while input or moves are off or the block timer runs.
                if (!Get<bool>(gc, "flagInput") || !Get<bool>(gc, "flagMuovi") || Get<float>(gc, "timeWackosBloccatoUpdate") > 0) return false;
                // It also waits while Wackos is more than 0.05 above its start height, mid-hop.
                if (gc.wackos.transform.position.y > gc.yInizialeWackos + 0.05f) return false;
                var lasers = Get<GameObject[]>(gc, "arrayLaser");
                Vector3 cell = m[r, c].transform.position;
                // A laser within 8 of the centre on the target row (z within 1) blocks the hop
                // when it moves toward the cell or stands still, since zero speed gives a product
                // of 0.
                if (lasers.Any(l => Mathf.Abs(l.transform.position.x) < 8 && Mathf.Abs(l.transform.position.z - cell.z) < 1
                    && l.rigidbody.velocity.x * (cell.x - l.transform.position.x) >= 0)) return false;
                // The cell the camera has picked is avoided as well.
                return !(Get<int>(gc, "sceltaRigaTelecamera") == r && Get<int>(gc, "sceltaColonnaTelecamera") == c);
            };
            // Stops waiting when the cell is free or the game has stopped.
            Until(() => free() || !gc.start, 20);
            // Rows count up the screen toward row 0, so dr −1 swipes from y 300 to 500; dc +1
            // swipes right to x 840.
            if (dr != 0) Do("down 640 300", "move 640 " + (300 - dr * 200), "up 640 " + (300 - dr * 200));
            else Do("down 640 300", "move " + (640 + dc * 200) + " 300", "up " + (640 + dc * 200) + " 300");
            Do("frames 6");
        }

        // Plays a level to the sink (row 0, middle column): sideways on the start row to a column clear of tiles, up, across.
        void PlayToSink()
        {
            var gc = Bagno;
            Until(() => Get<bool>(gc, "flagMuovi"), 10);
            var m = Get<GameObject[,]>(gc, "matrice");
            // Only the first nTasti tiles are in play.
            var tiles = Get<GameObject[]>(gc, "arrayTasti").Take(gc.nTasti).ToArray();
            // A column is clear when no tile lies within 0.1 in x and z of its cells on rows 1 to
            // riga − 2, between the start row and the sink.
            Func<int, bool> clear = col => Enumerable.Range(1, gc.riga - 2).All(r => tiles.All(t =>
                (new Vector2(t.transform.position.x, t.transform.position.z) - new Vector2(m[r, col].transform.position.x, m[r, col].transform.position.z)).magnitude > 0.1f));
            int mid = gc.colonna / 2;
            // The clear column nearest the middle wins, the lower index on a tie. With 5 columns
            // mid is 2; if 2 is blocked while 1 and 3 are clear, column 1 is taken. First throws
            // when no column is clear.
            int c = Enumerable.Range(0, gc.colonna).Where(clear).OrderBy(x => Mathf.Abs(x - mid)).First();
            // Sideways to c, then up riga − 1 rows to row 0, then back to mid; each loop stops
            // once gc.start goes false.
            for (int i = mid; i != c && gc.start; i += Math.Sign(c - mid)) Hop(0, Math.Sign(c - mid));
            for (int i = gc.riga - 1; i > 0 && gc.start; i--) Hop(-1, 0);
            for (int i = c; i != mid && gc.start; i += Math.Sign(mid - c)) Hop(0, Math.Sign(mid - c));
            Until(() => Page != 1, 15);
        }

        [Fact]
        public void Foam007_ReachesTheSinkAndGoesOn()
        {
            Start("007");
            Do("click Gioca", "frames 2");
            PlayToSink();
            Assert.True(Shows("Hai vinto!"));
            Assert.Equal(Bagno.punteggio.ToString(), Points);
            Assert.True(Bagno.punteggio >= 1000);
            // Levels 2 and 3 are played the same way.
            for (int level = 2; level <= 3; level++)
            {
                Do("click Livello successivo", "frames 2");
                Assert.Equal(level, Bagno.livello);
                PlayToSink();
                Assert.True(Shows("Hai vinto!"), "level " + level);
            }
            Do("click Livello successivo", "frames 2");
            // level 4 has 30 seconds
            Assert.Equal(4, Bagno.livello);
            Assert.Equal(30f, Bagno.tempo, 1);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Foam007_SteppingOnATileLosesThenRetry()
        {
            Start("007");
            Do("click Gioca", "frames 2");
            var gc = Bagno;
            Until(() => Get<bool>(gc, "flagMuovi"), 10);
            var m = Get<GameObject[,]>(gc, "matrice");
            var tile = Get<GameObject[]>(gc, "arrayTasti")[0].transform.position;
            // The column whose row-0 cell is nearest the first tile in x.
            int c = Enumerable.Range(0, gc.colonna).OrderBy(x => Mathf.Abs(m[0, x].transform.position.x - tile.x)).First();
            int mid = gc.colonna / 2;
            for (int i = mid; i != c; i += Math.Sign(c - mid)) Hop(0, Math.Sign(c - mid));
            while (gc.start && Get<int>(gc, "posRigaWackos") > 0) Hop(-1, 0);
            Assert.True(Until(() => Page == 3, 5), gc.wackos.transform.position + " " + tile + " " + gc.start);
            Do("click Riprova", "frames 2");
            // Riprova brings back a running game at level 1 with 40 of tempo and zero points.
            Assert.True(gc.start && gc.livello == 1 && gc.tempo == 40 && Points == "0");
        }
    }
}
