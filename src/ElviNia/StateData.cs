/*
 * Holds the current day's call list and id counter as the XML-serialised state, and creates ids
 * for new calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace ElviNia
{
    [Serializable]
    public class StateData
    {
        public DateTime date { get; set; }
        //ID used for the IDs of Calls
        public int id { get; set; }
        public String workerID { get; set; }

        [XmlArray("CallDataList"),
         XmlArrayItem("CallData", typeof(CallData))]
        public List<CallData> data { get; set; }

        private String createNewCallID()
        {
            // Year, month and day are joined without zero-padding, followed by workerID and the
            // counter, which starts at 10000 and rises by one per id. For example, month 3, day 5,
            // worker "W1" and counter 10000 give the year followed by "35W110000".
            String mainId = date.Year.ToString() +""+ date.Month.ToString() +""+ date.Day.ToString() +""+ workerID +""+ id;
            id++;
            return mainId;
        }

        public StateData()
        {
            this.date = DateTime.Today.Date;
            this.id = 10000;
            this.workerID = Program.postHandler.configObject.WID;
            this.data = new List<CallData>();
        }

        public void addCall(String number)
        {
            CallData callData = new CallData(createNewCallID(),number,number,Util.Type.CALL);
            data.Add(callData);
        }

        public String addNewElement(CallData callData) {
            String newId = createNewCallID();
            callData.mainId = newId;
            data.Add(callData);
            return newId;
        }

        public void removeElement(String id) {
            CallData toRemove = null;
            // The whole list is walked, so the last entry with that id is the one removed, and at
            // most one entry goes.
            data.ForEach((CallData dataValue) => {
                 if ( id.Equals(dataValue.mainId)) {
                    toRemove = dataValue;
                }
            });
            if(toRemove != null) { 
                data.Remove(toRemove);
            }
        }
    }
}
