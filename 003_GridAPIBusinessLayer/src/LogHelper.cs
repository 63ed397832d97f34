/*
 * Appends timestamped entries to per-day text files in folders under the application's base
 * directory: errors go to ErrorLog, and success and failure messages go to Log. Each writer builds
 * the day's file name, gets the folder from GetFolder (which creates it if needed), makes sure the
 * file exists, then appends one block of text. Every writer catches and discards its own
 * exceptions, so a logging failure never reaches the caller.
 */
using System;
using System.IO;
using System.Security.Permissions;

namespace Grid_API.BusinessLayer
{
    public class LogHelper
    {
        public static int clientid
        {
            get;
            set;
        }


        /// <summary>
        /// Writes the message after a '. Error Message:' prefix. Each entry is a blank line, a 'Log
        /// Entry : ' header, the timestamp, the message line and an underscore separator.
        /// </summary>
        internal static void WriteErrorLog(String errorMessage)
        {
            try
            {
                // The dd-MM-yy stamp comes from the local date, so there is one file per calendar
                // day and entries written after local midnight go to a new file.
                var fileName = "Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt";
                var filepath = Path.Combine(GetFolder("ErrorLog"), fileName);
                // Close releases the handle from File.Create at once, so AppendText below can open
                // the same file.
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.         
                    File.Create(filepath).Close();
                }

                // Under code access security, asserting full access to this one path lets the
                // write succeed even when callers further up the stack lack file permission.
                FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.AllAccess, filepath);
                f.Assert();
                using (StreamWriter file = File.AppendText(filepath))
                {
                    file.WriteLine("\r\nLog Entry : ");
                    // Invariant culture keeps the timestamp layout the same whatever the server's
                    // regional settings are.
                    file.WriteLine("{0}", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    String logEntry = ". Error Message:" + errorMessage;
                    file.WriteLine(logEntry);
                    file.WriteLine("__________________________");
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same layout as the string overload, but records the exception's Message and
        /// StackTrace joined by a bare newline. Inner exceptions are not written.
        /// </summary>
        internal static void WriteErrorLog(Exception errorMessage)
        {
            try
            {
                var fileName = "Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt";
                var filepath = Path.Combine(GetFolder("ErrorLog"), fileName);
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.         
                    File.Create(filepath).Close();
                }

                FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.AllAccess, filepath);
                f.Assert();
                using (StreamWriter file = File.AppendText(filepath))
                {
                    file.WriteLine("\r\nLog Entry : ");
                    file.WriteLine("{0}", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    String logEntry = ". Error Message:" + errorMessage.Message + "\n" + errorMessage.StackTrace;
                    file.WriteLine(logEntry);
                    file.WriteLine("__________________________");
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Success messages share the Log folder with failure messages but go to the day's
        /// Success_Log_ file, with '. Message:' as the prefix.
        /// </summary>
        internal static void WriteSuccessLog(String message)
        {
            try
            {
                var fileName = "Success_Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt";
                var filepath = Path.Combine(GetFolder("Log"), fileName);
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.         
                    File.Create(filepath).Close();
                }

                FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.AllAccess, filepath);
                f.Assert();
                using (StreamWriter file = File.AppendText(filepath))
                {
                    file.WriteLine("\r\nLog Entry : ");
                    file.WriteLine("{0}", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    String logEntry = ". Message:" + message;
                    file.WriteLine(logEntry);
                    file.WriteLine("__________________________");
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like WriteSuccessLog but writes to the day's Fail_Log_ file in the same Log
        /// folder.
        /// </summary>
        internal static void WriteFailLog(String message)
        {
            try
            {
                var fileName = "Fail_Log_" + DateTime.Today.ToString("dd-MM-yy") + ".txt";
                var filepath = Path.Combine(GetFolder("Log"), fileName);
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.         
                    File.Create(filepath).Close();
                }

                FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.AllAccess, filepath);
                f.Assert();
                using (StreamWriter file = File.AppendText(filepath))
                {
                    file.WriteLine("\r\nLog Entry : ");
                    file.WriteLine("{0}", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    String logEntry = ". Message:" + message;
                    file.WriteLine(logEntry);
                    file.WriteLine("__________________________");
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Resolves a folder directly under the application's base directory and creates it if it
        /// is missing, so the returned path exists at return time. BaseDirectory normally ends with
        /// a separator, which GetDirectoryName only strips: C:\app\bin\ gives C:\app\bin, and
        /// ErrorLog then becomes C:\app\bin\ErrorLog. Unlike the writers, this method does not
        /// catch its own exceptions.
        /// </summary>
        public static string GetFolder(string folderName)
        {
            var folderPath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), folderName);
            if (!Directory.Exists(folderPath))
            {
                // Create a directory
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

    }
}
