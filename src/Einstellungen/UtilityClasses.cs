/*
 * Static helpers shared by the settings and developer windows. They cover the helper-action and
 * phone-software enums with their string and number conversions, and the base folder for config
 * and helper files. They also split and join delimited text and run the blank and boolean checks
 * used when reading config values.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Einstellungen
{
    public static class Util
    {

        /// <summary>
        /// In Dev_Mode the names double as helper file names, e.g. CALL runs CALL.exe.
        /// </summary>
        public enum Type
        {
            CALL, CONNECTED, DISCONNECTED
        }

        /// <summary>
        /// Any string other than exactly CALL or CONNECTED, including null, gives DISCONNECTED.
        /// </summary>
        public static Type getTypeFromString(string type)
        {
            if (Type.CALL.ToString().Equals(type))
            {
                return Type.CALL;
            }else if (Type.CONNECTED.ToString().Equals(type))
            {
                return Type.CONNECTED;
            }
            return Type.DISCONNECTED;
        }

        /// <summary>
        /// Declaration order sets the numbers stored as type in config.ini, PhonerLite 0 and
        /// Standard 1, so reordering changes what saved files mean.
        /// </summary>
        public enum Software
        {
            PhonerLite, Standard
        }

        public static Software getSoftwareFromIdString(string idString)

        {
            // Throws on non-numeric input; every number other than 0 maps to Standard.
            int id = int.Parse(idString);
            if(Software.PhonerLite.GetHashCode().Equals(id))
            {
                return Software.PhonerLite;
            }

            return Software.Standard;
        }

        /// <summary>
        /// Drops the file name and then one folder, e.g. A\B\C\app.exe gives A\B. That folder holds
        /// config.ini, ConfigError.txt and the files folder.
        /// </summary>
        public static string getPath()
        {
            string path = Process.GetCurrentProcess().MainModule.FileName;
            path = path.Substring(0, path.LastIndexOf('\\'));
            return path.Substring(0, path.LastIndexOf('\\'));
        }

        public static string[] csvToArray(string csv, char split)
        {
            if (csv == null)
            {
                return null;
            }

            return csv.Split(split);
        }

        public static bool isBlank(string s)
        {
            // Only null, empty or a single space count as blank; two spaces do not.
            if (s == null || s == "" || s == " ")
            {
                return true;
            }
            return false;
        }

        public static bool isNotBlank(string s)
        {
            return !isBlank(s);
        }

        public static bool getValueAsBool(string value, bool fallback)
        {
            if (value == null || isBlank(value))
            {
                return fallback;
            }

            return getValueAsBool(value);
        }

        public static bool getValueAsBool(string value)
        {
            // Exact, case-sensitive comparison, so True or TRUE give false.
            return "true".Equals(value);
        }

        public static string[] csvToArray(string csv)
        {
            return csvToArray(csv, ',');
        }

        public static string ArrayToCSV(string[] values)
        {
            return ArrayToCSV(values, ',');
        }

        /// <summary>
        /// Null entries become empty fields, and the separator goes only between entries, e.g. a,
        /// null, b gives a,,b. An empty array gives an empty string.
        /// </summary>
        public static string ArrayToCSV(string[] values, char split)
        {
            if (values == null)
            {
                return null;
            }

            StringBuilder csv = new StringBuilder();
            for(int i =0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    csv.Append(values[i]);
                }
                else
                {
                    csv.Append("");
                }
                if(values.Length - 1 != i)
                {
                    csv.Append(split);
                }
            }
            
            return csv.ToString();
        }
    }
    
}
