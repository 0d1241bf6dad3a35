/*
 * Parses config.ini lines into public fields and builds the form values sent with each post.
 * setConfigObject passes every non-null line to applyData, which picks a field by substring match.
 * CallID and Remote are not read from the file; they are filled later from the current call,
 * before getPostData is called.
 */
using System;
using System.Collections.Specialized;

namespace ElviNia
{
    public class ConfigObject
    {
        public String Version = "1.6";

        public String KEY_COMPLETE = "COMPLETE";
        public String KEY_URL = "URL";
        public String KEY_IID = "IID";
        public String KEY_PW = "PW";
        public String KEY_CallID = "callId";
        public String KEY_Remote = "remote";
        public String KEY_WID = "wid";
        public String KEY_Version = "version";

        public String KEY_active = "active";
        public String KEY_devmode = "devmode";
        public String KEY_type = "type";

        public String complete;
        public String URL;
        public String IID;
        public String PW;
        public String CallID;
        public String Remote;
        public String WID;

        public bool active;
        public bool devmode;
        
        public int type;

        public String callType;

        public void setConfigObject(String[] readed)
        {
            foreach(String s in readed)
            {
                if(s != null)
                {
                    applyData(s);
                }
            }
        }

        private void applyData(String s)
        {
            // Keys are tested in this order and the first key found anywhere in the line wins, so
            // a line such as "URL=x?PW=1" sets only URL; lines matching no key are ignored.
            if (s.Contains(KEY_COMPLETE))
            {
                // With no '=', IndexOf gives -1, so the whole line is kept.
                complete = s.Substring(s.IndexOf('=') + 1);
            }
            else if (s.Contains(KEY_URL))
            {
                URL = getEntryValue(s);
            }
            else if (s.Contains(KEY_IID))
            {
                IID = getEntryValue(s);
            }
            else if (s.Contains(KEY_PW))
            {
                PW = getEntryValue(s);
            }
            
            else if (s.Contains(KEY_WID))
            {
                WID = getEntryValue(s);
            }
            else if (s.Contains(KEY_active))
            {
                // A blank value yields true; any text other than exactly "true" yields false.
                this.active = Util.getValueAsBool(getEntryValue(s), true);
            }
            else if (s.Contains(KEY_devmode))
            {
                this.devmode = Util.getValueAsBool(getEntryValue(s), true);
            }
            else if (s.Contains(KEY_type))
            {
                // A non-numeric value throws here, and loadConfig catches the exception and
                // retries.
                this.type = int.Parse(getEntryValue(s));
            }
        }

        public NameValueCollection getPostData()
        {
            NameValueCollection nameValueCollection = new NameValueCollection
            {
                [KEY_IID] = IID,
                [KEY_PW] = PW,
                [KEY_CallID] = CallID ,
                [KEY_Remote] = Remote,
                [KEY_WID] = WID
            };
            return nameValueCollection;
        }


        private String getEntryValue(String s)
        {
            // Splitting at the first '=' only keeps any '=' inside the value; a line with no '='
            // gives "".
            String[] arr = s.Split('=', 2);
            if(arr != null && arr.Length == 2) { 
                return arr[1];
            }
            return "";
        }
    }
}
