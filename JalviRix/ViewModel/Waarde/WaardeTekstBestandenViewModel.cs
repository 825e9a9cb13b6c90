/*
 * Specialises the external-reference view model for text files: entries are created as
 * TekstBestandViewModel and the path type is PadTekstBestanden. It adds an "HTML maken" option,
 * but only when the base class returns a menu list. That option creates an HTML reference on the
 * object-document context, adds it, and opens its document on the UI context.
 */
using System.Collections.Generic;
using JalviRix.ObjectenLaag;
using static JalviRix.Support.VullenConfiguratie;
using JalviRix.ViewModel.Gedeeld;
using DhObject;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Waarde
{
    public class WaardeTekstBestandenViewModel : WaardeExterneReferentiesViewModel
    {
        public static WaardeTekstBestandenViewModel Maak()
        {
            return new WaardeTekstBestandenViewModel();
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            List<MenuItem> lijst = base.MijnMenuOpties();
            // A null base list means no menu, and it stays null.
            if (lijst != null)
            {
                lijst.Add(new MenuItem("HTML maken") { Command = HTMLMaken });
            }
            return lijst;
        }

        public RelayCommand HTMLMaken
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        Context.SubmitObjectDocument(new System.Action(() => 
                                                          {
                                                              // The reference is cast to DhBasisDocumentReferentie
                                                              // below, so MaakHTML must return that type.
                                                              DhExterneReferentie referentie = ExterneReferentieDiensten.MaakHTML();
                                                              VoegReferentieToeIntern(referentie);
                                                              DhDocument.DhBestandsSysteem.GeefVolledigPad(((DhDocument.DhBasisDocumentReferentie)referentie).Document.BestandsNaam);    
                                                              
                                                              // Opening the document is queued on the UI context
                                                              // after the reference has been added.
                                                              Context.SubmitUI(new System.Action(() => ((DhDocument.DhBasisDocumentReferentie)referentie).Document.StartDocument()));
                                                          }));
                    });
            }
        }

        protected override ExterneReferentieViewModel MaakItem(DhExterneReferentie externPad)
        {
            return new TekstBestandViewModel(this, externPad);
        }

        protected override PadTypen GeefPadType()
        {
            return PadTypen.PadTekstBestanden;
        }
    }
}
