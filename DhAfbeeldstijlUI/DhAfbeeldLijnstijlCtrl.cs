/*
 * Shows the line styles (pens) of the current DhAfbeeldDefinitie in a DhLijnstijlControl and
 * writes them back into a definition. Toon loads the control from the definition, each edit in the
 * control asks the dialog for a recording, and VoerAktieUit copies the control's rows into the
 * definition found in the after-context of a DhAktieOpnemen.
 */
using System.Collections.Generic;
using EldaRio;
using DhGeometrie;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Dialoogpagina voor de lijnstijlen (pennen) van een afbeelddefinitie, zoals
    /// DhAfbeeldArceringCtrl dat is voor de vlakarceringen.
    /// </summary>
    internal class DhAfbeeldLijnstijlCtrl : DhWinControl
    {
        private DhLijnstijlControl dhlsCtrl;

        public DhAfbeeldLijnstijlCtrl()
        {
            dhlsCtrl = new DhLijnstijlControl();
            dhlsCtrl.WaardeGewijzigd += delegate { Dialoog.MaakOpname(); };
            AutoScroll = true;
            Controls.Add(dhlsCtrl);
            Titel = "Lijnstijl";
            NaamObjectIn = "DhAfbeeldDefinitie";
        }

        public override void Toon()
        {
            DhAfbeeldDefinitie Definitie = ObjectIn as DhAfbeeldDefinitie;
            // Without a current definition the page is disabled and the control keeps its earlier
            // rows.
            Enabled = Definitie != null;
            if (Definitie != null)
                dhlsCtrl.ZetOpmaakElement(new List<DhGeSchaalLijnStijl>(Definitie.Def.TekenStijl.LijnStijl));
        }

        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            // Alleen als alle regels geldig zijn worden de lijnstijlen van de definitie vervangen.
            DhAfbeeldDefinitie ObjectNa = Aktie is DhAktieOpnemen ? (Aktie.NaAktie as DhContext)[NaamObjectIn] as DhAfbeeldDefinitie : null;
            bool Geldigheid;
            List<DhGeSchaalLijnStijl> Spec = ObjectNa == null ? null : dhlsCtrl.GeefOpmaakElement(out Geldigheid);
            // If the control hands back no list, the definition keeps its line styles unchanged.
            if (Spec != null)
            {
                // The list is emptied and refilled in place, so the TekenStijl keeps the same list
                // object.
                ObjectNa.Def.TekenStijl.LijnStijl.Clear();
                ObjectNa.Def.TekenStijl.LijnStijl.AddRange(Spec);
            }
            // Returns true for every action, including the ones it leaves alone.
            return true;
        }
    }
}
