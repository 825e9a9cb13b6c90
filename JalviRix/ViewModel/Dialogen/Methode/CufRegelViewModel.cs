/*
 * View model for one row in the MethodeViewModel's CufRegels list. A row is a CufBundeling,
 * CufBegrotingsregel or CufMamo row, and each row builds the same ten cell elements, each tagged
 * with the row kind in which it is active. The add and remove commands edit the parent's shared
 * list around this row's own position, and they rely on child rows directly following their parent
 * row. Variable lookup, variable creation and change tracking are all passed on to the parent view
 * model.
 */
using JalviRix.ViewModel.Methode;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;

namespace JalviRix.ViewModel.Dialogen.Methode
{
    public class CufRegelViewModel : VullenViewModelBase
    {
        private MethodeViewModel m_MethodeViewModel;
        /// <summary>
        /// Set only by the constructor; a true value stops the user from choosing a cost kind on
        /// this row.
        /// </summary>
        private Boolean m_IsNieuw = false;

        /// <summary>
        /// Rows built through this overload are never marked as new.
        /// </summary>
        public CufRegelViewModel(MethodeViewModel viewmodel, CufRegelType regeltype): this(viewmodel, regeltype, false)
        {
        }

        public CufRegelViewModel(MethodeViewModel viewmodel, CufRegelType regeltype, Boolean nieuw)
        {
            m_MethodeViewModel = viewmodel;
            RegelType = regeltype;
            m_IsNieuw = nieuw;
            // Must run here, because the KostenSoortIndex setter calls methods on four of these
            // elements and needs them to exist.
            ZetCelElementen();
        }

        /// <summary>
        /// Code, Omschrijving, Eenheid, Commentaar and Conditie are text cells that are always
        /// active. Hoeveelheid is numeric and active only on estimate lines. The other four are
        /// numeric cost-line cells: Norm and Uurloon use ActiefArbeid, while HoeveelheidPerEenheid
        /// and PrijsPerEenheid use ActiefMamo.
        /// </summary>
        private void ZetCelElementen()
        {
            Code = MaakElement(true, "code");
            Omschrijving = MaakElement(true, "omschrijving");
            Hoeveelheid = MaakBegrotingsElement(false, "hoeveelheid");
            HoeveelheidPerEenheid = MaakMamoElement(false, false, "HoeveelheidPerEenheid");
            Eenheid = MaakElement(true, "Eenheid");
            Norm = MaakMamoElement(true, false, "Norm");
            Uurloon = MaakMamoElement(true, false, "Uurloon");
            PrijsPerEenheid = MaakMamoElement(false, false, "PrijsPerEenheid");
            Commentaar = MaakElement(true, "Commentaar");
            Conditie = MaakElement(true, "Conditie");
        }

        private CufElementViewModel MaakElement(Boolean isTekst, String naam)
        {
            return new CufElementViewModel(this, CufElementViewModel.CufElementActiefBij.ActiefAltijd, isTekst, naam);
        }

        private CufElementViewModel MaakBegrotingsElement(Boolean isTekst, String naam)
        {
            return new CufElementViewModel(this, CufElementViewModel.CufElementActiefBij.ActiefBegrotingsregel, isTekst, naam);
        }

        /// <summary>
        /// For example, Norm passes true and gets ActiefArbeid, while PrijsPerEenheid passes false
        /// and keeps ActiefMamo.
        /// </summary>
        private CufElementViewModel MaakMamoElement(Boolean actiefBijArbeid, Boolean isTekst, String naam)
        {
            var cur = CufElementViewModel.CufElementActiefBij.ActiefMamo;
            if(actiefBijArbeid)
            {
                cur = CufElementViewModel.CufElementActiefBij.ActiefArbeid;
            }
            return new CufElementViewModel(this, cur, isTekst, naam);
        }

        /// <summary>
        /// The element argument is not read; the name returned is whatever the parent's
        /// VoegCufVariabeleToe gives back for the referenced item.
        /// </summary>
        public String MaakNieuweVariabele(CufElementViewModel element, ReferentieItemViewModel referentieItem)
        {
            return m_MethodeViewModel.VoegCufVariabeleToe(referentieItem, false);
        }

        /// <summary>
        /// Gives a display label for the three known row types, and "Onbekend" for any other value.
        /// </summary>
        private String CufRegelTypeToString(CufRegelType type)
        {
            switch (RegelType)
            {
                case CufRegelType.CufBegrotingsregel :
                    return "Begrotingsregel";
                case CufRegelType.CufBundeling:
                    return "Bundeling";
                case CufRegelType.CufMamo:
                    return "Mamo";
                default:
                    return "Onbekend";
            }

        }

        public String RegelTypeTekst => CufRegelTypeToString(RegelType);

        public CufRegelType RegelType { get; private set; }

        /// <summary>
        /// Only CufMamo rows that were not created as new rows let the user pick a cost kind.
        /// </summary>
        public Boolean KostenSoortInstelbaar
        {
            get
            {
                if (RegelType != CufRegelType.CufMamo) { return false; }
                if (IsNieuw) { return false;  }
                return true;
            }
        }

        public int Inspring
        {
            get
            {
                switch (RegelType)
                {
                    case CufRegelType.CufBundeling :
                        return 0;
                    case CufRegelType.CufBegrotingsregel:
                        return 10;
                    case CufRegelType.CufMamo:
                        return 20;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// A new list is built on each read. The order matters, because KostenSoortIndex indexes
        /// into it and index 0, "Arbeid", is the labour case.
        /// </summary>
        public List<String> KostenSoorten => new List<string>() { "Arbeid", "Materiaal", "Materieel", "Onderaanneming" };

        private int _KostenSoortIndex;
        /// <summary>
        /// Each change tells the four cost-line elements so they can re-evaluate themselves against
        /// the new cost kind.
        /// </summary>
        public int KostenSoortIndex
        {
            get { return _KostenSoortIndex; }
            set
            {
                _KostenSoortIndex = value;
                Norm.KostenSoortGewijzigd();
                Uurloon.KostenSoortGewijzigd();
                PrijsPerEenheid.KostenSoortGewijzigd();
                HoeveelheidPerEenheid.KostenSoortGewijzigd();
            }
        }

        /// <summary>
        /// The field defaults to 0, so a row counts as labour until another index is set.
        /// </summary>
        public Boolean IsArbeidsKosten => _KostenSoortIndex == 0;

        public Boolean IsNieuw => m_IsNieuw;

        public CufElementViewModel Code { get; private set; }
        public CufElementViewModel Omschrijving { get; private set; }
        public CufElementViewModel Hoeveelheid { get; private set; }
        public CufElementViewModel HoeveelheidPerEenheid { get; private set; }
        public CufElementViewModel Eenheid { get; private set; }
        public CufElementViewModel Norm { get; private set; }
        public CufElementViewModel Uurloon { get; private set; }
        public CufElementViewModel PrijsPerEenheid { get; private set; }
        public CufElementViewModel Commentaar { get; private set; }
        public CufElementViewModel Conditie { get; private set; }

        /// <summary>
        /// Both commands build a new RelayCommand on every read and run the same insertion.
        /// </summary>
        public RelayCommand HierbovenToevoegenCommand => new RelayCommand(() =>
        {
            VoegNieuwCufRegelToe();
        });

        public RelayCommand ToevoegCommand => new RelayCommand(() =>
        {
            VoegNieuwCufRegelToe();
        });

        /// <summary>
        /// Every insert uses this row's index, so each later insert lands in front of the earlier
        /// ones. For an estimate line the result, from the top, is Begrotingsregel, Mamo, Mamo
        /// (new), and then this row. For a bundle it is Bundeling, Begrotingsregel, Mamo, Mamo
        /// (new), Begrotingsregel (new), and then this row.
        /// </summary>
        private void VoegNieuwCufRegelToe()
        {
            ZetCufGewijzigd();
            var index = m_MethodeViewModel.CufRegels.IndexOf(this);
            if (RegelType == CufRegelType.CufMamo)
            {
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufMamo));
            }
            if (RegelType == CufRegelType.CufBegrotingsregel)
            {
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufMamo, true));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufMamo));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufBegrotingsregel));
            }
            if (RegelType == CufRegelType.CufBundeling) {
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufBegrotingsregel, true));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufMamo, true));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufMamo));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufBegrotingsregel));
                m_MethodeViewModel.CufRegels.Insert(index, new CufRegelViewModel(m_MethodeViewModel, CufRegelType.CufBundeling));
            }
        }

        /// <summary>
        /// A CufMamo row removes only itself. The other row types also remove the rows that follow
        /// them, as described below.
        /// </summary>
        public RelayCommand VerwijderenCommand =>  new RelayCommand(() =>
        {
            ZetCufGewijzigd();
            var index = m_MethodeViewModel.CufRegels.IndexOf(this);
            if (RegelType == CufRegelType.CufMamo)
            {
                m_MethodeViewModel.CufRegels.RemoveAt(index);
            }
            if (RegelType == CufRegelType.CufBegrotingsregel)
            {
                m_MethodeViewModel.CufRegels.RemoveAt(index);
                // After this row is removed, its child rows have moved up to the same index. Rows
                // are removed until the next row that is not a cost line, or the end of the list.
                while(index < m_MethodeViewModel.CufRegels.Count && m_MethodeViewModel.CufRegels[index].RegelType == CufRegelType.CufMamo)
                {
                    m_MethodeViewModel.CufRegels.RemoveAt(index);
                }
            }
            if (RegelType == CufRegelType.CufBundeling)
            {
                m_MethodeViewModel.CufRegels.RemoveAt(index);
                // Everything up to the next bundle is removed, including the bundle's estimate
                // lines and cost lines. The loop stops at the next bundle or at the end of the list.
                while (index < m_MethodeViewModel.CufRegels.Count && m_MethodeViewModel.CufRegels[index].RegelType != CufRegelType.CufBundeling)
                {
                    m_MethodeViewModel.CufRegels.RemoveAt(index);
                }
            }
        });

        /// <summary>
        /// Variable names are resolved through the parent, so all rows share one set of variables.
        /// </summary>
        internal ReferentieItemViewModel GeefVariabeleReferentie(string m_Variabele)
        {
            return m_MethodeViewModel.GeefVariabeleReferentie(m_Variabele);
        }

        /// <summary>
        /// Both list-editing paths call this first, so the parent is marked as changed before the
        /// list is modified.
        /// </summary>
        internal void ZetCufGewijzigd()
        {
            m_MethodeViewModel.ZetCufGewijzigd();
        }

        /// <summary>
        /// Unlinking is handled entirely by the parent view model.
        /// </summary>
        internal void OntkoppelVariabele(string m_Variabele)
        {
            m_MethodeViewModel.OntkoppelVariabele(m_Variabele);
        }
    }
}
