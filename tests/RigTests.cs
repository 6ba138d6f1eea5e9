using System;
using System.IO;
using UnityEngine;
using WackAttackPlayer;
using Xunit;

namespace WackAttackTests
{
	// The persistent rig: SystemaScript's prefs on first and later starts, NetworkGalvalixBased's connection check.
	public class RigTests
	{
		static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "wack-rig-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Host.DataPath = dir;
			return dir;
		}

		static SystemPlayerPrefs Prefs() { return GameObject.Find("zSystem/Core").GetComponent<SystemPlayerPrefs>(); }

		[Fact]
		public void FirstStartWritesDefaultsAndSecondStartKeepsWhatWasSaved()
		{
			NewDataFolder();
			new Player().Start("Wackattack");
			Assert.True(Prefs().HasKey("install"));
			Assert.Equal("inApp", Prefs().GetString("player_social", false));
			Prefs().SetString("player_name", "Second", true);

			new Player().Start("Wackattack");
			Assert.Equal("Second", Prefs().GetString("player_name", false));
			Assert.Equal("0000-00-00 00:00:00", Prefs().GetString("mplast_update", false));
		}

		[Fact]
		public void CheckConnectionFollowsTheServer()
		{
			NewDataFolder();
			var server = new GameServer.Server();
			server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable("WACKATTACK_SERVER", server.BaseUrl);
			try
			{
				var player = new Player();
				player.Start("Wackattack");
				var nkagn = GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixBased>();
				nkagn.StartCoroutine(nkagn.CheckConnection(false));
				player.Run("frames 3");
				Assert.True(nkagn.isConnected);

				server.Stop();
				nkagn.StartCoroutine(nkagn.CheckConnection(false));
				player.Run("frames 3");
				Assert.False(nkagn.isConnected);
				Assert.False(nkagn.isLoading);
			}
			finally
			{
				server.Stop();
				Environment.SetEnvironmentVariable("WACKATTACK_SERVER", null);
			}
		}
	}
}
