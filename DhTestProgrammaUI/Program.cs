using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DhTestProgramma;

namespace DhTestProgrammaUI
{
    /// <summary>
    /// DhTestProgrammaUI [-logfolder=MAP] [-progfolder=MAP] [-datafolder=MAP] [-reffolder=MAP] [-subfolder=NAAM] "TEST NAAM"...
    /// runs the named tests of the kernel (the folders default to the settings in HKCU\DhTestProgrammaUI), printing each
    /// test's progress and result; without a test name it lists the tests.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // the kernel names its log folder and overview rows after the date of the program's own (Dutch) culture
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            var kernel = new DhTestKernel();
            kernel.ParseOpties(args.ToList());
            if (!kernel.TestsGestuurdVanuitConfig)
            {
                foreach (DhTestRoutineInterface test in kernel.Tests)
                    Console.WriteLine(test.TestNaam + " (" + test.AanspreekPersoon + ")");
                return 0;
            }
            kernel.TestCallBackEvent += (test, status) => Console.WriteLine(test.TestNaam + ": " + status);
            kernel.ZetVoortgangUpdater((tekst, nummer, totaal, rest) => Console.WriteLine("  " + tekst + (nummer > 0 ? " (" + nummer + "/" + totaal + ")" : "")));
            bool ok;
            try
            {
                // the kernel finds the overview above the log folder by its last '\'; Mono (MONO_IOMAP=all) takes that form of a full path
                kernel.LogRootFolder = kernel.GenereerLogFolder(Path.GetFullPath(kernel.LogRootFolder)).Replace(Path.DirectorySeparatorChar, '\\');
                ok = kernel.RunTests();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 2;
            }
            foreach (DhTestRoutineInterface test in kernel.Tests.Where(t => t.RunDezeTest))
                Console.WriteLine(test.TestNaam + ": " + (test.Gecrashed ? "gecrasht (" + test.FoutBoodschap + ")" : test.TestGeslaagd ? "geslaagd" : "niet geslaagd, " + test.AantalLogRegels + " regel(s) in " + test.LogFilePad));
            Console.WriteLine("log: " + kernel.LogFileNaam);
            return ok ? 0 : 1;
        }
    }
}
