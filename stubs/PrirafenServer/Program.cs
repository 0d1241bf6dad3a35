// Stand-in for the Prirafen phone interface server, which can't be had here.
// Started as: dotnet run --project stubs/PrirafenServer -- <port> <IID> <PW> <wid>
// It listens on 127.0.0.1 until stopped and answers each event that ElviNia posts with one code byte and "\r\n":
// 79 OK, 78 when IID or PW is wrong or missing, 112 when they match but wid does not.
using System;
using System.IO;
using System.Net;
using System.Web;

namespace PrirafenServer
{
    class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());

                int code = 79;
                if (form["IID"] != args[1] || form["PW"] != args[2])
                {
                    code = 78;
                }
                else if (form["wid"] != args[3])
                {
                    code = 112;
                }

                Console.WriteLine(context.Request.QueryString["action"] + " callId=" + form["callId"] + " remote=" + form["remote"]
                    + " wid=" + form["wid"] + " User-Agent=\"" + context.Request.UserAgent + "\" -> " + code);

                context.Response.OutputStream.Write(new byte[] { (byte)code, (byte)'\r', (byte)'\n' });
                context.Response.Close();
            }
        }
    }
}
