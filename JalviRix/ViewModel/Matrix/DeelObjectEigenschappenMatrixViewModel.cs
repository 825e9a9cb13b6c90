using JalviRix.BouwModel;
using JalviRix.Controls;
using DhGebouwModel;
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items;

namespace JalviRix.ViewModel.Matrix
{
    /// <summary>
    /// Presenteert een matrix met de eigenschappen van een DeelObject
    /// </summary>
    public class DeelObjectEigenschappenMatrixViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Zie default constructor
        /// </summary>
        private DeelObjectEigenschappenMatrixViewModel()
        {
        }

        private ItemViewModel _GeselecteerdItem;

        /// <summary>
        /// Initialiseert een nieuwe instance en stelt gelijk het DeelObject in
        /// </summary>
        public DeelObjectEigenschappenMatrixViewModel(DeelObject deelobject)
        {
            DeelObject = deelobject;
            DeelObjectKolommen = new ObservableCollectionEx<CustomColumn>();
            AlgemeenObjectDefinitieWijzigenCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => AlgemeenObjectDefinitieWijzigen());

            UpdateDeelObjectenGrid();
        }

        /// <summary>
        /// Het deelobject waarvan de eigenschapenlijst in beeld wordt gebracht
        /// </summary>
        public DeelObject DeelObject { get; private set; }

        /// <summary>
        /// De weergegeven naam van het huidige DeelObject
        /// </summary>
        public string DeelObjectNaam
        {
            get
            {
                if (DeelObject != null)
                {
                    return DeelObject.Naam;
                }
                return "";
            }
        }

        /// <summary>
        /// RelayCommand om te signaleren dat de matrix focus gekregen.
        /// Doel is dat een eventueel te clearen focus niet meer gaat gelden.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand MatrixKrijgtFocus { get; private set; }

        /// <summary>
        /// Het DeelObject met definitie wijzigen
        /// </summary>
        private void AlgemeenObjectDefinitieWijzigen()
        {
            WijzigObjectDefinitieEvent evt = new WijzigObjectDefinitieEvent(ObjectDefinitieViewModel.Maak(this.DeelObject,null),"Deelobject");
            Context.Messenger.Send(evt);
        }

        /// <summary>
        /// Geeft aan of het BouwObject consistent is
        /// </summary>
        public bool BouwObjectConsistent
        {
            get
            {
                return VulMediator.Instantie.BouwObjectToestand == MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent;
            }
        }

        /// <summary>
        /// De actief geselecteerde waarde
        /// </summary>
        public ItemViewModel GeselecteerdItem
        {
            get { return _GeselecteerdItem; }
            set
            {
                _GeselecteerdItem = value;
                RaisePropertyChanged("GeselecteerdItem");
            }
        }


        /// <summary>
        /// De kolommen met daarin de eigenschappen behorend bij het model
        /// </summary>
        public ObservableCollectionEx<CustomColumn> DeelObjectKolommen { get; private set; }

        /// <summary>
        /// De eigenschappen van het deelobject
        /// </summary>
        public ObservableCollectionEx<DeelObjectEigenschapViewModel> DeelObjectWaarden { get; private set; }

        /// <summary>
        /// Geeft de RelayCommand om bereiken te kunnen wijzigen
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand WijzigBereikCommand { get; private set; }

        /// <summary>
        /// Geeft de RelayCommand om methode te kunnen wijzigen
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand WijzigMethodeCommand { get; private set; }

        /// <summary>
        /// Geeft de RelayCommand om de algemene objectdefinitie te kunnen wijzigen
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand AlgemeenObjectDefinitieWijzigenCommand { get; private set; }

        /// <summary>
        /// The conversion column appears only for an "Opbouw" sub-object of an "Onderdeel" or
        /// "Bouwdeel" that belongs to the current building object, with recalculation switched on.
        /// </summary>
        private bool MagConverteren()
        {
            // Characteristics and group characteristics are themselves the copy target, so they
            // are never converted.
            if (DeelObject is Kenmerk)
            {
                return false;
            }
            if (DeelObject is GroepsKenmerk)
            {
                return false;
            }
            if (VulMediator.Instantie.BouwObject == null)
            {
                return false;
            }
            if (Context.Doorrekenen == false)
            {
                return false;
            }
            // The indexer assumes the building object has an entry for this sub-object type; a
            // sub-object from another building object is refused.
            if (VulMediator.Instantie.BouwObject.DeelObjecten[this.DeelObject.DeelObjectType].Contains(this.DeelObject) == false)
            {
                return false;
            }

            if (DeelObject.DeelObjectType.Naam != "Opbouw")
            {
                return false;
            }
            // Both type names are compared literally, so renaming either type in the model quietly
            // hides the conversion column.
            if (DeelObject.DeelObjectType.BouwObjectType.Naam != "Onderdeel" && DeelObject.DeelObjectType.BouwObjectType.Naam != "Bouwdeel")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the columns and rows from scratch and replaces both collections, which is why
        /// change notifications are raised for them explicitly.
        /// </summary>
        private void UpdateDeelObjectenGrid()
        {
            List<CustomColumn> Kolommen = new List<CustomColumn>();
            Kolommen.Add(CustomColumn.Maak("Eigenschap", "Naam", "Naam", 100));
            Kolommen.Add(CustomColumn.Maak("Waarde", "Waarde", "Waarde", 200));
            Kolommen.Add(CustomColumn.Maak("Bereik", "Bereiken", "Bereiken", 200));
            Kolommen.Add(CustomColumn.Maak("Type", "Type", "Type", 100));
            Kolommen.Add(CustomColumn.Maak("Eenheid", "Eenheid", "Eenheid", 60));
            Kolommen.Add(CustomColumn.Maak("Classificatie", "Classificatie", "Classificatie", 100));
            // Each "(vast)" column follows the flag it sits beside and only shares the same header
            // text.
            Kolommen.Add(CustomColumn.Maak("Is zoekbaar", "IsZoekbaar", "IsZoekbaar", 25));
            Kolommen.Add(CustomColumn.Maak("(vast)", "IsZoekbaarVast", "IsZoekbaarVast", 25));
            Kolommen.Add(CustomColumn.Maak("Is verplicht", "IsVerplichteInvoer", "IsVerplichteInvoer", 25));
            Kolommen.Add(CustomColumn.Maak("(vast)", "IsVerplichteVast", "IsVerplichteVast", 25));
            Kolommen.Add(CustomColumn.Maak("IsAltijdTonen", "IsAltijdTonen", "IsAltijdTonen", 25));
            Kolommen.Add(CustomColumn.Maak("MeerMag", "MeerMag", "MeerMag", 25));
            if (this.MagConverteren())
            {
                Kolommen.Add(CustomColumn.Maak("Conversie", "Conversie", "Conversie", 200));
            }
            this.DeelObjectKolommen = new ObservableCollectionEx<CustomColumn>(Kolommen);


            // Rows are sorted by property name; an empty Items collection gives an empty grid with
            // the columns still shown.
            IEnumerable<DeelObjectEigenschapViewModel> Waarden = from child in DeelObject.Items.Values
                                                                 orderby child.Naam
                                                                 select new DeelObjectEigenschapViewModel(DeelObject, child);
            this.DeelObjectWaarden = new ObservableCollectionEx<DeelObjectEigenschapViewModel>(Waarden);
            RaisePropertyChanged("DeelObjectKolommen");
            RaisePropertyChanged("DeelObjectWaarden");
        }
    }
}
