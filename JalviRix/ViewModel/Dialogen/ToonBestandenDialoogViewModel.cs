/*
 * Dialog view model for showing and editing the list of external file references held in one item
 * value. Maak loads the references from the provider's item into Bestanden as BestandViewModel
 * rows, and VoegToeCommand appends rows for paths the user picks. OnClose writes the rows back to
 * each item reached through the provider, but only when the dialog ended with OK. An item whose
 * names, descriptions and remarks already match the rows, position by position, is left untouched.
 * An emptied list removes the value instead of storing an empty list.
 */
using DhObject;
using System.Collections.Generic;
using System.Linq;
using JalviRix.ViewModel.Items.WaardeProvider;
using static JalviRix.Support.VullenConfiguratie;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using LorsaLin;
using GalaSoft.MvvmLight.Command;
using JalviRix.BouwModel;

namespace JalviRix.ViewModel.Dialogen
{
    public class ToonBestandenDialoogViewModel : DialoogViewModel
    {
        /// <summary>
        /// Private so that instances are made through Maak, which sets KanOk, Provider and
        /// Bestanden before any row is added.
        /// </summary>
        private ToonBestandenDialoogViewModel() { }

        /// <summary>
        /// Returns an empty list for null, otherwise only the entries that are DhExterneReferentie,
        /// so callers can loop without a null check.
        /// </summary>
        private List<DhExterneReferentie> GeefExterneReferentieLijst(DhExterneReferentieLijst lijst)
        {
            List<DhExterneReferentie> result;

            if (lijst == null)
            {
                result = new List<DhExterneReferentie>();
            }
            else
            {
                result = lijst.OfType<DhExterneReferentie>().ToList();
            }

            return result;
        }

        /// <summary>
        /// Appends one row per reference and never clears Bestanden first; Maak calls it once on a
        /// fresh collection.
        /// </summary>
        private void SynchronizeerCollectie(DhExterneReferentieLijst lijst)
        {
            foreach (DhExterneReferentie item in GeefExterneReferentieLijst(lijst))
            {
                BestandViewModel bestandViewModel = new BestandViewModel(this, item);
                Bestanden.Add(bestandViewModel);
            }
        }

        #region Properties
        public WaardeProvider Provider { get; private set; }
        #endregion

        #region Factory methods
        public static ToonBestandenDialoogViewModel Maak(WaardeProvider provider)
        {
            ToonBestandenDialoogViewModel result = new ToonBestandenDialoogViewModel();
            result.KanOk = true;
            result.Provider = provider;
            result.Bestanden = new ObservableCollectionEx<BestandViewModel>();

            Item item = provider.GeefItem();

            // When the item has no DhItem, or its value is not a DhExterneReferentieLijst so the
            // as-cast gives null, the dialog opens with an empty list.
            if (item.DhItem != null)
            {
                DhExterneReferentieLijst lijst = item.DhItem.Waarde as DhExterneReferentieLijst;
                result.SynchronizeerCollectie(lijst);
            }

            return result;
        }

        #endregion Factory methods

        public ObservableCollectionEx<BestandViewModel> Bestanden { get; set; }
        public BestandViewModel GekozenBestand { get; set; }

        /// <summary>
        /// Chooses the folder kind for the path picker from the provider's value type; any other
        /// value type gives PadGeen.
        /// </summary>
        private PadTypen GeefPadType()
        {
            eItemWaardeType type = Provider.GeefWaardeType();

            if (type == eItemWaardeType.DhAfbeeldingen) return PadTypen.PadAfbeeldingen;
            else if (type == eItemWaardeType.DhBestanden) return PadTypen.PadBestand;
            else if (type == eItemWaardeType.DhTekstBestanden) return PadTypen.PadTekstBestanden;
            else return PadTypen.PadGeen;
        }

        public override void OnClose()
        {
            if (DialogOk)
            {
                // The write-back runs inside SubmitObjectDocument and applies SlaReferentiesOp to
                // every item the provider visits, for the ItemWaarde part only.
                Context.SubmitObjectDocument(() =>
                    {
                        Provider.VoorIederItem(null, null,
                            i =>
                            {
                                SlaReferentiesOp(i);
                            }, null, BouwModel.Item.DeelWaarde.ItemWaarde, false);
                    });
            }

            base.OnClose();
        }

        /// <summary>
        /// Compares by position. For example, with two stored references and two rows of equal
        /// names where the second row's Omschrijving was edited, it returns false, so the item is
        /// rewritten. A value that is not a reference list counts as equal only when no rows
        /// remain.
        /// </summary>
        private bool ExactHetzelfde(Item item)
        {
            DhExterneReferentieLijst lijst = item.DhItem.Waarde as DhExterneReferentieLijst;

            if (lijst == null)
            {
                return Bestanden.Count == 0;
            }

            if (lijst.Count != Bestanden.Count)
                return false;

            for (int i = 0; i < lijst.Count; i++)
            {
                DhExterneReferentie orgineel = lijst[i];

                if (orgineel.Document.BestandsNaam != Bestanden[i].BestandsNaam)
                {
                    return false;
                }

                if (orgineel.Document.Omschrijving != Bestanden[i].Omschrijving)
                {
                    return false;
                }

                if (orgineel.Document.Opmerkingen != Bestanden[i].Opmerkingen)
                {
                    return false;
                }
            }

            return true;
        }

        private void SlaReferentiesOp(Item item)
        {
            if (ExactHetzelfde(item))
                return;

            // Builds a new list from the rows in their current order. For each row it takes the
            // result of Referentie.Copy() and sets the edited description and remarks on it, then
            // marks DhItem as changed.
            if (Bestanden.Count > 0)
            {
                DhExterneReferentieLijst lijst = new DhExterneReferentieLijst();

                foreach (BestandViewModel bestand in Bestanden)
                {
                    DhExterneReferentie ref1 = (DhExterneReferentie)bestand.Referentie.Copy();
                    ref1.Document.Omschrijving = bestand.Omschrijving;
                    ref1.Document.Opmerkingen = bestand.Opmerkingen;
                    lijst.Add(ref1);
                }

                item.DhItem.Waarde = lijst;
                item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            else
            {
                // With no rows left, the whole value is removed through the provider rather than
                // kept as an empty list.
                Provider.VerwijderWaarde();
            }
        }

        #region Commands

        public RelayCommand VoegToeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The picked paths arrive in SelecteerPadenCallBack, which turns each into a
                    // new row.
                    SelecteerPaden(GeefPadType(), this.SelecteerPadenCallBack, null, true, false);
                });
            }
        }

        private void SelecteerPadenCallBack(List<string> strLijst)
        {
            // A null list means no paths came back, so nothing is added.
            if (strLijst == null)
                return;

            string buitenDataset = null;

            for (int i = 0; i < strLijst.Count; i++)
            {
                DhExterneReferentie referentie = ExterneReferentieDiensten.MaakReferentie(Provider.GeefWaardeType(), strLijst[i]);
                BestandViewModel bestandViewModel = new BestandViewModel(this, referentie);
                Bestanden.Add(bestandViewModel);

                // The check for a name starting with DATA\ ignores case through ToUpper. Only the
                // last name that fails it is kept, so several such files still give a single
                // warning naming the last one.
                if (!referentie.Document.BestandsNaam.ToUpper().StartsWith("DATA\\"))
                {
                    buitenDataset = referentie.Document.BestandsNaam;
                }
            }

            if (buitenDataset != null)
            {
                GebruikerBerichtEvent.Stuur("Let op: Het gekoppelde bestand " + buitenDataset + " lijkt buiten de dataset te liggen!", null);
            }
        }
        #endregion
    }
}
