using System;
using System.IO;
using System.Linq;
using RalroLix.Start;
using RalroLix.Sphinx;
using UnityEngine;
using Zenject;

namespace Sphinx.Tests
{
    /// <summary>
    /// Starts the game as the program does, with its saved files in a fresh folder, and plays the
    /// console player's commands with a fixed frame time.
    /// </summary>
    public class Player
    {
        public readonly string dataPath;
        public Game game;
        public string screen;

        public Player(string dataPath = null)
        {
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "sphinx-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dataPath);
            game = Game.Start();
            screen = game.Screen();
        }

        /// <summary>
        /// Runs the commands in turn and returns the screen after the last one.
        /// </summary>
        public string Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                screen = game.Command(command);
            }
            return screen;
        }

        public T Get<T>() => game.sceneContext.Container.Resolve<T>();

        public string SavedFile(string name) => File.ReadAllText(Path.Combine(dataPath, name));

        /// <summary>
        /// The name of the answer button that holds the correct (or a wrong) answer.
        /// </summary>
        public string Answer(bool correct) =>
            UnityEngine.Object.FindObjectOfType<AnswerGUI>().answerItems.First(item => item.isCorrect == correct && item.gameObject.activeSelf).name;

        public Player Restart() => new Player(dataPath);
    }
}
