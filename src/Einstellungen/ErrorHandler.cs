/*
 * Keeps an error log, ConfigError.txt, in the folder returned by Util.getPath, appending
 * timestamped messages to it and clearing it on demand.
 */
using System;
using System.IO;
using System.Threading;

namespace Einstellungen
{
    class ErrorHandler
    {
        /// <summary>
        /// Appends by reading the whole file and rewriting it with the new line added, so the file
        /// must already exist. Any exception, such as a missing or locked file, waits 50 ms and
        /// retries. After six failed attempts the message is dropped.
        /// </summary>
        public static void writeError(string s)
        {
            
            string path = Util.getPath() + "\\ConfigError.txt";
            Boolean done = false;
            int retryCounter = 0;
            while (retryCounter < 6 && !done)
            {
                try
                {
                    StreamReader myReader = new StreamReader(path);
                    string formerErrors = myReader.ReadToEnd();
                    myReader.Close();
                    StreamWriter myWriter = new StreamWriter(path);
                    myWriter.Write(formerErrors);
                    myWriter.WriteLine("[" + DateTime.Now.ToString() + "] " + s);
                    myWriter.Close();
                    done = true;
                }
                catch
                {
                    Thread.Sleep(50);
                    retryCounter++;
                }
            }

        }

        public static void resetErrors()
        {
            // Creates the file if it is absent, or truncates it to empty.
            StreamWriter writer = new StreamWriter(Util.getPath() + "\\ConfigError.txt");
            writer.Write("");
            writer.Close();
        }
    }
}
