/*
 * Loads per-level question content from JSON text resources and hands out questions one at a time.
 * Each load runs LoadLevel, LoadContentFromFile, LoadContentFromString, PrepareLesson and then
 * RecycleQuestions, which leaves levelData pointing at the newest level and refills the
 * remainingItems pool from it. SelectNextItem then drains that pool, either in stored order or at
 * random, and refills it only when recycling is on. Because levelData and the pool are shared,
 * LoadAllLevels ends with the last loaded level as the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using RalroLix.Helpers;
using Zenject;
using Newtonsoft.Json;

namespace RalroLix.Sphinx
{
    public class ContentManager
    {
        public Settings settings;
        /// <summary>
        /// Working copy of the current level's questions; each selected item is removed from it.
        /// </summary>
        public List<QuestionData> remainingItems = new List<QuestionData>();
        public DataManager dataManager;
        public QuestionData selectedItem;
        public List<LevelData> levelDatas = new List<LevelData>();
        public LevelData levelData;
        /// <summary>
        /// Advanced only by sequential picks; random order leaves it unchanged.
        /// </summary>
        public int curQuestionIndex;
        /// <summary>
        /// Number of items selected since the pool was last refilled.
        /// </summary>
        public int questionCounter;

        [Serializable]

        public class Settings
        {
            public bool debugOn;
            public int contentId;
            public string contentFileNameOverride;
            public bool randomItemOrder;
            public bool recycleItems;
            public int totalLevels;
            public int lockLevelsEvery;
        }

        [Inject]
        public void Construct(DataManager dataManager, Settings settings)
        {
            this.dataManager = dataManager;
            this.settings = settings;
        }

        /// <summary>
        /// Level ids run from 1 to totalLevels inclusive, so totalLevels 3 loads the files for ids
        /// 1, 2 and 3.
        /// </summary>
        public void LoadAllLevels()
        {
            for (int i = 1; i <= settings.totalLevels; i++)
            {
                levelDatas.Add(LoadLevel(i));
            }
        }

        public LevelData LoadLevel(int levelId)
        {
            LoadContentFromFile(levelId);

            if (settings.debugOn) Debug.Log("Question items:\n" + JsonConvert.SerializeObject(levelData));

            return levelData;
        }

        private void LoadContentFromFile(int levelid)
        {
            // The level id goes after either the override name or the default content path plus
            // separator; for id 4 with no override this gives the content file path, the
            // separator, then "4".
            string fileName = (!Tools.IsNullOrEmpty(settings.contentFileNameOverride) ? dataManager.ReturnFolderPath(PathFolderType.content) + settings.contentFileNameOverride : dataManager.ReturnFilePath(PathFileType.content) + dataManager.fileNameSeparator) + levelid;
            string response = Tools.LoadResourceTextAsset(fileName, false);

            LoadContentFromString(response);
        }

        public void LoadContentFromString(string jsonString)
        {
            // On empty text only a warning is logged and levelData keeps whatever it already held.
            if (!Tools.IsNullOrEmpty(jsonString))
            {
                PrepareLesson(JsonConvert.DeserializeObject<LevelData>(jsonString));
            }
            else
            {
                Debug.LogWarning("Missing content json data");
            }
        }

        public void PrepareLesson(LevelData lesson)
        {
            if (lesson != null)
            {
                levelData = lesson;

                if (settings.debugOn) Debug.Log("Question items:\n" + JsonConvert.SerializeObject(lesson));

                RecycleQuestions();
            }
            else
            {
                Debug.LogWarning("Missing Lesson data");
            }
        }

        public void RecycleQuestions()
        {
            // ToList makes a new list, so removing selected items never changes
            // levelData.questions; both counters restart at zero.
            remainingItems = levelData.questions.ToList();
            curQuestionIndex = 0;
            questionCounter = 0;
        }

        public QuestionData SelectNextItem()
        {
            // When the pool is empty, it is refilled only if recycling is on; otherwise, or when the
            // level has no questions, callers get null and must stop asking.
            if (!remainingItems.Any())
            {
                if (settings.recycleItems)
                {
                    if (settings.debugOn) Debug.Log("Recycling items");
                    // With three questions and recycling on, the fourth call refills the pool
                    // here, resets questionCounter, and returns a question with the counter back
                    // at 1.
                    RecycleQuestions();
                }
                if (!remainingItems.Any())
                {
                    Debug.Log("No more items");
                    return null;
                }
            }

            // Unity's integer Random.Range excludes its upper bound, so the index stays inside the
            // pool; in stored order the first remaining item is taken.
            int itemIndex = settings.randomItemOrder ? UnityEngine.Random.Range(0, remainingItems.Count) : 0;
            if (!settings.randomItemOrder) curQuestionIndex++;
            selectedItem = remainingItems[itemIndex];
            remainingItems.Remove(selectedItem);

            questionCounter++;

            return selectedItem;
        }

        public bool IsLastItem()
        {
            // True once the final item has been taken, so calling it after SelectNextItem tells
            // whether that question was the last.
            return !remainingItems.Any();
        }

        public LevelData ReturnLevelDataByContentId(int contentId)
        {
            // Returns null when no loaded level has that content id.
            return levelDatas.FirstOrDefault(item => item.contentId == contentId);
        }
    }
}
