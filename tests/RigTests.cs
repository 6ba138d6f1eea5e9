/*
 * Checks the objects under zSystem that every scene shares: the prefs a first start writes and a
 * second start keeps, the share call printing the caller's text to the console, and the connection
 * check following whether the server answers.
 */
using UnityEngine;
using Xunit;

namespace WackAttackTests
{
	// The persistent rig: SystemaScript's prefs on first and later starts, NetworkGalvalixBased's connection check.
	public class RigTests : Session
	{
		/// <summary>
		/// Looked up on each call, so after a restart it reaches the new scene's component.
		/// </summary>
		static SystemPlayerPrefs Prefs() { return GameObject.Find("zSystem/Core").GetComponent<SystemPlayerPrefs>(); }

		[Fact]
		public void FirstStartWritesDefaultsAndSecondStartKeepsWhatWasSaved()
		{
			Start("Wackattack");
			Assert.True(Prefs().HasKey("install"));
			Assert.Equal("inApp", Prefs().GetString("player_social", false));
			// A value saved before the restart must still be read after it.
			Prefs().SetString("player_name", "Second", true);

			Start("Wackattack");
			Assert.Equal("Second", Prefs().GetString("player_name", false));
			Assert.Equal("0000-00-00 00:00:00", Prefs().GetString("mplast_update", false));
		}

		[Fact]
		public void ShareUtilitySharesTheCallersText()
		{
			Start("Wackattack");
			var shared = new System.IO.StringWriter();
			var console = System.Console.Out;
			// Console output goes to a writer and is restored in finally, so a throwing share
			// cannot leave the console redirected.
			System.Console.SetOut(shared);
			try { GameObject.Find("zSystem").GetComponent<SocialBehave>().FacebookShare("Ho vinto a Wack'Attack!"); }
			finally { System.Console.SetOut(console); }
			Assert.Contains("Facebook share: Ho vinto a Wack'Attack!", shared.ToString());
		}

		[Fact]
		public void CheckConnectionFollowsTheServer()
		{
			var server = Serve();
			Start("Wackattack");
			var nkagn = GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixBased>();
			// CheckConnection is a coroutine started on the component; 3 frames later isConnected
			// must be set, and once the server is stopped the same check must clear both
			// isConnected and isLoading.
			nkagn.StartCoroutine(nkagn.CheckConnection(false));
			Do("frames 3");
			Assert.True(nkagn.isConnected);

			server.Stop();
			nkagn.StartCoroutine(nkagn.CheckConnection(false));
			Do("frames 3");
			Assert.False(nkagn.isConnected);
			Assert.False(nkagn.isLoading);
		}
	}
}
