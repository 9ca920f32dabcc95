using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GreenUp.Tests
{
    /// <summary>
    /// The program started as the README says, in a process of its own with fresh settings, driven through its screen:
    /// each action returns the screens printed after it.
    /// </summary>
    public sealed class HostSession : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();
        private readonly DirectoryInfo _data;
        private int _read;

        public HostSession(IDictionary<string, string> environment = null, DirectoryInfo data = null)
        {
            _data = data ?? Directory.CreateTempSubdirectory("greenup-host-");
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment["GREENUP_DATA_DIR"] = _data.FullName;
            start.Environment["GREENUP_ELIOT_URL"] = "http://127.0.0.1:9/";
            start.Environment.Remove("GREENUP_SIGNIN_CANCEL"); // StartTests sets it in this process for a while
            foreach (var variable in environment ?? new Dictionary<string, string>())
                start.Environment[variable.Key] = variable.Value;
            _process = Process.Start(start);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            Started = Do(null);
        }

        /// <summary>The screens printed from the start to the first action.</summary>
        public string Started { get; }

        /// <summary>The last screen printed.</summary>
        public string Screen { get; private set; }

        public DirectoryInfo Data => _data;

        /// <summary>Sends one command and waits until the host has read the next line, so the action is over.</summary>
        public string Do(string command, int timeoutSeconds = 60)
        {
            int mark;
            // What the app printed by itself since the last action (a screen it moved to) belongs to this one.
            lock (_output) mark = _read;
            if (command != null) _process.StandardInput.WriteLine(command);
            _process.StandardInput.WriteLine("?");
            var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (DateTime.UtcNow < until)
            {
                string text;
                lock (_output) text = _output.ToString(mark, _output.Length - mark);
                var end = text.IndexOf("commands:", StringComparison.Ordinal);
                if (end >= 0)
                {
                    _read = mark + end + "commands:".Length;
                    // The last screen printed starts at its page line (its popup follows); "(screen unchanged)" keeps it.
                    var printed = text.Substring(0, end);
                    var lines = printed.Split('\n');
                    var page = Array.FindLastIndex(lines, l => l.StartsWith("== ") && !l.StartsWith("== popup"));
                    if (page >= 0) Screen = string.Join("\n", lines.Skip(page));
                    return printed;
                }
                if (_process.HasExited) break;
                Thread.Sleep(50);
            }
            throw new TimeoutException($"No answer to '{command}'. Output:\n{_output}");
        }

        /// <summary>Taps the last numbered element whose line contains the text.</summary>
        public string Tap(string text, int timeoutSeconds = 60) => Do("tap " + Number(text), timeoutSeconds);

        public string Type(string text, string value) => Do($"type {Number(text)} {value}");

        public string Back() => Do("back");

        /// <summary>Repeats an empty action until the screen shows the text (the app works in the background).</summary>
        public string WaitFor(string text, int timeoutSeconds = 60)
        {
            var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!Screen.Contains(text) && DateTime.UtcNow < until)
            {
                Thread.Sleep(250);
                Do("");
            }
            Assert(Screen.Contains(text), $"'{text}' not shown. Screen:\n{Screen}");
            return Screen;
        }

        private int Number(string text)
        {
            var line = Screen.Split('\n').LastOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert(line != null, $"'{text}' not on screen:\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition) throw new Xunit.Sdk.XunitException(message);
        }

        public void Dispose()
        {
            try
            {
                if (!_process.HasExited)
                {
                    _process.StandardInput.WriteLine("quit");
                    if (!_process.WaitForExit(10000)) _process.Kill(true);
                }
            }
            catch (Exception) { }
            _process.Dispose();
        }
    }
}
