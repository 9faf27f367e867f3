/*
 * Record hierarchy in which a Level holds Nodes, a Node holds Lessons, and each Lesson links a
 * Game, page names and its ContentData; all four classes carry the DbItem fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalroLix.Helpers
{
   public class Level : DbItem
    {
        public int levelId;
        public List<Node> nodes;
        /// <summary>
        /// Both lookups return the first item with the id, or null when none matches.
        /// </summary>
        public Node ReturnNodeById(int id)
        {
            return nodes.FirstOrDefault(node => node.nodeId == id);
        }
    }
    
    public class Node : DbItem
    {
        public int nodeId;
        public string nodeState;
        public string bonusType;
        public List<Lesson> lessons;
        
        public Lesson ReturnLessonById(int id)
        {
            return lessons.FirstOrDefault(lesson => lesson.lessonId == id);
        }
    }

    public class Lesson : DbItem
    {
        public int lessonId;
        public Game game;
        public List<string> pages;
        public ContentData contentData;
    }

    public class Game : DbItem
    {
        public int gameId;
        public string gameState;
        public int stars;
    }
}
