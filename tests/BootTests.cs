// The boot scenes, the API test screen, SystemGUI, the photo camera, push and the device test, through the Player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
    /// <summary>
    /// Each test gets its own server from Serve and a list of every scene name Host reports as
    /// loaded, so a test can check both what the game asked the server for and the order the scenes
    /// came in.
    /// </summary>
    public class BootTests : Session
    {
        /// <summary>
        /// Tests read its Requests and stop or restart it to make the game's network calls fail or
        /// succeed.
        /// </summary>
        readonly Server server;
        readonly List<string> scenes = new List<string>();

        public BootTests()
        {
            server = Serve();
            // Host is reached statically, so this handler outlives the test unless Dispose removes
            // it; left in place, later tests would keep adding their scenes to this list.
            Host.SceneLoaded += scenes.Add;
        }

        public override void Dispose()
        {
            Host.SceneLoaded -= scenes.Add;
            base.Dispose();
        }

        static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

        // Run in a coroutine of the component, as the game runs its calls; each one yields its request.
        void Call(MonoBehaviour mb, System.Collections.IEnumerator call)
        {
            // The results are read right after this returns, so each call must end within the
            // three frames run here.
            mb.StartCoroutine(call);
            Do("frames 3");
        }

        [Fact]
        public void BootWithTheExpansionFileLoadsIntroOnceThenTheMenu()
        {
            // A file is put in data/obb before the start, so the boot finds an expansion file and
            // asks the server for nothing.
            Directory.CreateDirectory(Path.Combine(data, "obb"));
            File.WriteAllBytes(Path.Combine(data, "obb", "main.13.test.obb"), new byte[] { 1 });
            Start(null);
            Do("frames 5");
            Assert.Equal(new[] { "Boot", "Intro", "Wackattack" }, scenes);
            Assert.DoesNotContain("assets/wackotest/and/13.main.obb", server.Requests);
            // The existing file is left alone and no second file is written beside it.
            Assert.Single(Directory.GetFiles(Path.Combine(data, "obb")));
        }

        [Fact]
        public void BootWithoutTheExpansionFileDownloadsItShowingProgress()
        {
            Start(null);
            Do("frames 1");
            // After one frame the progress text is already drawn; two frames more and the menu is
            // loaded.
            Assert.True(Shows("downloaded, unzipping..."), log);
            Do("frames 2");
            Assert.Equal("Wackattack", Application.loadedLevelName);
            Assert.Contains("assets/wackotest/and/13.main.obb", server.Requests);
            string obb = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
            Assert.Equal("main.13.mobi.telbetor.wackattack.obb", Path.GetFileName(obb));
            Assert.Equal(4096, new FileInfo(obb).Length);
            // Intro plays once, even though the boot first has to download.
            Assert.Equal(1, scenes.Count(s => s == "Intro"));
        }

        [Fact]
        public void BootWhoseDownloadFailsWritesNoExpansionFileAndDownloadsOnTheNextStart()
        {
            // With the server stopped before the start, the download fails: the boot stays on
            // Boot, writes nothing to obb and draws a "download failed: " text.
            server.Stop();
            Start(null);
            Do("frames 3");
            Assert.Equal("Boot", Application.loadedLevelName);
            Assert.Empty(Directory.GetFiles(Path.Combine(data, "obb")));
            Assert.Contains(GUI.Recorded, r => r.Text.StartsWith("download failed: "));
            // Restarted on the same port, with the same data folder: because the failed run wrote
            // no file, this start downloads again and reaches the menu.
            server.Start(server.Port);
            Start(null);
            Do("frames 3");
            Assert.Equal("Wackattack", Application.loadedLevelName);
        }

        [Fact]
        public void BundleBootDownloadsTheSceneBundlesThenLoadsIntro()
        {
            Start("BundleBoot");
            Do("frames 1");
            Assert.Contains(GUI.Recorded, r => r.Text.StartsWith("Scaricamento: "));
            Do("frames 3");
            Assert.Equal("Wackattack", Application.loadedLevelName);
            foreach (var s in new[] { "001", "005", "010", "Wackattack", "Collector" })
                Assert.Contains("assets/wackotest/and/" + s + ".assetBundle", server.Requests);
            // Counts requests, not distinct names, so twelve bundle requests are expected in all,
            // the five named above among them; a bundle fetched twice would also break this count.
            Assert.Equal(12, server.Requests.Count(r => r.EndsWith(".assetBundle")));
            Assert.Equal(1, scenes.Count(s => s == "Intro"));
        }

        [Fact]
        public void ApiTestScreenCreatesReadsUpdatesDeletesMessagesAndFriends()
        {
            server.AddUser("player@mail.example", "player", "PASSWORD_PLACEHOLDER");
            var gino = server.AddUser("gino@test.it", "Gino", "x");
            // Gino is the other party: his Id, as text, goes to every message and friend call
            // below.
            string id = gino.Id.ToString();
            Start("ApiTest");
            var api = Find<WackAttackScript>("WackAttackScript");
            Do("frames 20");
            // Twenty frames give the screen's connection check time to end, connected and no
            // longer loading.
            Assert.True(api.isConnected && !api.isLoading, log);

            Call(api, api.CreateMessage(id, "ciao", "Sfida"));
            Assert.True(api.createID > 0, log);
            Call(api, api.ReadMessages());
            // Row 0 of msgFrom is the new message: column 5 holds its text and column 8 Gino's
            // name.
            Assert.Equal(new[] { "ciao", "Gino" }, new[] { api.msgFrom[0, 5], api.msgFrom[0, 8] });
            Call(api, api.UpdateMessage(api.createID.ToString(), id, api.msgFrom[0, 3], "ciao ciao", "Sfida", "1"));
            Assert.Equal(api.createID, api.updateID);
            Call(api, api.ReadMessages());
            Assert.Equal("ciao ciao", api.msgFrom[0, 5]);
            Call(api, api.DeleteMessage(api.createID.ToString()));
            Assert.Equal(api.createID, api.deleteID);
            Call(api, api.ReadMessages());
            // After the delete the read returns no rows at all.
            Assert.Equal(0, api.msgFrom.GetLength(0));
            Call(api, api.CreateMessage("999", "ciao", "Sfida"));
            // An id with no user behind it makes the create fail with -1.
            Assert.Equal(-1, api.createID);

            Call(api, api.FriendAdd(id));
            Assert.True(api.friendAddID > 0);
            Call(api, api.FriendsList());
            Assert.Equal("Gino", api.friendsList[0, 1]);
            Do("type 0 gin", "frames 3");
            // Typing part of the name into field 0 lists the friend as "<id>: Gino"; on failure
            // the message is the GUI dump from p.Run.
            Assert.True(Shows(id + ": Gino"), p.Run("gui"));
            Call(api, api.FriendChangeStatus(id));
            // Changing the status of an existing friend removes that friendship, under the same id
            // the add returned.
            Assert.Equal(api.friendAddID, api.friendDelID);
            Call(api, api.FriendsList());
            Assert.Equal(0, api.friendsList.GetLength(0));

            // With the server gone, neither a message call nor a typed search may leave isLoading
            // set or log an error.
            server.Stop();
            Call(api, api.CreateMessage(id, "ciao", "Sfida"));
            Do("type 0 gino", "frames 3");
            Assert.False(api.isLoading);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ApiTestScreenWithTheServerDownEndsTheCheckNotConnected()
        {
            server.Stop();
            Start("ApiTest");
            var api = Find<WackAttackScript>("WackAttackScript");
            Do("frames 20");
            Assert.False(api.isConnected || api.isLoading);
        }

        // The server's answer waits while the test holds its lock: 3 seconds is within the check's 5.5, 7 is past it.
        [Fact]
        public void ApiTestScreenWaitsForASlowServerAndEndsTheCheckWhenItGivesUp()
        {
            float wait = Host.NetworkWait;
            // Lowered for this test and restored in finally, so the tests that follow keep the
            // value they had.
            Host.NetworkWait = 0.05f;
            try
            {
                foreach (int seconds in new[] { 3, 7 })
                {
                    // A fresh ApiTest session for each delay, so the second pass does not see the
                    // first pass's connection.
                    Start("ApiTest");
                    var api = Find<WackAttackScript>("WackAttackScript");
                    lock (server.Sync) Do("wait " + seconds);
                    // One more second after the lock is released lets the held answer arrive, or
                    // the abandoned check settle.
                    Do("wait 1");
                    // Only 3 and 7 are tried, so this bound just has to split them: 3 must end
                    // connected, 7 not connected.
                    Assert.Equal(seconds < 5, api.isConnected);
                    Assert.False(api.isLoading);
                }
            }
            finally { Host.NetworkWait = wait; }
        }

        [Fact]
        public void SystemGuiShowsTheLoadingPictureAndChangesScene()
        {
            Start("Collector");
            Do("frames 2");
            // GUI.Recorded holds the last frame's draws, so the loading picture must be absent
            // before LoadScene, present in the frame it runs, and gone one frame after the new
            // scene is in.
            Assert.DoesNotContain(GUI.Recorded, r => r.Text == "[bgLoadScene]");
            Find<SystemGUI>("zSystem").LoadScene("Wackattack");
            Do("frames 1");
            Assert.Equal(new Rect(0, -280, 1280, 1280), GUI.Recorded.First(r => r.Text == "[bgLoadScene]").Rect);
            Assert.Equal("Wackattack", Application.loadedLevelName);
            Do("frames 1");
            Assert.DoesNotContain(GUI.Recorded, r => r.Text == "[bgLoadScene]");
        }

        [Fact]
        public void FotoCountsDownPlaysThePhotoSoundAndSavesThePicture()
        {
            Start("004");
            Do("frames 3");
            var gc = Find<guiController>("GUI");
            // HaiVinto is called straight away instead of playing a round; the Foto click below
            // needs what it puts on screen.
            gc.HaiVinto();
            var count = gc.guiCountDown[0];
            Do("frames 1", "click Foto", "frames 2");
            // Right after the click the count reads 3, the Foto button is hidden and the
            // screenshot camera is off until the picture is done.
            Assert.True(count.enabled && count.text == "3" && !Shows("Foto"), p.Run("gui"));
            Assert.False(GameObject.Find("ScreenshotCamera").GetComponent<Camera>().enabled);
            // The times add up from the click: at 2.5 s the count reads "2", at 4.5 s it is
            // hidden, the photo sound has played and exactly one picture is saved, and at 6.5 s
            // the camera is on again.
            Do("wait 2.5");
            Assert.Equal("2", count.text);
            Do("wait 2");
            Assert.False(count.enabled);
            Assert.Contains("audio: GUI plays photo", log);
            Assert.Single(Directory.GetFiles(Path.Combine(data, "wack_attack"), "wack_*.png"));
            Assert.True(Shows("Foto"));
            Do("wait 2");
            Assert.True(GameObject.Find("ScreenshotCamera").GetComponent<Camera>().enabled);
        }

        [Fact]
        public void LoginSendsThePushTokenAsUdidUntilUnregistered()
        {
            Start("Wackattack");
            Do("frames 5", "click crea account", "frames 5");
            foreach (var f in new[] { "username:Pietra", "e-mail:pia@test.it", "password:abcd" })
            {
                string[] kv = f.Split(':');
                // Finds the last Label with the field's name and then the first text or password
                // field drawn after it; that field's index in GUI.Recorded is what "type" takes,
                // so "username" goes to the field that follows its label.
                int at = GUI.Recorded.FindLastIndex(r => r.Kind == "Label" && r.Text == kv[0]);
                Do("type " + GUI.Recorded.FindIndex(at + 1, r => r.Kind == "TextField" || r.Kind == "PasswordField") + " " + kv[1]);
            }
            Do("click conferma", "frames 10");
            string token = File.ReadAllText(Path.Combine(data, "pushwoosh_token.txt"));
            // The token saved in data is what the server stores as the new user's Udid.
            Assert.Equal(token, server.FindUser("pia@test.it").Udid);

            var push = Find<PushwooshBehave>("Pushwoosh");
            push.TestUnregister();
            // Unregistering deletes the token file.
            Assert.False(File.Exists(Path.Combine(data, "pushwoosh_token.txt")));
            string fresh = push.GetToken();
            // After unregistering, each GetToken call gives a new GUID: the value differs from the
            // old token and from a second call made right after.
            Assert.True(Guid.TryParse(fresh, out _) && fresh != token && fresh != push.GetToken());
        }

        [Fact]
        public void TestDeviceClickMovesTheCameraToTheNextPosition()
        {
            Start("TestDevice");
            Do("frames 150");
            var cam = GameObject.Find("Main Camera").transform;
            // Checked within 0.1 units, so the camera only has to have settled near each position;
            // on failure the message gives where it is.
            Assert.True(Vector3.Distance(cam.position, new Vector3(0, 5, -10)) < 0.1f, cam.position.ToString());
            Do("tap 100 100", "frames 150");
            Assert.True(Vector3.Distance(cam.position, new Vector3(10, 5, -10)) < 0.1f, cam.position.ToString());
            // Four taps in all bring the camera back to where it started, so here its positions
            // repeat after four taps.
            Do("tap 100 100", "frames 2", "tap 100 100", "frames 2", "tap 100 100", "frames 300");
            Assert.True(Vector3.Distance(cam.position, new Vector3(0, 5, -10)) < 0.1f, cam.position.ToString());
        }
    }
}
