/*
 * Appends timestamped lines to a log file. Each call opens the file in UTF-8 append mode and
 * closes it right after, so no handle stays open between writes.
 */
using System;
using System.IO;
using System.Text;

namespace Updater
{
	public class Logger
	{
		private readonly string logPath;
		public Logger(string logPath) 
		{
			this.logPath = logPath;
		}
		public void Debug(string message)
		{
			using (var writer = new StreamWriter(logPath, true, Encoding.UTF8)) 
			{
				writer.WriteLine(DateTime.Now + " DEBUG - " + message);
			}
		}
		public void Fatal(string message, Exception exc)
		{
			using (var writer = new StreamWriter(logPath, true, Encoding.UTF8)) 
			{
				// The exception's text follows on a new line, so a fatal entry can span several
				// lines.
				writer.WriteLine(DateTime.Now + " FATAL - " + message + Environment.NewLine + exc);
			}
		}
	}
}
