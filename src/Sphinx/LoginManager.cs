/*
 * Keeps the list of user names with the selected index, and the saved progress of the active user,
 * both stored through SaveUtillity. Each user's progress lives in a file named after that user, so
 * SetActiveUser has to run before LoadActiveUserData for the right file to be read. Missing files
 * are replaced by defaults and saved at once: a list holding one "Default" user, or fresh progress
 * sized from the content settings. After a game, UpdateUserDataLevels merges the report into the
 * active user's level records and keeps the best status and difficulty reached.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using RalroLix.Helpers;
using DG.Tweening;
using System;
using Newtonsoft.Json;


namespace RalroLix.Sphinx
{
	public class LoginManager
	{

		[Serializable]
		public class UserListData
		{
			public List<string> users = new List<string>();
			public int activeUserIndex;

			public UserListData()
			{

			}

			public UserListData(UserListData userListData, int activeUserIndex)
			{
				// Shares the given instance's users list instead of copying it, so changes made
				// through either object show in both.
				users = userListData.users;
				this.activeUserIndex = activeUserIndex;
			}

			public UserListData(List<string> users, int activeUserIndex)
			{
				// ToList copies the names, so later changes to the passed list do not affect this
				// object.
				this.users = users.ToList();
				this.activeUserIndex = activeUserIndex;
			}
		}

		[Serializable]

		public class Settings
		{
			public bool debugOn;
		}

		private ContentManager contentManager;
		private UserListData userListData;
		public UserSavedData activeUserData;

		public Settings settings = new Settings();

		SaveUtillity saveUtility;

		

		[Inject]
		public void Construct(Settings settings, SaveUtillity saveUtility, ContentManager contentManager) {
			this.settings = settings;
			this.saveUtility = saveUtility;
			this.contentManager = contentManager;
		}

		public void Init () {
			LoadUserList();
		}
		#region User List Data

		public void LoadUserList() {
			userListData = saveUtility.Load<UserListData>(SaveFileType.userList, settings.debugOn);

            // SaveUtillity.Load returns null for a missing file, which leads to the default list.
            if (userListData == null) {
				if (settings.debugOn) Debug.Log("No loginData file found. Creating new loginData file");
				userListData = new UserListData();
				userListData.users.Add("Default");
				SaveUserListData(userListData);
			}
        }

		public void SetActiveUser(int userIndex, string userName) {
			userListData.activeUserIndex = userIndex;
			// Points the user data file at this name, so later loads and saves of user data use
			// that user's file.
			saveUtility.SetActiveUser(userName);
		}

		public void SaveActiveUserSelection()
		{
			if (settings.debugOn) Debug.Log("Saved selected user index: " + userListData.activeUserIndex);
			SaveUserListData(userListData);
		}

		public bool AddUser(string userName) {
			// Names are trimmed first, so " Red " and "Red" count as the same user; the match is
			// case-sensitive.
			userName = userName.Trim();

			if(string.IsNullOrEmpty(userName) || UserExists(userName))
			{
				Debug.LogWarning(userName + " invalid user name");
				return false;
			}

			userListData.users.Add(userName);

			// Names are unique, so this is the index of the new entry, Count - 1. The updated list
			// is not saved here; SaveActiveUserSelection does that.
			SetActiveUser(userListData.users.IndexOf(userListData.users.Last()), userName);

			Debug.Log("Added team " + userName);
			return true;
		}
        
		public void SaveUserListData(UserListData userListData) {
			saveUtility.Save<UserListData>(userListData, SaveFileType.userList, settings.debugOn);
		}

		#endregion

		#region ActiveUser

		public void LoadActiveUserData() {
			activeUserData = saveUtility.Load<UserSavedData>(SaveFileType.userData, settings.debugOn);

            if (activeUserData == null) {
				if (settings.debugOn) Debug.Log("No UserData file found for " + ReturnActiveUserName() + " user. Creating new save file");
				// New progress is sized from the content settings' totalLevels and lockLevelsEvery
				// and saved at once, so the file exists on the next load.
				activeUserData = new UserSavedData(ReturnActiveUserIndex(), ReturnActiveUserName(), contentManager.settings.totalLevels, contentManager.settings.lockLevelsEvery);
				SaveUserSavedData(activeUserData);
			}
		}

		public void SaveUserSavedData(UserSavedData userSavedData) {
			// The file name comes from the data's own user name, which also changes where later
			// user data loads read from.
			saveUtility.settings.userDataFileName = userSavedData.userName;
			saveUtility.Save<UserSavedData>(userSavedData, SaveFileType.userData, settings.debugOn);
		}

		public void UpdateUserDataLevels (Report report, bool perfectLevel) {
			// A win gives completedPerfect or completed depending on perfectLevel; any other
			// condition gives incomplete.
			string levelStatus = report.completeCondition == CompleteCondition.win.ToString() ? perfectLevel ? LevelStatus.completedPerfect.ToString() : LevelStatus.completed.ToString() : LevelStatus.incomplete.ToString();

			LevelSavedData levelSavedData = activeUserData.ReturnLevelById(report.lessonId);

			if (levelSavedData != null) {
				// Statuses compare by enum position, so a stored status is only replaced by one
				// that comes later in LevelStatus; difficulty is only considered when the new
				// result is not incomplete.
				if(levelSavedData.status.ToEnum<LevelStatus>() < levelStatus.ToEnum<LevelStatus>()) levelSavedData.status = levelStatus;
				if(levelStatus != LevelStatus.incomplete.ToString()) levelSavedData.completedDifficulty = ReturnNewCompletedDifficulty(levelSavedData, report.completedDifficulty);
			} else {
				Debug.LogWarning("LevelId: " + report.lessonId + " not found in save file. Adding new entry");
				levelSavedData = new LevelSavedData(report.lessonId, levelStatus, false, levelStatus != LevelStatus.incomplete.ToString() ? report.completedDifficulty : null);
				activeUserData.levels.Add(levelSavedData);
			}

			// Entries are kept in levelId order because LevelManager.UpdateLevels pairs them with
			// levels by position. The change stays in memory until SaveUserSavedData writes it.
			activeUserData.levels = activeUserData.levels.OrderBy(item => item.levelId).ToList();
		}

		private string ReturnNewCompletedDifficulty(LevelSavedData levelSavedData, string difficulty)
		{
			// An empty stored difficulty takes the new one; otherwise whichever comes later in
			// LevelDifficulty order is kept.
			return levelSavedData.completedDifficulty == null || levelSavedData.completedDifficulty != null && levelSavedData.completedDifficulty.ToEnum<LevelDifficulty>() < difficulty.ToEnum<LevelDifficulty>()  ? difficulty : levelSavedData.completedDifficulty;
		}


		#endregion

		#region Return Data
		public string[] ReturnUserNames() {
			return userListData.users.ToArray();
		}

		public int ReturnActiveUserIndex() {
			return userListData.activeUserIndex;
		}

		public string ReturnActiveUserName() {
			// Returns null when the index is past the end of the list.
			return userListData.users.Count > userListData.activeUserIndex ? userListData.users[userListData.activeUserIndex] : null;
		}

		public bool UserExists(string userName)
		{
			return userListData.users.Contains(userName);
		}

		#endregion
	}
}
