/*
 * Prints the hash of one WUID when called as "wuid WUID"; otherwise it parses each file as an XML
 * object and dumps it.
 */
using System;
using System.IO;
using LorsaLin;

namespace Examples
{
    /// <summary>BasisObject FILE.xml...: reads each Dh object from XML and dumps it; BasisObject wuid WUID: its hash.</summary>
    public static class BasisObject
    {
        public static void Run(string[] args)
        {
            DhDll.Opstarten();
            if (args.Length == 2 && args[0] == "wuid")
            {
                Console.WriteLine(DhWaarde.WuidStringNaarHash(args[1], "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ", 6));
                return;
            }
            foreach (string bestand in args)
            {
                // A null result is reported as an unknown class, and the loop moves on to the next
                // file.
                IDhBasisObject obj = DhBasisObject.XmlReadString(File.ReadAllText(bestand));
                if (obj == null)
                    Console.WriteLine(bestand + ": onbekende klasse");
                else
                    ((DhBasisObject)obj).Dump();
            }
        }
    }
}
