/*
 * Stand-in for the framework's log (AddinExpress.OL.Log): keeps every message in memory and
 * writes them all to a file on Save.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AddinExpress.OL
{
    public static class Log
    {
        private static readonly List<string> messages = new List<string>();

        public static void AddMessage(string message)
        {
            lock (messages)
                messages.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
        }

        public static void AddException(string context, string message)
        {
            AddMessage(context + ": " + message);
        }

        public static void Save(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            lock (messages)
                File.WriteAllLines(filePath, messages);
        }
    }
}
