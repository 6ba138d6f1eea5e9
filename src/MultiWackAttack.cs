/*
 * Runs the client side of the multiplayer attack game. It resolves network, login and card
 * components on the "zSystem" object, wraps their coroutines, turns the server's message tables
 * into Partita lists, updates card power and point totals in preferences, and drives WackoGUI
 * pages and popups. Each network coroutine checks nkagn.isConnected after every call; on failure
 * ConnessionePersa stores a retry code and argument, which Riprova uses to restart the matching
 * coroutine. Awake must run before any coroutine. RecuperaPartite reads open games before ended
 * ones, so the saved list of open game ids can score games that have since ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;
using SimpleJSON;

/// <summary>
/// Expects a WackoGUI on the same GameObject; every page switch and popup goes through it.
/// </summary>
public class MultiWackAttack : MonoBehaviour {
	/// <summary>
	/// Network component found under "zSystem": connection flag, loading flag and the message,
	/// friend and leaderboard tables the coroutines read.
	/// </summary>
	private NetworkGalvalixBased nkagn;
	private NetworkGalvalixLogin login;
	private WackoGUI scriptGui;
	public MultiplayerTaccheScript mpTacche;
	private SystemaScript sysScript;

	/// <summary>
	/// Games parsed from the nkagn.msgFrom table while they are open.
	/// </summary>
	public List<Partita> myGameFrom = new List<Partita>();
	/// <summary>
	/// Games parsed from the nkagn.msgTo table while they are open.
	/// </summary>
	public List<Partita> myGameTo = new List<Partita>();
	/// <summary>
	/// Ended games from both tables, matched against the saved open ids when scoring.
	/// </summary>
	public List<Partita> myGameEnded = new List<Partita>();
	public List<Amico> myFriendList = new List<Amico>();
	public List<Amico> classifica = new List<Amico>();
	public List<Amico> classificaAmici = new List<Amico>();
	public List<AmicoFacebook> myFriendListFB = new List<AmicoFacebook>();
	public Texture2D imgTmp;

	/// <summary>
	/// Set to true for every slot in Awake; its length sets how many card powers AssegnaForze
	/// loads.
	/// </summary>
	public bool[] collector = new bool[10];
	/// <summary>
	/// Current power of each card, loaded from preferences "power_001" to "power_010" and capped at
	/// mpTacche.maxes.
	/// </summary>
	public int[] forzaCartaCollector = new int[10];
	/// <summary>
	/// Card index and power of the attack on show, parsed from a "card,power" message.
	/// </summary>
	public int[] datiAvversario = new int[2];
	public int carta;
	public int forzaCarta;

	/// <summary>
	/// Comma-separated ids of the open games from the latest read, saved to the "gameNoFinish"
	/// preference.
	/// </summary>
	public string gameNoFinish = string.Empty;
	public string idAvversarioNuovoAttacco = string.Empty;
	public string nomeAmicoNotifica = string.Empty;
	/// <summary>
	/// One-letter retry code stored on connection loss and read by Riprova; empty means no retry.
	/// </summary>
	private string typeErr = string.Empty;
	/// <summary>
	/// Argument for the retried call, such as the new name or the email address.
	/// </summary>
	private string parametroString = string.Empty;
	private string cacheEmail = string.Empty;
	private string cachePassword = string.Empty;
	private bool cachedNewAccount;
	private string msgServer = string.Empty;
	/// <summary>
	/// Points credited by Difesa: 3000 when the attack is answered and 500 when it is abandoned.
	/// </summary>
	public int puntiRispondiAttacco;
	/// <summary>
	/// Server user id found by IdFromGalvalix; empty when the lookup fails.
	/// </summary>
	private string tmpId;
	private Texture2D[] testAvatars;
	private static Dictionary<string, int> ace;

	void Awake() {
		GameObject go = GameObject.Find("zSystem");
		mpTacche = go.GetComponent<MultiplayerTaccheScript>();
		sysScript = go.GetComponent<SystemaScript>();
		nkagn = go.GetComponentInChildren<NetworkGalvalixBased>();
		login = go.GetComponentInChildren<NetworkGalvalixLogin>();
		scriptGui = GetComponent<WackoGUI>();
		
		// Marks every card slot as available.
		for(int i=0; i<collector.Length; i++) {
			collector[i] = true;
		}
	}

	private void AssegnaForze() {
		string forzaS = string.Empty;
		for(int i = 0; i < collector.Length; i++) {
			// Builds a three-digit, one-based key: i = 0 gives "power_001" and i = 9 gives
			// "power_010".
			forzaS = "power_" + (i + 1).ToString().PadLeft(3,'0');
			forzaCartaCollector[i] = sysScript.ppScript.GetInt(forzaS, false);

			// Clamps a stored power above the card's maximum and writes the clamped value back, so
			// later reads start from it; mpTacche.maxes needs at least as many entries as
			// collector.
			if(forzaCartaCollector[i] > mpTacche.maxes[i]) {
				forzaCartaCollector[i] = mpTacche.maxes[i];
				sysScript.ppScript.SetInt(forzaS,mpTacche.maxes[i], false, false);
			}
		}
	}

	//-----------------------------------------------

	private void ConnessionePersa(string typeErrParam = "", string parametroStringParam = "") {
		// Clears the loading flag so the GUI leaves the loading state while the retry popup shows.
		nkagn.isLoading = false;
		typeErr = typeErrParam;
		parametroString = parametroStringParam;

		// The popup's button leads to Riprova, which replays the call named by typeErr.
		scriptGui.popupMessage[0] = "Connessione persa.";
		scriptGui.popupMessage[1] = "riconnetti";
		scriptGui.showPopup = true;
	}

	private void PasswordInviata(bool inviato) {
		// The error text is the default and is replaced only on success, which also closes the
		// recovery email form.
		scriptGui.popupMessage[0] = "Si e' verificato un errore. Password non inviata.";
		if(inviato) {
			scriptGui.popupMessage[0] = "Password inviata.";
			scriptGui.recoveryEmail = false;
		}
		scriptGui.popupMessage[1] = "ok";
		scriptGui.showPopup = true;
	}

	/// <summary>
	/// Resets the login state after a failed login or a logout.
	/// </summary>
	private void SvuotaLogin() {
		login.login_ok = false;
		login.login_type = string.Empty;
		login.login_user = string.Empty;
	}

	private void SvuotaListe() {
		myGameFrom.Clear();
		myGameTo.Clear();
		myGameEnded.Clear();
	}

	/// <summary>
	/// Returns false only when the game is against idFriend on the given side and its title is "a".
	/// With user_from true it checks the receiver, which suits myGameFrom; otherwise it checks the
	/// sender, for myGameTo. Callers read false as an open attack already exists.
	/// </summary>
	private bool VerificaPartita(Partita p, string idFriend, bool user_from) {
		if(user_from) {
			if(p.GetUserTo() == idFriend) {
				if(p.GetTitle() == "a") {
					return false;
				}
			}
		} else {
			if(p.GetUserFrom() == idFriend) {
				if(p.GetTitle() == "a") {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Scores the ended games whose ids were saved as open during the previous read. The preference
	/// is read before IstanziaPartite overwrites it. An empty preference splits to a single empty
	/// string, which matches no normal id.
	/// </summary>
	private void CalcolaPunteggioPartiteFinite() {
		string[] preferenceS = sysScript.ppScript.GetString("gameNoFinish", false).Split(',');
		int vittorie = 0;
		int sconfitte = 0;
		Partita p = null;
		for(int i=0; i<preferenceS.Length; i++) {
			foreach(Partita g in myGameEnded) {
				if(preferenceS[i] == g.GetId()) {
					// A game the user started counts as a loss when its title is "l", otherwise as
					// a win; a game started by the opponent always counts as a win; p keeps the
					// last game matched.
					if(g.GetUserFrom() == login.login_user) {
						if(g.GetTitle() == "l") {
							sconfitte ++;
						} else {
							vittorie ++;
						}
					} else {
						vittorie ++;
					}
					p = g;
					break;
				}
			}
		}

		if(vittorie+sconfitte != 0) {
			string messaggio = string.Empty;
			// When only one kind of result occurred and exactly one game matched, p is that game
			// and its result page opens; with more games a popup summarises them.
			if(vittorie == 0 || sconfitte == 0) {
				if(vittorie == 0) {
					if(sconfitte == 1) {
						nomeAmicoNotifica = p.GetNameEnemy();
						datiAvversario = SplitMsgServer(p);
						scriptGui.gameStateCloseWin = true;
						scriptGui.gameStateOpen = false;
						scriptGui.gameStateWaitOtherPlayer = false;
						scriptGui.PageSwitcher(11);
					} else {
						messaggio = "Hai Wack'attaccato e vinto " + sconfitte +" scherzi.";
						Messaggio(messaggio);
					}
				} else if(vittorie == 1) {
					nomeAmicoNotifica = p.GetNameEnemy();
					datiAvversario = SplitMsgServer(p);
					scriptGui.gameStateCloseWin = false;
					scriptGui.gameStateOpen = false;
					scriptGui.gameStateWaitOtherPlayer = false;
					scriptGui.PageSwitcher(11);
				} else {
					messaggio = vittorie + " tuoi Wack'attack non hanno avuto successo.";
					Messaggio(messaggio);
				}
			} else {
				// Both kinds of result occurred, so only a summary popup is shown.
				messaggio = "I tuoi ultimi Wack'attack: nuove vittorie="+sconfitte+" - nuove sconfitte="+vittorie;
				Messaggio(messaggio);
			}

			int puntiPrecedentiTot = sysScript.ppScript.GetInt("point_total", false);
			int puntiPrecedentiMulti = sysScript.ppScript.GetInt("point_multi", false);
			// Each counted game adds 500 or 3000 points: 2 and 1 give 2*500 + 1*3000 = 4000, added
			// to both totals.
			int puntiVittorie = (vittorie*500) + (sconfitte*3000);
			sysScript.ppScript.SetInt("point_multi",puntiVittorie + puntiPrecedentiMulti, false, false);
			sysScript.ppScript.SetInt("point_total",puntiVittorie + puntiPrecedentiTot, false, false);
		}
	}

	/// <summary>
	/// Converts the msgTo and msgFrom tables into Partita objects. Rows whose avatar column is
	/// empty or "null" are skipped. Open games go to myGameTo or myGameFrom and their ids into
	/// gameNoFinish; ended games go to myGameEnded, after which the id list is trimmed, optionally
	/// scored and saved.
	/// </summary>
	private void IstanziaPartite(bool finite, bool eliminaPartitePref) {
		if(!finite) {
			// Starting a fresh open list lets the ended pass that follows save only the ids from
			// this read.
			gameNoFinish = string.Empty;
		}
		
		Partita p = null;
		Texture tmpAvatar;
		// Each row has ten columns, so Length / 10 is the row count: 30 cells make 3 rows.
		for(int i=0; i<nkagn.msgTo.Length/10; i++){
			if(!string.IsNullOrEmpty(nkagn.msgTo[i,9]) && nkagn.msgTo[i,9] != "null") {
				// An http avatar gets the imgTmp placeholder now and is replaced once GetAvatar
				// finishes; any other value is read as an avatar index.
				if(nkagn.msgTo[i,9].Contains("http")) {
					tmpAvatar = imgTmp;
				} else {
					tmpAvatar = scriptGui.avatar[EvitaErroriAvatar(nkagn.msgTo[i,9])];
				}
				p = new Partita(nkagn.msgTo[i,0],nkagn.msgTo[i,1], nkagn.msgTo[i,7], nkagn.msgTo[i,5],nkagn.msgTo[i,8],tmpAvatar,nkagn.msgTo[i,3],nkagn.msgTo[i,4]);
				if(nkagn.msgTo[i,9].Contains("http")) {
					StartCoroutine(GetAvatar(p, nkagn.msgTo[i,9]));
				}
				if(finite) {
					myGameEnded.Add(p);
				} else {
					gameNoFinish += (p.GetId()+",");
					myGameTo.Add(p);
				}
			}
		}

		for(int i=0; i<nkagn.msgFrom.Length/10; i++){
			if(!string.IsNullOrEmpty(nkagn.msgFrom[i,9]) && nkagn.msgFrom[i,9] != "null") {
				if(nkagn.msgFrom[i,9].Contains("http")) {
					tmpAvatar = imgTmp;
				} else {
					tmpAvatar = scriptGui.avatar[EvitaErroriAvatar(nkagn.msgFrom[i,9])];
				}
				p = new Partita(nkagn.msgFrom[i,0],nkagn.msgFrom[i,1], nkagn.msgFrom[i,7], nkagn.msgFrom[i,5],nkagn.msgFrom[i,8],tmpAvatar,nkagn.msgFrom[i,3],nkagn.msgFrom[i,4]);
				if(nkagn.msgFrom[i,9].Contains("http")) {
					StartCoroutine(GetAvatar(p, nkagn.msgFrom[i,9]));
				}
				if(finite) {
					myGameEnded.Add(p);
				} else {
					gameNoFinish += (p.GetId()+",");
					myGameFrom.Add(p);
				}
			}
		}

		if(finite) {
			int lenTmp = 0;
			// Drops the trailing comma, turning "12,15," into "12,15"; an empty string stays empty
			// because lenTmp stays 0.
			if((gameNoFinish.Length-1) >= 0) {
				lenTmp = (gameNoFinish.Length-1);
			}
			gameNoFinish = gameNoFinish.Substring(0,lenTmp);
			// Scoring must run before SetString, since it reads the ids saved by the previous
			// read.
			if(eliminaPartitePref) {
				CalcolaPunteggioPartiteFinite();
			}
			sysScript.ppScript.SetString("gameNoFinish", gameNoFinish, true, false);
		}
	}

	/// <summary>
	/// Downloads an opponent avatar and sets it only when the request succeeds; on error the
	/// placeholder stays.
	/// </summary>
	private IEnumerator GetAvatar(Partita p, string url) {
		WWW www = new WWW(url);
		yield return www;
		if(www != null && string.IsNullOrEmpty(www.error)) {
			p.SetAvatarEnemy(www.texture);
		}
	}


	/// <summary>
	/// Parses the first two comma-separated numbers of the game message: "3,40" gives [3, 40].
	/// Int32.Parse throws when a field is not a number.
	/// </summary>
	private int[] SplitMsgServer(Partita p) {
		string[] data = p.GetMsg().Split(',');
		int[] dados = new int[2];
		for(int i=0; i<dados.Length; i++){
			dados[i] = Int32.Parse(data[i]);
		}

		return dados;
	}

	private void CreateMsg() {
		// Builds the message SplitMsgServer reads: carta 3 with forzaCarta 40 gives "3,40".
		msgServer = carta.ToString() + "," + forzaCarta.ToString();
	}

	//---------------------------------

	private void EntraInPartita(Partita p, bool difesa = false) {
		// The attacker sees the attack summary; the defender's game is stored in pDifesa before
		// the defense screen is chosen.
		if(!difesa) {
			RiepilogoAttacco(p);
		} else {
			scriptGui.pDifesa = p;
			SelezionaDifesa(p);
		}
	}

	private void NuovaPartita(string id) {
		// Records the chosen opponent so a later attack knows whom to target.
		GoogleAnalytics.Client.SendEventHit("wackattacca", "nuovapartita", string.Empty, -1);
		idAvversarioNuovoAttacco = id;
		scriptGui.PageSwitcher(7);
	}

	/// <summary>
	/// Returns the parsed index when the string has at most two characters and fits the avatar
	/// array, else 0. "7" with 20 avatars gives 7; a URL is longer than two characters, so it gives
	/// 0 without being parsed.
	/// </summary>
	public int EvitaErroriAvatar(string avatarS) {
		int avatar = 0;
		if(avatarS.Length <= 2 && Int32.Parse(avatarS) <= (scriptGui.avatar.Length-1)) {
			avatar = Int32.Parse(avatarS);
		}
		return avatar;
	}
	//-----------------------------------------	

	public IEnumerator RestartLogin() {
		nkagn.isLoading = true;
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(AfterLogin());
		} else {
			ConnessionePersa("l");
		}
		nkagn.isLoading = false;
	}

	private IEnumerator AfterLogin() {
		// The flag defaults to true, so page 5 opens only the first time; clearing it sends later
		// logins to page 3.
		if(sysScript.ppScript.GetBool("wackAttackPage", true)) {
			sysScript.ppScript.SetBool("wackAttackPage", false, true, true);
			scriptGui.PageSwitcher(5);
		} else {
			scriptGui.PageSwitcher(3);
		}
		yield return StartCoroutine(RecuperaInfoCarte());
	}

	/// <summary>
	/// Loads multiplayer data and recharge state before AssegnaForze, so the card maximums are
	/// current when powers are clamped.
	/// </summary>
	private IEnumerator RecuperaInfoCarte() {
		yield return StartCoroutine(nkagn.MultiplayerFromDB(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(mpTacche.CheckForUpdatedRecharge());
			mpTacche.RecuperaDati();
			AssegnaForze();
		} else {
			ConnessionePersa(string.Empty, string.Empty);
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Sends the attacker's card and power back with the result title and status "2". On success it
	/// credits the points, returns to the result page and reloads games without scoring ended ones.
	/// </summary>
	private IEnumerator Difesa(Partita p, string title) {
		msgServer = datiAvversario[0] + "," + datiAvversario[1];
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.UpdateMessage(p.GetId(), login.login_user, p.GetUserFrom(), msgServer, title, "2"));
			if(nkagn.isConnected) {
				int puntiPrecedentiTot = sysScript.ppScript.GetInt("point_total", false);
				int puntiPrecedentiMulti = sysScript.ppScript.GetInt("point_multi", false);
				sysScript.ppScript.SetInt("point_multi",puntiRispondiAttacco + puntiPrecedentiMulti, false, false);
				sysScript.ppScript.SetInt("point_total",puntiRispondiAttacco + puntiPrecedentiTot, true, false);
				nomeAmicoNotifica = p.GetNameEnemy();
				if(title == "w") {
					// On a win the attacked power is spent from the same card: card 2 at 50
					// against 30 drops to 20, saved as "power_003".
					forzaCartaCollector[datiAvversario[0]] -= datiAvversario[1];
					sysScript.ppScript.SetInt("power_" + (datiAvversario[0]+1).ToString().PadLeft(3,'0'), forzaCartaCollector[datiAvversario[0]], true, false);
					scriptGui.gameStateCloseWin = true;
				} else {
					scriptGui.gameStateCloseWin = false;
				}
				scriptGui.gameStateOpen = false;
				scriptGui.gameStateWaitOtherPlayer = false;
				scriptGui.PageSwitcher(11);
				yield return StartCoroutine(RecuperaPartite(false));
			} else {
				ConnessionePersa(string.Empty, string.Empty);
			}
		} else {
			ConnessionePersa(string.Empty, string.Empty);
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Asks the server for a random player, given as [id, name, avatar], and adds them as a friend
	/// before opening a game.
	/// </summary>
	private IEnumerator AvversarioRandom() {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.FriendsRandom());
			if(nkagn.isConnected) {
				yield return StartCoroutine(AggiungiAmico(nkagn.friendRandom[0], nkagn.friendRandom[1], nkagn.friendRandom[2]));
			} else {
				ConnessionePersa(string.Empty, string.Empty);
			}
		} else {
			ConnessionePersa(string.Empty, string.Empty);
		}
		nkagn.isLoading = false;
	}

	private IEnumerator AggiungiAmico(string idFriend, string namePlayer, string avatarS) {
		// Refuses the user's own id; otherwise adds the friend with source "inApp" and hands the
		// new Amico to VaiInPartita.
		if(idFriend == login.login_user) {
			Messaggio("Non puoi inviare uno scherzo a te stesso. Sfida un amico!");
		} else {
			yield return StartCoroutine(nkagn.CheckConnection(false));
			if(nkagn.isConnected) {
				yield return StartCoroutine(nkagn.FriendAdd(idFriend,"inApp","1"));
				if(nkagn.isConnected) {
					int avatar = EvitaErroriAvatar(avatarS);
					VaiInPartita(new Amico(idFriend, namePlayer, avatar, "0", "0"));
				} else {
					ConnessionePersa(string.Empty, string.Empty);
				}
			} else {
				ConnessionePersa(string.Empty, string.Empty);
			}
			nkagn.isLoading = false;
		}
	}

	/// <summary>
	/// Retry code "n" keeps the new name so Riprova can resend it.
	/// </summary>
	private IEnumerator ChangeName(string nomeNuovo) {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(login.AjaxChangeUsername(nomeNuovo));
		} else {
			ConnessionePersa("n", nomeNuovo);
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Retry code "a" keeps the avatar value for a resend.
	/// </summary>
	private IEnumerator ChangeAvatar(string nuovoAvatar) {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(login.AjaxChangeAvatar(nuovoAvatar));
		} else {
			ConnessionePersa("a", nuovoAvatar);
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Clears both boards and fills the global one from rows of name, avatar and two more columns,
	/// skipping rows whose third column is "null". It then chains the friends board; the type is
	/// stored as a string for Riprova to parse.
	/// </summary>
	private IEnumerator LeaderBoard(int tipoClassfica) {
		classifica.Clear();
		classificaAmici.Clear();
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.LeaderBoard(tipoClassfica, false));
			if(nkagn.isConnected) {
				int numPlayers = nkagn.leaderBoard.GetLength(0);
				int avatar = 0;
				for(int i=0; i<numPlayers; i++) {
					avatar = EvitaErroriAvatar(nkagn.leaderBoard[i,1].ToString());
					if(nkagn.leaderBoard[i,2].ToString() != "null") {
						classifica.Add(new Amico("1", nkagn.leaderBoard[i,0], avatar, nkagn.leaderBoard[i,2], nkagn.leaderBoard[i,3]));
					}
				}
				yield return StartCoroutine(LeaderBoardAmici(tipoClassfica));
			} else {
				ConnessionePersa("c", tipoClassfica.ToString());
			}
		} else {
			ConnessionePersa("c", tipoClassfica.ToString());
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Same row handling for friends. Page 8 opens only after both boards load; on failure the
	/// global board is cleared too, so neither shows half filled.
	/// </summary>
	private IEnumerator LeaderBoardAmici(int tipoClassfica) {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.LeaderBoard(tipoClassfica, true));
			if(nkagn.isConnected) {
				int numPlayers = nkagn.leaderBoard.GetLength(0);
				int avatar = 0;
				for(int i=0; i<numPlayers; i++) {
					avatar = EvitaErroriAvatar(nkagn.leaderBoard[i,1].ToString());
					if(nkagn.leaderBoard[i,2].ToString() != "null") {
						classificaAmici.Add(new Amico("1", nkagn.leaderBoard[i,0], avatar, nkagn.leaderBoard[i,2], nkagn.leaderBoard[i,3]));
					}
				}
				scriptGui.PageSwitcher(8);
			} else {
				ConnessionePersa("c", tipoClassfica.ToString());
				classifica.Clear();
			}
		} else {
			ConnessionePersa("c", tipoClassfica.ToString());
			classifica.Clear();
		}
		nkagn.isLoading = false;
	}

	private IEnumerator RicordaPassword(string email) {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			// The popup text depends on login.retrievePwd_ok after the reminder request.
			yield return StartCoroutine(login.RemindPassword(email));
			PasswordInviata(login.retrievePwd_ok);
		} else {
			ConnessionePersa("e", email);
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Deletes messages in category "1" with points, then "2" without, passing giorni to each read.
	/// </summary>
	private IEnumerator CancellaMessaggi(int giorni) {
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.ReadMessages("1",giorni));
			// Started without waiting; CancellaPartite copies the ids before its first yield, so
			// the next ReadMessages can replace the tables without affecting it.
			StartCoroutine(CancellaPartite(true));

			yield return StartCoroutine(nkagn.ReadMessages("2",giorni));
			StartCoroutine(CancellaPartite(false));
		} else {
			ConnessionePersa(string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Gathers ids from msgFrom then msgTo into one array and deletes them in a single bulk call,
	/// skipped when there are no rows.
	/// </summary>
	private IEnumerator CancellaPartite(bool assegnaPunti) {
		string[] partite = new string[nkagn.msgFrom.Length/10 + nkagn.msgTo.Length/10];
		int punti = 0;
		int puntiPrecedentiTot = 0;
		int puntiPrecedentiMulti = 0;
		if(assegnaPunti) {
			puntiPrecedentiTot = sysScript.ppScript.GetInt("point_total", false);
			puntiPrecedentiMulti = sysScript.ppScript.GetInt("point_multi", false);
		}
		for(int i=0; i<nkagn.msgFrom.Length/10; i++) {
			partite[i] = nkagn.msgFrom[i,0];
			if(assegnaPunti) {
				// With points on, each msgFrom row is worth 3000 and each msgTo row 500: 2 and 1
				// give 6500, added to both totals.
				punti += 3000;
			}
		}
		for(int i=0; i<nkagn.msgTo.Length/10; i++) {
			partite[i+(nkagn.msgFrom.Length/10)] = nkagn.msgTo[i,0];
			if(assegnaPunti) {
				punti += 500;
			}
		}

		if(assegnaPunti) {
			sysScript.ppScript.SetInt("point_multi",punti + puntiPrecedentiMulti, false, false);
			sysScript.ppScript.SetInt("point_total",punti + puntiPrecedentiTot, true, false);
		}
		
		string tmpString = String.Join(",", partite);
		if(partite.Length > 0) {
			yield return StartCoroutine(nkagn.DeleteBulkMessages(tmpString));
		}
	}
	
	/// <summary>
	/// Sends the prepared "card,power" message with title "a" and status "1".
	/// </summary>
	public IEnumerator Attacca(string idFriend) {
		CreateMsg();
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.CreateMessage(idFriend, msgServer, "a", "1"));
			if(nkagn.isConnected) {
				// A createID of -1 shows the opponent has just attacked, so the user is sent to
				// page 6 to defend.
				if(nkagn.createID == -1) {
					Messaggio("Questo avversario ti ha appena Wack'attaccato. Vai a difenderti!");
					scriptGui.PageSwitcher(6);
				} else {
					// Spends the chosen power from the card, saves it under that card's key and
					// keeps [carta, forzaCarta] for the summary page.
					forzaCartaCollector[carta] -= forzaCarta;
					sysScript.ppScript.SetInt("power_" + (carta+1).ToString().PadLeft(3,'0'), forzaCartaCollector[carta], true, false);
					datiAvversario[0] = carta;
					datiAvversario[1] = forzaCarta;
					scriptGui.facebookFriendList = false;
					scriptGui.telbetorFriendList = false;
					scriptGui.gameStateOpen = true;
					scriptGui.gameStateWaitOtherPlayer = true;
					scriptGui.PageSwitcher(11);
				}
			} else {
				ConnessionePersa(string.Empty, string.Empty);
			}
		} else {
			ConnessionePersa(string.Empty, string.Empty);
		}
		nkagn.isLoading = false;
	}
	
	/// <summary>
	/// Logs in or registers; cachedNewAccount lets retry code "l" repeat the same mode.
	/// </summary>
	public IEnumerator LoggingIn(bool newAccount = false) {
		string loginS = "login";
		cachedNewAccount = newAccount;
				
		if(newAccount) {
			loginS = "register";
		}
		
		yield return StartCoroutine(login.Login(loginS));

		bool loginBool = false;
		if(!nkagn.isConnected) {
			ConnessionePersa("l");
		} else if(login.login_ok) {
			loginBool = true;
			yield return StartCoroutine(AfterLogin());
		} else if(!login.login_ok && loginS == "login") {
			// Login errors "2" and "3" have their own messages; a failed Facebook account gets its
			// own text before the generic one.
			if(login.error == "2") {
				Messaggio("Password errata.");
			} else if(login.error == "3") {
				Messaggio("E-mail non registrata.");
			} else if(login.currentUser.social.Contains("facebook")) {
				Messaggio("Impossibile accedere con Facebook.");
			} else {
				Messaggio("Login Errato.");
			}
			SvuotaLogin();
		} else if(!login.login_ok && loginS == "register") {
			Messaggio("E-mail gia' presente. Scegline un'altra.");
			SvuotaLogin();
		}
		// Saves whether this attempt logged in, on every path.
		sysScript.ppScript.SetBool("login", loginBool, true, false);
		
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Rebuilds myFriendList from rows of id, name and avatar; retry code "f".
	/// </summary>
	public IEnumerator RecuperaAmici() {
		myFriendList.Clear();
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.FriendsList());
			if(nkagn.isConnected) {
				for(int i=0; i<nkagn.friendsList.GetLength(0); i++) {
					int avatar = EvitaErroriAvatar(nkagn.friendsList[i,2]);
					myFriendList.Add(new Amico(nkagn.friendsList[i,0],nkagn.friendsList[i,1], avatar, "0", "0"));
				}
			} else {
				ConnessionePersa("f");
			}
		} else {
			ConnessionePersa("f");
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Reads category "1" into open games, then "2" into ended games, which are optionally scored
	/// and saved. It then resets cards and clamps powers, starts cleanup of messages with 5 as
	/// giorni, and checks recharges.
	/// </summary>
	public IEnumerator RecuperaPartite(bool eliminaPartitePref = true) {
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) {
			yield return StartCoroutine(nkagn.ReadMessages("1",0));
			// Lists are cleared only after the first read returns, so the GUI keeps the old games
			// while the request runs.
			SvuotaListe();
			if(nkagn.isConnected) {
				
				IstanziaPartite(false, eliminaPartitePref);
				

				yield return StartCoroutine(nkagn.ReadMessages("2",0));
				if(nkagn.isConnected) {
					IstanziaPartite(true, eliminaPartitePref);
					mpTacche.SvuotaCard();
					AssegnaForze();
				} else {
					// Clears the open games again when the second read fails, so no half list
					// remains.
					SvuotaListe();
					ConnessionePersa("p");
				}
				
				nkagn.isLoading = false;
			} else {
				ConnessionePersa("p");
			}

			StartCoroutine(CancellaMessaggi(5));
		} else {
			ConnessionePersa("p");
		}
		nkagn.isLoading = false;
		StartCoroutine(mpTacche.CheckForUpdatedRecharge());
	}

	/// <summary>
	/// Calls Login("login") here only to check the connection; logout runs only when connected,
	/// else retry code "z".
	/// </summary>
	public IEnumerator Logout() {
		yield return StartCoroutine(login.Login("login"));
		nkagn.isLoading = false;
		if(nkagn.isConnected) {
			login.Logout();
			SvuotaLogin();
		} else {
			ConnessionePersa("z");
		}
	}

	//----------------------------------

	public void RiepilogoAttacco(Partita p) {
		// Shows an attack the user sent that is still awaiting a reply.
		datiAvversario = SplitMsgServer(p);
		scriptGui.gameStateOpen = true;
		scriptGui.gameStateWaitOtherPlayer = true;
		scriptGui.PageSwitcher(11);
	}

	/// <summary>
	/// Shows an ended game with the given result.
	/// </summary>
	public void RiepilogoFinite(Partita p, bool vittoria) {
		datiAvversario = SplitMsgServer(p);
		scriptGui.gameStateCloseWin = vittoria;
		scriptGui.gameStateOpen = false;
		scriptGui.gameStateWaitOtherPlayer = false;
		scriptGui.PageSwitcher(11);
	}

	public void Riprova() {
		scriptGui.showPopup = false;
		// Replays the coroutine for the stored code, then clears the code and argument so a second
		// press does nothing.
		if(typeErr.Length > 0) {
			switch (typeErr) {
				case "p":
					StartCoroutine(RecuperaPartite());
					break;
				case "f":
					StartCoroutine(RecuperaAmici());
					break;
				case "a":
					StartCoroutine(ChangeAvatar(parametroString));
					break;
				case "n":
					StartCoroutine(ChangeName(parametroString));
					break;
				case "l":
					StartCoroutine(LoggingIn(cachedNewAccount));
					break;
				case "e":
					StartCoroutine(RicordaPassword(parametroString));
					break;
				case "c":
					// Code "c" stored the board type as text, so it is parsed back here.
					StartCoroutine(LeaderBoard(Int32.Parse(parametroString)));
					break;
				case "z":
					StartCoroutine(Logout());
					break;
				default:
					break;
			}
			typeErr = string.Empty;
			parametroString = string.Empty;
		}
	}

	/// <summary>
	/// Facebook friends are first resolved to a server id before a game is looked up.
	/// </summary>
	public void VaiInPartita(AmicoFacebook m) {
		StartCoroutine(VaiInPartitaFB(m.GetId()));
	}

	private IEnumerator VaiInPartitaFB(string fbid) {
		yield return StartCoroutine(IdFromGalvalix(fbid));
		// Does nothing when the lookup gave no id; otherwise it uses the same search as the Amico
		// overload.
		if(tmpId != string.Empty) {
			foreach(Partita p in myGameFrom) {
				if(!VerificaPartita(p,tmpId,true)) {
					EntraInPartita(p);
					yield break;
				}
			}
			foreach(Partita p in myGameTo) {
				if(!VerificaPartita(p,tmpId,false)) {
					EntraInPartita(p,true);
					yield break;
				}
			}
			NuovaPartita(tmpId);
		}
	}

	/// <summary>
	/// Posts the Facebook id with socialkey "facebook" to get the matching server user id into
	/// tmpId. tmpId stays empty unless the reply status is ok; a network error marks the connection
	/// as lost.
	/// </summary>
	private IEnumerator IdFromGalvalix(string fbId) {
		tmpId = string.Empty;
		nkagn.isLoading = true;
		string url = "http://social-api.example/web/socialuser";

		WWWForm sync = sysScript.loginScript.FormMaker("login");
		sync.AddField("socialkey", "facebook");
		sync.AddField("socialid", fbId);
		WWW syncload = new WWW(url,sync);
		yield return syncload;
		if(syncload != null && string.IsNullOrEmpty(syncload.error)) {
			Debug.Log("PD good: " + syncload.text);
			JSONNode ajaxsync = JSON.Parse(syncload.text);
			// SimpleJSON's ToString keeps the quotes around strings, hence the quoted comparison;
			// the implicit string conversion below gives the bare value.
			if(ajaxsync["status"].ToString() == "\"ok\"") {
				tmpId = ajaxsync["user_id"];
			}
		} else {
			Debug.Log ("PD bad: " + syncload.error);
			nkagn.isConnected = false;
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Opens the user's own pending attack on this friend if there is one, else the friend's attack
	/// for defense, else starts a new game.
	/// </summary>
	public void VaiInPartita(Amico m) {
		foreach(Partita p in myGameFrom) {
			if(!VerificaPartita(p,m.GetId(),true)) {
				EntraInPartita(p);
				return;
			}
		}
		foreach(Partita p in myGameTo) {
			if(!VerificaPartita(p,m.GetId(),false)) {
				EntraInPartita(p,true);
				return;
			}
		}
		NuovaPartita(m.GetId());
	}

	public void CambiaNome(string nuovoNome) {
		StartCoroutine(ChangeName(nuovoNome));
	}

	public void Classifica(int tipoClassifica = 84) {
		StartCoroutine(LeaderBoard(tipoClassifica));
	}

	public void CambiaAvatar(string nuovoAvatar) {
		StartCoroutine(ChangeAvatar(nuovoAvatar));
	}

	public void AvversarioCasuale() {
		StartCoroutine(AvversarioRandom());
	}
	
	public void AggiuntaAmico(string idFriend, string namePlayer, string avatar) {
		StartCoroutine(AggiungiAmico(idFriend,namePlayer, avatar));
	}
	
	public void SelezionaDifesa(Partita p) {
		// Status "2" marks the exchange as finished, so only a message is shown.
		if(p.GetStatus() == "2") {
			Messaggio("Scherzo concluso. Tocca per vedere il risultato.");
		} else {
			datiAvversario = SplitMsgServer(p);
			scriptGui.gameStateOpen = true;
			scriptGui.gameStateWaitOtherPlayer = false;
			scriptGui.gameStateDefense = true;
			// Defense is offered only when the user's power on the attacked card is at least the
			// attack power: 20 against 30 disables it.
			if(forzaCartaCollector[datiAvversario[0]] < datiAvversario[1]) {
				scriptGui.gameStateDefense = false;
			}
				
			scriptGui.PageSwitcher(11);
		}
	}

	public void RispondiAttacco(Partita p, bool abbandona = false) {
		// Abandoning gives title "l" and 500 points; answering gives "w" and 3000.
		string vittoria = "l";
		puntiRispondiAttacco = 500;

		if(!abbandona) {
			vittoria = "w";
			puntiRispondiAttacco = 3000;
		}
		StartCoroutine(Difesa(p, vittoria));
	}

	public void RicordamiPassword(string email) {
		StartCoroutine(RicordaPassword(email));
	}

	public void Messaggio(string messaggio) {
		scriptGui.popupMessage[0] = messaggio;
		scriptGui.popupMessage[1] = "ok";
		scriptGui.showPopup = true;
	}

	void OnApplicationPause(bool pauseStatus) {
		// Reloads and scores games only when the app pauses while logged in on page 5.
		if(pauseStatus && login.login_ok && scriptGui.page == 5) {
			StartCoroutine(RecuperaPartite(true));
		}
	}
	
	void OnApplicationQuit() {
		if(login.login_ok) {
			// Starts a login request on quit when the user is logged in.
			StartCoroutine(login.Login("login"));
		}
	}

	//-----------FACEBOOK-----------
	
	
	public void FacebookLoginSuccess(string[] result) {
		// Stores the Facebook user data, then runs the normal login, not registration.
		nkagn.isLoading = true;
		login.SetCurrentUser(result);
		StartCoroutine(LoggingIn());
	}

	public void FacebookFailure() {
		// Sets fbFail so the GUI can handle the Facebook failure apart from other connection
		// losses.
		scriptGui.popupMessage[0] = "Connessione persa.\nRiprova piu' tardi";
		scriptGui.popupMessage[1] = "annulla";
		scriptGui.showPopup = true;
		scriptGui.fbFail = true;
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Shows the placeholder first and replaces it with the Facebook profile image when the
	/// download succeeds.
	/// </summary>
	public IEnumerator PhotoShow() {
		if (SPFacebook.instance.IsLoggedIn) {
			login.currentUser.avatarTexture = imgTmp;
			WWW www = new WWW(SPFacebook.instance.userInfo.GetProfileUrl(FacebookProfileImageSize.small));
			yield return www;
			if(www != null && string.IsNullOrEmpty(www.error)) {
				login.currentUser.avatarTexture = www.texture;
			}
		}
	}

	/// <summary>
	/// Index i of urls must match myFriendListFB, which holds when both come from
	/// FacebookFriendsListSuccess in the same order.
	/// </summary>
	private IEnumerator PhotoShowArray(string[] ids, string[] names, string[] urls) {
		testAvatars = new Texture2D[urls.Length];
		WWW www = null;
		for(int i=0; i<urls.Length; i++) {
			www = new WWW(urls[i]);
			nkagn.isLoading = false;
			yield return www;	
			if(www.texture != null) {
				myFriendListFB[i].SetAvatar(www.texture);
			}
		}
		nkagn.isLoading = false;
	}

	/// <summary>
	/// Builds the Facebook friend list with placeholder avatars, then downloads the square photos
	/// in order.
	/// </summary>
	public void FacebookFriendsListSuccess(List<FacebookUserInfo> fbFriends) {
		nkagn.isLoading = false;
		myFriendListFB.Clear();
		int i = 0;

		string[] fbids = new string[fbFriends.Count];
		string[] names = new string[fbFriends.Count];
		string[] urls = new string[fbFriends.Count];
		foreach (FacebookUserInfo f in fbFriends) {
			fbids[i] = f.id;
			names[i] = f.name;
			urls[i] = f.GetProfileUrl(FacebookProfileImageSize.square);
			i++;
			myFriendListFB.Add(new AmicoFacebook(f.id,f.name, imgTmp));
		}
		StartCoroutine(PhotoShowArray(fbids,names,urls));
	}

	public void FacebookInviteSuccess(CEvent e){
		FBResult result = e.data as FBResult;
		// A result text containing "cancelled" gets no confirmation; the loading flag is cleared
		// either way.
		if(!result.Text.Contains("cancelled")) {
			Messaggio("Hai mandato l'invito con successo!");
		}
		nkagn.isLoading = false;
	}
}
