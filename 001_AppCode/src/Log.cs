/*
 * Writes information messages and exception details to text files in a Log folder under the
 * application's physical path. Before each write, logFileAppend decides whether to append to the
 * file or start it again, so no file grows without bound.
 */
using System;
using System.IO;
using System.Web;

public static class Log
{
    public static bool logFileAppend(string logFile)
    {
        try
        {
            FileInfo myFile = new FileInfo(logFile);
            // Length is a long, so both divisions drop the fraction before the result becomes a
            // double. A 5.9 MB file gives 5, and the file is restarted only once it reaches 6 MB.
            double fileLen = myFile.Length / 1024 / 1024; // MB
            if (fileLen > 5)
            {
                // Returning false makes the writer overwrite the file instead of appending.
                return false;
            }
            else
            {
                return true;
            }
        }
        catch
        {
            // A missing file makes Length throw. Returning true then lets StreamWriter create the
            // file in append mode.
            return true;
        }
    }
    /// <summary>
    /// Unlike writeLog, this method does not catch any I/O error, so it reaches the caller.
    /// </summary>
    public static void writeInformation(string info)
    {
        string path = @"Log/InfoLog.txt";

        path = System.IO.Path.Combine(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath, path);

        bool appendFile = logFileAppend(path);
        using (StreamWriter sw = new StreamWriter(path, appendFile))
        {
            sw.WriteLine("********** {0} **********", DateTime.Now);
            sw.Write("Information : ");
            sw.WriteLine(info);
        }
    }
    public static void writeLog(Exception exc)
    {
        try
        {
            string path = @"Log/ErrorLog.txt";
            path = System.IO.Path.Combine(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath, path);


            bool appendFile = logFileAppend(path);
            using (StreamWriter sw = new StreamWriter(path, appendFile))
            {
                sw.WriteLine("********** {0} **********", DateTime.Now);
                // Only one level of inner exception is written, and it comes before the outer
                // exception.
                if (exc.InnerException != null)
                {
                    sw.Write("Inner Exception Type: ");
                    sw.WriteLine(exc.InnerException.GetType().ToString());
                    sw.Write("Inner Exception: ");
                    sw.WriteLine(exc.InnerException.Message);
                    sw.Write("Inner Source: ");
                    sw.WriteLine(exc.InnerException.Source);
                    if (exc.InnerException.StackTrace != null)
                    {
                        sw.WriteLine("Inner Stack Trace: ");
                        sw.WriteLine(exc.InnerException.StackTrace);
                    }
                }
                sw.Write("Exception Type: ");
                sw.WriteLine(exc.GetType().ToString());
                sw.WriteLine("Exception: " + exc.Message);
                if (exc.StackTrace != null)
                {
                    sw.WriteLine("Stack Trace: ");
                    sw.WriteLine(exc.StackTrace);
                    sw.WriteLine();
                }
            }
        }
        catch { }
    }
}
