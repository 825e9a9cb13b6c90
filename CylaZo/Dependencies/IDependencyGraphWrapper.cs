using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoningInstantie;

namespace CylaZo.Dependencies
{
    /// <summary>
    /// Holds the active choices of one dwelling together with its neighbours and answers which
    /// options and materials are allowed.
    /// </summary>
    public interface IDependencyGraphWrapper
    {
        Woning WoningDefinitie { get; set; }
        ObservableDictionary<SiteReferentie, SiteReferentieWaarde> SiteReferentieWaardes { get; set; }
        ObservableDictionary<string, int> StramienParameterWaardes { get; set; }
        Typologie ActieveTypologie { get; set; }

        IDependencyGraph DependencyGraph { get; }

        /// <summary>
        /// Neighbours are wrappers of their own, so expressions can read the choices of the
        /// adjacent dwelling.
        /// </summary>
        IDependencyGraphWrapper LinkerBuur { get; set; }
        IDependencyGraphWrapper RechterBuur { get; set; }

        /// <summary>
        /// Zet de woningkeuzes, de site referentie waardes en de linkerbuur/rechterbuurkeuzes/typologie.
        /// </summary>
        /// <param name="woningChanges">Dictionary van eigen woning Urls en de te zetten waarde. De update wordt doorgaans uitgevoerd tijdens de evaluatie van de graaf. </param>
        /// <param name="defaultIfAbsent">Als true wordt bij Urls die niet in het dictionary voorkomen de default waarde ingevuld (NIET uit de deze keer meegegeven Dic halen!!!). </param>
        /// <param name="siteChanges">Dictionary van de site Urls en de te zetten waarde. De update wordt doorgaans uitgevoerd tijdens de evaluatie van de graaf. </param>
        /// <param name="linkerBuurTypologie">Typologie van de linker buur: heeft alleen zin als de linker buur geen IDW heeft. </param>
        /// <param name="linkerbuurChanges">Dictionary van de linkerbuur keuzes, alleen relevant als er geen IDW is opgegeven. </param>
        /// <param name="rechterBuurTypologie">Typologie van de rechter buur: heeft alleen zin als de rechter buur geen IDW heeft. </param>
        /// <param name="rechterbuurChanges">Dictionary van de rechterbuur keuzes, alleen relevant als er geen IDW is opgegeven. </param>
        void BatchUpdate(Dictionary<int, string> woningChanges, bool defaultIfAbsent = false,
            Dictionary<string, string> siteChanges = null, string linkerBuurTypologie = null,
            Dictionary<int, string> linkerbuurChanges = null, string rechterBuurTypologie = null,
            Dictionary<int, string> rechterbuurChanges = null, Dictionary<string, int> stramienChanges = null);

        /// <summary>
        /// Recomputes the active options that follow from a change to the given piece.
        /// </summary>
        void UpdateActieveOpties(Gebouwbrok source);

        void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate);
        /// <summary>
        /// With metUpdate false the choice is stored without recomputing dependent options.
        /// </summary>
        void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate = true);

        void ZetInitieleActieveToestand();

        void ZetActieveToestanden(ObservableDictionary<Gebouwbrok, ActieveToestand> actieveToestanden);
        Materiaal GeefActiefMateriaal(Materiaalbrok materiaalbrok);

        GebouwdeelOptie GeefActieveOptie(Gebouwdeel gebouwdeel);

        IEnumerable<Gebouwdeel> GeefActieveGebouwdelen(IEnumerable<Gebouwbrok> gebouwbrokken);

        ObservableDictionary<Gebouwbrok, ActieveToestand> GeefActieveToestanden();

        List<Gebouwdeel> GeefToegestaneGebouwdelen();
        List<Materiaalbrok> GeefToegestaneMateriaalbrokken();
        List<GebouwdeelOptie> GeefToegestaneOpties(Gebouwdeel gebouwdeel);
        IEnumerable<Materiaal> GeefToegestaneMaterialen(Materiaalbrok materiaalbrok, bool negeerParentToegestaan);

        /// <summary>
        /// Raise and lower are meant to be called in pairs around a batch of allowed-checks.
        /// </summary>
        void VerhoogToegestaanCacheNivo();
        void VerlaagToegestaanCacheNivo();
        void MaakDefaultsActief();


        /// <summary>
        /// The history set holds what is already being evaluated; the string side of the result
        /// carries a message instead of a value.
        /// </summary>
        Either<string, bool> IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis);

        Either<string, bool> IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan, HashSet<string> geschiedenis);

        Either<string, bool> IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis);

        Either<string, bool> IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis);

        Either<string, bool> IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis);

        /// <summary>
        /// Evaluates an expression in the context of a piece and option; isVereist marks the
        /// expression as required.
        /// </summary>
        Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist,
            HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false);
    }
}
