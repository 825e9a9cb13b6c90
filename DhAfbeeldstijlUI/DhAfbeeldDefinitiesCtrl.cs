using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EldaRio;
using DhGeometrie;
using DhAfbeeldstijl;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Lijst van de tekenstijldefinities van het geopende afbeeldstijldocument; de gekozen definitie
    /// wordt de huidige DhAfbeeldDefinitie, die de andere vensters in het document zelf bewerken.
    /// </summary>
    internal class DhAfbeeldDefinitiesCtrl : DhWinControl
    {
        private readonly ListBox lbDefinities = new ListBox();
        private readonly List<DhGeTekenStijlDefinitie> mDefinities = new List<DhGeTekenStijlDefinitie>();

        public DhAfbeeldDefinitiesCtrl()
        {
            lbDefinities.Dock = DockStyle.Fill;
            lbDefinities.SelectedIndexChanged += delegate { Kies(); };
            Controls.Add(lbDefinities);
            Titel = "Afbeelddefinities";
            NaamObjectIn = "DhAfbeeldstijlDocument";
            NaamObjectUit = "DhAfbeeldDefinitie";
        }

        private DhGeDefinities Definities
        {
            get
            {
                DhAfbeeldstijlDocument Document = ObjectIn as DhAfbeeldstijlDocument;
                DhGeInhoud Inhoud = Document == null ? null : Document.Inhoud as DhGeInhoud;
                return Inhoud == null ? null : Inhoud.Container.AfbeeldDefinities;
            }
        }

        private int IndexVanHuidige()
        {
            DhAfbeeldDefinitie Huidig = ObjectUit as DhAfbeeldDefinitie;
            return Huidig == null ? -1 : mDefinities.FindIndex(Def => Def.ObjectId == Huidig.Def.ObjectId);
        }

        /// <summary>
        /// Vult de lijst en kiest de huidige definitie, of anders de eerste.
        /// </summary>
        public override void Toon()
        {
            mDefinities.Clear();
            lbDefinities.Items.Clear();
            if (Definities != null)
                foreach (object Def in Definities)
                    if (Def is DhGeTekenStijlDefinitie)
                    {
                        mDefinities.Add(Def as DhGeTekenStijlDefinitie);
                        lbDefinities.Items.Add((Def as DhGeTekenStijlDefinitie).TekenStijl.Naam);
                    }
            int Index = IndexVanHuidige();
            lbDefinities.SelectedIndex = Index < 0 ? Math.Min(0, mDefinities.Count - 1) : Index;
            if (mDefinities.Count == 0)
                Kies();
        }

        /// <summary>
        /// Na een opname, ongedaan maken of herhalen kan de huidige definitie een kopie zijn; die
        /// komt dan in het document in de plaats van de definitie met hetzelfde ObjectId.
        /// </summary>
        public override void ToonHuidig()
        {
            int Index = IndexVanHuidige();
            DhGeTekenStijlDefinitie Def = Index < 0 ? null : (ObjectUit as DhAfbeeldDefinitie).Def;
            if (Def == null || Def == mDefinities[Index])
                return;
            Definities.Remove(mDefinities[Index]);
            Definities.Add(Def);
            mDefinities[Index] = Def;
        }

        private void Kies()
        {
            int Index = lbDefinities.SelectedIndex;
            if (Index >= 0 && Index == IndexVanHuidige())
                return;
            ObjectUit = Index < 0 ? null : new DhAfbeeldDefinitie { Def = mDefinities[Index] };
            Dialoog.OnAfterSelection(this, EventArgs.Empty);
        }
    }
}
