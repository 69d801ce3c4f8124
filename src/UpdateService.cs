/*
 * Starts the given program, logs the outcome and ends the current process with exit code 0 on
 * success or 1 if starting throws.
 */
using System;
using System.Diagnostics;

namespace Updater
{
	public class UpdateService
	{
		private readonly Logger log;
		private readonly string app;
		private readonly string[] arguments;
		public UpdateService(Logger log, string app, string[] arguments) 
		{
			this.log = log;
			this.app = app;
			this.arguments = arguments;
		}
		public void Start() 
		{
			log.Debug("Запуск установки");
			try 
			{
				// Each argument is wrapped in double quotes: arguments a and b c become "a" "b c".
				Process.Start(new ProcessStartInfo(app, "\"" + string.Join("\" \"", arguments) + "\""));
				log.Debug("Инсталлятор успешно запущен");
				Environment.Exit(0);
			}
			catch (Exception exc) 
			{
				log.Fatal("Не удалось запустить инсталлятор", exc);
				Environment.Exit(1);
			}
		}
	}
}
