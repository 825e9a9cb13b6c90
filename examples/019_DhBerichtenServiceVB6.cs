using System;
using System.Linq;
using System.Runtime.InteropServices;
using DhBerichtenService;
using DhBerichtenServiceVB6;

namespace Examples
{
    /// <summary>
    /// BerichtenVB6 knaakbaak|woordpoort TREFWOORDEN [GUID...]: the COM class for VB6 programs as that sender:
    /// sign on, DBB state, a search order from the keywords (";"-separated), from the guids when there are
    /// no keywords, and a placement for the other program and one for the sender read through LeesBericht.
    /// A VB6 program is 32-bit and passes the lParam as a 32-bit int, so the message is put below 2 GB here.
    /// </summary>
    public static class BerichtenVB6
    {
        [DllImport("libc")]
        static extern IntPtr mmap(IntPtr adres, UIntPtr lengte, int bescherming, int soort, int fd, IntPtr verschuiving);

        public static void Run(string[] args)
        {
            var vb6 = new DhBerichtenVB6();
            if (args[0] == "knaakbaak") vb6.Knaakbaak = true;
            if (args[0] == "woordpoort") vb6.Woordpoort = true;
            Console.WriteLine($"Knaakbaak {vb6.Knaakbaak}, Woordpoort {vb6.Woordpoort}, DBB geinstalleerd {vb6.IsDBBGeinstalleerd()}, aangemeld {vb6.Aanmelden(0x1234)}");
            vb6.Trefwoord = args[1];
            vb6.Guids = args.Length > 2 ? args.Skip(2).ToArray() : new string[0];
            vb6.WUIDAlsString = "BAAAAAAACAAAAAAADAAAAAAA";
            Console.WriteLine("trefwoorden: " + vb6.Trefwoord + ", zoekopdracht naar de DBB: " + vb6.ZoekopdrachtNaarDBB());
            vb6.Trefwoord = "";
            Console.WriteLine("zonder trefwoorden, zoekopdracht naar de DBB: " + vb6.ZoekopdrachtNaarDBB());

            IntPtr blok = mmap((IntPtr)0x10000000, (UIntPtr)65536, 3, 0x22, -1, IntPtr.Zero);
            long vrij = blok.ToInt64();
            Func<int, IntPtr> reserveer = n => { var p = (IntPtr)vrij; vrij += (n + 15) & ~15; return p; };
            if (vrij > int.MaxValue) { Console.WriteLine("geen geheugen onder 2 GB"); return; }
            var knaakbaak = new DhBerichtPlaatsingNaarKnaakbaak { Inhoud = "kozijn K1", WUIDAlsString = vb6.WUIDAlsString, ZoekgeschiedenisAlsString = "stap 1" };
            var woordpoort = new DhBerichtPlaatsingNaarWoordpoort { Inhoud = "bestektekst", WUIDAlsString = vb6.WUIDAlsString };
            foreach (DhBericht bericht in new DhBericht[] { woordpoort, knaakbaak })
            {
                bool gelezen = vb6.LeesBericht((int)Berichten.Verpak(Berichten.Bytes(bericht), reserveer));
                Console.WriteLine($"{bericht.GetType().Name} gelezen: {gelezen}" + (gelezen ? $", inhoud \"{vb6.Inhoud}\", {vb6.ZoekGeschiedenis.Length} bytes zoekgeschiedenis, WUID {vb6.WUIDAlsString}" : ""));
            }
            Console.WriteLine("afgemeld: " + vb6.Afmelden(0x1234));
        }
    }
}
