/*
 * Carries the target definition and an import flag to the arcering page's VoerAktieUit, which
 * opens the matching PAT dialog; IsExport is simply the negation of IsImport, and the definition
 * is used only for export.
 */
using System;
using DhBasisUI;
using EldaRio;
using DhDocument;
using DhGeometrie;

namespace DhAfbeeldstijlUI
{
    public class DhAktieImExporterenPAT : DhAktieObject
    {
        private readonly DhAfbeeldDefinitie mAfbeeldDefinitie;
        private readonly bool mIsImport;

        public DhAfbeeldDefinitie AfbeeldDefinitie
        {
            get { return mAfbeeldDefinitie; }
        }

        public bool IsImport
        {
            get { return mIsImport; }
        }

        public bool IsExport
        {
            get { return !mIsImport; }
        }

        public DhAktieImExporterenPAT(DhAfbeeldDefinitie AfbeeldDefinitie, bool IsImport)
        {
            mAfbeeldDefinitie = AfbeeldDefinitie;
            mIsImport = IsImport;
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhAktieImporterenPAT");
            base.Dump();
        }
    }
}
