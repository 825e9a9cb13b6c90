/*
 * Wraps one DhExterneReferentie as a list item under a WaardeExterneReferentiesViewModel, which
 * also serves as its parent menu. Its menu offers removal only while the parent's Provider reports
 * it can be changed from the model, and it always offers external display. Removal is submitted
 * through Context.SubmitObjectDocument and handled by the parent's Verwijder.
 * TekstBestandViewModel adds nothing beyond taking a WaardeTekstBestandenViewModel as parent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Gedeeld;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Waarde
{
    public class TekstBestandViewModel : ExterneReferentieViewModel
    {
        public TekstBestandViewModel(WaardeTekstBestandenViewModel viewmodel, DhObject.DhExterneReferentie referentie)
            : base(viewmodel, referentie)
        {
        }
    }

    public class ExterneReferentieViewModel : VullenViewModelBase
    {
        protected WaardeExterneReferentiesViewModel m_ParentViewModel;

        public DhObject.DhExterneReferentie ExterneReferentie { get; protected set; }

        public ExterneReferentieViewModel(WaardeExterneReferentiesViewModel viewmodel, DhObject.DhExterneReferentie afbeelding)
            : base()
        {
            // The same parent is kept for removal and set as OuderMenu.
            m_ParentViewModel = viewmodel;
            OuderMenu = viewmodel;
            ExterneReferentie = afbeelding;
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            List<MenuItem> lijst = new List<MenuItem>();

            if (m_ParentViewModel.Provider.IsWijzigbaarVanuitModel())
            {
                lijst.Add(new MenuItem("Verwijderen") { Command = VerwijderCommand });
            }
            lijst.Add(new MenuItem("Extern tonen") { Command = ExternTonen });
            return lijst;
        }

        /// <summary>
        /// PadNaam and ExternTonen cast the reference to DhBasisDocumentReferentie, so any other
        /// kind of reference fails the cast.
        /// </summary>
        public string PadNaam => ((DhDocument.DhBasisDocumentReferentie)ExterneReferentie).Document.BestandsNaam;
        public RelayCommand ExternTonen
        {
            get
            {
                // A new RelayCommand is created on every read of this property.
                return new RelayCommand(() => ((DhDocument.DhBasisDocumentReferentie)ExterneReferentie).Document.StartDocument());
            }
        }

        public RelayCommand VerwijderCommand
        {
            get
            {
                // The parent's Verwijder runs through SubmitObjectDocument, not directly in the
                // command.
                return new RelayCommand(() => Context.SubmitObjectDocument(() =>
                    {
                        m_ParentViewModel.Verwijder(this);
                    }
                    )
                );
            }
        }
    }
}
