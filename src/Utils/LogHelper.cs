/*
 * Sends debug messages straight to the console through one lazily created shared LogHelper.
 */
using System;

namespace JalnoNor.DAQ.Utils
{
    public class LogHelper
    {
        private static LogHelper s_Helper = null;
        #region - 构造单例 -
        public static LogHelper Instance()
        {
            if (s_Helper == null)
            {
                s_Helper = new LogHelper();
            }
            return s_Helper;
        }
        #endregion

        public void WriteDebug(object msg)
        {
            // Prints the object's ToString text, or an empty line for null.
            Console.WriteLine(msg);
        }
    }
}
