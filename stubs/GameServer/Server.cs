// Stand-in for the game's server: an HttpListener on 127.0.0.1 that keeps users, prefs, messages, friends and points in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public class User {
		public int Id;
		public string Email, Name, Password, Udid, Social, Avatar;
		public string SocialAvatar = string.Empty; // profile picture URL sent by the last social sign-in
		public string LastUpdate = "0000-00-00 00:00:00";
		public Dictionary<string, string> Prefs = new Dictionary<string, string>();
		public Dictionary<string, string> Achievements = new Dictionary<string, string>();
		public Dictionary<int, int> Points = new Dictionary<int, int>();
	}

	public class Message {
		public int Id;
		public string Game, Title, UserFrom, UserTo, Text, Status;
		public DateTime PostDate;
	}

	public class Friend {
		public int Id, UserId, FriendId;
		public string Social, Status;
	}

	public class Server {
		// Lock Sync while reading these lists from a running server.
		public readonly object Sync = new object();
		public readonly List<User> Users = new List<User>();
		public readonly List<Message> Messages = new List<Message>();
		public readonly List<Friend> Friends = new List<Friend>();
		public readonly List<string> Requests = new List<string>();
		public Func<DateTime> Clock = () => DateTime.Now;
		// Requests and the mails the server sends (a password reminder) are written here.
		public TextWriter Log;
		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		private HttpListener listener;
		private Thread thread;
		private readonly Random random = new Random();
		private int lastId;
		private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const string ObbPath = "assets/wackotest/and/13.main.obb";
		// The scene bundles that DownloadManager fetches from the expansion file's folder.
		private const string BundleFolder = "assets/wackotest/and/";
		// The sync protocol's key and IV, those of NetworkGalvalixLogin (aKey, aiv).
		private const string SyncKey = "PLACEHOLDER_KEY_0000000000000000", SyncIv = "PLACEHOLDER_IV_00000000000000000";

		public static int FreePort() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Start(int port) {
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Stop() {
			if (listener == null) return;
			listener.Stop();
			listener.Close();
			listener = null;
		}

		public User FindUser(string email) {
			lock (Sync) return Users.FirstOrDefault(u => u.Email == email);
		}

		public User AddUser(string email, string name, string password, string social = "inApp", string avatar = "0") {
			lock (Sync) {
				User u = new User { Id = ++lastId, Email = email, Name = name, Password = password, Udid = string.Empty, Social = social, Avatar = avatar };
				Users.Add(u);
				return u;
			}
		}

		private void Loop() {
			HttpListener l = listener;
			while (l.IsListening) {
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		private void Serve(HttpListenerContext ctx) {
			string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
			try {
				Dictionary<string, string> form = ReadForm(ctx.Request);
				string type;
				byte[] body;
				lock (Sync) {
					Requests.Add(path);
					body = Answer(path, form, out type);
				}
				if (body == null) {
					ctx.Response.StatusCode = 404;
					body = Encoding.UTF8.GetBytes("not found");
					type = "text/plain";
				}
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				if (Log != null) Log.WriteLine(ctx.Request.HttpMethod + " /" + path + " -> " + ctx.Response.StatusCode + (type == "application/json" ? " " + Encoding.UTF8.GetString(body) : string.Empty));
			} catch (Exception e) {
				if (Log != null) Log.WriteLine("/" + path + " failed: " + e);
				try { ctx.Response.StatusCode = 500; } catch (Exception) { }
			} finally {
				ctx.Response.Close();
			}
		}

		private byte[] Answer(string path, Dictionary<string, string> f, out string type) {
			type = "application/json";
			if (path.EndsWith("checkconnection.html")) {
				type = "text/html";
				return Encoding.UTF8.GetBytes("<html><body>ok</body></html>");
			}
			if (path.EndsWith(ObbPath) || (path.StartsWith(BundleFolder) && path.EndsWith(".assetBundle"))) {
				type = "application/octet-stream";
				byte[] obb = new byte[4096];
				for (int i = 0; i < obb.Length; i++) obb[i] = (byte)(i % 251);
				return obb;
			}
			int at = path.IndexOf("web/");
			if (at < 0) return null;
			JObject reply = Web(path.Substring(at + 4), f);
			if (reply == null) return null;
			DateTime now = Clock();
			reply["time"] = new JObject {
				{ "unix", ((long)(now - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
				{ "format", now.ToString(TimeFormat, CultureInfo.InvariantCulture) }
			};
			return Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
		}

		private JObject Web(string route, Dictionary<string, string> f) {
			switch (route) {
				case "newlogin": return NewLogin(f);
				case "forgotpassword": return ForgotPassword(f);
				case "msg/friendsearch": return FriendSearch(f);
			}
			User me = Users.FirstOrDefault(u => u.Email == F(f, "email") && u.Password == F(f, "password"));
			if (me == null) return Error("2", "wrong email or password");
			switch (route) {
				case "syncdownload": return SyncDownload(me);
				case "newsync": return NewSync(me, f);
				case "changeusername":
					if (F(f, "name").Length == 0) return Error("4", "empty name");
					me.Name = F(f, "name");
					return Ok(me.Name);
				case "changeavatar":
					me.Avatar = F(f, "avatar");
					return Ok(me.Avatar);
				case "socialuser": return SocialUser(f);
				case "msg/create": return CreateMessage(me, f);
				case "msg/read": return ReadMessages(me, f);
				case "msg/update": return UpdateMessage(me, f);
				case "msg/delete": return DeleteMessages(me, F(f, "id"), "changed_id");
				case "msg/deletebulk": return DeleteMessages(me, F(f, "ids"), "changed_ids");
				case "msg/friendadd": return FriendAdd(me, f);
				case "msg/friendslist": return FriendsList(me);
				case "msg/frienddelete": return FriendDelete(me, f);
				case "msg/friendsrandom": return FriendsRandom(me);
				case "msg/leaderboard": return LeaderBoard(me, f);
				case "msg/multiplayer":
					if (F(f, "update") == "1") me.LastUpdate = Clock().ToString(TimeFormat, CultureInfo.InvariantCulture);
					return Ok(new JObject { { "last_update", me.LastUpdate } });
			}
			return null;
		}

		// wacko=register opens an account; wacko=login finds it, or opens it for a social (non-inApp) sign-in.
		// msg tells the game which of the two happened; errors: 1 email taken, 2 wrong password, 3 email unknown.
		private JObject NewLogin(Dictionary<string, string> f) {
			string social = F(f, "social");
			User u = Users.FirstOrDefault(x => x.Email == F(f, "email"));
			string type = "login";
			if (u == null) {
				if (F(f, "wacko") != "register" && (social.Length == 0 || social == "inApp")) return Error("3", "email not registered");
				if (F(f, "email").Length == 0) return Error("3", "empty email");
				u = new User { Id = ++lastId, Email = F(f, "email"), Name = F(f, "name"), Password = F(f, "password"), Social = social, Avatar = F(f, "avatar") };
				Users.Add(u);
				type = "register";
			} else if (F(f, "wacko") == "register") {
				return Error("1", "email already registered");
			} else if (u.Password != F(f, "password")) {
				return Error("2", "wrong password");
			}
			u.Udid = F(f, "udid");
			if (social.Length > 0 && social != "inApp") u.SocialAvatar = F(f, "avatar");
			return new JObject { { "status", "ok" }, { "msg", type }, { "user", u.Id.ToString() }, { "msg2", u.Name }, { "avatar", u.Avatar } };
		}

		private JObject ForgotPassword(Dictionary<string, string> f) {
			User u = Users.FirstOrDefault(x => x.Email == F(f, "email"));
			if (u == null) return Error("3", "email not registered");
			const string chars = "abcdefghkmnpqrstuvwxyz23456789";
			char[] pwd = new char[8];
			for (int i = 0; i < pwd.Length; i++) pwd[i] = chars[random.Next(chars.Length)];
			u.Password = new string(pwd);
			if (Log != null) Log.WriteLine("mail to " + u.Email + ": " + F(f, "title") + "\n" + F(f, "text") + "\n" + u.Password);
			return Ok("sent");
		}

		// A pref comes as playerprefs_<encrypted name> = encrypted "name_udid_value" (the udid has no '_'),
		// and is kept and handed back as plain name and value. Achievements are kept as they come.
		private JObject NewSync(User me, Dictionary<string, string> f) {
			int count = 0;
			foreach (KeyValuePair<string, string> kv in f) {
				if (kv.Key.StartsWith("playerprefs_")) {
					string name = Decrypt(kv.Key.Substring(12)), value = Decrypt(kv.Value).Substring(name.Length + 1);
					me.Prefs[name] = value.Substring(value.IndexOf('_') + 1);
					count++;
				}
				else if (kv.Key.StartsWith("achievements_")) { me.Achievements[kv.Key.Substring(13)] = kv.Value; count++; }
			}
			return Ok(count.ToString());
		}

		private static string Decrypt(string text) {
			RijndaelManaged rj = new RijndaelManaged { BlockSize = 256, Mode = CipherMode.CBC };
			using (ICryptoTransform t = rj.CreateDecryptor(Encoding.UTF8.GetBytes(SyncKey), Encoding.UTF8.GetBytes(SyncIv))) {
				byte[] cipher = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(t.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}

		private JObject SyncDownload(User me) {
			JObject reply = Ok("download");
			reply["playerprefs"] = new JArray(me.Prefs.Select(kv => new JObject { { "key", kv.Key }, { "value", kv.Value } }));
			reply["achievements"] = new JArray(me.Achievements.Select(kv => new JObject { { "key", kv.Key }, { "value", kv.Value } }));
			return reply;
		}

		// A social id is found in the profile picture URL that the user's social sign-in sent as avatar.
		private JObject SocialUser(Dictionary<string, string> f) {
			string id = F(f, "socialid");
			User u = id.Length == 0 ? null : Users.FirstOrDefault(x => (x.Social ?? string.Empty).Contains(F(f, "socialkey")) && x.SocialAvatar.Contains(id));
			if (u == null) return Error("3", "social user not found");
			return new JObject { { "status", "ok" }, { "user_id", u.Id.ToString() } };
		}

		// Refused while the other player still has an open message (status 1) to this one.
		private JObject CreateMessage(User me, Dictionary<string, string> f) {
			User to = ById(F(f, "user_to"));
			if (to == null) return Error("4", "no such user");
			string mine = me.Id.ToString(), game = F(f, "game");
			if (Messages.Any(m => m.Game == game && m.Status == "1" && m.UserFrom == F(f, "user_to") && m.UserTo == mine)) return Error("5", "open message from this user");
			Message msg = new Message { Id = ++lastId, Game = game, Title = F(f, "title"), UserFrom = mine, UserTo = to.Id.ToString(), Text = F(f, "msg"), Status = F(f, "status", "1"), PostDate = Clock() };
			Messages.Add(msg);
			return Ok(new JObject { { "new_id", msg.Id.ToString() } });
		}

		// Messages of one status in this game; days > 0 keeps only those posted at least that many days ago.
		private JObject ReadMessages(User me, Dictionary<string, string> f) {
			string mine = me.Id.ToString(), game = F(f, "game"), status = F(f, "status", "1");
			int days;
			int.TryParse(F(f, "days", "0"), out days);
			DateTime limit = Clock().AddDays(-days);
			List<Message> rows = Messages.Where(m => m.Game == game && m.Status == status && (m.UserFrom == mine || m.UserTo == mine) && (days <= 0 || m.PostDate <= limit)).ToList();
			JObject users = new JObject();
			foreach (Message m in rows) {
				foreach (string id in new[] { m.UserFrom, m.UserTo }) {
					User u = ById(id);
					if (u != null && users[id] == null) users[id] = new JObject { { "name", u.Name }, { "avatar", u.Avatar } };
				}
			}
			return Ok(new JObject {
				{ "msg_from", new JArray(rows.Where(m => m.UserFrom == mine).Select(Row)) },
				{ "msg_to", new JArray(rows.Where(m => m.UserTo == mine).Select(Row)) },
				{ "users_from", users }
			});
		}

		private static JObject Row(Message m) {
			return new JObject {
				{ "id", m.Id.ToString() }, { "title", m.Title }, { "game", m.Game }, { "user_from", m.UserFrom }, { "user_to", m.UserTo },
				{ "msg", m.Text }, { "post_date", m.PostDate.ToString(TimeFormat, CultureInfo.InvariantCulture) }, { "status", m.Status }
			};
		}

		private Message Party(User me, string id) {
			string mine = me.Id.ToString();
			return Messages.FirstOrDefault(m => m.Id.ToString() == id && (m.UserFrom == mine || m.UserTo == mine));
		}

		private JObject UpdateMessage(User me, Dictionary<string, string> f) {
			Message m = Party(me, F(f, "id"));
			if (m == null) return Error("4", "no such message");
			m.Title = F(f, "title", m.Title);
			m.UserTo = F(f, "user_to", m.UserTo);
			m.UserFrom = F(f, "user_from", m.UserFrom);
			m.Text = F(f, "msg", m.Text);
			m.Status = F(f, "status", m.Status);
			return Ok(new JObject { { "changed_id", m.Id.ToString() } });
		}

		// Deleting sets status 0; ids are separated by commas.
		private JObject DeleteMessages(User me, string ids, string key) {
			List<string> changed = new List<string>();
			foreach (string id in ids.Split(',')) {
				Message m = Party(me, id.Trim());
				if (m == null) continue;
				m.Status = "0";
				changed.Add(m.Id.ToString());
			}
			if (changed.Count == 0) return Error("4", "no such message");
			return Ok(new JObject { { key, string.Join(",", changed) } });
		}

		private JObject FriendAdd(User me, Dictionary<string, string> f) {
			User other = ById(F(f, "friend_id"));
			if (other == null || other == me) return Error("4", "no such user");
			Friend fr = Friends.FirstOrDefault(x => x.UserId == me.Id && x.FriendId == other.Id);
			if (fr == null) {
				fr = new Friend { Id = ++lastId, UserId = me.Id, FriendId = other.Id };
				Friends.Add(fr);
			}
			fr.Social = F(f, "social", "inApp");
			fr.Status = F(f, "status", "1");
			return Ok(new JObject { { "new_id", fr.Id.ToString() } });
		}

		private JObject FriendsList(User me) {
			JArray list = new JArray();
			foreach (Friend fr in Friends.Where(x => x.UserId == me.Id && x.Status == "1")) {
				User u = ById(fr.FriendId.ToString());
				list.Add(new JObject { { "id", u.Id.ToString() }, { "name", u.Name }, { "avatar", u.Avatar }, { "social", fr.Social } });
			}
			return Ok(new JObject { { "friends", list } });
		}

		private JObject FriendDelete(User me, Dictionary<string, string> f) {
			Friend fr = Friends.FirstOrDefault(x => x.UserId == me.Id && x.FriendId.ToString() == F(f, "friend_id"));
			if (fr == null) return Error("4", "no such friend");
			fr.Status = F(f, "status", "0");
			return Ok(new JObject { { "new_id", fr.Id.ToString() } });
		}

		// No credentials: names containing the text, as [id, name, avatar].
		private JObject FriendSearch(Dictionary<string, string> f) {
			string name = F(f, "friend_name").ToLowerInvariant();
			if (name.Length == 0) return Error("4", "empty name");
			JArray list = new JArray();
			foreach (User u in Users.Where(x => (x.Name ?? string.Empty).ToLowerInvariant().Contains(name)).Take(20))
				list.Add(new JArray(u.Id.ToString(), u.Name, u.Avatar));
			return Ok(list);
		}

		private JObject FriendsRandom(User me) {
			List<User> others = Users.Where(u => u != me).ToList();
			if (others.Count == 0) return Error("4", "no other player");
			User o = others[random.Next(others.Count)];
			return Ok(new JObject { { "id", o.Id.ToString() }, { "name", o.Name }, { "avatar", o.Avatar } });
		}

		// Stores the score the player sends for the board, then ranks everyone (or the player and friends) with a score there.
		private JObject LeaderBoard(User me, Dictionary<string, string> f) {
			int board, points;
			int.TryParse(F(f, "board", "0"), out board);
			if (int.TryParse(F(f, "points"), out points)) me.Points[board] = points;
			IEnumerable<User> players = Users;
			if (F(f, "friends") == "1") {
				HashSet<int> ids = new HashSet<int>(Friends.Where(x => x.UserId == me.Id && x.Status == "1").Select(x => x.FriendId));
				players = Users.Where(u => u == me || ids.Contains(u.Id));
			}
			JArray list = new JArray();
			foreach (User u in players.Where(u => u.Points.ContainsKey(board)).OrderByDescending(u => u.Points[board]).Take(100))
				list.Add(new JObject { { "name", u.Name }, { "avatar", u.Avatar }, { "points", u.Points[board].ToString() }, { "io", u == me ? "1" : "0" } });
			return Ok(new JObject { { "leaderboard", list } });
		}

		private User ById(string id) {
			return Users.FirstOrDefault(u => u.Id.ToString() == id);
		}

		private static string F(Dictionary<string, string> f, string key, string fallback = "") {
			string v;
			return f.TryGetValue(key, out v) && v.Length > 0 ? v : fallback;
		}

		private static JObject Ok(JToken msg) {
			return new JObject { { "status", "ok" }, { "msg", msg } };
		}

		private static JObject Error(string code, string msg) {
			return new JObject { { "status", "error" }, { "error", code }, { "msg", msg } };
		}

		// Query string plus an urlencoded or multipart body; a repeated field keeps its last value.
		private static Dictionary<string, string> ReadForm(HttpListenerRequest req) {
			Dictionary<string, string> f = new Dictionary<string, string>();
			ParseQuery(req.Url.Query.TrimStart('?'), f);
			if (!req.HasEntityBody) return f;
			byte[] body;
			using (MemoryStream ms = new MemoryStream()) {
				req.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			string ct = req.ContentType ?? string.Empty;
			if (ct.StartsWith("multipart/form-data")) ParseMultipart(Encoding.UTF8.GetString(body), ct, f);
			else ParseQuery(Encoding.UTF8.GetString(body), f);
			return f;
		}

		private static void ParseQuery(string s, Dictionary<string, string> f) {
			foreach (string pair in s.Split('&')) {
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq);
				string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				f[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
			}
		}

		private static void ParseMultipart(string body, string ct, Dictionary<string, string> f) {
			string boundary = "--" + ct.Substring(ct.IndexOf("boundary=") + 9).Split(';')[0].Trim('"');
			foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None)) {
				int head = part.IndexOf("\r\n\r\n");
				if (head < 0) continue;
				Match name = Regex.Match(part.Substring(0, head), "name=\"([^\"]*)\"");
				if (!name.Success) continue;
				string v = part.Substring(head + 4);
				if (v.EndsWith("\r\n")) v = v.Substring(0, v.Length - 2);
				f[name.Groups[1].Value] = v;
			}
		}
	}
}
