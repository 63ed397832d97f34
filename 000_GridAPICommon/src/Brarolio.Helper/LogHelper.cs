using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Brarolio.Helper
{
    /// <summary>
    /// Appends error entries to ErrorLog/Log_dd-MM-yy.txt beside the application, one file a day;
    /// a failing write is swallowed so logging never breaks the caller.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object fileLock = new object();

        // Writes the exception and every inner exception with their stack traces.
        public static void LogException(Exception exception)
        {
            StringBuilder text = new StringBuilder();
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                text.AppendLine(current.GetType().FullName + ": " + current.Message);
                text.AppendLine(current.StackTrace);
            }
            WriteErrorLog(text.ToString());
        }

        public static void WriteErrorLog(Exception exception)
        {
            LogException(exception);
        }

        public static void WriteErrorLog(string errorMessage)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog");
                Directory.CreateDirectory(folder);
                string filePath = Path.Combine(folder, "Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt");
                string entry = "\r\nLog Entry : \r\n" + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\r\n. Error Message:" + errorMessage + "\r\n__________________________\r\n";
                lock (fileLock)
                {
                    File.AppendAllText(filePath, entry);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
