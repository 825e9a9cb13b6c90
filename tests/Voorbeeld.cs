using System;
using System.Diagnostics;
using System.IO;

namespace Dh.Tests
{
    /// <summary>
    /// Runs an example in its own process and gives its output: once a catalogue is closed, the test process can't start the
    /// libraries again (015 registers its applications a second time).
    /// </summary>
    static class Voorbeeld
    {
        public static string Draai(string Args)
        {
            string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/bin/Debug/net48/Examples.exe"));
            bool Mono = Type.GetType("Mono.Runtime") != null;
            var Start = new ProcessStartInfo(Mono ? "mono" : Exe, (Mono ? "\"" + Exe + "\" " : "") + Args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var P = Process.Start(Start)) { string Uit = P.StandardOutput.ReadToEnd(); P.WaitForExit(); return Uit; }
        }
    }
}
