/*
 * Runs the Updater program under mono as a child process, then checks its console output, exit
 * code and log file for three kinds of arguments, using a fresh temp directory per test instance.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class UpdaterTests
{
	/// <summary>
	/// The path climbs four levels from the test output directory to the built net48 program.
	/// </summary>
	static readonly string Exe = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../src/bin/Debug/net48/Updater.exe"));
	readonly string dir = Directory.CreateTempSubdirectory().FullName;

	static Process Start(params string[] args)
	{
		var info = new ProcessStartInfo("mono") { RedirectStandardOutput = true };
		info.ArgumentList.Add(Exe);
		foreach (var a in args) info.ArgumentList.Add(a);
		return Process.Start(info);
	}

	static bool WaitFor(System.Func<bool> done)
	{
		// Polls up to 300 times at 100 ms (about 30 seconds), then checks once more so the final
		// state decides.
		for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
		return done();
	}

	[Fact]
	public void FewerThanFourArgumentsPrintUsage()
	{
		var log = Path.Combine(dir, "u.log");
		// Three arguments are too few, so the program prints usage, exits 0 and never creates the
		// log.
		var p = Start("upd", log, "setup");
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		Assert.StartsWith("Usage:", output);
		Assert.Contains("Updater <mutex_name>", output);
		Assert.Equal(0, p.ExitCode);
		Assert.False(File.Exists(log));
	}

	[Fact]
	public void MissingInstallerIsLoggedAsFatal()
	{
		var log = Path.Combine(dir, "u.log");
		var p = Start("upd", log, Path.Combine(dir, "missing"), "x");
		try
		{
			Assert.True(p.WaitForExit(30000));
			Assert.Equal(1, p.ExitCode);
			Assert.Matches("FATAL - Не удалось запустить инсталлятор\r?\n.*Exception", File.ReadAllText(log));
		}
		finally
		{
			// Kill(true) also ends child processes if the program hangs past the timeout.
			if (!p.HasExited) p.Kill(true);
		}
	}

	[Fact]
	public void InstallerGetsItsArgumentsAndRunIsLogged()
	{
		var log = Path.Combine(dir, "u.log");
		var setup = Path.Combine(dir, "setup.sh");
		var output = Path.Combine(dir, "args.txt");
		// Each argument goes on its own line in a temp file that is then renamed, so the polled
		// file appears only when complete.
		File.WriteAllText(setup, $"#!/bin/sh\nprintf '%s\\n' \"$@\" > {output}.tmp && mv {output}.tmp {output}\n");
		File.SetUnixFileMode(setup, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		var p = Start("upd", log, setup, "a b", "c");
		p.WaitForExit();
		Assert.Equal(0, p.ExitCode);
		Assert.True(WaitFor(() => File.Exists(output)));
		Assert.Equal(new[] { "a b", "c" }, File.ReadAllLines(output));
		Assert.Matches("DEBUG - Запуск установки\r?\n.*DEBUG - Инсталлятор успешно запущен", File.ReadAllText(log));
	}
}
