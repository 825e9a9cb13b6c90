/*
 * Builds the model for the dialog that settles a conflict between a group feature and the features
 * of the building objects it applies to. Every factory goes through MaakIntern. MaakIntern lists
 * the objects by name, names the series after the group feature and picks a default OplossingType
 * string. The language-rule and delete variants then hide the choice. The dialog binds
 * OplossingType as text, and Oplossing holds Annuleren until OnOkCommand parses that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhBasisUI;
using JalviRix.BouwModel;
using DhGebouwModel;

namespace JalviRix.ViewModel.Dialogen
{

    /// <summary>
    /// One row in the dialog's object list; it carries only the building object's name.
    /// </summary>
    public class GroepskenmerkConflictBouwObjectViewModel
    {
        public string Naam { get; set; }
    }

    public class GroepskenmerkConflictViewModel : DialoogViewModel
    {
        public enum GroepskenmerkConflictOplossing
        {
            Annuleren
            , MerkSerie
            , KenmerkenNietOverschrijven
            , KenmerkenOverschrijven
            , KenmerkenVullen
        }



        /// <summary>
        /// Reads Annuleren unless OnOkCommand has run, so a caller can tell whether the dialog was
        /// confirmed.
        /// </summary>
        public GroepskenmerkConflictOplossing Oplossing { get; private set; }

        public String MerkSerieNaam { get; set; }

        
        /// <summary>
        /// Holds an enum member name as a string so the dialog can bind to it directly.
        /// </summary>
        public String OplossingType { get; set; }

        public List<GroepskenmerkConflictBouwObjectViewModel> BouwObjecten { get; set; }

        /// <summary>
        /// The default choice: non-unique features force MerkSerie and leave no choice; otherwise
        /// existing values default to not overwriting, and empty features default to filling.
        /// </summary>
        public static GroepskenmerkConflictViewModel Maak(DeelObject groepskenmerk, List<BouwObject> bouwobjecten, bool erZijnGevuldeKenmerken, bool erZijnNietUniekeKenmerken)
        {
            return MaakIntern(groepskenmerk, bouwobjecten, erZijnGevuldeKenmerken, erZijnNietUniekeKenmerken);
        }

        internal static GroepskenmerkConflictViewModel MaakVoorTaalRegel(DeelObject groepskenmerk, List<BouwObject> bouwobjecten)
        {
            // With both flags false, MaakIntern defaults to KenmerkenVullen, and hiding the choice
            // leaves that as the outcome.
            GroepskenmerkConflictViewModel vm = MaakIntern(groepskenmerk, bouwobjecten, false, false);
            vm.HeeftKeuzemogelijkheid = false;
            return vm;
        }        
        
        public static GroepskenmerkConflictViewModel MaakVoorVerwijderen(DeelObject groepskenmerk, List<BouwObject> bouwobjecten)
        {
            GroepskenmerkConflictViewModel vm = MaakIntern(groepskenmerk, bouwobjecten, false, false);
            vm.ActieNaam = "Verwijderen";
            vm.HeeftKeuzemogelijkheid = false;
            // This replaces the KenmerkenVullen default set by MaakIntern, so confirming a delete
            // yields MerkSerie.
            vm.OplossingType = GroepskenmerkConflictOplossing.MerkSerie.ToString();
            return vm;
        }

        public bool HeeftKeuzemogelijkheid { get; private set; }

        public bool HeeftNietUniekeKenmerken { get; private set; }

        public bool HeeftKenmerkWaarden { get; private set; }

        public string ActieNaam { get; private set; }

        /// <summary>
        /// heeftWaarden sets both the default choice and HeeftKenmerkWaarden.
        /// </summary>
        private static GroepskenmerkConflictViewModel MaakIntern(DeelObject groepskenmerk, List<BouwObject> bouwobjecten, bool heeftWaarden, bool erZijnNietUniekeKenmerken)
        {
            GroepskenmerkConflictViewModel result = new GroepskenmerkConflictViewModel();
            result.BouwObjecten = new List<GroepskenmerkConflictBouwObjectViewModel>();
            // Duplicate building objects are listed only once.
            foreach (BouwObject bo in bouwobjecten.Distinct())
            {
                GroepskenmerkConflictBouwObjectViewModel boVM = new GroepskenmerkConflictBouwObjectViewModel();
                boVM.Naam = bo.Naam;
                result.BouwObjecten.Add(boVM);
            }
            result.MerkSerieNaam = groepskenmerk.Naam;
            result.Oplossing = GroepskenmerkConflictOplossing.Annuleren;
            // Non-unique features take precedence: with both flags true the default is MerkSerie,
            // not KenmerkenNietOverschrijven.
            if (erZijnNietUniekeKenmerken)
                result.OplossingType = GroepskenmerkConflictOplossing.MerkSerie.ToString();
            else if (heeftWaarden)
                result.OplossingType = GroepskenmerkConflictOplossing.KenmerkenNietOverschrijven.ToString();
            else
                result.OplossingType = GroepskenmerkConflictOplossing.KenmerkenVullen.ToString();
            result.HeeftKenmerkWaarden = heeftWaarden;
            result.HeeftNietUniekeKenmerken = erZijnNietUniekeKenmerken;
            // OK is enabled from the start because every path above sets a valid default.
            result.KanOk = true;
            result.HeeftKeuzemogelijkheid = !erZijnNietUniekeKenmerken;
            // Only MaakVoorVerwijderen replaces this action name afterwards.
            result.ActieNaam = "Vullen";
            return result;
        }

        protected override bool OnOkCommand()
        {
            // OplossingType is bound to the dialog and must hold one of the enum names exactly, or
            // Parse throws.
            Oplossing = (GroepskenmerkConflictOplossing)(Enum.Parse(typeof(GroepskenmerkConflictOplossing), OplossingType));
            return true;
        }
    }
}
