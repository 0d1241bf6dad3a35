/*
 * Logs timestamped messages to error.txt in the folder returned by Util.getPath, and can empty
 * that file.
 */
using System;
using System.IO;
using System.Threading;
namespace ElviNia
{
    class ErrorHandler
    {
        public static void writeError(String s)
        {
            String path = Util.getPath() + Path.DirectorySeparatorChar + "error.txt";
            // Up to six attempts are made, 50 ms apart; if all of them fail, the message is
            // dropped without notice.
            bool done = false;
            int i = 0;
            //Wiederholt den VersuchDateien zu schreiben um Fehler zu minimieren...
            while (i < 6 && !done)
            {
                try
                {
                    // The old content is read and written back before the new line, so each call
                    // appends to the file.
                    string old = "";
                    try
                    {
                        StreamReader sr = new StreamReader(path);
                        old = sr.ReadToEnd();
                        sr.Close();
                    }
                    catch (Exception) { } //If File does not Exist its okay to have it a empty

                    StreamWriter sw = new StreamWriter(path);
                    sw.Write(old);
                    sw.WriteLine("[" + DateTime.Now.ToString() + "] " + s);
                    sw.Close();
                    done = true;
                    i = 7;
                }
                catch (Exception)
                {
                    Thread.Sleep(50);
                    i++;
                }
            }

        }

        public static void resetErrors()
        {
            String path = Util.getPath() + Path.DirectorySeparatorChar + "error.txt";

            // Nothing is retried here, so a write failure propagates to the caller.
            StreamWriter sw = new StreamWriter(path);
            sw.Write("");
            sw.Close();
        }

    }
}
