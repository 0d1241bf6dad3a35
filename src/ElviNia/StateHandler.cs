/*
 * Keeps the call state in CallStates.xml, loading it or starting a fresh one on a new day, and
 * decides per event whether a call is new, updated or finished. Calls are matched by phone number.
 * loadData must run before addCallData, since both use stateData.
 */
using System;
using System.IO;
using System.Xml.Serialization;
namespace ElviNia
{
    public class StateHandler
    {
        public StateData stateData;

        public int index;

        public DateTime date;
        

        private StateData createNewStateData()
        {
            stateData = new StateData();
            // A fresh state is written to disk at once, so the file exists even if nothing else is
            // stored.
            return storeStateData();
        }

        public StateData storeStateData()
        {
            String path = Util.getPath(); 
            try
            {
                XmlSerializer ser = new XmlSerializer(stateData.GetType());
                TextWriter writer = new StreamWriter(path + Path.DirectorySeparatorChar + "CallStates.xml");
                ser.Serialize(writer, stateData);
                writer.Close();
            }catch(Exception e)
            {
                // Failures are logged and swallowed, and the in-memory state is still returned.
                ErrorHandler.writeError("Cant Serialize \n" + e.Message + "\n");
            }
            return stateData;
        }

        public void loadData()
        {
            String path = Util.getPath();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(StateData));

                using (Stream reader = new FileStream(path + Path.DirectorySeparatorChar + "CallStates.xml", FileMode.Open))
                {
                    stateData = (StateData)serializer.Deserialize(reader);
                }
                // State from an earlier day is replaced, which empties the list and restarts the
                // counter at 10000.
                if(DateTime.Now.Date > stateData.date)
                {
                    stateData = createNewStateData();
                }

            }
            catch(Exception)
            {
                // A missing or unreadable file also leads to a fresh state.
                stateData = createNewStateData();
            }
        }

        public String addCallData(CallData callData)
        {
            if(callData != null && callData.number != null){
                String callId = getCallId(callData);

                // For a known number, DISCONNECTED drops its entry and returns its id, while any
                // other event replaces the entry and keeps the id. An unknown number gets a new
                // id, even with DISCONNECTED.
                if (Util.Type.DISCONNECTED.Equals(callData.type) && !"-1".Contains(callId)) {
                    stateData.removeElement(callId);
                }
                else if(!"-1".Contains(callId))
                {
                    stateData.removeElement(callId);
                    callData.mainId = callId;
                    stateData.data.Add(callData);
                }
                else
                {
                    callId = stateData.addNewElement(callData);
                }
                return callId;
            }
            return "-1";
        }

        public String getCallId(CallData callData)
        {
            bool isInList = false;
            String id = "0";
            if(callData == null)
            {
                return "-1";
            }
            
            // The whole list is searched, so if several entries share the number, the last one
            // supplies the id.
            stateData.data.ForEach((CallData data) =>
            {

                if (callData.number != null && callData.number.Equals(data.number))
                {
                    id = data.mainId;
                    isInList = true;
                }
            });
            if (isInList)
            {
                return id;
            }
            return "-1";
        }
    }
}
