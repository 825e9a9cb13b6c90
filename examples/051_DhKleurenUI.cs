using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DhKleurenUI;
using TorleVel;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace Examples
{
    /// <summary>
    /// KleurenUI MAP UIT.png [NAAM/GAMMA/RRGGBB[AA]|-...] (under xvfb-run): adds the colours to the project colour library in MAP
    /// (made when missing), opens the colour management dialog of DhKleurenUIManager on it, and after it is closed lists the
    /// library and draws each colour with its level icon (DhKleurenExtensions.Teken) as one row of UIT.png.
    /// </summary>
    public static class KleurenUI
    {
        public static void Run(string[] args)
        {
            DhKleurenManager.NieuweDatabase(args[0]);
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, args[0]);
            for (int i = 2; i < args.Length; i++)
            {
                string[] d = args[i].Split('/');
                Color? RGBA = d[2] == "-" ? (Color?)null : ColorTranslator.FromHtml("#" + (d[2].Length == 8 ? d[2].Substring(6) + d[2].Substring(0, 6) : d[2]));
                Console.WriteLine(args[i] + ": toegevoegd " + DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur(d[0], d[1], RGBA)));
            }
            KleurbeheerDialoog.DefaultNiveausBeschikbaar = KleurbeheerDialoog.DefaultNiveausWijzigbaar = new List<NivoType> { NivoType.Project };
            using (KleurbeheerDialoog Dialoog = DhKleurenUIManager.KleurbeheerDialoog)
                Console.WriteLine("kleurbeheer: " + Dialoog.ShowDialog());
            List<DhKleurverwijzing> Lijst = DhKleurenManager.Find("", "", "");
            Lijst.Sort(DhKleurenManager.CompareMetNaam);
            using (Bitmap Beeld = new Bitmap(300, Math.Max(1, 40 * Lijst.Count)))
            using (Graphics Graph = Graphics.FromImage(Beeld))
            {
                for (int i = 0; i < Lijst.Count; i++)
                {
                    Console.WriteLine("  " + Lijst[i].BiebNiveau + " " + Lijst[i].Kleur.ToString("nagk", null));
                    DhKleurenExtensions.Teken(Lijst[i], Graph, new Rectangle(0, 40 * i, 300, 40), Color.White, Color.Black, SystemFonts.DefaultFont, false, false, false, true);
                }
                Beeld.Save(args[1], ImageFormat.Png);
            }
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
        }
    }
}
