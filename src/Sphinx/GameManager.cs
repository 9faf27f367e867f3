/*
 * Keeps the running report and the per-playthrough session for a game, plus the configured reward
 * and difficulty sets. ResetValues must run before the report methods, because report stays null
 * until InitReport creates it. Report items are keyed by item id: AddReportItem and
 * SelectReportItem make the matching item current, and UpdateReportItem and AddReportAttempt then
 * write into that current item. Coin and gem rewards build up on the report within the configured
 * clamp range, and GameEnded records how the game finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;
using DG.Tweening;
using RalroLix.Helpers;

namespace RalroLix.Sphinx {
	public class GameManager {
		[Serializable]

		public class Settings {

			public bool debugOn;
			public bool runAlone;
			public int gameId;
			public string gameTitle;
			public bool useLoginManager;
			public string defaultUserName;
			public bool useLevelSelection;
			public bool demo;
			public List<int> demoUnits = new List<int>();
			public int totalQuestions;
			public bool enableTestUI;
			public List<RewardSet> rewardSets = new List<RewardSet>();
			public List<DifficultySet> difficultySets = new List<DifficultySet>();
			public int minClampReward;
			public int maxClampReward;

			/// <summary>
			/// Both lookups return the first set whose description matches exactly, or null when
			/// none does.
			/// </summary>
			public RewardSet ReturnRewardSet(string description) {
				return rewardSets.FirstOrDefault( set => set.description == description);
			}

			public DifficultySet ReturnDifficultySet(string description) {
				return difficultySets.FirstOrDefault( set => set.description == description);
			}
		}

		private GameSettings gameSettings;
		private Timer timer;
		/// <summary>
		/// Replaced with a fresh instance on every ResetValues call.
		/// </summary>
		public GameSession gameSession = new GameSession();

		//Reports
		public Report report;
		/// <summary>
		/// Set by AddReportItem and SelectReportItem; while it is null, UpdateReportItem and
		/// AddReportAttempt only log a warning.
		/// </summary>
		public ReportItem currentReportItem;


		//Basic
		[HideInInspector]
		public bool isAnimating;
		[HideInInspector]
		public int userCoins;

		//Settings
		public Settings settings;

		//Managers
		ContentManager contentManager;


		[Inject]
		public void Construct (Settings settings, GameSettings gameSettings, StateManager stateManager, Timer timer, ContentManager contentManager) {
			this.settings = settings;
			this.gameSettings = gameSettings;
			this.timer = timer;
			this.contentManager = contentManager;
			
		}

		public void ResetValues() {
			gameSession = new GameSession();
			
			InitReport();
		}

		private void InitReport() {
			report = new Report();
			report.startDateTime = DateTime.Now;
		}

		public void AddReportItem(ReportItem reportItem) {

			// If an item with the same id exists, the passed item is dropped and the existing one
			// becomes current, so ids stay unique within report.items.
			ReportItem existingItem = ReturnReportItem(reportItem.itemId);

			if (existingItem == null) {
				report.items.Add(reportItem);
				currentReportItem = reportItem;
			} else {
				currentReportItem = existingItem;
			}
		}

		public void SelectReportItem(int itemId) {

			ReportItem existingItem = ReturnReportItem(itemId);

			if (existingItem != null) {
				currentReportItem = existingItem;
			} else {
				// A missing id gets a new item, which AddReportItem stores and makes current.
				AddReportItem(new ReportItem(itemId));
			}
		}

		public void UpdateReportItem(string result) {
			if (currentReportItem != null) {
				currentReportItem.result = result;
			} else {
				Debug.LogWarning("Not current Report Item");
			}
		}

		public ReportItem ReturnReportItem(int itemId) {
			// An item's id is the first value from ReturnValues, cast to int; the result is null
			// when no item matches.
			return (ReportItem)report.items.FirstOrDefault(item => (int)item.ReturnValues()[0] == itemId);
		}

		public void AddReportAttempt(Attempt attempt) {
			if (currentReportItem != null) {
				currentReportItem.attempts.Add(attempt);
			} else {
				Debug.LogWarning("No ReportItem for attempt: " + attempt.ToString());
			}
		}

		public void CorrectAnswer() {
			report.correct++;
		}

		public void WrongAnswer() {
			report.wrong++;
		}

		public void AddRewardSet(RewardSet rewardSet) {
			AddReward(RewardType.score, rewardSet.score);
			AddReward(RewardType.coins, rewardSet.coins);
			AddReward(RewardType.gems, rewardSet.gems);
		}

		public void AddReward(RewardType rewardType, int value) {
			if (settings.debugOn) Debug.Log("Reward " + rewardType + ": " + value);

			// Only coins and gems build up; other reward types, score included, are only logged.
			// Clamping applies to the running total: with a range of 0 to 100, 95 coins plus 10
			// gives 100, and 5 plus -10 gives 0.
			if (rewardType == RewardType.coins) {
				report.coins = Mathf.Clamp(report.coins + value, settings.minClampReward, settings.maxClampReward);
				if (settings.debugOn) Debug.Log("Total Clamped value: " + report.coins);
			} else if (rewardType == RewardType.gems) {
				report.gems = Mathf.Clamp(report.gems + value, settings.minClampReward, settings.maxClampReward);
				if (settings.debugOn) Debug.Log("Total Clamped value: " + report.gems);
			}
		}

		public void GameEnded(CompleteCondition completeCondition) {
			// Stored as the enum name, which LoginManager.UpdateUserDataLevels compares against
			// the name of CompleteCondition.win.
			report.completeCondition = completeCondition.ToString();
		}
	}

	[Serializable]
	public class DifficultySet {
		public string description;
		public int time;
		public int scorePercentage;
	}

	public class GameSession {  //store stats related to current playthrough
		public bool newGame = true;
		public int questionCounter;
		public int score;
		public int coins;
		/// <summary>
		/// Starts true, and since ResetValues creates a new session, every playthrough begins as
		/// perfect.
		/// </summary>
		public bool perfectLevel = true;
		public bool useTimeHelp;
		public bool timeUp;
		public int coinsPenalty;
		public LevelType levelType;
		public DifficultySet difficultySet;
	}
}
