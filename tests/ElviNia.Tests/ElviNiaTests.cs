using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Xunit;

namespace ElviNia.Tests
{
    //A temporary install folder: the programs as they are built in <dir>/files, config.ini and the data files in <dir>
    class Install : IDisposable
    {
        /// <summary>
        /// Each Install has its own new folder, so CallStates.xml and error.txt from one test are
        /// never seen by another; Dispose deletes it with everything in it.
        /// </summary>
        public readonly String dir = Directory.CreateTempSubdirectory("prirafen").FullName;

        public Install(int port, bool active, String pw = "secret", String wid = "5")
        {
            Directory.CreateDirectory(Path.Combine(dir, "files"));
            foreach (String program in new[] { "ElviNia", "Call", "Connected", "Disconnected" })
            {
                // The extensionless apphost needs its .dll and .runtimeconfig.json beside it; all
                // four programs share the files folder because the launchers look for ElviNia in
                // their own folder with their own extension, here none.
                foreach (String file in new[] { program, program + ".dll", program + ".runtimeconfig.json" })
                {
                    File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(dir, "files", file));
                }
            }
            // The URL ends with "?", so COMPLETE is the URL with the query appended directly.
            String url = "http://127.0.0.1:" + port + "/phone?";
            // bool.ToString gives "True" or "False", so ToLower writes active=true or
            // active=false.
            File.WriteAllLines(Path.Combine(dir, "config.ini"), new[] {
                "[author]", "name=Jan Muster", "company=Muster GmbH", "version=1.5", "[data]",
                "COMPLETE=" + url + "IID=4711&PW=" + pw + "&wid=" + wid, "URL=" + url, "IID=4711", "PW=" + pw, "wid=" + wid,
                "[data]", "active=" + active.ToString().ToLower(), "type=1" });
        }

        public int Run(String program, params String[] args)
        {
            using (Process process = Process.Start(new ProcessStartInfo(Path.Combine(dir, "files", program), args) { RedirectStandardOutput = true }))
            {
                // Standard output is read to the end before waiting, so a child that fills the
                // pipe cannot block WaitForExit.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // For Call, Connected and Disconnected this is ElviNia's exit code, passed on by
                // the launcher.
                return process.ExitCode;
            }
        }

        //number -> mainId of the calls in CallStates.xml
        public Dictionary<String, String> Calls()
        {
            // ToDictionary throws on a repeated number, so a number stored twice fails the test.
            return XDocument.Load(Path.Combine(dir, "CallStates.xml")).Descendants("CallData")
                .ToDictionary(c => c.Element("number").Value, c => c.Element("mainId").Value);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }
    }

    //The stand-in server, started with IID 4711, PW (secret unless given) and wid 5; it prints a line for each event
    class Server : IDisposable
    {
        /// <summary>
        /// Port 0 makes the system pick an unused loopback port; the listener is stopped at once so
        /// the server can bind it.
        /// </summary>
        public readonly int port = FreePort();
        private readonly Process process;

        public Server(String pw = "secret")
        {
            process = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "PrirafenServer"), port + " 4711 " + pw + " 5") { RedirectStandardOutput = true });
            // The first line is printed after the listener has started, so reading it waits until
            // the server accepts requests.
            process.StandardOutput.ReadLine();
        }

        public String NextEvent()
        {
            // The server prints its line before writing the response, so once Run has returned,
            // that event's line is already there.
            return process.StandardOutput.ReadLine();
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }

    public class ElviNiaTests
    {
        //the first call id of the day: date, wid and the counter
        private static readonly String firstId = DateTime.Today.Year + "" + DateTime.Today.Month + "" + DateTime.Today.Day + "5" + "10000";

        /// <summary>
        /// With active=false nothing is posted, yet the calls are kept: CALL stores firstId,
        /// CONNECTED keeps it, a second number gets another id and DISCONNECTED removes only the
        /// first number.
        /// </summary>
        [Fact]
        public void EventsKeepOneCallIdPerNumber()
        {
            using (Install install = new Install(Server.FreePort(), false))
            {
                Assert.Equal(0, install.Run("ElviNia", "0301234", "0301234", "CALL"));
                Assert.Equal(new Dictionary<String, String> { ["0301234"] = firstId }, install.Calls());

                install.Run("ElviNia", "0301234", "0301234", "CONNECTED");
                Assert.Equal(new Dictionary<String, String> { ["0301234"] = firstId }, install.Calls());

                install.Run("ElviNia", "0409876", "0409876", "CALL");
                Assert.Equal(2, install.Calls().Values.Distinct().Count());

                install.Run("ElviNia", "0301234", "0301234", "DISCONNECTED");
                Assert.Equal(new[] { "0409876" }, install.Calls().Keys);
            }
        }

        [Fact]
        public void TooFewArgumentsExitWithProgramErrorAndAddNoCall()
        {
            using (Install install = new Install(Server.FreePort(), false))
            {
                // Two arguments instead of three must give exit code 255 and leave no call stored.
                Assert.Equal(255, install.Run("ElviNia", "0301234", "0301234"));
                Assert.Empty(install.Calls());
            }
        }

        [Fact]
        public void CallIsPostedWithItsCallId()
        {
            using (Server server = new Server())
            using (Install install = new Install(server.port, true))
            {
                // The server's code byte, 79, comes back as ElviNia's exit code.
                Assert.Equal(79, install.Run("ElviNia", "0301234", "0301234", "CALL"));
                // StartsWith leaves out the User-Agent at the end of the line.
                Assert.StartsWith("CALL callId=" + install.Calls()["0301234"] + " remote=0301234 wid=5 ", server.NextEvent());
            }
        }

        [Fact]
        public void WrongPasswordOrWorkerIdGiveTheServersCode()
        {
            using (Server server = new Server())
            using (Install wrongPassword = new Install(server.port, true, pw: "wrong"))
            using (Install wrongWorker = new Install(server.port, true, wid: "6"))
            {
                // Both installs post to the same server: a wrong PW gives 78; the right PW with
                // wid 6 gives 112.
                Assert.Equal(78, wrongPassword.Run("ElviNia", "0301234", "0301234", "CALL"));
                Assert.Equal(112, wrongWorker.Run("ElviNia", "0301234", "0301234", "CALL"));
            }
        }

        [Fact]
        public void PasswordWithAnEqualsSignIsPostedWhole()
        {
            // The server matches PW only if "se=cret" arrives whole, so 79 shows the equals sign
            // survived posting.
            using (Server server = new Server("se=cret"))
            using (Install install = new Install(server.port, true, pw: "se=cret"))
            {
                Assert.Equal(79, install.Run("ElviNia", "0301234", "0301234", "CALL"));
            }
        }

        [Fact]
        public void NoServerGivesNoConnectionAndWritesTheError()
        {
            using (Install install = new Install(Server.FreePort(), true))
            {
                // Active but with nothing listening, ElviNia still exits 0 and writes the
                // WebException to error.txt.
                Assert.Equal(0, install.Run("ElviNia", "0301234", "0301234", "CALL"));
                Assert.Contains("WebException", File.ReadAllText(Path.Combine(install.dir, "error.txt")));
            }
        }

        [Fact]
        public void TestButtonProgramsPostTheThreeEventsWithOneCallId()
        {
            using (Server server = new Server())
            using (Install install = new Install(server.port, true))
            {
                foreach (String program in new[] { "Call", "Connected", "Disconnected" })
                {
                    // Each launcher adds its upper-cased file name as the event, and all three
                    // carry firstId for the same number.
                    Assert.Equal(79, install.Run(program, "123456789", "123456789"));
                    Assert.StartsWith(program.ToUpper() + " callId=" + firstId + " remote=123456789 ", server.NextEvent());
                }
            }
        }
    }
}
