/*
 * Holds one call's phone number, second number, event type and assigned id; instances are saved in
 * CallStates.xml, and their number is used to match later events.
 */
using System;
namespace ElviNia
{
    [Serializable]
    public class CallData
    {
        public String number { get; set; }
        public String additionalNumber { get; set; }
        public String mainId { get; set; }
        public Util.Type type { get; set; }

        public CallData(String mainId, String number, String additionalNumber, Util.Type type)
        {
            this.mainId = mainId;
            this.number = number;
            this.additionalNumber = additionalNumber;
            this.type = type;
        }
        private CallData(){}
    }
}
