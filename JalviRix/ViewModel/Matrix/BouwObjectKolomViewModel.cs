using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.Support;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Matrix
{
    /// <summary>
    /// Zorgt voor de eigenschappen van een kolom in de matrix
    /// </summary>
    public class BouwObjectKolomViewModel : VullenViewModelBase
    {
        #region Properties

        // velden die m.u.v. de editable controls direct aan de UI getoond worden (geen aanroep van NotifyPropertyChanged) 

        /// <summary>
        /// De naam van de eigenschap
        /// </summary>
        public string Naam { get; private set; }

        /// <summary>
        /// BOT naam van het item hoort bij
        /// </summary>
        public string BOTNaam { get; private set; }

        /// <summary>
        /// Het waardetype van het DhItem van de eigenschap
        /// </summary>
        public string WaardeTypeTekst { get; private set; }

        /// <summary>
        /// Het waardetype van het DhItem van de eigenschap
        /// </summary>
        public eItemWaardeType WaardeType { get; private set; }

        /// <summary>
        /// Geeft aan of de geselecteerde eigenschap verplicht is
        /// </summary>
        public bool Verplicht { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Zie default constructor
        /// </summary>
        private BouwObjectKolomViewModel()
        {
        }

        #endregion

        /// <summary>
        /// De eigenschap die in deze kolom getoond wordt
        /// </summary>
        private ItemEigenschap m_Eigenschap { get; set; }

        /// <summary>
        /// De eigenschap coursief getoond moet worden
        /// </summary>
        public bool IsGefiatteerd { get; private set; }

        /// <summary>
        /// Deze methode maakt een nieuw kolomobject.
        /// </summary>
        /// <param name="bouwobject">Het bouwobject behorende bij de te instantiëren eigenschap</param>
        /// <param name="eigenschap">De eigenschap die getoond gaat worden</param>
        /// <returns>Een nieuw kolomobject</returns>
        public static BouwObjectKolomViewModel Maak(BouwObject bouwobject, ItemEigenschap eigenschap, bool isGefiatteerd)
        {
            BouwObjectKolomViewModel col = new BouwObjectKolomViewModel();
            col.m_Eigenschap = eigenschap;
            col.Naam = eigenschap.Naam;
            col.BOTNaam = eigenschap.DeelObjectType.Naam;
            col.WaardeType = eigenschap.DhItem.WaardeType;
            col.WaardeTypeTekst = EnumToString.WaardeTypeToString(eigenschap.DhItem.WaardeType);
            // The value comes from IsEigenschapVerplicht and is used as the mandatory flag,
            // despite the name of the local variable.
            bool magWijzigen = ObjectenLaag.ItemDiensten.IsEigenschapVerplicht(bouwobject, eigenschap);
            col.Verplicht = magWijzigen;
            col.IsGefiatteerd = isGefiatteerd;
            return col;
        }
    }
}
