using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Xunit;

// ToolManager is static and reads HOME, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PegBoard.Tests
{
    /// <summary>
    /// A PegBoard data folder under a temporary HOME, with stubs/xdg-open first on PATH and its
    /// links written to a file of the workspace.
    /// </summary>
    internal sealed class Workspace : IDisposable
    {
        private readonly string previousHome = Environment.GetEnvironmentVariable("HOME");
        private readonly string home = Directory.CreateTempSubdirectory("pegboard-").FullName;

        public Workspace()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("PEGBOARD_LINKS", LinksFile);
            string stubs = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(stubs, "stubs", "xdg-open")))
            {
                stubs = Path.GetDirectoryName(stubs);
            }
            stubs = Path.Combine(stubs, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(stubs + Path.PathSeparator))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
            }
        }

        public string DataDir => Path.Combine(home, "AppData", "Roaming", "com.pegboard");

        public string ToolsDir => Path.Combine(DataDir, "workspaces", "revit");

        private string LinksFile => Path.Combine(home, "links.txt");

        /// <summary>
        /// Writes a tool's metadata.json, and its tool.py unless the script is null.
        /// </summary>
        public void AddTool(string id, string name, string script, string description = "", string softwareType = "revit")
        {
            string dir = Path.Combine(ToolsDir, id);
            Directory.CreateDirectory(dir);
            var metadata = new { id, name, description, software_type = softwareType, updated_at = "2026-01-02T03:04:05Z" };
            File.WriteAllText(Path.Combine(dir, "metadata.json"), JsonConvert.SerializeObject(metadata));
            if (script != null)
            {
                File.WriteAllText(Path.Combine(dir, "tool.py"), script);
            }
        }

        /// <summary>
        /// Writes the companion app's .pegboard-store.json.
        /// </summary>
        public void WriteStore(object store)
        {
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(Path.Combine(DataDir, ".pegboard-store.json"), JsonConvert.SerializeObject(store));
        }

        /// <summary>
        /// Waits up to ten seconds for the link opener to record a number of links.
        /// </summary>
        public string[] WaitForLinks(int count)
        {
            var clock = Stopwatch.StartNew();
            string[] links = Array.Empty<string>();
            while (clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                links = File.Exists(LinksFile) ? File.ReadAllLines(LinksFile) : links;
                if (links.Length >= count)
                {
                    break;
                }
                Thread.Sleep(50);
            }
            return links;
        }

        /// <summary>
        /// Runs an action and gives what it wrote to standard output: the stand-in's dialogs and
        /// transactions.
        /// </summary>
        public static string Output(Action action)
        {
            TextWriter previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", previousHome);
            Directory.Delete(home, true);
        }
    }
}
