/*
 * Holds per-level lesson data and answers lookups from a level number to its lessons and to the
 * node assignments that list lesson ids. Zenject injects Settings through Construct, which
 * replaces the default instance and, when debugOn is set, logs the whole data set as JSON. Each
 * lookup first picks the LevelLessons by level, then searches that level's lists by node id or
 * lesson id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zenject;
using UnityEngine;
using System;
using System.Linq;

namespace RalroLix.Client.old
{
	public class LessonManager
	{
		public Settings settings = new Settings();

		public LessonManager()
		{
		}

		[Inject]
		public void Construct(Settings settings)
		{
			this.settings = settings;
			LoadLessonData();
		}

		public void LoadLessonData()
		{
			if (settings.debugOn)
			{
				Debug.Log(JsonConvert.SerializeObject(new RootLessonData{lessonData = settings.lessonData}));
			}
		}

		/// <summary>
		/// The level must exist, because ReturnLessonsByLevel yields null on a miss and the node
		/// lookup is then called on that result.
		/// </summary>
		public LessonAssign ReturnLessonAssignByLevelAndUnit(int level, int nodeId)
		{
			return settings.ReturnLessonsByLevel(level).ReturnLessonAssignByNodeId(nodeId);
		}

		/// <summary>
		/// Resolves each id in the node's lessonIds within the same level and keeps their order,
		/// and an id with no matching lesson adds a null entry. For example, lessonIds [3, 7] gives
		/// the lessons with ids 3 and 7, in that order.
		/// </summary>
		public List<Lesson> ReturnAssignedNodeLessons(int level, int nodeId)
		{
			List<Lesson> assignedLessons = new List<Lesson>();
			LevelLessons levelLessons = settings.ReturnLessonsByLevel(level);
			LessonAssign lessonAssign = levelLessons.ReturnLessonAssignByNodeId(nodeId);
			foreach (int lessonId in lessonAssign.lessonIds)
			{
				assignedLessons.Add(levelLessons.ReturnLessonByLessonId(lessonId));
			}
			return assignedLessons;
		}
		public Lesson ReturnLesson(int level, int lessonId)
		{
			return settings.ReturnLessonsByLevel(level).ReturnLessonByLessonId(lessonId);
		}


		[System.Serializable]
		public class Settings
		{
			public bool debugOn;
			public LessonData lessonData = new LessonData();

			public LevelLessons ReturnLessonsByLevel(int level)
			{
				return lessonData.levelLessons.FirstOrDefault(levelLessons => levelLessons.level == level);
			}
		}
	}

	[System.Serializable]
	public class RootLessonData
	{
		public LessonData lessonData = new LessonData();
	}

	[System.Serializable]
	public class LessonData
	{
		public List<LevelLessons> levelLessons = new List<LevelLessons>();
	}

	[System.Serializable]
	public class LevelLessons
	{
		public int level;
		public List<Lesson> lessons = new List<Lesson>();
		public List<LessonAssign> nodeLessonsAssigns = new List<LessonAssign>();

		public Lesson ReturnLessonByLessonId(int lessonId)
		{
			return lessons.FirstOrDefault(lesson => lesson.lessonId == lessonId);
		}
		public LessonAssign ReturnLessonAssignByNodeId(int nodeId)
		{
			return nodeLessonsAssigns.FirstOrDefault(lesson => lesson.nodeId == nodeId);
		}
	}
	[System.Serializable]
	public class LessonAssign
	{
		public int nodeId;
		public string nodeTitle;
		public int[] lessonIds;
	}
	[System.Serializable]
	public class Lesson
	{
		public int lessonId;
		public int gameId;
		public int contentId;
		public string[] pages;
	}
}
