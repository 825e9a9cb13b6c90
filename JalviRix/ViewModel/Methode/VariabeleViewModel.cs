/*
 * Edits one method variable and the reference it is bound to. The constructor fills name, type,
 * direction and the indicator list and picks a starting indicator index.
 * ZetGeselecteerdeReferentie stores the chosen item and rebuilds the display name, and IsGewijzigd
 * compares that choice with the method's stored mapping. OpslaanInModel writes the choice back by
 * removing, updating or adding a mapping, and marks the method and its variables as changed.
 * Setting the indicator index or the selection calls MethodeViewModel.ControleerGewijzigd.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using JalviRix.BouwModel;
using DhObject;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Methode
{
    public class VariabeleViewModel : VullenViewModelBase
    {
        private string _ReferentieNaamBasis = "";
        private string _ReferentieNaamPrefix = "";
        private string _ReferentieNaamPostfix = "";
        private string _Naam;
        private string _ReferentieWaarde = "";
        private List<String> m_IndicatieLijst;
        private int _IndicatieIndex;
        private ReferentieItemViewModel m_GeselecteerdItem;
        private string _Type;

        /// <summary>
        /// Built from three parts whose setters also raise ReferentieNaam; prefix "A.B: ", basis
        /// "X" and postfix " (Y)" give "A.B: X (Y)".
        /// </summary>
        public string ReferentieNaam
        {
            get
            {
                return ReferentieNaamPrefix +  ReferentieNaamBasis + ReferentieNaamPostfix;
            }
        }

        public string  ReferentieNaamBasis
        {
            get { return _ReferentieNaamBasis; }
            set
            {
                _ReferentieNaamBasis = value; 
                this.RaisePropertyChanged("ReferentieNaamBasis");
                this.RaisePropertyChanged("ReferentieNaam");
            }
        }

        public string ReferentieNaamPrefix
        {
            get { return _ReferentieNaamPrefix; }
            set
            {
                _ReferentieNaamPrefix = value;
                this.RaisePropertyChanged("ReferentieNaamPrefix");
                this.RaisePropertyChanged("ReferentieNaam");
            }
        }

        public string ReferentieNaamPostfix
        {
            get { return _ReferentieNaamPostfix; }
            set
            {
                _ReferentieNaamPostfix = value;
                this.RaisePropertyChanged("ReferentieNaamPostfix");
                this.RaisePropertyChanged("ReferentieNaam");
            }
        }

        public string ReferentieWaarde
        {
            get { return _ReferentieWaarde; }
            set 
            {  
                _ReferentieWaarde = value; 
                this.RaisePropertyChanged("ReferentieWaarde");
            }
        }

        public bool IsInvoer { get; private set; }

        public string Richting
        {
            get
            {
                // Shows "<-" for input variables and "->" for output variables.
                return IsInvoer ? "<-" : "->";
            }
        }

        public string Naam
        {
            get { return _Naam; }
            set  { _Naam = value;  this.RaisePropertyChanged("Naam"); }
        }

        /// <summary>
        /// The name stays editable only when there is no variable or the method is a DhMethodeEval.
        /// </summary>
        public bool NaamReadOnly { get; private set; }

        public List<String> IndicatieLijst
        {
            get { return m_IndicatieLijst; }
            private set
            {
                m_IndicatieLijst = value;
                this.RaisePropertyChanged("IndicatieLijst");
            }
        }

        public int IndicatieIndex
        {
            get { return _IndicatieIndex; }
            set
            {
                _IndicatieIndex = value;
                this.RaisePropertyChanged("IndicatieIndex");
                // Called on every set, including those made by the constructor, so
                // MethodeViewModel must already be assigned.
                this.MethodeViewModel.ControleerGewijzigd();
                // Raised because the Type getter depends on the selected indicator.
                this.RaisePropertyChanged("Type");
            }
        }

        public string Type
        {
            get
            {
                // An indicator string containing the lowercase "bereik" overrides the stored type
                // with "Bereik".
                if (IndicatieLijst != null && IndicatieIndex < IndicatieLijst.Count && IndicatieLijst[IndicatieIndex].Contains("bereik"))
                    return "Bereik";
                return _Type;
            }
            protected set
            {
                _Type = value;
                this.RaisePropertyChanged("Type");
            }
        }

        public MethodeViewModel MethodeViewModel { get; private set; }

        public bool IsGewijzigd(DhItem item)
        {
            // A method missing for the item always counts as changed.
            if (this.MethodeViewModel.GeefMethodeVanItem(item) == null)
                return true;
            DhRelatieveReferentie mapping =
                this.MethodeViewModel.GeefMethodeVanItem(item).Mapping[Naam] as DhRelatieveReferentie;
            if (mapping == null || m_GeselecteerdItem == null)
            {
                // Changed exactly when only one of mapping and selection is missing; both missing
                // gives false.
                return !((mapping == null) == (m_GeselecteerdItem == null));
            }
            // With both present, the reference path is compared first, then the item id, then the
            // indicator name; the first difference counts as a change.
            Referentie ovmR = m_GeselecteerdItem.GeefObjectViewModel().GeefRelatieveReferentie();
            Referentie mappingR = Referentie.Maak(mapping);
            if (!ovmR.IsGelijkeReferentie(mappingR))
                return true;
            if (mapping.ItemId != m_GeselecteerdItem.Guid)
                return true;
            String selectedIndicatie = IndicatieLijst[IndicatieIndex];
            if (!mapping.GeefIndicatieNaam().Equals(selectedIndicatie))
                return true;
            return false;
        }

        public VariabeleViewModel(MethodeViewModel methodeViewModel, DhMethode methode,
            Items.WaardeProvider.WaardeProvider provider,
            DhBasisVariabele var, Referentie prmReferentie, bool isUitVariabele)
        {
            // Assigned first because the IndicatieIndex setter used later in this constructor
            // calls MethodeViewModel.ControleerGewijzigd.
            this.MethodeViewModel = methodeViewModel;
            IsInvoer = !isUitVariabele;
            Type = "";
            Naam = "";
            NaamReadOnly = false;
            if (var != null)
            {
                Naam = var.Naam;
                NaamReadOnly = !(methode is DhMethodeEval);
            }
            m_GeselecteerdItem = null;
            if (var != null)
            {
                Type = DhWaarde.TypeToString(var.WaardeType);
                eItemWaardeType wt = var.WaardeType;
            }

            // The list is built from DhOnbepaald, with only the direction varying, and is rebuilt
            // the same way in ZetGeselecteerdeReferentie.
            IndicatieLijst = DhRelatieveReferentie.GeefIndicatieStrings(eItemWaardeType.DhOnbepaald, !IsInvoer);
            if (prmReferentie != null)
            {
                ReferentieNaamBasis = prmReferentie.Naam;
            }

            if (prmReferentie != null)
            {
                String indicatie = prmReferentie.DhReferentie.GeefIndicatieNaam();
                // Takes the indicator stored in the reference; an indicator not in the list falls
                // back to index 0.
                IndicatieIndex = IndicatieLijst.IndexOf(indicatie);
                if (IndicatieIndex == -1)
                {
                    IndicatieIndex = 0;
                }
            }
            else
            {
                bool alleenWaarde = false;
                if (var != null)
                {
                    // Without a reference, a variable the method binds to a value only starts on
                    // the value indicator, if the list has it; otherwise index 0 is used.
                    alleenWaarde = methode.KoppelAanAlleenWaarde(var);
                }
                if (alleenWaarde)
                {
                    IndicatieIndex = IndicatieLijst.IndexOf(DhRelatieveReferentie.WaardeIndicatieNaarString(eRefWaardeIndicatie.WaardeIndicatie));
                    if (IndicatieIndex == -1)
                    {
                        IndicatieIndex = 0;
                    }
                }
                else
                {
                    IndicatieIndex = 0;
                }
            }

        }

        public RelayCommand VariabeleVerwijderenCommand
        {
            get
            {
                // A new command is created on each get; running it removes this variable from the
                // method's list.
                return new RelayCommand(() => { MethodeViewModel.Variabelen.Remove(this); });
            }
        }

        public void OpslaanInModel(DhItem item)
        {
            DhRelatieveReferentie newMapping = null;
            DhMethode methode = MethodeViewModel.GeefMethodeVanItem(item);

            DhRelatieveReferentie oldMapping = methode.Mapping[Naam] as DhRelatieveReferentie;
            Referentie oldR = Referentie.Maak(oldMapping);
            Referentie selectedRef = null;

            // No selection means the variable refers to the object itself: any mapping for the
            // name is removed and the variable is created if absent.
            if (m_GeselecteerdItem == null)
            {
                // Het object staat in relatie tot zichzelf
                if (methode.Mapping[Naam] != null)
                {
                    methode.Mapping.RemoveAt(Naam);
                    methode.Mapping.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }

                if (methode.Variabelen[Naam] == null)
                {
                    DhBasisVariabele v = new DhBasisVariabele();
                    v.Ouder = methode.Variabelen;
                    v.Naam = Naam;
                    methode.Variabelen.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    methode.Variabelen.Add(v);
                }
            }
            else
            {
                selectedRef = m_GeselecteerdItem.GeefObjectViewModel().GeefRelatieveReferentie();
                newMapping = selectedRef.DhReferentie;

                // Same reference: the existing mapping is updated in place with the item id and
                // indicator.
                if (oldR.IsGelijkeReferentie(selectedRef))
                {
                    // De referentie is niet gewijzigd
                    // Alleen de gerefereerde ConstructieObject eventueel nog wijzigen.
                    // de type en variabele-naam blijven gelijk
                    oldMapping.ItemId = m_GeselecteerdItem.Guid;
                    var indicatieString = IndicatieLijst[IndicatieIndex];
                    oldMapping.ZetIndicatieNaam(indicatieString);
                    // geen change flag gezet daar dit intern wordt afgehandeld
                }
                else
                {
                    // Hele mapping nieuw opvoeren
                    newMapping = selectedRef.DhReferentie.Copy() as DhRelatieveReferentie;
                    newMapping.ItemId = m_GeselecteerdItem.Guid;
                    var indicatieString = IndicatieLijst[IndicatieIndex];
                    newMapping.ZetIndicatieNaam(indicatieString);

                    // Replaces an existing mapping for the name, or adds a new DhItemMapping from
                    // the name to the copy.
                    if (methode.Mapping[Naam] != null)
                    {
                        methode.Mapping[Naam] = newMapping;
                    }
                    else
                    {
                        DhItemMapping im = new DhItemMapping();
                        im.Bron = Naam;
                        im.Doel = newMapping;
                        methode.Mapping.Add(im);
                    }

                    if (methode.Variabelen[Naam] == null)
                    {
                        DhBasisVariabele v = new DhBasisVariabele();
                        v.Ouder = methode.Variabelen;
                        v.Naam = Naam;
                        methode.Variabelen.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        methode.Variabelen.Add(v);
                    }
                }
            }
            // Runs for every branch, so saving always marks the variables and the method as
            // changed.
            methode.Variabelen.WijzigStatus = eWijzigStatus.DhGewijzigd;
            methode.Variabelen[Naam].Waarde = null; // Bij import kan een error op deze variabele staan uit de vorige methode
            methode.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        }

        public ReferentieObjectViewModel GeefReferentieObject()
        {
            // Returns null when nothing is selected; otherwise it returns the tree node that owns
            // the selected item.
            return m_GeselecteerdItem != null ? m_GeselecteerdItem.GeefObjectViewModel() : null;
        }

        public ReferentieItemViewModel GeefReferentieItem()
        {
            return m_GeselecteerdItem;
        }


        public void ZetGeselecteerdeReferentie(ReferentieItemViewModel refItem)
        {
            m_GeselecteerdItem = refItem;
            eItemWaardeType eis = eItemWaardeType.DhOnbepaald;

            if (m_GeselecteerdItem != null)
            {
                ReferentieWaarde = m_GeselecteerdItem.Waarde;
                Type = DhWaarde.TypeToString(m_GeselecteerdItem.WaardeType);
                // The prefix is the node's dotted path, such as "Gevel.Raam", which becomes
                // "Gevel.Raam: " below.
                ReferentieNaamPrefix = m_GeselecteerdItem.GeefObjectViewModel().VolledigeNaam();
                ReferentieNaamBasis = m_GeselecteerdItem.ItemNaam;
                ReferentieNaamPostfix = m_GeselecteerdItem.BotNaam;

                // For the current object, the prefix and postfix are dropped so only the item name
                // shows.
                if (ReferentieNaamPrefix == "Huidig object")
                {
                    ReferentieNaamPrefix = "";
                    ReferentieNaamPostfix = "";
                }

                if (ReferentieNaamPrefix.Length > 0)
                {
                    ReferentieNaamPrefix += ": ";
                }

                // Wraps a non-empty postfix in brackets; BotNaam "B1" becomes " (B1)".
                if (ReferentieNaamPostfix.Length > 0)
                {
                    ReferentieNaamPostfix = " (" + ReferentieNaamPostfix + ")";
                }
            }
            else
            {
                ReferentieWaarde = "";
                Type = DhWaarde.TypeToString(eItemWaardeType.DhOnbepaald);
                ReferentieNaamBasis = "";
            }

            // eis is still DhOnbepaald here, so the list matches the constructor's; IndicatieIndex
            // is left as it was.
            IndicatieLijst = DhRelatieveReferentie.GeefIndicatieStrings(eis, !IsInvoer);

            this.MethodeViewModel.ControleerGewijzigd();

        }

    }
}
