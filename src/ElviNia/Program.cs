/*
 * Entry point run once per phone event, with number, second number and event name as arguments. It
 * loads the config and the saved call state, records the event to get the call's id, saves the
 * state, then posts the event and returns the post result as exit code. It returns -1 when
 * arguments are missing, when no id comes back, or when anything throws.
 */
using System;

namespace ElviNia
{
    class Program
    {
        public static PostHandler postHandler = new PostHandler();

        static int Main(string[] args)
        {
            try
            {                
                // The config must load first, because a newly built StateData takes its worker id
                // from postHandler's config.
                postHandler.loadConfig();

                if (postHandler.configObject.devmode)
                {
                    ErrorHandler.writeError("Event trigger");
                    ErrorHandler.writeError(" Event: " + args[2] + " Number: " + args[0]);
                }
                StateHandler stateHandler = new StateHandler();
                stateHandler.loadData();

                if (args.Length >= 3)
                {
                    // The "-1" id is only a placeholder; the id returned by addCallData replaces
                    // it below.
                    CallData callData = new CallData("-1", args[0], args[1], Util.getTypeFromString(args[2]));
                    String newMainID = stateHandler.addCallData(callData);
                    callData.mainId = newMainID;
                    stateHandler.storeStateData();

                    //if Data is not corrupted send hook
                    if (!"-1".Contains(newMainID))
                    {
                        postHandler.setCallData(callData);
                        if (postHandler.configObject.devmode)
                        {
                            ErrorHandler.writeError("post create");
                            ErrorHandler.writeError("Input: " + args[0] + " " + args[1] + " " + args[2]);
                        }
                        return postHandler.sendPost();
                    }
                    return -1;
                }
                return -1;
            }
            catch (Exception e)
            {
                ErrorHandler.writeError("ACHTUNG-SCHWERWIEGEND: "+e.ToString());
                Console.WriteLine(e.ToString());
                return -1;
            }
        }



    }
}
