/*
 * Shared helpers: the event type enum and its parsing, the base folder that holds config.ini,
 * error.txt and CallStates.xml, and small string helpers for blanks, booleans and comma-separated
 * text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace ElviNia
{
    public static class Util
    {

        public enum Type
        {
            CALL,
            CONNECTED,
            DISCONNECTED
        }

        public static Type getTypeFromString(String type)
        {
            // Matching is exact and case-sensitive; any other text, including null, maps to
            // DISCONNECTED.
            if (Type.CALL.ToString().Equals(type)){
                return Type.CALL;
            }else if(Type.CONNECTED.ToString().Equals(type))
            {
                return Type.CONNECTED;
            }else
            {
                return Type.DISCONNECTED;
            }
        }

        public static String getPath()
        {
            String path = Process.GetCurrentProcess().MainModule.FileName;
            // Two trailing path parts are cut, giving the folder above the one that holds the
            // executable; for example, /opt/app/bin/x.exe gives /opt/app.
            path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
            return path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
        }

        public static String[] csvToArray(String csv)
        {
            return csvToArray(csv, ',');
        }

        public static String[] csvToArray(String csv, char split)
        {
            if (csv == null)
            {
                return null;
            }
            // Quoting is not handled; "a,,b" gives three parts with an empty middle one.
            return csv.Split(split);
        }

        public static bool isBlank(String s)
        {
            // Only null, "" and a single space count as blank; two spaces do not.
            if (s == null || s == "" || s == " ")
            {
                return true;
            }
            return false;
        }

        public static bool isNotBlank(String s)
        {
            return !isBlank(s);
        }

        public static bool getValueAsBool(String value, bool fallback)
        {
            if (value == null || isBlank(value))
            {
                return fallback;
            }
            return getValueAsBool(value);
        }

        public static bool getValueAsBool(String value)
        {
            // The comparison is exact and case-sensitive, so "True" gives false.
            return "true".Equals(value);
        }

        public static String ArrayToCSV(String[] values)
        {
            return ArrayToCSV(values, ',');
        }

        public static String ArrayToCSV(String[] values, char split)
        {
            if (values == null)
            {
                return null;
            }
            StringBuilder csv = new StringBuilder();
            // Null entries become empty fields, and the separator goes between entries only, so
            // {"a", null, "b"} gives "a,,b".
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    csv.Append(values[i]);
                }
                else
                {
                    csv.Append("");
                }
                if (values.Length - 1 != i)
                {
                    csv.Append(split);
                }
            }
            return csv.ToString();
        }

    }
}
