/*
 * Holds one field of either a method or a Cuf line, which is either linked to a reference item
 * through a variable name or filled with typed text. The first constructor sets only the method
 * owner and the second only the Cuf-line owner, and most members branch on which one is set.
 * NeemCuf loads the state from a DhCuVeld, ZetCuf writes it back, and user edits report to the
 * owner through ZetCufGewijzigd. IsToegestaan gates whether a reference is shown or accepted. The
 * menu options and the commands behind them change with the owner and the link state.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using DhCufDef;
using JalviRix.ViewModel.Dialogen.Opbouw;
using JalviRix.ViewModel.Methode;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Dialogen.Methode
{
    public class CufElementViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Decides on which kinds of Cuf line the element is allowed; see IsToegestaan.
        /// </summary>
        public enum CufElementActiefBij { ActiefAltijd, ActiefMamo, ActiefBegrotingsregel, ActiefArbeid };
        /// <summary>
        /// Stays ActiefMamo unless the Cuf-line constructor passes another value; method-owned
        /// elements ignore it.
        /// </summary>
        private CufElementActiefBij m_ActiefBij = CufElementActiefBij.ActiefMamo;
        private string m_Naam = "Onbekend";
        /// <summary>
        /// When false, typed text must parse as a double before it is accepted.
        /// </summary>
        private bool m_IsTekst;
        public CufElementViewModel(MethodeViewModel methodeViewModel, string naam)
        {
            m_MethodeViewModel = methodeViewModel;
            m_Naam = naam;
        }
        public CufElementViewModel(CufRegelViewModel viewmodel, CufElementActiefBij actiefBij, bool isTekst, string naam)
        {
            m_ActiefBij = actiefBij;
            m_CufRegelViewModel = viewmodel;
            m_IsTekst = isTekst;
            m_Naam = naam;
        }

        private string m_Variabele = "";
        private CufRegelViewModel m_CufRegelViewModel;
        private MethodeViewModel m_MethodeViewModel;
        private ReferentieItemViewModel m_ReferentieItem;
        public string Waarde
        {
            get
            {
                // Shows nothing unless the element is allowed and linked; for a "<speciaal>"
                // reference it joins object and item names, e.g. object "A" and item "B" give
                // "A/B".
                if (IsToegestaan && m_ReferentieItem != null)
                {
                    if (m_ReferentieItem.Waarde == "<speciaal>")
                        return m_ReferentieItem.GeefObjectViewModel().Naam + "/" + m_ReferentieItem.Naam;
                    else
                        return m_ReferentieItem.Naam;
                }
                else
                    return "";
            }
        }
        public bool IsToegestaan
        {
            get
            {
                // Method-owned elements are always allowed; past this point the Cuf-line owner is
                // set.
                if (m_MethodeViewModel != null)
                    return true;

                if(m_CufRegelViewModel.IsNieuw)
                    return false;

                if (m_ActiefBij == CufElementActiefBij.ActiefAltijd)
                    return true;
                if (m_ActiefBij == CufElementActiefBij.ActiefBegrotingsregel)
                    return m_CufRegelViewModel.RegelType == CufRegelType.CufBegrotingsregel;
                // For a Mamo line the labour-cost flag must match the setting: with
                // IsArbeidsKosten true only ActiefArbeid passes, with it false every setting
                // except ActiefArbeid passes, so ActiefMamo is then allowed.
                return m_CufRegelViewModel.RegelType == CufRegelType.CufMamo && ((m_CufRegelViewModel.IsArbeidsKosten && m_ActiefBij == CufElementActiefBij.ActiefArbeid) || (!m_CufRegelViewModel.IsArbeidsKosten && m_ActiefBij != CufElementActiefBij.ActiefArbeid));
            }
        }
        /// <summary>
        /// Lets the owner make bindings re-read IsToegestaan after the cost kind changes.
        /// </summary>
        internal void KostenSoortGewijzigd()
        {
            RaisePropertyChanged("IsToegestaan");
        }
        /// <summary>
        /// Ignored entirely when not allowed. doorGebruiker true asks the owner to create a
        /// variable for the reference and marks the Cuf changed; false, as used by NeemCuf, keeps
        /// the variable already read.
        /// </summary>
        public void ZetNieuweReferentie(ReferentieItemViewModel referentieItem, bool doorGebruiker)
        {
            if (IsToegestaan)
            {
                if (doorGebruiker)//vanuit plaatsen in methode
                {
                    if (m_MethodeViewModel != null)
                        m_Variabele = m_MethodeViewModel.VoegCufVariabeleToe(referentieItem, true);
                    else
                        m_Variabele = m_CufRegelViewModel.MaakNieuweVariabele(this, referentieItem);
                    ZetCufGewijzigd();
                }
                m_ReferentieItem = referentieItem;
                RaisePropertyChanged("Waarde");
                RaisePropertyChanged("MenuOpties");
            }
        }

        /// <summary>
        /// Text takes precedence over a variable; with neither, the field is left untouched. Only a
        /// method owner is asked to recheck its changed state.
        /// </summary>
        internal void ZetCuf(DhCuVeld dhCuVeld)
        {
            if (TekstInvoer)
            {
                dhCuVeld.ZetTekst(Tekst);
                if (m_MethodeViewModel != null)
                    m_MethodeViewModel.ControleerGewijzigd();
            }
            else if (m_Variabele.Length > 0)
            {
                dhCuVeld.ZetVariabele(m_Variabele);
                if (m_MethodeViewModel != null)
                    m_MethodeViewModel.ControleerGewijzigd();
            }
        }

        internal void NeemCuf(DhCuVeld dhCuVeld)
        {
            // The variable is stored even when the resolved reference is then refused by
            // ZetNieuweReferentie because the element is not allowed.
            if (dhCuVeld.HeeftVariabele)
            {
                m_Variabele = dhCuVeld.GeefVariabele();
                if (m_MethodeViewModel != null)
                {
                    ReferentieItemViewModel referentieBouwmodelWaarde = m_MethodeViewModel.GeefVariabeleReferentie(m_Variabele);
                    // Passing false keeps the owner from creating a second variable for one that
                    // already exists.
                    ZetNieuweReferentie(referentieBouwmodelWaarde, false);
                }
                else
                {
                    ReferentieItemViewModel referentieBouwmodelWaarde = m_CufRegelViewModel.GeefVariabeleReferentie(m_Variabele);
                    ZetNieuweReferentie(referentieBouwmodelWaarde, false);
                }
            }
            else if (dhCuVeld.Waarde != null)
            {
                TekstInvoer = true;
                m_Tekst = dhCuVeld.Waarde.ToString();
                RaisePropertyChanged("Tekst");
                RaisePropertyChanged("TekstInvoer");
            }
            RaisePropertyChanged("MenuOpties");
        }

        /// <summary>
        /// A Cuf-line owner always offers text entry and offers unlinking only when a variable is
        /// set; a method owner offers unlinking only when a reference is set.
        /// </summary>
        public override List<MenuItem> MijnMenuOpties()
        {
            List<MenuItem> opties = new List<MenuItem>();
            if (m_CufRegelViewModel != null)
            {
                opties.Add(new MenuItem("Voer tekst in") { Command = VoerTekstInCommand });
                if (m_Variabele.Length > 0)
                    opties.Add(new MenuItem("Ontkoppel") { Command = OntkoppelCufCommand });
            }
            else if (m_ReferentieItem != null)
            {
                opties.Add(new MenuItem("Ontkoppel") { Command = OntkoppelCufCommand });
            }
            return opties;
        }

        /// <summary>
        /// Each get builds a new command. A Cuf-line owner unlinks by variable name, a method owner
        /// with the fixed value "UIT"; both paths then clear variable and reference.
        /// </summary>
        public RelayCommand OntkoppelCufCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        if (m_CufRegelViewModel != null)
                            m_CufRegelViewModel.OntkoppelVariabele(m_Variabele);
                        else
                            m_MethodeViewModel.OntkoppelVariabele("UIT");
                        m_Variabele = "";
                        m_ReferentieItem = null;
                        RaisePropertyChanged("Waarde");
                        RaisePropertyChanged("MenuOpties");
                    });
            }
        }
        /// <summary>
        /// Only switches to text mode; the text itself changes when Tekst is set.
        /// </summary>
        public RelayCommand VoerTekstInCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        TekstInvoer = true;
                        RaisePropertyChanged("TekstInvoer");
                    });
            }
        }
        public bool TekstInvoer { get; private set; }
        private string m_Tekst;
        public string Tekst
        {
            get
            {
                return m_Tekst;
            }
            set
            {
                if (Tekst != value)
                {
                    // An empty value leaves text mode and is stored without marking the Cuf
                    // changed.
                    if (value.Length == 0) { TekstInvoer = false; m_Tekst = value; RaisePropertyChanged("TekstInvoer"); }
                    else
                    {
                        if (!m_IsTekst)
                        {
                            double test;
                            // E.g. "abc" on a numeric element is rejected with a user message and
                            // the old text is kept; "Tekst" is still raised so the binding shows
                            // the kept value.
                            if (!double.TryParse(value, out test))
                                GebruikerBerichtEvent.Stuur("Opgegeven tekst is geen getal", null);
                            else
                            { m_Tekst = value; ZetCufGewijzigd(); }
                        }
                        else
                        {
                            m_Tekst = value;
                            ZetCufGewijzigd();
                        }
                        RaisePropertyChanged("Tekst");
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to whichever owner the constructor set.
        /// </summary>
        private void ZetCufGewijzigd()
        {
            if (m_MethodeViewModel != null)
                m_MethodeViewModel.ZetCufGewijzigd();
            else
                m_CufRegelViewModel.ZetCufGewijzigd();
        }
    }
}
