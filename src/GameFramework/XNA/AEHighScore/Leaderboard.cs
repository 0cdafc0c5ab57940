using System;
using System.Collections.Generic;
using System.Linq;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Networking;
using Services;

namespace MelraRel.Android.GameFramework.XNA.AEHighScore
{
	/// <summary>
	/// Simple leaderboard to infer the state of game from leaderboard.
	/// </summary>
	public sealed class Leaderboard
	{
		const string LATEST_NICKNAME_STORAGE_PATH = "LatestNickname";
		const string GAME_DATA_STORAGE_PATH = "GameData";
		const string CURRENT_GAME_DATA_FILE = "CurrentGameData";
		const string LEADERBOARD_DIRECTORY = "__AELeaderBoard";
		const string HISTORY_KEY = "History";

		StateManager stateManager = new StateManager (LEADERBOARD_DIRECTORY);

		#region Singlton.

		Leaderboard ()
		{
		}
		private static class Nested
		{
			internal static readonly Leaderboard instance = new Leaderboard ();
		}
		/// <summary>
		/// Gets the Current Leaderboard.
		/// </summary>
		/// <value>The current.</value>
		public static Leaderboard Current {
			get { return Nested.instance; }
		}

		#endregion Singlton.

		#region High score server.

		HighScoreServer server;

		/// <summary>
		/// Gets or sets the id of the app on the high score server.
		/// </summary>
		public int HighScoreAppId { get; set; }

		/// <summary>
		/// Reads the local store and connects to the high score server as the app HighScoreAppId.
		/// </summary>
		public void Initialize ()
		{
			stateManager = new StateManager (LEADERBOARD_DIRECTORY);
			server = HighScoreServer.Connect (HighScoreAppId);
		}

		/// <summary>
		/// Submit a score of a mode to the high score server.
		/// </summary>
		/// <param name="modeName">Mode name.</param>
		/// <param name="score">Score.</param>
		/// <param name="callback">Called with the result: Error is null when the server has stored the score.</param>
		public void SubmitScore (string modeName, int score, Action<GameServiceResult> callback)
		{
			var result = new GameServiceResult ();
			try {
				server.Submit (modeName, score);
			} catch (Exception e) {
				result.Error = e;
			}
			callback (result);
		}

		#endregion High score server.

		/// <summary>
		/// Save game data to leaderboard.
		/// </summary>
		/// <param name="gameData">GameData.</param>
		public void Save (GameData gameData)
		{
			if (gameData != null) {
				string KEY_HISTORY = string.Format ("{0}_{1}", HISTORY_KEY, gameData.Mode.ModeName);
				string KEY_NICKNAME = string.Format ("{0}_{1}", LATEST_NICKNAME_STORAGE_PATH, gameData.Mode.ModeName);
				string KEY_GAME_DATA = string.Format ("{0}_{1}", GAME_DATA_STORAGE_PATH, gameData.Mode.ModeName);

				var list = GetList (gameData.Mode);

				if (list.Count >= 10) {
					switch (gameData.Mode.Order) {
					case Order.Ascending:
						if (list [list.Count - 1].Score > gameData.Score){
							list.RemoveAt(list.Count-1);
							list.Add(gameData);
						}
						break;
					case Order.Descending:
						if (list [list.Count - 1].Score < gameData.Score){
							list.RemoveAt(list.Count-1);
							list.Add(gameData);
						}
						break;
					default:
						break;

					}

				} else {
					list.Add(gameData);
				}

				stateManager.Set<string> (KEY_NICKNAME, gameData.Nickname);
				stateManager.Set<List<GameData>> (KEY_HISTORY, list);

				stateManager.Save ();
			}
		}

		public void Update(GameData gameData)
		{
			if (gameData != null) {
				string KEY_HISTORY = string.Format ("{0}_{1}", HISTORY_KEY, gameData.Mode.ModeName);
				string KEY_NICKNAME = string.Format ("{0}_{1}", LATEST_NICKNAME_STORAGE_PATH, gameData.Mode.ModeName);
				string KEY_GAME_DATA = string.Format ("{0}_{1}", GAME_DATA_STORAGE_PATH, gameData.Mode.ModeName);

				var list = GetList (gameData.Mode);

				for (int i = 0; i < list.Count; i++) {
					if (gameData.Timestamp == list[i].Timestamp) {
						list[i] = gameData;
					}
				}
				stateManager.Set<string> (KEY_NICKNAME, gameData.Nickname);
				stateManager.Set<List<GameData>> (KEY_HISTORY, list);

				stateManager.Save ();
			}
		}

		/// <summary>
		/// Gets List.
		/// </summary>
		/// <returns>The list.</returns>
		public List<GameData> GetList(GameMode mode)
		{
			string KEY_GAME_DATA = string.Format ("{0}_{1}", GAME_DATA_STORAGE_PATH, mode.ModeName);
			string KEY_HISTORY = string.Format ("{0}_{1}", HISTORY_KEY, mode.ModeName);

			List<GameData> list = null;
			if (stateManager.Contains (KEY_HISTORY)) {
				list = stateManager.Get<List<GameData>> (KEY_HISTORY);
			}
			if (list == null) {
				list = new List<GameData> ();
			}

			if (list.Count > 0) {
				switch (mode.Order) {
				case Order.Ascending:
					list = list.OrderBy (p => p.Score).ToList ();
					break;
				case Order.Descending:
					list = list.OrderByDescending (p => p.Score).ToList ();
					break;
				default:
					break;
				}
			}

			return list;
		}

		/// <summary>
		/// Gets List.
		/// </summary>
		/// <returns>The list.</returns>
		public List<GameData> GetList()
		{
			return GetList(GameMode.Default);
		}

		/// <summary>
		/// Get latest nickname.
		/// </summary>
		/// <returns>The nickname.</returns>
		public string GetLatestNickname(GameMode mode)
		{
			string s = string.Empty;

			string KEY_NICKNAME = string.Format ("{0}_{1}", LATEST_NICKNAME_STORAGE_PATH, mode.ModeName);

			if (stateManager.Contains (KEY_NICKNAME))
			{
				s = stateManager.Get<string> (KEY_NICKNAME);
			}

			return s;
		}
		public string GetLatestNickname()
		{
			return GetLatestNickname(GameMode.Default);
		}

		/// <summary>
		/// Gets latest GameData.
		/// </summary>
		/// <returns>The latest.</returns>
		public GameData GetLatest (GameMode mode)
		{
			var data = GetList (mode).OrderByDescending (p => p.Timestamp);
			if (data.Count () > 0)
				return data.First ();
			return null;
		}
		public GameData GetLatest ()
		{
			return GetLatest(GameMode.Default);
		}

		/// <summary>
		/// Gets Highest GameData by Score.
		/// </summary>
		/// <returns>The highest.</returns>
		public GameData GetHighest (GameMode mode)
		{


			IOrderedEnumerable<GameData> list;

			switch (mode.Order) {
			case Order.Ascending:
				list = GetList (mode).OrderBy (p => p.Score);
				break;
			case Order.Descending:
				list = GetList (mode).OrderByDescending (p => p.Score);
				break;
			default:
				list = GetList (mode).OrderBy (p => p.Score);
				break;
			}



			if (list.Count () > 0)
				return list.First ();
			return null;
		}
		public GameData GetHighest ()
		{
			return GetHighest(GameMode.Default);
		}

		/// <summary>
		/// Clear the History.
		/// </summary>
		public void Clear(GameMode mode)
		{
			string KEY_HISTORY = string.Format ("{0}_{1}", HISTORY_KEY, mode.ModeName);

			stateManager.Remove (KEY_HISTORY);
			stateManager.Save ();
		}
		public void Clear()
		{
			Clear(GameMode.Default);
		}

		/// <summary>
		/// Clears all the leaderboard.
		/// </summary>
		public void ClearAll() {
			stateManager.Clear ();
			stateManager.Save ();
		}

		/// <summary>
		/// Format Score.
		/// </summary>
		/// <param name="score">Score.</param>
		/// <returns>Score String.</returns>
		public string FormatScore (GameMode mode, double score){
			string result = string.Empty;
			switch (mode.ScoreFormat) {
				case ScoreFormat.Int32:
				default:
				result = ((int)score).ToString ();
					break;
				case ScoreFormat.Integer:
				result = ((long)score).ToString();
					break;
				case ScoreFormat.Single:
				result = ((float)score).ToString();
					break;
				case ScoreFormat.Double:
				result = score.ToString ();
					break;
				case ScoreFormat.ClockFormat:
				if (score < 3600) {
					result = string.Format ("{0:D2}:{1:00.0}", (int)score / 60, (score) % 60);
				} else {
					result = string.Format ("{0:D2}:{1:D2}:{2:00.0}", (int)score / 3600, ((int)score % 3600) / 60, ((score % 3600) % 60));
				}
				break;
			}
			return result;
		}

	}
}
