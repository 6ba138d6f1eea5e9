// The "Wackattack" menu and the "Collector" scene through the Player, against the game server stand-in.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
    /// <summary>
    /// Each test gets its own server from the constructor. Dispose runs the Session teardown, then
    /// logs the static SPFacebook instance out and clears the variable that picks the Facebook test
    /// user, so no login carries over into the next test.
    /// </summary>
    public class MenuTests : Session
    {
        readonly Server server;

        public MenuTests() { server = Serve(); }

        public override void Dispose()
        {
            base.Dispose();
            SPFacebook.instance.Logout();
            Environment.SetEnvironmentVariable("WACKATTACK_FACEBOOK_USER", null);
        }

        // A fresh start of the menu on a prefs folder (a new one: a fresh install).
        void Start(string folder = null) { Start("Wackattack", 40, folder); }

        /// <summary>
        /// Every click is followed by 30 frames so the GUI can redraw before the next lookup.
        /// </summary>
        void Click(string text) { Do("click " + text, "frames 30"); }

        // Types into the field drawn right after the label that names it.
        void Type(string label, string text)
        {
            // Uses the last label with that text and the first TextField or PasswordField recorded
            // after it; if the label is missing, at is -1 and the search starts from record 0.
            int at = GUI.Recorded.FindLastIndex(r => r.Kind == "Label" && r.Text == label);
            int field = GUI.Recorded.FindIndex(at + 1, r => r.Kind == "TextField" || r.Kind == "PasswordField");
            Do("type " + field + " " + text, "frames 10");
        }

        // Presses the nth button drawn with that skin style (buttons drawn as pictures, no text).
        void ClickStyle(string style, int nth = 0)
        {
            // Each record is paired with its index before filtering, so the index sent to click
            // counts all records; an nth past the matching buttons throws from the list indexer.
            var buttons = GUI.Recorded.Select((r, i) => new { r, i }).Where(x => x.r.Kind == "Button" && x.r.Style == style).ToList();
            Do("click " + buttons[nth].i, "frames 30");
        }

        // The server fails that request (a 500 with no body) until its clock is set again.
        void Fail(string path) { server.Clock = () => server.Requests.Last() == path ? throw new InvalidOperationException(path) : DateTime.Now; }

        /// <summary>
        /// On failure the message carries the Player's gui dump and the log, showing what was on
        /// screen instead.
        /// </summary>
        void AssertShows(string text) { Assert.True(Shows(text), text + " not shown in:\n" + p.Run("gui") + "\nlog:\n" + log); }
        /// <summary>
        /// These properties look their object up on every access, so after a Start that reloads the
        /// scene they reach the new instance.
        /// </summary>
        static WackoGUI Gui { get { return GameObject.Find("GUI").GetComponent<WackoGUI>(); } }
        static MultiWackAttack Multi { get { return GameObject.Find("GUI").GetComponent<MultiWackAttack>(); } }
        static SystemPlayerPrefs Prefs { get { return GameObject.Find("zSystem/Core").GetComponent<SystemPlayerPrefs>(); } }
        static NetworkGalvalixLogin Login { get { return GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixLogin>(); } }

        /// <summary>
        /// Runs from the start page: opens account creation, fills the three fields by their labels
        /// and confirms.
        /// </summary>
        void Register(string name, string email, string password)
        {
            Click("crea account");
            Type("username", name);
            Type("e-mail", email);
            Type("password", password);
            Click("conferma");
        }

        void LogIn(string email, string password)
        {
            Click("login con account");
            Type("e-mail", email);
            Type("password", password);
            Click("login");
        }

        [Fact]
        public void RegisterRefusesShortPasswordThenOpensTheAccount()
        {
            Start();
            Register("Mario", "mario@test.it", "abc");
            // A 3-character password must be refused before any user is created on the server.
            AssertShows("La password deve contenere almeno 4 caratteri.");
            Assert.Null(server.FindUser("mario@test.it"));
            Click("ok");
            // Only the password is typed again; the name and e-mail still in the form are used for
            // the account.
            Type("password", "abcd");
            Click("conferma");
            var u = server.FindUser("mario@test.it");
            Assert.Equal("Mario", u.Name);
            // A registered user lands on page 3, with the login flag and the e-mail saved in the
            // prefs.
            Assert.Equal(3, Gui.page);
            AssertShows("ciao\nMario!");
            Assert.True(Prefs.GetBool("login"));
            Assert.Equal("mario@test.it", Prefs.GetString("player_email"));
        }

        // Phone A uploads its prefs when it logs out; phone B, a fresh install, gets them at login.
        [Fact]
        public void PrefsUploadedAtLogoutComeDownAtLoginOnANewPhone()
        {
            // data plus a suffix is a separate prefs folder per phone; a new folder acts as a
            // fresh install.
            Start(data + "-a");
            Register("Anna", "anna@test.it", "pw12");
            // A 40-character card string is set so the download on the second phone can be
            // compared with it; custom7 then custom15 turns music off, as the settings test shows.
            Prefs.SetString("owned_cards", "1200" + new string('0', 36));
            ClickStyle("custom7");
            ClickStyle("custom15");
            // Starting again on the same folder must keep the login and open on page 3.
            Start(data + "-a");
            Assert.Equal(3, Gui.page);
            OpenAccount();
            Assert.Equal(4, Gui.page);
            Click("disconnetti");
            Assert.Equal(0, Gui.page);
            Assert.Equal("", Prefs.GetString("player_email"));
            AssertShows("login con account");
            Start(data + "-b");
            // The second phone's login fails on the prefs download: it must show "Connessione
            // persa." and leave player_email empty.
            Fail("web/syncdownload");
            LogIn("anna@test.it", "pw12");
            AssertShows("Connessione persa.");
            Assert.Equal("", Prefs.GetString("player_email"));
            // With the clock restored, riconnetti retries, and the second phone must then hold the
            // first phone's music switch and card string, with the menu showing 2/40.
            server.Clock = () => DateTime.Now;
            Click("riconnetti");
            Assert.Equal(3, Gui.page);
            Assert.False(Prefs.GetBool("music"));
            Assert.Equal("1200" + new string('0', 36), Prefs.GetString("owned_cards"));
            AssertShows("2/40");
        }

        [Fact]
        public void GuestGoesToTheScannerWithoutTheServer()
        {
            Start();
            Click("o gioca come ospite");
            Assert.Equal("AR_Start", Application.loadedLevelName);
            // Guest play loads AR_Start with "email" as the current user's e-mail and sends no
            // request at all.
            Assert.Equal("email", Login.currentUser.email);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void PasswordReminderMailsANewPasswordOnlyToAKnownEmail()
        {
            var mails = new System.IO.StringWriter();
            // TextWriter.Synchronized locks writes on the wrapper itself, so locking server.Log
            // when reading takes the same monitor as the writes.
            server.Log = System.IO.TextWriter.Synchronized(mails);
            server.AddUser("rita@test.it", "Rita", "old1");
            Start();
            Click("login con account");
            Click("password dimenticata?");
            Type("e-mail", "nobody@test.it");
            Click("invia nuova password");
            // An unknown e-mail must give the error message; a known one gets "Password inviata."
            // with recoveryEmail turned off.
            AssertShows("Si e' verificato un errore. Password non inviata.");
            Click("ok");
            Type("e-mail", "rita@test.it");
            Click("invia nuova password");
            AssertShows("Password inviata.");
            Assert.False(Gui.recoveryEmail);
            string mail;
            lock (server.Log) mail = mails.ToString();
            // The mail is read from its header line for that recipient; its third line (index 2),
            // trimmed, is the new password used to log in.
            string[] lines = mail.Substring(mail.IndexOf("mail to rita@test.it: ")).Split('\n');
            Click("ok");
            LogIn("rita@test.it", lines[2].Trim());
            Assert.Equal(3, Gui.page);
        }

        void OpenAccount()
        {
            // custom4 then custom5 opens the account page, page 4.
            ClickStyle("custom4");
            ClickStyle("custom5");
        }

        [Fact]
        public void AccountPageChangesUsernameAndAvatar()
        {
            Start();
            Register("Paolo", "paolo@test.it", "pw12");
            OpenAccount();
            Type("Modifica username", "abc");
            Click("conferma");
            // A 3-character username must be refused with the 4-character message.
            AssertShows("Il tuo username deve contenere almeno 4 caratteri.");
            Click("ok");
            Type("Modifica username", "PaoloBis");
            Click("conferma");
            // Two presses of custom14 move the avatar choice; the server must end up with avatar
            // "2".
            ClickStyle("custom14");
            ClickStyle("custom14");
            // With changeavatar failing the confirm must raise no host errors; the second confirm,
            // with the clock restored, saves the name and avatar to the server, the prefs and the
            // drawn texture.
            Fail("web/changeavatar");
            Click("Wack'Boss");
            Assert.Empty(Host.Errors);
            server.Clock = () => DateTime.Now;
            Click("Wack'Boss");
            var u = server.FindUser("paolo@test.it");
            Assert.Equal("PaoloBis", u.Name);
            Assert.Equal("2", u.Avatar);
            AssertShows("PaoloBis");
            Assert.Equal("[avatar2]", GUI.Recorded.First(r => r.Kind == "Texture" && r.Text.StartsWith("[avatar")).Text);
            Assert.Equal("PaoloBis", Prefs.GetString("player_name"));
        }

        [Fact]
        public void SettingsSwitchesAreSavedInThePrefs()
        {
            Start();
            Register("Sara", "sara@test.it", "pw12");
            ClickStyle("custom7");
            AssertShows("Impostazioni");
            // The first custom15 press turns music off and sets the main camera's volume to 0;
            // pressing index 0 again turns sound off.
            ClickStyle("custom15", 0);
            Assert.False(Prefs.GetBool("music"));
            Assert.Equal(0f, Camera.main.audio.volume);
            ClickStyle("custom15", 0);
            Assert.False(Prefs.GetBool("sound"));
            Click("Scarica le prime card");
            Assert.Contains("OpenURL: http://qr.studio.example/wackattack/", log);
            // After a restart the switches must be read back from the prefs as off.
            Start();
            Assert.False(Gui.musicEffect);
            Assert.False(Gui.soundEffect);
        }

        // Phone A signs in as the second Facebook test user; phone B, as the first, finds him among its Facebook friends.
        [Fact]
        public void FacebookLoginOutlivesARestartThenAFriendWhoPlaysIsInvitedAndAttacked()
        {
            // The variable makes the first phone sign in as test user 2; friend is the server
            // record that login created.
            Environment.SetEnvironmentVariable("WACKATTACK_FACEBOOK_USER", "2");
            Start(data + "-a");
            Click("login con Facebook");
            var friend = server.FindUser(SPFacebook.TestUser.email);
            // Clearing the variable before the second phone starts makes it sign in as the other
            // test user.
            Environment.SetEnvironmentVariable("WACKATTACK_FACEBOOK_USER", null);
            Start(data + "-b");
            Click("login con Facebook");
            Assert.Equal("facebook", server.FindUser(SPFacebook.TestUser.email).Social);
            // The current user's avatar is the Facebook picture URL, yet the account page must
            // draw built-in avatar 0 with no errors.
            Assert.StartsWith("https://graph.facebook.example/", Login.currentUser.avatar);
            OpenAccount();
            Assert.Empty(Host.Errors);
            Assert.Equal("[avatar0]", GUI.Recorded.First(r => r.Text.StartsWith("[avatar")).Text);
            // An owned card is written, then the scene is restarted before the attack.
            Prefs.SetString("owned_cards", "2" + new string('0', 39));
            Start(data + "-b");
            Click("Wack'Attack");
            Click("nuovo scherzo");
            Click("amici di Facebook");
            AssertShows("Wack Friend One");
            Click("invita amici");
            AssertShows("Hai mandato l'invito con successo!");
            Click("ok");
            // sfida must open page 7 with the friend's id as opponent, and the attack must leave
            // exactly one message, addressed to that id.
            Click("sfida");
            Assert.Equal(7, Gui.page);
            Assert.Equal(friend.Id.ToString(), Multi.idAvversarioNuovoAttacco);
            Click("card 001");
            Click("Wack'Attack");
            Assert.Equal(friend.Id.ToString(), server.Messages.Single().UserTo);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FriendsAreFoundAddedListedAndDrawnAtRandom()
        {
            var bob = server.AddUser("bob@test.it", "Bobby", "pw12");
            Start();
            Register("Carla", "carla@test.it", "pw12");
            Click("Wack'Attack");
            Click("nuovo scherzo");
            // A search that finds the user's own name must be refused with the message about
            // challenging oneself.
            Type("Cerca avversario", "carl");
            Click("sfida");
            AssertShows("Non puoi inviare uno scherzo a te stesso. Sfida un amico!");
            Click("ok");
            Type("Cerca avversario", "bob");
            Click("sfida");
            Assert.Equal(7, Gui.page);
            // Challenging the other user must add a friendship row with status "1".
            Assert.Contains(server.Friends, f => f.FriendId == bob.Id && f.Status == "1");
            ClickStyle("custom11");
            Click("amici di Wack'Attack");
            AssertShows("Amici di Wack'Attack");
            AssertShows("Bobby");
            ClickStyle("custom11");
            // Clearing the opponent id first means the later check proves the random draw set it;
            // with one other user on the server, the draw must pick him.
            Multi.idAvversarioNuovoAttacco = "";
            Click("avversario casuale");
            Assert.Equal(7, Gui.page);
            Assert.Equal(bob.Id.ToString(), Multi.idAvversarioNuovoAttacco);
        }

        [Fact]
        public void AttackSpendsPowerDefenceScoresAndPowerRefillsOverTime()
        {
            DateTime now = DateTime.Now;
            // The clock returns the local now, captured by the lambda, so moving now later shifts
            // the server's time without waiting.
            server.Clock = () => now;
            void AttackDino() { Click("Wack'Attack"); Click("nuovo scherzo"); Type("Cerca avversario", "Dino"); Click("sfida"); Click("card 001"); Click("Wack'Attack"); }
            server.AddUser("dino@test.it", "Dino", "pw12");
            Start(data + "-a");
            Register("Ugone", "ugo@test.it", "pw12");
            Prefs.SetString("owned_cards", "22" + new string('0', 38));
            Start(data + "-a");
            AttackDino();
            AssertShows("In attesa dell'avversario");
            Click("Continua");
            // The attack uses up card 001's power (0 in the prefs), and the message is sent with
            // text "0,1" and status "1".
            Assert.Equal(0, Prefs.GetInt("power_001"));
            var m = server.Messages.Single();
            Assert.Equal("0,1", m.Text);
            Assert.Equal("1", m.Status);

            Start(data + "-b");
            LogIn("dino@test.it", "pw12");
            Click("Wack'Attack");
            Click("tocca a te");
            Click("Difenditi");
            AssertShows("Hai Vinto contro Ugone!");
            // The defender's win must set the message to status "2" and title "w", and award 3000
            // points to both point_multi and point_total.
            Assert.Equal("2", m.Status);
            Assert.Equal("w", m.Title);
            Assert.Equal(3000, Prefs.GetInt("point_multi"));
            Assert.Equal(3000, Prefs.GetInt("point_total"));
            Assert.Equal(0, Prefs.GetInt("power_001"));

            // 150 seconds later: two bars (one a minute) for the attacker, within the 6 its two cards allow.
            now = now.AddSeconds(150);
            Start(data + "-a");
            // 150 seconds at one bar a minute gives 2 bars for card 001.
            Assert.Equal(2, Multi.forzaCartaCollector[0]);
            Assert.Equal(1, Multi.forzaCartaCollector[1]);
            Click("Wack'Attack");
            // The attacker must see the loss and get 500 points in both totals; sharing it posts
            // to Facebook, as the log shows.
            AssertShows("Hai perso contro Dino!");
            Assert.Equal(500, Prefs.GetInt("point_multi"));
            Assert.Equal(500, Prefs.GetInt("point_total"));
            Click("condividi");
            Assert.Contains("Facebook: posted 'Disfatta a Wack’Attack'", log);

            // 20.5 minutes later the bars are full and carry no seconds: one used then is not back 40 seconds later.
            now = now.AddSeconds(1230);
            Start(data + "-a");
            AttackDino();
            Click("Continua");
            // An attack on full bars leaves card 001 at 5, and 40 seconds later it must still be
            // 5.
            Assert.Equal(5, Prefs.GetInt("power_001"));
            now = now.AddSeconds(40);
            ClickStyle("custom11");
            Click("Wack'Attack");
            Assert.Equal(5, Prefs.GetInt("power_001"));
        }

        // A card string shorter than the 40 cards, on the day of the daily reset.
        [Fact]
        public void DailyResetOfAShortCardStringKeepsFortyCards()
        {
            Start();
            Register("Elsa", "elsa@test.it", "pw12");
            // dataCardSvuotate is set so the daily reset runs on the next Wack'Attack; the
            // two-character string must come out as "01" padded with 38 zeros to 40 characters,
            // with no host errors.
            Prefs.SetString("owned_cards", "02");
            Prefs.SetString("dataCardSvuotate", "0-0");
            Click("Wack'Attack");
            Assert.Equal("01" + new string('0', 38), Prefs.GetString("owned_cards"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RegisterRetriedAfterALostConnectionStillRegisters()
        {
            Start();
            // FreePort gives a port nothing listens on, so the first register fails with
            // "Connessione persa."; riconnetti, with the real URL back, must still create the
            // account and open page 3.
            Environment.SetEnvironmentVariable("WACKATTACK_SERVER", "http://127.0.0.1:" + Server.FreePort() + "/");
            Register("Nino", "nino@test.it", "pw12");
            AssertShows("Connessione persa.");
            Environment.SetEnvironmentVariable("WACKATTACK_SERVER", server.BaseUrl);
            Click("riconnetti");
            Assert.Equal("Nino", server.FindUser("nino@test.it").Name);
            Assert.Equal(3, Gui.page);
        }

        [Fact]
        public void RankingShowsFriendsThenEveryone()
        {
            var zed = server.AddUser("zed@test.it", "Zed", "x");
            var amy = server.AddUser("amy@test.it", "Amy", "x");
            // Points[84] is the slot the ranking sorts on here: 9000 and 100 for the two other
            // users, and 5000 point_total for the user logged in.
            zed.Points[84] = 9000;
            amy.Points[84] = 100;
            Start();
            Register("Ivan", "ivan@test.it", "pw12");
            // The friendship is added straight to the server's list, so the friends ranking holds
            // only the logged user and that friend.
            server.Friends.Add(new Friend { UserId = server.FindUser("ivan@test.it").Id, FriendId = amy.Id, Status = "1" });
            Prefs.SetInt("point_total", 5000);
            ClickStyle("custom4");
            ClickStyle("custom9");
            Assert.Equal(8, Gui.page);
            // The friends ranking lists the logged user before the friend; the global one orders
            // all three by points, 9000, 5000 then 100.
            Assert.Equal(new[] { "Ivan", "Amy" }, Multi.classificaAmici.Select(a => a.GetName()));
            AssertShows("5000 pt");
            Assert.False(Shows("Zed"));
            Click("Globale");
            Assert.Equal(new[] { "Zed", "Ivan", "Amy" }, Multi.classifica.Select(a => a.GetName()));
            AssertShows("Zed");
            // The logged user's own "5000 pt" entry is drawn with style custom35.
            Assert.Equal("custom35", GUI.Recorded.Single(r => r.Text == "5000 pt").Style);
        }

        [Fact]
        public void StorePurchaseIsRefusedAndUnlocksNothing()
        {
            Start();
            var store = GameObject.Find("zSystem").GetComponent<StoreBehave>();
            string cards = Prefs.GetString("owned_cards");
            store.StartIAP(GameObject.Find("GUI"));
            // The purchase must fail after 5 frames, leaving noads off and the card string
            // unchanged.
            store.BuyProduct(StoreBehave.NON_CONSUMABLE_PRODUCT_ID, GameObject.Find("GUI"));
            Do("frames 5");
            Assert.False(store.result.isSuccess);
            Assert.False(Prefs.GetBool("noads"));
            Assert.Equal(cards, Prefs.GetString("owned_cards"));
        }

        [Fact]
        public void CollectorDrawsOwnedCardsAndGoesBackToTheMenu()
        {
            Start();
            Register("Olga", "olga@test.it", "pw12");
            // A 40-character card string is set before opening the Collector with custom32.
            Prefs.SetString("owned_cards", "1200" + new string('0', 32) + "0001");
            ClickStyle("custom32");
            Assert.Equal("Collector", Application.loadedLevelName);
            var textures = GUI.Recorded.Where(r => r.Kind == "Texture").Select(r => r.Text).ToList();
            // 37 cards must be drawn as [locked]; in the recorded textures each owned card is
            // followed by a texture other than [locked], while card001_2 is followed by [locked].
            Assert.Equal(37, textures.Count(t => t == "[locked]"));
            foreach (var owned in new[] { "[card001_0]", "[card001_1]", "[card010_3]" })
                Assert.NotEqual("[locked]", textures[textures.IndexOf(owned) + 1]);
            Assert.Equal("[locked]", textures[textures.IndexOf("[card001_2]") + 1]);
            // A 700-pixel swipe to the left must make the second step circle the current one.
            Do("down 1000 360", "move 300 360", "up 300 360", "frames 60");
            Assert.Equal("[stepCircleCurrent]", GUI.Recorded.Where(r => r.Text.StartsWith("[stepCircle")).ElementAt(1).Text);
            // custom0 goes back to the Wackattack scene, which after 40 frames shows 3/40.
            ClickStyle("custom0");
            Assert.Equal("Wackattack", Application.loadedLevelName);
            Do("frames 40");
            AssertShows("3/40");
        }
    }
}
