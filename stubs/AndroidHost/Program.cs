// Stand-in for the phone's screen and touch (no phone here): the host program's entry, reading the user's actions from standard input.
using System;

namespace AndroidHost
{
    public static class Program
    {
        /// <summary>
        /// Starts the app and prints its screens on standard output; the app's own log (Console, logcat on a phone) goes
        /// to standard error. Commands: tap N, type N text, back, quit; an empty line prints the screen again.
        /// </summary>
        public static int Main()
        {
            var screen = Console.Out;
            Console.SetOut(Console.Error);
            var host = new Host(screen);
            host.Start();
            string line;
            while (!host.Closed && (line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                var command = words.Length > 0 ? words[0] : "";
                if (Console.IsInputRedirected) { lock (screen) screen.WriteLine("> " + line.Trim()); }
                if (command == "quit") break;
                if (command == "back") host.Back();
                else if (command == "tap" && words.Length == 2 && int.TryParse(words[1], out var n)) host.Tap(n);
                else if (command == "type" && words.Length >= 2 && int.TryParse(words[1], out n)) host.Type(n, words.Length == 3 ? words[2] : "");
                else if (command == "") host.PrintScreen(true);
                else lock (screen) screen.WriteLine("commands: tap N | type N text | back | quit (an empty line prints the screen again)");
            }
            host.Quit();
            return 0;
        }
    }
}
