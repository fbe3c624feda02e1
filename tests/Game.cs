// Starts the game the way the example does, in a child process with its own data folder, and reads what it
// prints; tests run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "dice-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    static string inProcessData;

    // The game started once inside the test process (the engine's state is process-wide), for the tests that
    // must act on it directly; returns its data folder.
    public static string InProcess()
    {
        if (inProcessData == null)
        {
            inProcessData = NewDataFolder();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", inProcessData);
            Program.Boot();
        }
        return inProcessData;
    }

    // Feeds the device commands to the example and returns everything it printed.
    public static string Play(string commands, string dataFolder = null, string lang = "en_US.UTF-8")
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = dataFolder ?? NewDataFolder();
        start.Environment["LANG"] = lang;
        start.Environment["LC_ALL"] = lang;
        using (var process = Process.Start(start))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(string.Empty, error.Result);
            return output;
        }
    }
}
