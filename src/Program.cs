/*
 * Acts as a launcher that takes a mutex name, log path, program and its arguments. It waits until
 * the named mutex is free, then passes the program and its remaining arguments to UpdateService to
 * start. Any exception is logged as fatal.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Updater
{
    internal static class Program
    {
		private static UpdateService updateService;

		/// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// At least four arguments are needed, so the program always gets at least one
			// argument.
			if (args.Length < 4) 
			{
				Console.WriteLine("Usage:");
				Console.WriteLine("  {0} <mutex_name> <log_file_path> <app> <app_args>", Assembly.GetEntryAssembly().GetName().Name);
				return;
			}
			var mutexName = args[0];
			var log = new Logger(args[1]);
			try 
			{				
				try 
				{
					bool createdNew;
					// If another process already holds the mutex, createdNew is false and WaitOne
					// blocks until that holder releases it or exits; an abandoned mutex is
					// ignored.
					var mutex = new Mutex(true, mutexName, out createdNew);
					if (!createdNew) 
					{
						log.Debug("Ожидание завершения программы");
						mutex.WaitOne();
					}
				}
				catch (AbandonedMutexException) 
				{
				}
				var app = args[2];
				// Example: args m log.txt setup.exe x y gives arguments x and y.
				var arguments = new string[args.Length - 3];
				for (int i = 0; i < arguments.Length; i++) 
				{
					arguments[i] = args[i + 3];
				}
				log.Debug("Запуск " + Assembly.GetEntryAssembly().FullName + ": app = " + app);
				updateService = new UpdateService(log, app, arguments);
				updateService.Start();
				Application.Run();
            }
            catch (Exception exc)
            {
				log.Fatal("Критическая ошибка приложения", exc);
            }
		}
    }
}
