#region File Description
//-----------------------------------------------------------------------------
// Writes error messages to a file to keep track of bugs in the final build
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Deadweed.Main
{
    /// <summary>
    /// Keeps one error log per run; the file is reopened for each message.
    /// </summary>
    class Logging
    {
        //Fields
        private const string logFileName = "Error.log";
        private static StreamWriter logFile;

        //Creates a new, empty log file, overwriting the old file
        public static void Initialize()
        {
            // Opening without append truncates the file, so each run starts with an empty log.
            logFile = new StreamWriter(logFileName);
            logFile.Close();
        }

        //Opens the file for appending and writes a message
        public static void WriteMessage(string message)
        {
            // Appending and disposing on every message puts each message on disk before the next
            // and leaves the file closed in between.
            using (logFile = new StreamWriter(logFileName, true))
            {
                logFile.WriteLine(message);
            }
        }
    }
}
