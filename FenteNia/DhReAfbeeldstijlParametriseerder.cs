using System;
using DhGeometrie;
using LorsaLin;

namespace FenteNia
{
    // Afbeeldstijl heeft soms variabelen waarde parameters
    // deze moeten eerst eenmalig uitgevoerd worden
    // als de waarde van een parameter onvolledig is dan wordt
    // de waarde berekend op basis van zijn expressie en evt doorgegeven
    // variabelen

    public class DhReAfbeeldstijlParametriseerder
    {
        #region variabelen
        DhGeParameters          mParameters;    // te zetten parameters
        bool                    mIsGewijzigd;   // aangeven dat veranderingen zijn gemaakt.
        DhReRuntimeRecept       mRuntimeData;   // RunTimeData van recept
        DhReVerzameling         mParameterCollectie; // Recept Variabele naam verzameling
        DhReVerzameling         mWaardeCollectie;    // Recept waarde verzameling
        DhReVariabelenMapping   mVarMapping;    // mapping van recept variabelen die als waarde worden gebruikt
        #endregion

        #region constructers/destructers
        public DhReAfbeeldstijlParametriseerder()
        {
            mParameters = null;
            mIsGewijzigd = false;
            mRuntimeData = null;
            mParameterCollectie = null;
            mWaardeCollectie = null;
            mVarMapping = null;
        }
        #endregion

        #region properties
        public DhGeParameters Parameters
        {
            get
            {
                return mParameters;
            }
            set
            {
                mParameters = value;
            }
        }

        public bool IsGewijzigd
        {
            get
            {
                return mIsGewijzigd;
            }
            set
            {
                mIsGewijzigd = value;
            }
        }

        public DhReRuntimeRecept RuntimeData
        {
            set
            {
                mRuntimeData = value;
            }
        }

        public DhReVerzameling ParameterCollectie
        {
            set
            {
                mParameterCollectie = value;
            }
        }

        public DhReVerzameling WaardeCollectie
        {
            set
            {
                mWaardeCollectie = value;
            }
        }

        public DhReVariabelenMapping VarMapping
        {
            set
            {
                mVarMapping = value;
            }
        }
        #endregion

        #region Methoden

        // algemene aanroep
        public void Parametriseer()
        {
            // Parameters must be set before the call; a null collection throws here.
            for (int i = 0; i < mParameters.Count; i++)
            {
                DhGeParameter xParameter1 = mParameters[i];

                // parameter waarde kopiëren (waardes kunnen alles zijn, dus alleen het type opvragen werkt niet)
                object                  xCopy       = DhWaarde.Copy(xParameter1.WaardeType, xParameter1.Waarde);
                // Once one change is found, later comparisons are skipped, but every parameter is
                // still evaluated until one fails.
                bool                    xUitgevoerd = VoerUitAfbeeldstijlParameter(xParameter1);
                if (mRuntimeData.Resultaat.Resultaat == false)
                    return;
                if (xUitgevoerd == true && mIsGewijzigd == false)
                {
                    bool                    xEquals     = DhWaarde.Equals(xParameter1.WaardeType, xParameter1.Waarde, xCopy);
                    if(xEquals == false)
                        mIsGewijzigd = true;
                }
            }
        }

        // Voer uit DhGeParameter
        private bool VoerUitAfbeeldstijlParameter(DhGeParameter Parameter)
        {
            string        xCtxNaamCtxVar;
            object        xParameterWaarde;
            bool          xHeeftExpressie;
            // A failed evaluation leaves its result in the runtime data, where the caller can read
            // it.
            mRuntimeData.Resultaat = GeefAfbeeldVarMapping(Parameter.Naam, out xCtxNaamCtxVar, out xParameterWaarde, out xHeeftExpressie);
            if(mRuntimeData.Resultaat.Resultaat == false)
                return false;

            if (xHeeftExpressie)
            {
                if (Parameter.ControleerEnZetWaarde(xParameterWaarde) == false)
                {
                    mRuntimeData.Resultaat = new DhResultaat();
                    mRuntimeData.Resultaat.Resultaat = false;
                    mRuntimeData.Resultaat.Melding = xCtxNaamCtxVar + " parameter van verkeerd type";
                    return false;
                }

                return true;
            }

            // A parameter without a mapping is left unchanged and counts as not evaluated.
            return false;
        }

        // geef waarde van de variabele van de afbeeldstijl.
        private DhResultaat GeefAfbeeldVarMapping(string BronNaam, out string ItemNaam, out object Waarde, out bool HeeftExpressie)
        {
            // BronNaam is de naam in de context waar ie om gevraagd wordt.
            ItemNaam = BronNaam;

            // Haal [] weg al staan ze er. Er zit een bug in afbeeldstijlParameter mbt de naam, soms heeft de naam al de tekst '['.
            ItemNaam = ItemNaam.TrimStart(new char[] { '[' });
            // Strips surrounding brackets and spaces, so " [Breedte] " and "Breedte" look up the
            // same name.
            ItemNaam = ItemNaam.TrimEnd(new char[] { ']' });

            ItemNaam = ItemNaam.Trim();

            return GeefParameterWaarde(ItemNaam, out Waarde, out HeeftExpressie);
        }

        // geef waarde van de variabele of -> // Kijk of 'Naam' anderszins in de variabelen verzameling voorkomt en geef diens waarde terug
        private DhResultaat GeefParameterWaarde(string Naam, out object Waarde, out bool HeeftExpressie)
        {
            // Value lists take priority over the variable mapping when both lists are set.
            if(WerkenWeMetVerzamelingen)
            {
                int Index = mParameterCollectie.IndexOf(Naam);
                // A match at index 0 is treated as not found, so the first name in the list never
                // gets its value.
                if (Index > 0)
                {
                    // The value is used as is, without evaluation, and the lists are assumed to
                    // run in parallel.
                    Waarde = mWaardeCollectie[Index];
                    HeeftExpressie = true;
                }
                else
                {
                    Waarde = null;
                    HeeftExpressie = false;
                }

                return new DhResultaat();
            }

            Waarde = null;
            string Expressie = mVarMapping[Naam];
            // A null or empty mapping means the parameter has no expression; this is not an error.
            if (Expressie == null || Expressie == "")
            {
                HeeftExpressie = false;
                return new DhResultaat();
            }

            HeeftExpressie = true;

            DhReEval Eval = new DhReEval();
            Eval.Expressie = Expressie;
            Eval.Variabelen = mRuntimeData.Variabelen;

            if (!Eval.VoerUit())
                return Eval.Resultaat;

            Waarde = Eval.Uitkomst;

            return new DhResultaat();
        }

        // kijk of er met verzamelingen gewerkt kan worden?
        private bool WerkenWeMetVerzamelingen
        {
            get
            {
                // Both lists must be set; with only one, the mapping is used, so mVarMapping must
                // then be set.
                return mWaardeCollectie != null && mParameterCollectie != null;
            }
        }
        #endregion
    }
}
