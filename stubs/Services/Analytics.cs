// Stand-in for the analytics service: prints each event instead of sending it.
using System;

namespace Services
{
    public static class Analytics
    {
        public static void LogEvent(string i_Category, string i_Action, string i_Label)
        {
            Console.WriteLine("analytics " + i_Category + " " + i_Action + " " + i_Label);
        }
    }
}
