using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using LorvaTor;
using Play;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A start of play/ with a fresh save folder and a fixed seed, driven by typed commands; keeps what it prints.
    /// </summary>
    public sealed class Run : IDisposable
    {
        readonly StringWriter m_Output = new StringWriter();
        readonly TextWriter m_Console = Console.Out;
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));
        public Session Session;

        public Run(int i_Seed = 1)
        {
            Console.SetOut(m_Output);
            NotificationManager.Scheduled.Clear();
            Store.SetPaysForTest(false);
            Launch(i_Seed);
        }

        /// <summary>
        /// Launches the app again over the same save.
        /// </summary>
        public void Launch(int i_Seed = 1)
        {
            Session = new Session(DataPath, i_Seed);
        }

        public GlobalManagers G => Session.Global;
        public StorageData Data => G.Storage.StorageData;
        public CarBehaviour Car => G.Game.Refs.Car;
        public string Output => m_Output.ToString();

        /// <summary>
        /// Runs the commands and returns what they printed.
        /// </summary>
        public string Do(params string[] i_Commands)
        {
            int start = m_Output.GetStringBuilder().Length;
            foreach (string command in i_Commands)
            {
                Session.Run(command);
            }
            return m_Output.ToString().Substring(start);
        }

        public static T Get<T>(string i_Name) where T : Component
        {
            return Session.Find(i_Name, true).GetComponent<T>();
        }

        /// <summary>
        /// Starts a round with god mode on, so the car drives through obstacles.
        /// </summary>
        public void StartSafe()
        {
            Do("call Managers SetGodMode", "tap");
        }

        public void Dispose()
        {
            Console.SetOut(m_Console);
        }
    }
}
