/*
 * Keeps one shared in-memory execution log: AddMessage stamps each entry with the local time and a
 * CRLF, and GetMessage joins every entry into a single string.
 */
using System;
using System.Collections.Generic;

namespace CentralSAT.Objetos
{
    public class ObLogExecucao
    {
        public static List<String> log;

        public static void AddMessage(string msg)
        {
            if (log == null)
            {
                log = new List<String>();
            }
            String a = DateTime.Now.ToLongTimeString();
            msg = a + "> " + msg + "\r\n";
            log.Add(msg);

            // At 2000 entries the oldest 1999 are removed, so after the 2000th add only that
            // newest message remains.
            if (log.Count >= 2000)
            {
                log.RemoveRange(0, 1999);
            }
        }
        public static string GetMessage()
        {
            if(log != null)
            {
                String[] aux = log.ToArray();
                if (log == null) return "";
                else
                {
                    String str = "";
                    foreach (String o in aux)
                    {
                        str += o;
                    }
                    return str;
                }
            }
            return "";
        }
    }
}
