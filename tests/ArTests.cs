// The card scanner "AR_Start" through the Player: cards found and lost, their scenes, the way into the mini-games and back.
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
    public class ArTests : Session
    {
        void Start() { Start("AR_Start", 3); }

        static arGUI Gui { get { return GameObject.Find("GUI").GetComponent<arGUI>(); } }
        static SystemPlayerPrefs Prefs { get { return GameObject.Find("zSystem").GetComponent<SystemaScript>().ppScript; } }
        static bool Shown(string path) { var t = Host.FindAny(path); return t.gameObject.activeInHierarchy && t.GetComponent<GUIElement>().enabled; }

        // Card 6 is game 2 at strength 3: its scene plays, the box shows game and strength, the card is owned and the power raised.
        [Fact]
        public void ShownCardPlaysItsSceneAndIsCreditedOnce()
        {
            Start();
            Do("track 6", "frames 2");
            Assert.True(GameObject.Find("RootScene/2") != null, log);
            Assert.Equal("002", Gui.liv);
            Assert.True(Until(() => Gui.guiAttivo, 20), log);
            Assert.Equal("icona002", Host.FindAny("GUI/GuiBoxGioca/GuiIcona").GetComponent<GUITexture>().texture.name);
            Assert.Equal("forza3", Host.FindAny("GUI/GuiBoxGioca/GuiForza").GetComponent<GUITexture>().texture.name);
            Assert.Equal("Bravo! Hai sbloccato:", Host.FindAny("GUI/GuiBoxGioca/GuiBravo").GetComponent<GUIText>().text);
            Assert.Equal("00000" + "2" + new string('0', 34), Prefs.GetString("owned_cards", false));
            Assert.Equal(1 + 3, Prefs.GetInt("power_002", false));
            Assert.Equal(1 + 3, GameObject.Find("zSystem").GetComponent<MultiplayerTaccheScript>().maxes[1]);

            Do("lose 6", "frames 1");
            Assert.Null(GameObject.Find("RootScene/2"));
            Assert.True(Shown("GUI/GuiInquadra"));

            // Scanned again in the same scene: no second credit.
            Do("track 6", "frames 1");
            Assert.Equal("Per oggi hai già ricaricato:", Host.FindAny("GUI/GuiBoxGioca/GuiBravo").GetComponent<GUIText>().text);
            Assert.Equal(1 + 3, Prefs.GetInt("power_002", false));
        }

        // A card marked rechargeable ('1') is credited again and saved as scanned.
        [Fact]
        public void RechargeableCardIsCreditedAgain()
        {
            Start();
            Prefs.SetString("owned_cards", "1" + new string('0', 39), true, false);
            Do("scene AR_Start", "frames 3", "track 1", "frames 1");
            Assert.Equal("Bravo! Hai ricaricato:", Host.FindAny("GUI/GuiBoxGioca/GuiBravo").GetComponent<GUIText>().text);
            Assert.Equal("2" + new string('0', 39), Prefs.GetString("owned_cards", false));
            Assert.Equal(1 + 2, Prefs.GetInt("power_001", false));
        }

        // startController's "Gioca" shows while the card is seen, hides when it is lost, and loads the card's game.
        [Fact]
        public void GiocaLoadsTheCardsGame()
        {
            Start();
            Do("track 1", "frames 2");
            Assert.True(Shown("Gioca"), log);
            Do("lose 1", "frames 2");
            Assert.False(Shown("Gioca"));
            Do("track 1", "frames 2", "click Gioca", "frames 2");
            Assert.Equal("001", Application.loadedLevelName);
        }

        // The skip button opens the box before the scene ends; "Vai al gioco" loads the game (arGUI.LoadScene).
        [Fact]
        public void VaiAlGiocoLoadsTheGameFromTheBox()
        {
            Start();
            Do("track 17", "wait 3.2", "click SkipButton");
            Assert.True(Gui.guiAttivo, log);
            Do("click Vai al gioco", "frames 3");
            Assert.Equal("005", Application.loadedLevelName);
        }

        [Fact]
        public void ExitGoesBackToTheMenu()
        {
            Start();
            Do("click ExitButton", "frames 3");
            Assert.Equal("Wackattack", Application.loadedLevelName);
        }

        // Each game's scene (Mov1Ar006 walking for 006) plays to its end and opens the box, with no error.
        [Theory]
        [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)]
        [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)] [InlineData(10)]
        public void EachCardScenePlaysToItsEnd(int game)
        {
            Start();
            Do("track " + ((game - 1) * 4 + 1));
            Assert.True(Until(() => Gui.guiAttivo, 20), log);
            Assert.Empty(Host.Errors);
        }

        // Lost in the middle of the glue throw and found again, scene 001 plays again from its start to its end.
        [Fact]
        public void LostMidSceneReplaysWhenFoundAgain()
        {
            Start();
            Do("track 1", "wait 2.3", "lose 1", "frames 2", "track 1");
            Assert.Equal(0, Get<int>(GameObject.Find("RootScene/1/zController").GetComponent<arController001>(), "passaggi"));
            Assert.True(Until(() => Gui.guiAttivo, 20), log);
            Assert.Empty(Host.Errors);
        }
    }
}
