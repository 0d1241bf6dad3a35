/*
 * Loads config.ini into a ConfigObject, copies the current call into it, and sends it as an HTTP
 * form POST whose decoded response becomes the program's exit code. loadConfig must run first so
 * that active, URL and the credentials are set. setCallData must run before sendPost so that the
 * action and call fields are filled.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime;
using System.Threading;

namespace ElviNia
{
    public class PostHandler
    {

        public bool doesDataExist = false;
        public ConfigObject configObject = new ConfigObject();

        public void loadConfig()
        {

            String path = Util.getPath() + Path.DirectorySeparatorChar + "config.ini";

            bool done = false;
            int i = 0;

            while (i < 6 && !done)
            {
                
                // Only 16 lines fit; a longer file throws, is logged and retried, and each retry
                // applies the lines again to the same configObject.
                String[] lines = new String[16];
                try
                {
                    int num = 0;
                    StreamReader sr = new StreamReader(path);

                    while (sr.Peek() > -1) {
                        lines[num] = sr.ReadLine();
                        num++;
                    }
                    configObject.setConfigObject(lines);
                    done = true;
                }
                catch (Exception e)
                {
                    Thread.Sleep(50);
                    done = false;
                    i++;
                    ErrorHandler.writeError(e.ToString());
                }
            }


        }

        public void setCallData(CallData callData)
        {
            configObject.CallID  = (callData.mainId ?? "");
            // Remote is the first phone number, and callType is the enum name used as the action
            // parameter.
            configObject.Remote = callData.number;
            configObject.callType = callData.type.ToString();
        }

        public int sendPost()
        {
            // An inactive config sends nothing and returns 0, the same value a failed request
            // returns.
            if (configObject.active)
            {
                try
                {
                    byte[] res;
                    int ret = -1;
                    using (WebClient wb = new WebClient())
                    {
                        // The action is appended with "&", so the configured URL must already
                        // contain a query string.
                        String url = configObject.URL + "&action=" + configObject.callType;

                        var data = configObject.getPostData();
                        // The User-Agent carries the config Version and the numeric type setting.
                        wb.Headers["User-Agent"] = "Prirafen PhoneHandler, v" + configObject.Version + ", mode " + configObject.type.ToString();
                        res = wb.UploadValues(url, "POST", data);
                        Console.WriteLine(System.Text.Encoding.UTF8.GetString(res));
                    }
                    if (res != null && res.Length == 3 || res.Length == 4)
                    {
                        ret = byteToInt(res);
                    }
                    else
                    {
                        ErrorHandler.writeError("Error with response: size: " + (res == null ? "-1" : res.Length.ToString()));
                        foreach (byte b in res)
                        {
                            ErrorHandler.writeError("byte:" + b);
                        }
                        ret = -1;
                    }
                    Console.WriteLine(ret);
                    if (configObject.devmode)
                    {
                        ErrorHandler.writeError("Response: " + ret);
                    }
                    return ret;
                }
                catch (Exception e)
                {
                    ErrorHandler.writeError(e.ToString());
                    return 0;
                }
            }
            return 0;
        }

        public int byteToInt(byte[] response)
        {
            int value = 0;
            // Reads at most three bytes. For each byte it multiplies the running value by 256
            // (value + value*255) and adds the byte, then stops after the first byte below 127.
            // For example, {200, 5, x} gives 200, then 200*256+5 = 51205.
            for(int i = 0; i < 3; i++)
            {
                value = value + (value * 255) + response[i];
                if (response[i] < 127)
                {
                    break;
                }
            }
            return value;
        }
    }
}
