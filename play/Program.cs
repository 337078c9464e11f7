using System;
using System.Globalization;

namespace Play
{
    /// <summary>
    /// The start: `dotnet run --project play -- [--data DIR] [--seed N]`, then one command a line on standard
    /// input (wait S, tap, hold S, key K, click PATH, call OBJECT METHOD [ARGS], show [PATH], quit).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] i_Args)
        {
            string dataPath = "save";
            int seed = Environment.TickCount;
            for (int i = 0; i + 1 < i_Args.Length; i += 2)
            {
                if (i_Args[i] == "--data")
                {
                    dataPath = i_Args[i + 1];
                }
                else if (i_Args[i] == "--seed")
                {
                    seed = int.Parse(i_Args[i + 1], CultureInfo.InvariantCulture);
                }
            }

            Session session = new Session(dataPath, seed);
            Console.WriteLine(session.StateLine());

            string line;
            while ((line = Console.ReadLine()) != null && session.Run(line))
            {
            }
        }
    }
}
