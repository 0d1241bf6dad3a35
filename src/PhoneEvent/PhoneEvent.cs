using System;
using System.Diagnostics;
using System.IO;

namespace ElviNia
{
    //Built as Call, Connected and Disconnected: started with <number> <additionalNumber>,
    //it starts ElviNia (.exe as itself) from its own folder with the event that its own file name names
    class PhoneEvent
    {
        static int Main(string[] args)
        {
            String fileName = Process.GetCurrentProcess().MainModule.FileName;

            ProcessStartInfo proStartInfo = new ProcessStartInfo();
            proStartInfo.FileName = Path.Combine(Path.GetDirectoryName(fileName), "ElviNia" + Path.GetExtension(fileName));
            // The event is this program's own file name in upper case, so Call gives CALL, as
            // Util.Type names it. At least two arguments are needed, or indexing args throws
            // before ElviNia starts.
            proStartInfo.Arguments = args[0] + " " + args[1] + " " + Path.GetFileNameWithoutExtension(fileName).ToUpper();
            proStartInfo.CreateNoWindow = true;

            using (Process exeProcess = Process.Start(proStartInfo))
            {
                exeProcess.WaitForExit();
                // ElviNia's exit code is passed on to the caller.
                return exeProcess.ExitCode;
            }
        }
    }
}
