/*
 * Static helpers that classify instances of a building model and walk its parent-to-child links.
 * Most public checks compare GeefInstantieType with one class (RUG, RU, CON, BD, OD or
 * SfeerFenomeen) and return false for any other class. When the class matches, they ask the model
 * for the instance's deel-object strings and pass them to a private overload that compares
 * lowercased labels. Collection methods reuse these checks to gather zones, rooms, frames, glass
 * surfaces, fire compartments and installation systems. The class holds only relation names and
 * fixed Guid fields; a few methods write to the model, the rest only read.
 */
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhGebouwModel;
using TorleVel;
using DhObject;
using FenteNia;
using FenleRex;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;
using Dh3DViewer;
using Dh2DViewer;
using BelvoRia;
using DhDocument;
using DhAfbeeldstijl;
using Common.Logging;
namespace CYMELIA
{
    /// <summary>
    /// Every member is static and every operation takes the DhInstantiesModel as an argument, so
    /// calls need no set-up and can be made in any order.
    /// </summary>
    public class GebouwModelDataExtractor
    {
        // Constanten
        // -----------------------------------------------------------------------------------
        private const string cVerwarmdEigenschap = "verwarmd";

        // Relaties tussen opwekkers
        private const string cRelatieOpwekkerPreferent = "opwekkingstoestel, preferent";
        /// <summary>
        /// Relation names handed to BepaalOpwekker by the heating, tap-water and cooling wrappers.
        /// The general preferent relation above is the fallback, asked only when the specific
        /// relation yields no part.
        /// </summary>
        private const string cRelatieOpwekkerVerwarming = "opwekkingstoestel preferent, verwarmen";
        private const string cRelatieOpwekkerTapwater = "opwekkingstoestel preferent, tapwater";
        private const string cRelatieOpwekkerKoeling = "opwekkingstoestel preferent, koelen";

        // Relaties tussen een ventilatiesysteem en de ventilatiecomponenten
        private const string cRelatieVentilatieMechToeCent = "mechanische luchttoevoer";
        /// <summary>
        /// Relation names read by BepaalVentilatorIds. The four supply and extract relations give
        /// parts directly; cRelatieWTWCentraal is followed one level further through
        /// cRelatieVentilatoren, and only the sub-parts found there are collected.
        /// </summary>
        private const string cRelatieVentilatieMechAfCent = "mechanische luchtafvoer";
        private const string cRelatieVentilatieMechToeDec = "decentrale mechanische luchttoevoer";
        private const string cRelatieVentilatieMechAfDec = "decentrale mechanische luchtafvoer";
        private const string cRelatieWTWCentraal = "WTW centraal";
        private const string cRelatieVentilatoren = "ventilatoren";

        // Relatie tussen een Systeem en zonne-energiesysteem
        private const string cRelatieZonneEnergieSysteem = "zonne-energiesysteem";

        // Belemmering
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een belemmering is.
        /// </summary>
        public static bool IsBelemmering(DhInstantiesModel gebouwModel, Guid BelemmeringId)
        {
            // Only SfeerFenomeen instances carry a Soort and Kenmerk pair; for any other class
            // false comes back without asking the model for deel objects.
            if (gebouwModel.GeefInstantieType(BelemmeringId) == DhDbKlasseEnum.SfeerFenomeen)
            {
                string Soort = "";
                string Kenmerk = "";
                gebouwModel.GeefSfeerFenomeenDeelObjecten(BelemmeringId, out Soort, out Kenmerk);
                // The string overload holds the label test, so only that one place needs to change
                // if the label changes.
                return IsBelemmering(Soort, Kenmerk);
            }
            return false;
        }

        private static bool IsBelemmering(string Soort, string Kenmerk)
        {
            // Kenmerk is not used; the match is exact after lowercasing, so "Belemmering" matches
            // but "belemmering x" does not.
            return Soort.ToLower() == "belemmering";
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een overstek is.
        /// </summary>
        public static bool IsOverstek(DhInstantiesModel gebouwModel, Guid teMetenInstantieId)
        {
            // Same shape as IsBelemmering, but the label test is written inline instead of in a
            // string overload.
            if (gebouwModel.GeefInstantieType(teMetenInstantieId) == DhDbKlasseEnum.SfeerFenomeen)
            {
                string Soort, Kenmerk;
                gebouwModel.GeefSfeerFenomeenDeelObjecten(teMetenInstantieId, out Soort, out Kenmerk);
                // Exact match after lowercasing; an overstek and a belemmering are told apart only
                // by this Soort label.
                return Soort.ToLower() == "overstek";
            }
            return false;
        }
        // Gebruiksfunctie
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een gebruiksfunctie is.
        /// </summary>
        public static bool IsGebruiksfunctie(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            // Unlike most checks here, the lookup runs inside try/catch, so any exception from
            // GeefRuimtegroepDeelObjecten or from the string test yields false instead of reaching
            // the caller.
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";
                try
                {
                    gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                    return IsGebruiksfunctie(Soort, SoortType, Kenmerk);
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        private static bool IsGebruiksfunctie(string Soort, string SoortType, string Kenmerk)
        {
            // True when Soort equals one of twelve gebruiksfunctie labels. SoortType and Kenmerk
            // are ignored, so every subtype (for example a gezondheidszorgfunctie met bedgebied)
            // also passes through its Soort. "bouwwerk geen gebouw zijnde" is not among the twelve
            // labels.
            return Soort.ToLower() == "bijeenkomstfunctie" ||
                   Soort.ToLower() == "celfunctie" ||
                   Soort.ToLower() == "gemeenschappelijke functie" ||
                   Soort.ToLower() == "gezondheidszorgfunctie" ||
                   Soort.ToLower() == "industriefunctie" ||
                   Soort.ToLower() == "kantoorfunctie" ||
                   Soort.ToLower() == "logiesfunctie" ||
                   Soort.ToLower() == "onderwijsfunctie" ||
                   Soort.ToLower() == "overige gebruiksfunctie" ||
                   Soort.ToLower() == "sportfunctie" ||
                   Soort.ToLower() == "winkelfunctie" ||
                   Soort.ToLower() == "woonfunctie";
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een woonfunctie is.
        /// </summary>
        public static bool IsWoonfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            // No try/catch here, unlike IsGebruiksfunctie, so an exception from the model lookup
            // reaches the caller.
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw, Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                return IsWoonfunctie(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        private static bool IsWoonfunctie(string soort, string type, string kenmerk)
        {
            // Only soort decides; type and kenmerk are taken so that the signature matches the
            // other string overloads.
            return soort.ToLower() == "woonfunctie";
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een bijeenkomstfunctie is.
        /// </summary>
        public static bool IsBijeenkomstfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            // Any bijeenkomstfunctie passes, whatever its SoortType, so this is also true for
            // every group that IsBijeenkomstfunctieKinderopvang accepts.
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Only Soort is compared; SoortType, Opbouw and Kenmerk are read but do not affect
                // the result.
                return Soort.ToLower() == "bijeenkomstfunctie";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een bijeenkomstfunctie kinderopvang is.
        /// </summary>
        public static bool IsBijeenkomstfunctieKinderopvang(DhInstantiesModel gebouwModel, Guid RuimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // The string overload adds a SoortType condition on top of the Soort test.
                return IsBijeenkomstfunctieKinderopvang(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        private static bool IsBijeenkomstfunctieKinderopvang(string Soort, string SoortType, string Kenmerk)
        {
            // SoortType is tested with Contains, so a longer type text that includes "voor
            // kinderopvang" in any case still qualifies, while a Soort other than
            // bijeenkomstfunctie never does.
            return Soort.ToLower() == "bijeenkomstfunctie" && SoortType.ToLower().Contains("voor kinderopvang");
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een celfunctie is.
        /// </summary>
        public static bool IsCelfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Requires an empty SoortType, so a celfunctie with any subtype, such as "gelegen
                // in cellengebouw", is false here. That case is true only in
                // IsCelfunctieGelegenInCellenGebouw, so the two checks never agree on one group.
                return Soort.ToLower() == "celfunctie" && SoortType.ToLower() == "";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een celfunctie is gelegen in cellengebouw.
        /// </summary>
        public static bool IsCelfunctieGelegenInCellenGebouw(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Exact match on the lowercased type; extra text around the label makes it false,
                // unlike the Contains test used for kinderopvang.
                return Soort.ToLower() == "celfunctie" && SoortType.ToLower() == "gelegen in cellengebouw";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een gezondheidszorgfunctie is.
        /// </summary>
        public static bool IsGezondheidszorgfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Any gezondheidszorgfunctie passes, with or without bedgebied;
                // IsGezondheidszorgfunctieMetBedgebied is the narrower test.
                return Soort.ToLower() == "gezondheidszorgfunctie";
            }
            return false;
        }

        // Gezondheidszorg functie met bedgebied
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een gezondheidszorgfunctie met bedgebied is.
        /// </summary>
        public static bool IsGezondheidszorgfunctieMetBedgebied(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Both labels must match exactly after lowercasing; a type such as "met bedgebied
                // (x)" fails.
                return Soort.ToLower() == "gezondheidszorgfunctie" && SoortType.ToLower() == "met bedgebied";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een onderwijsfunctie is.
        /// </summary>
        public static bool IsOnderwijsfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Every onderwijsfunctie passes regardless of type, including the basisonderwijs
                // variant checked below.
                return Soort.ToLower() == "onderwijsfunctie";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een onderwijsfunctie basisonderwijs is.
        /// </summary>
        public static bool IsOnderwijsfunctieBasisonderwijs(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // The type must be exactly "voor het basisonderwijs" after lowercasing; other
                // onderwijs types return false here.
                return Soort.ToLower() == "onderwijsfunctie" && SoortType.ToLower() == "voor het basisonderwijs";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een kantoorfunctie is.
        /// </summary>
        public static bool IsKantoorfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Only Soort is compared, so every kantoorfunctie subtype passes.
                return Soort.ToLower() == "kantoorfunctie";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een Liteindustrie is.
        /// </summary>

        public static bool IsLichteIndustiefunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // The string overload requires both the industriefunctie Soort and a type that
                // mentions lichte industrie.
                return IsLichteIndustiefunctie(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        private static bool IsLichteIndustiefunctie(string soort, string type, string kenmerk)
        {
            // Type is matched with Contains. Example: type "Lichte industrie" lowercases to
            // "lichte industrie" and passes, while Soort "industriefunctie" with an empty type
            // fails.
            return soort.ToLower() == "industriefunctie" && type.ToLower().Contains("lichte industrie");
        }

        // ----------------------------------------------------------------------------------------

        public static bool IsOverigegebruiksfunctie(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Delegates to the string overload, which looks at soort only.
                return IsOverigegebruiksfunctie(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        private static bool IsOverigegebruiksfunctie(string soort, string type, string kenmerk)
        {
            // Exact label; the same label is one of the twelve accepted by IsGebruiksfunctie.
            return soort.ToLower() == "overige gebruiksfunctie";
        }

        // ----------------------------------------------------------------------------------------

        public static bool IsBouwwerkGeenGebouwZijnde(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            if (gebouwModel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw;
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Delegates to the string overload; the RUG class check keeps other classes out.
                return IsBouwwerkGeenGebouwZijnde(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        private static bool IsBouwwerkGeenGebouwZijnde(string soort, string type, string kenmerk)
        {
            // This label is not among the twelve in IsGebruiksfunctie, so such a group never
            // counts as a gebruiksfunctie.
            return soort.ToLower() == "bouwwerk geen gebouw zijnde";
        }

        // ----------------------------------------------------------------------------------------

        public static bool IsOmgeving(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out type, out opbouw, out kenmerk);
                // Any RUG whose soort passes the prefix test counts; type and kenmerk are ignored.
                return IsOmgeving(soort, type, kenmerk);
            }
            return false;
        }

        private static bool IsOmgeving(string soort, string type, string kenmerk)
        {
            // StartsWith, so every soort that begins with "omgeving" matches, including "omgeving
            // (buiten perceel)"; IsOmgevingBuitenPerceel is a narrower case of this test.
            return (soort.ToLower().StartsWith("omgeving"));
        }

        // ----------------------------------------------------------------------------------------

        public static bool IsOmgevingBuitenPerceel(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out type, out opbouw, out kenmerk);
                // Same lookup as IsOmgeving, with a longer prefix in the string overload.
                return IsOmgevingBuitenPerceel(soort, type, kenmerk);
            }
            return false;
        }

        private static bool IsOmgevingBuitenPerceel(string soort, string type, string kenmerk)
        {
            // Any soort that starts with this exact prefix passes, and every such group also
            // passes IsOmgeving.
            return (soort.ToLower().StartsWith("omgeving (buiten perceel)"));
        }

        // ----------------------------------------------------------------------------------------

        public static bool IsGBO(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out type, out opbouw, out kenmerk);
                // The GBO test is used by GeefGebouwRekenzones and GeefGebouwKlimatiseringszones
                // to pick the groups they descend into.
                return IsGBO(soort, type, kenmerk);
            }
            return false;
        }

        private static bool IsGBO(string soort, string type, string kenmerk)
        {
            // Soort must start with "oppervlakte nen 2580", and the type must be empty or contain
            // "gebruiksoppervlakte nen 2580". Example: soort "Oppervlakte NEN 2580" with type ""
            // passes, and with type "bruto" it fails.
            return ((soort.ToLower().StartsWith("oppervlakte nen 2580")) && (type.ToLower() == "" || type.ToLower().Contains("gebruiksoppervlakte nen 2580")));
        }

        // Klimatiseringszone
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een Klimatiseringszone is.
        /// </summary>
        public static bool IsKlimatiseringszone(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Both Soort and SoortType are needed, because the rekenzone check below uses the
                // same Soort.
                return IsKlimatiseringszone(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsKlimatiseringszone(string Soort, string SoortType, string Kenmerk)
        {
            // Klimatiseringszone and rekenzone share Soort "energieprestatiegroep" and differ only
            // by SoortType.
            return Soort.ToLower() == "energieprestatiegroep" &&
                   SoortType.ToLower() == "klimatiseringszone";
        }

        // Rekenzone
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een Rekenzone is.
        /// </summary>
        public static bool IsRekenzone(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // Same lookup as IsKlimatiseringszone; only the expected SoortType differs.
                return IsRekenzone(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsRekenzone(string Soort, string SoortType, string Kenmerk)
        {
            // Exact match on both fields after lowercasing.
            return Soort.ToLower() == "energieprestatiegroep" &&
                   SoortType.ToLower() == "rekenzone";
        }

        //
        // Verblijfsgebied
        //

        /// <summary>
        /// Bepaal of het opgegeven instantieId een bouwbesluitgebied is: verblijfsgebied of voor slapen
        /// </summary>
        public static bool IsVerblijfsgebied(DhInstantiesModel gebouwModel, Guid verblijfsgebiedId)
        {
            if (gebouwModel.GeefInstantieType(verblijfsgebiedId) == DhDbKlasseEnum.RUG)
            {
                string Soort, Type, Kenmerk, Opbouw = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(verblijfsgebiedId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Opbouw is passed on as well, though the string test uses only Soort and Type.
                return IsVerblijfsgebied(Soort, Type, Opbouw, Kenmerk);
            }
            return false;
        }
        private static bool IsVerblijfsgebied(string Soort, string Type, string Opbouw, string Kenmerk)
        {
            // Two types count: "verblijfsgebied" and "voor slapen". Both require Soort
            // "bouwbesluitgebied", the same Soort that IsRestgebied pairs with type "restgebied".
            return Soort.ToLower() == "bouwbesluitgebied" &&
                   (Type.ToLower() == "verblijfsgebied" || Type.ToLower() == "voor slapen");
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een Restgebied is.
        /// </summary>
        public static bool IsRestgebied(DhInstantiesModel gebouwModel, Guid verblijfsgebiedId)
        {
            if (gebouwModel.GeefInstantieType(verblijfsgebiedId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimtegroepDeelObjecten(verblijfsgebiedId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Opbouw is read but not passed on; the string overload looks at soort and type
                // only.
                return IsRestgebied(Soort, Type, Kenmerk);
            }
            return false;
        }
        private static bool IsRestgebied(string soort, string type, string kenmerk)
        {
            // Exact match on both labels after lowercasing.
            return soort.ToLower() == "bouwbesluitgebied" &&
                   type.ToLower() == "restgebied";
        }

        /// <summary>
        /// Only the direct sub-groups from GeefRuimtegroepSubRuimtegroepen are scanned, so
        /// restgebieden deeper in the tree are not collected. The result keeps the model's list
        /// order and is empty when nothing matches.
        /// </summary>
        public static DhBasisGuidLijst GeefRestgebieden(DhInstantiesModel gebouwModel, Guid gebruiksfunctieId)
        {
            DhBasisGuidLijst IdsDieVolgensBouwbesluitMoetenWordengecontroleerd = new DhBasisGuidLijst();
            DhBasisGuidLijst idLijst = gebouwModel.GeefRuimtegroepSubRuimtegroepen(gebruiksfunctieId);

            for (int i = 0; i < idLijst.Count; i++)
            {
                // Each candidate goes through the id-based IsRestgebied, which also checks that it
                // is a RUG instance.
                if (IsRestgebied(gebouwModel, idLijst[i]))
                {
                    IdsDieVolgensBouwbesluitMoetenWordengecontroleerd.Add(idLijst[i]);
                }
            }

            return IdsDieVolgensBouwbesluitMoetenWordengecontroleerd;
        }

        //
        // Ruimte - alle basisruimtes
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een ruimte is.
        /// </summary>
        public static bool IsRuimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            // Rooms are the RU class; the strings come from GeefRuimteDeelObjecten, not the group
            // variant.
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";

                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out soort, out type, out opbouw, out kenmerk);
                // Only Soort decides in the string overload; type and kenmerk are passed for a
                // uniform signature.
                return IsRuimte(soort, type, kenmerk);
            }
            return false;
        }
        private static bool IsRuimte(string Soort, string SoortType, string Kenmerk)
        {
            // Unlike most checks here, this uses Equals with CurrentCultureIgnoreCase instead of
            // ToLower. Seven Soort labels count. Soort "buiten", used by IsBuiten, is not among
            // them, so those rooms fail this test and are skipped by IsVertrek, IsOverigeRuimte
            // and IsZolder.
            return Soort.Equals("verblijfsruimte", StringComparison.CurrentCultureIgnoreCase) ||
                   Soort.Equals("technische ruimte", StringComparison.CurrentCultureIgnoreCase)||
                   Soort.Equals("verkeersruimte",StringComparison.CurrentCultureIgnoreCase)||
                   Soort.Equals("sanitaire ruimte", StringComparison.CurrentCultureIgnoreCase) ||
                   Soort.Equals("functieruimte", StringComparison.CurrentCultureIgnoreCase) ||
                   Soort.Equals("overige ruimte", StringComparison.CurrentCultureIgnoreCase) ||
                   Soort.Equals("energieprestatie ruimte", StringComparison.CurrentCultureIgnoreCase);
        }

        //
        // Verblijfsruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een verblijfsruimte is.
        /// </summary>
        public static bool IsVerblijfsruimte(DhInstantiesModel gebouwModel, Guid verblijfsruimteId)
        {
            if (gebouwModel.GeefInstantieType(verblijfsruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(verblijfsruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Opbouw is passed along; only Soort is used by the test.
                return IsVerblijfsruimte(Soort, Type, Opbouw, Kenmerk);
            }
            return false;
        }
        private static bool IsVerblijfsruimte(string Soort, string Type, string Opbouw, string Kenmerk)
        {
            // Type and Opbouw are not checked; the subtype wrappers below add their own Type test
            // on top of this one.
            return Soort.ToLower() == "verblijfsruimte";
        }

        /// <summary>
        /// Bepaal of het opgegeven VerblijfsruimteId een VerblijfsruimteBedruimte is.
        /// </summary>
        public static bool IsVerblijfsruimteBedruimte(DhInstantiesModel gebouwModel, Guid VerblijfsruimteId)
        {
            if (gebouwModel.GeefInstantieType(VerblijfsruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(VerblijfsruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // The Type comparison that follows is case-sensitive and untrimmed, unlike the
                // lowercased checks elsewhere, so "Bedruimte" returns false.
                if (IsVerblijfsruimte(Soort, Type, Opbouw, Kenmerk))
                    return Type == "bedruimte";
            }
            return false;
        }

        //
        // Verblijfsruimte cel
        //
        /// <summary>
        /// Bepaal of het opgegeven VerblijfsruimteId een VerblijfsruimteCel is.
        /// </summary>
        public static bool IsVerblijfsruimteCel(DhInstantiesModel gebouwModel, Guid VerblijfsruimteId)
        {
            if (gebouwModel.GeefInstantieType(VerblijfsruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(VerblijfsruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Same pattern as the bedruimte check: verblijfsruimte first, then a
                // case-sensitive exact Type "cel".
                if (IsVerblijfsruimte(Soort, Type, Opbouw, Kenmerk))
                    return Type == "cel";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven VerblijfsruimteId een VerblijfsruimteLogiesverblijf is.
        /// </summary>
        public static bool IsVerblijfsruimteLogiesverblijf(DhInstantiesModel gebouwModel, Guid VerblijfsruimteId)
        {
            if (gebouwModel.GeefInstantieType(VerblijfsruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(VerblijfsruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Case-sensitive exact Type "logiesverblijf" after the verblijfsruimte test; any
                // other room returns false.
                if (IsVerblijfsruimte(Soort, Type, Opbouw, Kenmerk))
                    return Type == "logiesverblijf";
            }
            return false;
        }

        //
        // Ruimte - onbenoemde ruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een onbenoemde ruimte is.
        /// </summary>
        public static bool IsOnbenoemdeRuimte(DhInstantiesModel gebouwModel, Guid RuimteId)
        {
            if (gebouwModel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(RuimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Delegates to the string overload, which needs both Soort and Type.
                return IsOnbenoemdeRuimte(Soort, Type, Opbouw, Kenmerk);
            }
            return false;
        }
        private static bool IsOnbenoemdeRuimte(string Soort, string Type, string Opbouw, string Kenmerk)
        {
            // Both labels must match; an "overige ruimte" with another type, such as "onverwarmde
            // zolder", is false.
            return Soort.ToLower() == "overige ruimte" &&
                   Type.ToLower() == "onbenoemde ruimte";
        }

        //
        // Ruimte - Badruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Badruimte is.
        /// </summary>
        public static bool IsBadruimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // True for a plain badruimte and for a badruimte met toilet; the separate
                // IsBadruimteMetToilet accepts only the latter.
                return IsBadruimte(Soort, Type, Kenmerk) || IsBadruimteMetToilet(Soort, Type, Kenmerk);
            }
            return false;
        }
        private static bool IsBadruimte(string Soort, string Type, string Kenmerk)
        {
            // Exact type "badruimte"; "badruimte met toilet" is handled by its own overload.
            return Soort.ToLower() == "sanitaire ruimte" &&
                   Type.ToLower() == "badruimte";
        }

        //
        // Ruimte - Badruimte met toilet
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Badruimte met toilet is.
        /// </summary>
        public static bool IsBadruimteMetToilet(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out soort, out type, out opbouw, out kenmerk);
                // The string overload accepts only the "met toilet" variant.
                return IsBadruimteMetToilet(soort, type, kenmerk);
            }
            return false;
        }
        private static bool IsBadruimteMetToilet(string soort, string type, string kenmerk)
        {
            // Exact match on both labels after lowercasing.
            return soort.ToLower() == "sanitaire ruimte" &&
                   type.ToLower() == "badruimte met toilet";
        }

        //
        // Ruimte - Sanitaire ruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een sanitaire ruimte is.
        /// </summary>
        public static bool IsSanitaireRuimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Only Soort is compared, so both badruimte types and any other sanitary type
                // pass.
                return Soort.ToLower() == "sanitaire ruimte";
            }
            return false;
        }

        //
        // Ruimte - EPG Installatie ruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een EPG installatie ruimte is.
        /// </summary>
        public static bool IsInstallatieRuimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Only Type is examined and Soort may be anything. This test selects the rooms
                // that GeefSystemen and GeefInstallatieBouwdelen search for installation
                // constructions.
                return Type.ToLower() == "epg installatie ruimte";
            }
            return false;
        }

        //
        // Ruimtegroep - Energiegebouw
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een energiegebouw is.
        /// </summary>
        public static bool IsEnergiegebouw(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Decided on Type alone; GeefKlimatiseringszones uses it to step one level deeper
                // before looking for klimatiseringszones.
                return Type.ToLower() == "energiegebouw";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een onverwarmde zone is.
        /// </summary>
        public static bool IsOnverwarmdeZone(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Type-only test; IsRuimteOnderRestgebiedOfOnverwarmdeZone applies it to the
                // parent group.
                return Type.ToLower() == "onverwarmde zone";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een aangrenzend onverwarmde ruimte (AOR) is.
        /// </summary>
        public static bool IsAOR(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Type-only test; GeefRekenzoneRuimtes leaves such rooms out when either of its
                // filter flags is set.
                return Type.ToLower() == "aangrenzend onverwarmde ruimte";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een aangrenzend onverwarmde serre (AOS) is.
        /// </summary>
        public static bool IsAOS(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Type-only test, also used by GeefRekenzoneRuimtes to leave rooms out.
                return Type.ToLower() == "aangrenzend onverwarmde serre";
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Kruipruimte is.
        /// </summary>
        public static bool IsKruipruimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Type-only test, the third exclusion in GeefRekenzoneRuimtes next to AOR and AOS.
                return Type.ToLower() == "kruipruimte";
            }
            return false;
        }

        //
        // Ruimte - Onverwarmde zolder
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Onverwarmde zolder is.
        /// </summary>
        public static bool IsOnverwarmdeZolder(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Requires Soort "overige ruimte" together with the type; IsZolder, by contrast,
                // looks only at the room name.
                return Soort.ToLower() == "overige ruimte" && Type.ToLower() == "onverwarmde zolder";
            }
            return false;
        }

        //
        // Ruimte - Sterk geventileerde serre
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Sterk geventileerde serre is.
        /// </summary>
        public static bool IsSterkGeventileerdeSerre(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // The label tested is "sterk geventileerde ruimte", and Soort is not checked.
                return Type.ToLower() == "sterk geventileerde ruimte";
            }
            return false;
        }

        //
        // Ruimte - Buitenruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een buitenruimte is.
        /// </summary>
        public static bool IsBuitenruimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Delegates to the string overload, which allows two Soort labels.
                return IsBuitenruimte(Soort, Type, Kenmerk);
            }
            return false;
        }
        private static bool IsBuitenruimte(string soort, string type, string kenmerk)
        {
            // Soort may be "overige ruimte" or "buitenruimte", but the type must be
            // "buitenruimte". IsBuitenConstructie and IsBuitenBouwdeel combine this test with
            // IsBuiten.
            return (soort.ToLower() == "overige ruimte" || soort.ToLower() == "buitenruimte") 
                && type.ToLower() == "buitenruimte";
        }

        //
        // Ruimte - Lucht buitenbuitengeluid
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een buitenruimte is met type Lucht is.
        /// </summary>
        public static bool IsLuchtBuitenBuitengeluid(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(ruimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Opbouw is passed along but not used by the test.
                return IsLuchtBuitenBuitengeluid(Soort, Type, Opbouw, Kenmerk);
            }
            return false;
        }
        private static bool IsLuchtBuitenBuitengeluid(string Soort, string Type, string Opbouw, string Kenmerk)
        {
            // Soort "buiten" with type "lucht"; this is one of the four cases IsBuiten accepts.
            return Soort.ToLower() == "buiten" && Type.ToLower() == "lucht";
        }

        // Ruimte - Buiten leeg
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven instantieId een buitenruimte is.
        /// </summary>
        public static bool IsBuiten(DhInstantiesModel gebouwModel, Guid RuimteId)
        {
            if (gebouwModel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(RuimteId, out Soort, out Type, out Opbouw, out Kenmerk);
                // Delegates to the string overload with its four accepted types.
                return IsBuiten(Soort, Type, Kenmerk);
            }
            return false;
        }
        private static bool IsBuiten(string soort, string type, string kenmerk)
        {
            // Soort "buiten" with one of four types: bodem, lucht, water or aansluitend terrein.
            // Any other type under "buiten" is false.
            return soort.ToLower() == "buiten" && (type.ToLower() == "bodem"
                || type.ToLower() == "lucht"
                || type.ToLower() == "water"
                || type.ToLower() == "aansluitend terrein");
        }

        // Eigenschappen verwarmd c.q. onverwarmd en binnen c.q. buiten
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Geef het verwarmd eigenschap voor het opgegeven instantieId
        /// </summary>
        public static bool GeefEigenschapVerwarmd(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            // Default: onverwarmd
            bool verwarmd = false;

            // Only RU instances are considered; every other class keeps the default false.
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RU)
            {
                // The property is looked up by name. A missing property and a property without a
                // value lead to different results below.
                DhItemEigenschap verwarmdEigenschap = gebouwModel.GeefInstantieEigenschap(instantieId, cVerwarmdEigenschap) as DhItemEigenschap;
                if (verwarmdEigenschap != null)
                {
                    object WaardVerwarmd = null;
                    // Value order: Waarde first, then ForfaitaireWaarde, then DefaultWaarde; the
                    // first non-null one is used.
                    WaardVerwarmd = verwarmdEigenschap.Waarde;
                    if (WaardVerwarmd == null) WaardVerwarmd = verwarmdEigenschap.ForfaitaireWaarde;
                    if (WaardVerwarmd == null) WaardVerwarmd = verwarmdEigenschap.DefaultWaarde;
                    if (WaardVerwarmd != null)
                    {
                        // The cast runs only when DhWaarde.CheckType accepts the value for the
                        // declared WaardeType; otherwise the result stays false.
                        if (DhWaarde.CheckType(verwarmdEigenschap.WaardeType, WaardVerwarmd))
                        {
                            verwarmd = (bool)WaardVerwarmd;
                        }
                    }
                }
                else
                {
                    // Without the property, a room that is not IsBuiten counts as heated. Example:
                    // a room lacking "verwarmd" with Soort "verblijfsruimte" returns true, while
                    // Soort "buiten" with type "lucht" returns false. If the property exists but
                    // all three values are null, the result is false.
                    if (!IsBuiten(gebouwModel, instantieId))
                    {
                        verwarmd = true;
                    }
                }
            }
            return verwarmd;
        }

        /// <summary>
        /// Wijzig het verwarmd eigenschap voor het opgegeven instantieId
        /// </summary>
        public static bool WijzigEigenschapVerwarmd(DhInstantiesModel gebouwModel, Guid instantieId, bool verwarmd)
        {
            // Writes by property name; the bool returned comes straight from the model call.
            return gebouwModel.WijzigInstantieEigenschapWaarde(instantieId, cVerwarmdEigenschap, verwarmd);
        }


        /// <summary>
        /// Unlike the id-based checks, this takes the instance itself and throws DhException for a
        /// non-RU instance instead of returning false.
        /// </summary>
        internal static bool GeefBinnenEigenschapRuimte(DhInstantie ruimte)
        {
            if (ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException("Aangeboden instantie is geen ruimte");
            }

            // Fixed item key for the value read below; the Guid is rebuilt on every call.
            Guid BinnenItem = new Guid("d6ede754-1788-44d1-aad0-591b9f3f0f9e");
            bool Binnen = false;

            // A null indexer result means the item is absent, and Binnen stays false.
            if (ruimte.Items[BinnenItem] != null)
            {
                var Waarde = ruimte.Items[BinnenItem].Waarde;
                // Same fallback order as the verwarmd property: Waarde, ForfaitaireWaarde,
                // DefaultWaarde.
                if (Waarde == null) Waarde = ruimte.Items[BinnenItem].ForfaitaireWaarde;
                if (Waarde == null) Waarde = ruimte.Items[BinnenItem].DefaultWaarde;
                // Only a value that CheckType accepts is cast; otherwise false is returned.
                if (DhWaarde.CheckType(ruimte.Items[BinnenItem].WaardeType, Waarde))
                {
                    Binnen = (bool)Waarde;
                }
            }

            return Binnen;
        }

        // Rekenzone
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven instantieId een ruimte is onder een restgebied of 
        /// onverwarmde zone.
        /// </summary>
        public static bool IsRuimteOnderRestgebiedOfOnverwarmdeZone(DhInstantiesModel gebouwModel, Guid parentInstantieId, Guid InstantieId)
        {
            // Requires the child to pass IsRuimte and the parent to be a restgebied or an
            // onverwarmde zone. Whether the parent actually contains the child is not checked
            // here.
            bool ok = false;
            if (IsRuimte(gebouwModel, InstantieId))
            {
                if (IsRestgebied(gebouwModel, parentInstantieId))
                {
                    ok = true;
                }
                else if (IsOnverwarmdeZone(gebouwModel, parentInstantieId))
                {
                    ok = true;
                }
            }
            return ok;
        }

        //
        // Ruimte - Bergruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Bergruimte is.
        /// </summary>
        public static bool IsBergruimte(DhInstantiesModel gebouwModel, Guid RuimteId)
        {
            if (gebouwModel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(RuimteId, out soort, out type, out opbouw, out kenmerk);
                // Delegates to the string overload, which accepts two Soort labels.
                return IsBergruimte(soort, type, kenmerk);
            }
            return false;
        }

        private static bool IsBergruimte(string soort, string type, string kenmerk)
        {
            // Soort "overige ruimte" or "bergruimte", with type "bergruimte" in both cases.
            return (soort.ToLower() == "overige ruimte" || soort.ToLower() == "bergruimte") && type.ToLower() == "bergruimte";
        }

        //
        // Ruimte - Buitenberging
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Buitenberging is.
        /// </summary>
        public static bool IsBuitenberging(DhInstantiesModel gebouwModel, Guid RuimteId)
        {
            if (gebouwModel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort = "";
                string type = "";
                string kenmerk = "";
                string opbouw = "";
                gebouwModel.GeefRuimteDeelObjecten(RuimteId, out soort, out type, out opbouw, out kenmerk);
                // Delegates to the string overload.
                return IsBuitenberging(soort, type, kenmerk);
            }
            return false;
        }

        private static bool IsBuitenberging(string soort, string type, string kenmerk)
        {
            // Only the "overige ruimte" Soort is accepted here, unlike IsBergruimte, which also
            // takes its own Soort label.
            return (soort.ToLower() == "overige ruimte" && type.ToLower() == "buitenberging");
        }


        // Object - Gebouw, Zone, Constructie, Ruimte, Bouwdeel
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Bepaal of het opgegeven InstantieId een gebouw is.
        /// </summary>
        public static bool IsGebouw(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            // Alleen het ifcgebouw is een geometriegebouw (DhDbKlasseEnum.GEB)
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.GEB)
            {
                // A GEB instance is a building outright, without reading any strings.
                return true;
            }
            // GeefInstantieType is called a second time; for a RUG instance the Soort decides.
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwmodel.GeefRuimtegroepDeelObjecten(instantieId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                return IsGebouw(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsGebouw(string soort, string type, string kenmerk)
        {
            type = type.Trim();
            // Only Soort "bouwwerk" counts; type and kenmerk do not affect the result.
            return (soort.ToLower() == "bouwwerk");
        }

        //
        // Ruimte - Vertrek
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Vertrek is.
        /// </summary>
        public static bool IsVertrek(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            bool isVertrek = false;
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                // A room reaches the name test when it passes IsRuimte or IsBadruimte. Because of
                // short-circuiting, the second call runs only when IsRuimte is false.
                if (IsRuimte(gebouwModel, ruimteId) ||
                    IsBadruimte(gebouwModel, ruimteId))
                {
                    // The property key comes from Property.Name for this instance, with "" as the
                    // default when the value is missing.
                    var name = gebouwModel.GeefInstantieEigenschapWaarde(ruimteId,
                                                                         Property.Name(gebouwModel.GeefInstantie(ruimteId)),
                                                                         "", false, false);

                    // Substring tests on the lowercased name, and the first hit wins. Example:
                    // "Slaapkamer 1" contains "slaap" and gives true, "Badkamer" matches "bad",
                    // and "Hal" matches nothing and gives false.
                    if (name.ToLower().Contains("woon"))
                    {
                        isVertrek = true;
                    }
                    else if (name.ToLower().Contains("keuken"))
                    {
                        isVertrek = true;
                    }
                    else if (name.ToLower().Contains("bad"))
                    {
                        isVertrek = true;
                    }
                    else if (name.ToLower().Contains("slaap"))
                    {
                        isVertrek = true;
                    }
                    else if (name.ToLower().Contains("overig"))
                    {
                        isVertrek = true;
                    }
                }
            }
            return isVertrek;
        }

        //
        // Ruimte - Overige Ruimte
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een Overige Ruimte is.
        /// </summary>
        public static bool IsOverigeRuimte(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            bool isOverigeRuimte = false;
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                if (IsRuimte(gebouwModel, ruimteId) ||
                    IsBadruimte(gebouwModel, ruimteId))
                {
                    // Reads the name through Property.RoomName, a different key from the
                    // Property.Name lookup in IsVertrek.
                    var name = gebouwModel.GeefInstantieEigenschapWaarde(ruimteId, Property.RoomName, "", false, false);

                    // Tests run in order and any hit is enough. "bijkeuken" also contains
                    // "keuken", so if both name lookups return the same text, that room also
                    // passes IsVertrek.
                    if (name.ToLower().Contains("kelder"))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("bijkeuken"))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("wasruimte"))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("bergruimte") || name.ToLower().Contains("schuur") || IsBergruimte(gebouwModel, ruimteId) || IsBuitenberging(gebouwModel, ruimteId))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("ingebouwde kast"))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("garage"))
                    {
                        isOverigeRuimte = true;
                    }
                    else if (name.ToLower().Contains("zolder"))
                    {
                        // The "zolder" test here and in IsZolder use the same name key, so every
                        // room that passes IsZolder also passes this method.
                        isOverigeRuimte = true;
                    }
                }
            }
            return isOverigeRuimte;
        }

        //
        // Ruimte - Zolder
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een zolder is.
        /// </summary>
        public static bool IsZolder(DhInstantiesModel gebouwModel, Guid ruimteId)
        {
            bool isZolder = false;
            if (gebouwModel.GeefInstantieType(ruimteId) == DhDbKlasseEnum.RU)
            {
                if (IsRuimte(gebouwModel, ruimteId) ||
                    IsBadruimte(gebouwModel, ruimteId))
                {
                    var name = gebouwModel.GeefInstantieEigenschapWaarde(ruimteId, Property.RoomName, "", false, false);

                    // Name-only test on Property.RoomName; the IsOnverwarmdeZolder classification
                    // plays no part.
                    if (name.ToLower().Contains("zolder"))
                    {
                        isZolder = true;
                    }
                }
            }
            return isZolder;
        }

        // Constructie - Zone
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// Geef het type van de opgegeven constructie instantie
        /// </summary>
        public static string GeefConstructieSoort(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            // Fixed Guid of the property holding the construction Soort. The result stays empty
            // when the instance is not CON, lacks the property, or its value fails CheckType.
            Guid constructieTypeEigenschap = new Guid("d39afe3a-0359-4bb1-b846-458705ee5de5"); // soortconstructie (classificatie)
            string mustType = string.Empty;

            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.CON)
            {
                DhItemEigenschap cType = gebouwModel.GeefInstantieEigenschap(instantieId, constructieTypeEigenschap) as DhItemEigenschap;
                if (cType != null)
                {
                    object type = null;
                    type = cType.Waarde;
                    if (type == null) type = cType.ForfaitaireWaarde;
                    if (type == null) type = cType.DefaultWaarde;
                    // The value is cast to string only after CheckType accepts it.
                    if (DhWaarde.CheckType(cType.WaardeType, type))
                    {
                        mustType = (string)type;
                    }
                }
            }

            return mustType;
        }

        //
        // Constructie - Installatie Constructie Type EPG Installatie
        //

        /// <summary>
        /// Bepaal of het opgegeven ConstructieId een Installatie constructie is.
        /// </summary>
        public static bool IsInstallatieConstructie(DhInstantiesModel gebouwModel, Guid ConstructieId)
        {
            // Guid.Empty returns false before any model lookup.
            if (ConstructieId == Guid.Empty)
            {
                return false;
            }
            if (gebouwModel.GeefInstantieType(ConstructieId) == DhDbKlasseEnum.CON)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string Kenmerk = "";
                gebouwModel.GeefConstructieDeelObjecten(ConstructieId, out Soort, out Type, out Opbouw, out Kenmerk);
                // The CON deel-object Soort must be exactly "epg installatie" after lowercasing.
                return Soort.ToLower() == "epg installatie";
            }
            return false;
        }

        //
        // Constructie - Buiten constructie
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een buiten constructie is.
        /// </summary>
        public static bool IsBuitenConstructie(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBuitenConstructie = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.CON)
            {
                // The rooms linked to the construction are read; the construction is outside if
                // any of them is IsBuiten or IsBuitenruimte.
                DhBasisGuidLijst ruimtens = gebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.RU);
                isBuitenConstructie = false;
                if (ruimtens.Count > 0)
                {
                    int ndx = 0;
                    // The do-while relies on the Count guard above and stops at the first outdoor
                    // room. Example: rooms [verblijfsruimte, buiten/lucht] give true on the second
                    // pass.
                    do
                    {
                        isBuitenConstructie = IsBuiten(gebouwModel, ruimtens[ndx]) || IsBuitenruimte(gebouwModel, ruimtens[ndx]);
                        ndx++;
                    } while (!isBuitenConstructie && ndx < ruimtens.Count);
                }
            }
            return isBuitenConstructie;
        }

        //
        // Constructie - Binnen constructie
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId een binnen constructie is.
        /// </summary>
        public static bool IsBinnenConstructie(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBinnenConstructie = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.CON)
            {
                DhBasisGuidLijst ruimtens = gebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.RU);
                // At least two rooms are required, so a construction with a single room is never
                // an inside construction.
                if (ruimtens.Count > 1)
                {
                    int cnt = 0;
                    for (int ndx = 0; ndx < ruimtens.Count; ndx++)
                    {
                        // Heated rooms are counted through GeefEigenschapVerwarmd, so a room
                        // without the verwarmd property counts unless it is IsBuiten. Example: two
                        // heated rooms give cnt 2 = Count and true; one unheated room gives cnt 1
                        // and false.
                        if (GeefEigenschapVerwarmd(gebouwModel, ruimtens[ndx])) { cnt = cnt + 1; }
                    }
                    if (cnt == ruimtens.Count)
                    {
                        isBinnenConstructie = true;
                    }
                }
            }
            return isBinnenConstructie;
        }

        //
        // Constructie - Rekenconstructie (Ook gebruikt voor Stramienconstructie)
        //
        /// <summary>
        /// Bepaal of het opgegeven ConstructieId een rekenonstructie is.
        /// </summary>
        public static bool IsRekenconstructie(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.CON)
            {
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";
                gebouwModel.GeefConstructieDeelObjecten(instantieId, out Soort, out Type, out Opbouw, out Kenmerk);
                // The model's ModelType is passed along because it selects the rule used.
                return IsRekenconstructie(Soort, Type, Opbouw, Kenmerk, gebouwModel.ModelType);
            }
            return false;
        }

        private static bool IsRekenconstructie(string soort, string type, string opbouw, string kenmerk, InstantiesModelType modelType)
        {
            bool isRekenConstructie = false;
            // Klassiek models test opbouw case-sensitively against "conceptuele constructie" or
            // "stramien". Every other model type uses the lowercased soort "rekenconstructie".
            switch (modelType)
            {
                case InstantiesModelType.Klassiek:
                    {
                        if (opbouw == "conceptuele constructie" || opbouw == "stramien")
                        {
                            isRekenConstructie = true;
                        }
                    }
                    break;
                default:
                    {
                        isRekenConstructie = soort.ToLower() == "rekenconstructie";
                    }
                    break;
            }
            return isRekenConstructie;
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId relaties onder bouwdeel heeft
        /// </summary>
        public static bool HeeftOnderdeel(DhInstantiesModel gebouwModel, Guid instantieId, string relatieNaam)
        {
            DhBasisGuidLijst opwekkerlijst = new DhBasisGuidLijst();
            // HeeftRelatie guards the lookup; without the relation the empty list gives false.
            if (HeeftRelatie(gebouwModel, instantieId, relatieNaam))
                opwekkerlijst = gebouwModel.GeefBouwdeelOnderdelen(instantieId, relatieNaam);
            return opwekkerlijst.Count > 0;
        }

        //
        // Bouwdeel - RuimteScheidendBouwdeel
        //
        /// <summary>
        /// Bepaal of het opgegeven instantieId ruimte scheidend is.
        /// </summary>
        public static bool IsRuimteScheidendBouwdeel(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            // Fixed property Guid. Only BD instances are read, with the same Waarde,
            // ForfaitaireWaarde, DefaultWaarde order as the verwarmd property.
            Guid eigenschapId = new Guid("980778ba-73e6-4f99-9938-4d6e5916a661");
            bool isRuimteScheidendBouwdeel = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BD)
            {
                DhItemEigenschap eigenschap = gebouwModel.GeefInstantieEigenschap(instantieId, eigenschapId) as DhItemEigenschap;
                if (eigenschap != null)
                {
                    object waardeVerwarmd = null;
                    waardeVerwarmd = eigenschap.Waarde;
                    if (waardeVerwarmd == null) waardeVerwarmd = eigenschap.ForfaitaireWaarde;
                    if (waardeVerwarmd == null) waardeVerwarmd = eigenschap.DefaultWaarde;
                    if (waardeVerwarmd != null)
                    {
                        if (DhWaarde.CheckType(eigenschap.WaardeType, waardeVerwarmd))
                        {
                            // The cast runs only after a non-null value passes CheckType;
                            // otherwise false is returned.
                            isRuimteScheidendBouwdeel = (bool)waardeVerwarmd;
                        }
                    }
                }
            }
            return isRuimteScheidendBouwdeel;
        }

        /// <summary>
        /// Zoek de buiele Omgeving RuimteId bij de Ruimtegroep Gebouw
        /// Betreft hier subprocedure 3.0.1 zonder serre.
        /// </summary>
        public static Guid GeefBuitenRuimteVanOmgeving(DhInstantiesModel gebouwModel)
        {
            Guid OmgevingRuimteId = Guid.Empty;

            // GeefDeelObjectIds("gebouw") gives four deel-object Guids. All instances of these are
            // scanned, and the first that passes IsOmgeving is used, so the choice follows the
            // model's list order.
            DhBasisGuidLijst allDeelobjectIds = GeefDeelObjectIds("gebouw");
            DhBasisGuidLijst ruimtegroepen = gebouwModel.GeefAlleInstanties(allDeelobjectIds);
            Guid omgevingsGebouwId = Guid.Empty;
            for (int ndx = 0; ndx < ruimtegroepen.Count; ndx++)
            {
                if (IsOmgeving(gebouwModel, ruimtegroepen[ndx]))
                {
                    omgevingsGebouwId = ruimtegroepen[ndx];
                    break;
                }
            }

            if (omgevingsGebouwId != Guid.Empty)
            {
                DhBasisGuidLijst ruimtens = gebouwModel.GeefRuimtegroepRuimtes(omgevingsGebouwId);
                string Soort = "";
                string Type = "";
                string Kenmerk = "";
                string Opbouw = "";

                foreach (Guid ruimtenId in ruimtens)
                {
                    gebouwModel.GeefRuimteDeelObjecten(ruimtenId, out Soort, out Type, out Opbouw, out Kenmerk);
                    // Case-sensitive comparison with "lucht"; the first matching room wins.
                    // Guid.Empty comes back when there is no omgeving group or no such room.
                    if (Type == "lucht")
                    {
                        OmgevingRuimteId = ruimtenId;
                        break;
                    }
                }
            }

            return OmgevingRuimteId;
        }

        /// <summary>
        /// Zoek binnen de Omgeving RuimteId een omliggende ruimte bij de Bouwdeel
        /// Betreft hier subprocedure 3.0.1 zonder serre.
        /// </summary>
        public static Guid GeefBuitenRuimteVanOmgeving(DhInstantiesModel gebouwModel, Guid bouwdeelId)
        {
            Guid OmgevingRuimteId = Guid.Empty;

            // Ids that are not BD return Guid.Empty at once.
            if (gebouwModel.GeefInstantieType(bouwdeelId) != DhDbKlasseEnum.BD)
                return OmgevingRuimteId;

            string Soort = "";
            string Type = "";
            string Kenmerk = "";
            string Opbouw = "";
            string Hulp = "";

            // The Soort from this call drives the kelder tests below; Soort, Opbouw and Hulp are
            // later reused as out targets for room lookups.
            gebouwModel.GeefBouwdeelDeelObjecten(bouwdeelId, out Soort, out Type, out Opbouw, out Kenmerk, out Hulp);

            string GeefType = string.Empty;
            // Bouwdeel-to-environment mapping: buitenwand, any Soort containing "dak", and frames
            // map to "lucht"; begane grondvloer, kelderwand and keldervloer map to "bodem";
            // anything else returns Guid.Empty. A bouwdeel that fits both groups gets "lucht"
            // because that test comes first.
            if (IsBuitenwand(gebouwModel, bouwdeelId) || IsDak(gebouwModel, bouwdeelId) || IsKozijn(gebouwModel, bouwdeelId))
            {
                GeefType = "lucht";
            }
            else if (IsBeganeGrondvloer(gebouwModel, bouwdeelId) || Soort.ToLower() == "kelderwand" || Soort.ToLower() == "keldervloer")
            {
                GeefType = "bodem";
            }
            else
            {
                GeefType = string.Empty;
            }

            if (string.IsNullOrEmpty(GeefType))
                return OmgevingRuimteId;

            // Same omgeving search as the overload without a bouwdeel.
            DhBasisGuidLijst allDeelobjectIds = GeefDeelObjectIds("gebouw");
            DhBasisGuidLijst ruimtegroepen = gebouwModel.GeefAlleInstanties(allDeelobjectIds);
            Guid omgevingsGebouwId = Guid.Empty;
            for (int ndx = 0; ndx < ruimtegroepen.Count; ndx++)
            {
                if (IsOmgeving(gebouwModel, ruimtegroepen[ndx]))
                {
                    omgevingsGebouwId = ruimtegroepen[ndx];
                    break;
                }
            }

            if (omgevingsGebouwId != Guid.Empty)
            {
                DhBasisGuidLijst ruimtens = gebouwModel.GeefRuimtegroepRuimtes(omgevingsGebouwId);
                string Type2 = "";

                foreach (Guid ruimtenId in ruimtens)
                {
                    // Type2 is compared case-sensitively with the chosen type, and the first
                    // matching room wins.
                    gebouwModel.GeefRuimteDeelObjecten(ruimtenId, out Soort, out Type2, out Opbouw, out Hulp);
                    if (Type2 == GeefType)
                    {
                        OmgevingRuimteId = ruimtenId;
                        break;
                    }
                }
            }

            return OmgevingRuimteId;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een buitenmuur is.
        /// </summary>
        public static bool IsBuitenwand(DhInstantiesModel gebouwModel, Guid WandId)
        {
            if (gebouwModel.GeefInstantieType(WandId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(WandId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                // Patroon is passed where the other string overloads take a type; only Soort is
                // used.
                return IsBuitenwand(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsBuitenwand(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Exact label "buitenwand"; a plain "wand" matches only IsWand, so the two never
            // overlap.
            return Soort.ToLower() == "buitenwand";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een wand is.
        /// </summary>
        public static bool IsWand(DhInstantiesModel gebouwModel, Guid WandId)
        {
            if (gebouwModel.GeefInstantieType(WandId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(WandId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsWand(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsWand(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Exact label, so "buitenwand" does not count as a wand here.
            return Soort.ToLower() == "wand";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Dak is.
        /// </summary>
        public static bool IsDak(DhInstantiesModel gebouwModel, Guid DakId)
        {
            if (gebouwModel.GeefInstantieType(DakId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(DakId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsDak(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsDak(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Contains, not equality: any Soort with "dak" passes. For example "dakraam" counts
            // both as a dak and, through IsKozijn, as a frame.
            return Soort.ToLower().Contains("dak");
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Vloer is.
        /// </summary>
        public static bool IsVloer(DhInstantiesModel gebouwModel, Guid VloerId)
        {
            if (gebouwModel.GeefInstantieType(VloerId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(VloerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsVloer(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsVloer(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Exact label "vloer"; verdiepingsvloer and begane grondvloer each have their own
            // check and do not match here.
            return Soort.ToLower() == "vloer";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Verdiepingsvloer is.
        /// </summary>
        public static bool IsVerdiepingsvloer(DhInstantiesModel gebouwModel, Guid VloerId)
        {
            if (gebouwModel.GeefInstantieType(VloerId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(VloerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsVerdiepingsvloer(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsVerdiepingsvloer(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Exact label; used by nothing else in this class.
            return Soort.ToLower() == "verdiepingsvloer";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Begane Grondvloer is.
        /// </summary>
        public static bool IsBeganeGrondvloer(DhInstantiesModel gebouwModel, Guid VloerId)
        {
            if (gebouwModel.GeefInstantieType(VloerId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(VloerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsBeganeGrondvloer(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsBeganeGrondvloer(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Exact label; GeefBuitenRuimteVanOmgeving maps this bouwdeel to the "bodem"
            // environment.
            return Soort.ToLower() == "begane grondvloer";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een Kozijn is.
        /// </summary>
        public static bool IsKozijn(DhInstantiesModel gebouwModel, Guid kozijnId)
        {
            // The try/catch turns any exception during the lookup into false. IsSOLRADEXKozijn,
            // IsAbstractKozijn, IsBuitenKozijn, IsBinnenKozijn and GeefKozijnen all depend on this
            // method.
            try
            {
                if (gebouwModel.GeefInstantieType(kozijnId) == DhDbKlasseEnum.BD)
                {
                    string Soort = "";
                    string Patroon = "";
                    string Opbouw = "";
                    string MerkSerie = "";
                    string Kenmerk = "";

                    gebouwModel.GeefBouwdeelDeelObjecten(kozijnId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                    // Uses the public string overload, which also accepts "dakraam".
                    return IsKozijn(Soort);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een BCB Kozijn is.
        /// </summary>
        public static bool IsBCBKozijn(DhInstantiesModel gebouwModel, Guid kozijnId)
        {
            if (gebouwModel.GeefInstantieType(kozijnId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                // Exceptions from either lookup are swallowed and give false.
                try
                {
                    // The frame's relation names are read first; both "profielsamenstelling" and
                    // "vullingen" must be present.
                    var Relaties = gebouwModel.GeefInstantieRelatieNamen(kozijnId);
                    gebouwModel.GeefBouwdeelDeelObjecten(kozijnId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                    return IsBCBKozijn(Relaties, Soort, Patroon, MerkSerie, Kenmerk);
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een kozijnModuleKozijn is is.
        /// </summary>
        public static bool IsBCBKozijnModuleKozijn(DhInstantiesModel gebouwModel, Guid kozijnId)
        {
            // Reads the opbouw item directly from the instance by a fixed Guid, not through the
            // deel-object strings.
            Guid eigenschap_opbouw = new Guid("98424567-c662-42f2-9210-7157de1990d4");

            try
            {
                DhInstantie instantie = gebouwModel.GeefInstantie(kozijnId);
                if (instantie == null) return false;


                // The as cast turns an item of another type into null, which returns false.
                DhItemEigenschap eigenschap = instantie.Items[eigenschap_opbouw] as DhItemEigenschap;
                if (eigenschap == null) return false;
                if (eigenschap.Waarde == null) return false;
                // Case-insensitive compare of the stored text with "kozijnModuleKozijn".
                if (string.Compare(eigenschap.Waarde.ToString(), "kozijnModuleKozijn", true) == 0)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Writes "kozijnModuleKozijn", or an empty string when zetHet is false, into the item
        /// IsBCBKozijnModuleKozijn reads. False means a null instance, a missing item or an
        /// exception; true means the value was assigned.
        /// </summary>
        public static bool ZetIsBCBKozijnModuleKozijn(DhInstantie KozijnInstantie, bool zetHet = true)
        {
            Guid eigenschap_opbouw = new Guid("98424567-c662-42f2-9210-7157de1990d4");

            try
            {
                if (KozijnInstantie == null) return false;


                DhItemEigenschap eigenschap = KozijnInstantie.Items[eigenschap_opbouw] as DhItemEigenschap;
                if (eigenschap == null) return false;
                eigenschap.Waarde = zetHet ? "kozijnModuleKozijn" : string.Empty;

                return true;
            }
            catch   
            {
                return false;
            }

        }


        /// <summary>
        /// Public string overload: a Soort containing "kozijn" or "dakraam", in any case, is a
        /// frame.
        /// </summary>
        public static bool IsKozijn(string Soort)
        {
            return Soort.ToLower().Contains("kozijn") || Soort.ToLower().Contains("dakraam");
        }
        private static bool IsBCBKozijn(List<string> Relaties, string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Relation names are matched with List.Contains, which is exact and case-sensitive.
            return Soort.ToLower().Contains("kozijn") && Relaties.Contains("profielsamenstelling") && Relaties.Contains("vullingen");
        }

        /// <summary>
        /// Bepaal of het opgegeven InstantieId een binnendeurkozijn is.
        /// </summary>
        public static bool IsBinnendeurKozijn(DhInstantiesModel gebouwModel, Guid kozijnId)
        {
            if (gebouwModel.GeefInstantieType(kozijnId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(kozijnId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsBinnendeurKozijn(Soort, Patroon, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsBinnendeurKozijn(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Two exact labels, inmetsel and montage, both "compleet".
            return Soort.ToLower() == "binnendeurkozijn inmetsel compleet" ||
            Soort.ToLower() == "binnendeurkozijn montage compleet";
        }

        //
        // Bouwdeel - Buiten - Kozijn
        //

        /// <summary>
        /// Bepaal of het opgegeven instantieId een SOLRADEX Kozijn is.
        /// </summary>
        public static bool IsSOLRADEXKozijn(DhInstantiesModel gebouwModel, Guid kozijnId)
        {
            bool isSOLRADEXKozijn = false;
            // Only frames that pass IsKozijn are read; their location measurement XML is
            // deserialised with OptelItemSerializer.
            if (IsKozijn(gebouwModel, kozijnId))
            {
                var xmlOptel = gebouwModel.GeefInstantieLokatieMeetData(kozijnId);
                var tmpItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(xmlOptel);
                // The items from Item1 are copied into a list, and only index 0 matters below.
                List<OptelItem> tmpList = new List<OptelItem>(tmpItems.Item1);
                if (tmpList != null)
                {
                    if (tmpList.Count() > 0)
                    {
                        // Only the first measurement item is checked. No items means neither an
                        // SOLRADEX frame nor an abstract frame.
                        if (tmpList[0].TeMetenWaarde == (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.AnalytischSkyDome))
                        {
                            isSOLRADEXKozijn = true;
                        }
                    }
                }
            }
            return isSOLRADEXKozijn;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een abstract kozijn is.
        /// </summary>
        public static bool IsAbstractKozijn(DhInstantiesModel gebouwModel, Guid KozijnId)
        {
            bool isAbstractKozijn = false;
            if (IsKozijn(gebouwModel, KozijnId))
            {
                var xmlOptel = gebouwModel.GeefInstantieLokatieMeetData(KozijnId);
                var tmpItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(xmlOptel);
                List<OptelItem> tmpList = new List<OptelItem>(tmpItems.Item1);
                if (tmpList != null)
                {
                    if (tmpList.Count() > 0)
                    {
                        // Complement of IsSOLRADEXKozijn for frames with at least one item: a
                        // first item that is not AnalytischSkyDome makes the frame abstract. A
                        // frame with no items is neither.
                        if (tmpList[0].TeMetenWaarde != (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.AnalytischSkyDome))
                        {
                            isAbstractKozijn = true;
                        }
                    }
                }
            }
            return isAbstractKozijn;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een buiten kozijn is.
        /// </summary>
        public static bool IsBuitenKozijn(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBuitenBouwdeel = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BD)
            {
                if (IsKozijn(gebouwModel, instantieId))
                {
                    // A frame is outside when any room reached through its constructions is
                    // outdoor, as IsBuitenBouwdeel decides.
                    isBuitenBouwdeel = IsBuitenBouwdeel(gebouwModel, instantieId);
                }
            }
            return isBuitenBouwdeel;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een binnen kozijn is.
        /// </summary>
        public static bool IsBinnenKozijn(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBinnenBouwdeel = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BD)
            {
                if (IsKozijn(gebouwModel, instantieId))
                {
                    // A frame is inside when one of its constructions passes IsBinnenConstructie,
                    // as IsBinnenBouwdeel decides.
                    isBinnenBouwdeel = IsBinnenBouwdeel(gebouwModel, instantieId);
                }
            }
            return isBinnenBouwdeel;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een buiten bouwdeel is.
        /// </summary>
        public static bool IsBuitenBouwdeel(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBuitenBouwdeel = false;
            // Rooms come from GeefAlleRuimtesNaarBoven and are scanned until one passes IsBuiten
            // or IsBuitenruimte; an empty list gives false.
            DhBasisGuidLijst ruimtens = GeefAlleRuimtesNaarBoven(gebouwModel, instantieId);
            isBuitenBouwdeel = false;
            if (ruimtens.Count > 0)
            {
                int ndx = 0;
                do
                {
                    isBuitenBouwdeel = IsBuiten(gebouwModel, ruimtens[ndx]) || IsBuitenruimte(gebouwModel, ruimtens[ndx]);
                    ndx++;
                } while (!isBuitenBouwdeel && ndx < ruimtens.Count);
            }

            return isBuitenBouwdeel;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een binnen bouwdeel is.
        /// </summary>
        public static bool IsBinnenBouwdeel(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBinnenBouwdeel = false;
            // Constructions come from GeefAlleConstructiesNaarBoven; each needs at least two
            // rooms, all heated, to count.
            DhBasisGuidLijst esobboukundigeConstructies = GeefAlleConstructiesNaarBoven(gebouwModel, instantieId);

            // The inside test runs on the constructions of the part. The part counts as inside
            // when one of those constructions is an inside construction.
            for (int ndx = 0; ndx < esobboukundigeConstructies.Count && !isBinnenBouwdeel; ndx++)
            {
                isBinnenBouwdeel = IsBinnenConstructie(gebouwModel, esobboukundigeConstructies[ndx]);
            }

            return isBinnenBouwdeel;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een schil is.
        /// </summary>
        public static bool IsSchil(DhInstantiesModel gebouwModel, Guid SchilId)
        {
            if (gebouwModel.GeefInstantieType(SchilId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";

                gebouwModel.GeefBouwdeelDeelObjecten(SchilId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                return IsSchil(Soort, Patroon, Opbouw, MerkSerie, Kenmerk);
            }
            return false;
        }
        private static bool IsSchil(string Soort, string Patroon, string Opbouw, string MerkSerie, string Kenmerk)
        {
            // Decided on Opbouw "schil" alone, so a schil can have any Soort.
            return Opbouw.ToLower() == "schil";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een buitenschil is.
        /// </summary>
        public static bool IsBuitenSchil(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBuitenSchil = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BD)
            {
                if (IsSchil(gebouwModel, instantieId))
                {
                    // The outside and inside tests examine different things (outdoor rooms versus
                    // all-heated constructions), so one schil can pass both.
                    isBuitenSchil = IsBuitenBouwdeel(gebouwModel, instantieId);
                }
            }
            return isBuitenSchil;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een binnenschil is.
        /// </summary>
        public static bool IsBinnenSchil(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            bool isBinnenSchil = false;
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BD)
            {
                if (IsSchil(gebouwModel, instantieId))
                {
                    isBinnenSchil = IsBinnenBouwdeel(gebouwModel, instantieId);
                }
            }
            return isBinnenSchil;
        }

        /// <summary>
        /// Geef alle rekenzones: subsubtop-van-hierarchie
        /// We zijn op zoek naar alle verwarmde zones
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefGebouwRekenzones(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            // Walks three levels: GBO groups under the id, their klimatiseringszones through
            // GeefKlimatiseringszones (which may look one level through an energiegebouw), and the
            // rekenzones directly under each zone. Groups that fail a test are skipped, not
            // descended.
            DhBasisGuidLijst rekenzonesIds = new DhBasisGuidLijst();
            DhBasisGuidLijst klimaatsubZoneOfRekenzoneIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId);
            for (int ndx1 = 0; ndx1 < klimaatsubZoneOfRekenzoneIds.Count; ndx1++)
            {
                if (IsGBO(gebouwModel, klimaatsubZoneOfRekenzoneIds[ndx1]))
                {
                    DhBasisGuidLijst klimaatZone = GeefKlimatiseringszones(gebouwModel, klimaatsubZoneOfRekenzoneIds[ndx1]);
                    for (int ndx2 = 0; ndx2 < klimaatZone.Count; ndx2++)
                    {
                        if (IsKlimatiseringszone(gebouwModel, klimaatZone[ndx2]))
                        {
                            DhBasisGuidLijst Relatie
                                    = gebouwModel.GeefRuimtegroepSubRuimtegroepen(klimaatZone[ndx2]);
                            for (int ndx3 = 0; ndx3 < Relatie.Count; ndx3++)
                            {
                                if (IsRekenzone(gebouwModel, Relatie[ndx3]))
                                {
                                    rekenzonesIds.Add(Relatie[ndx3]);
                                }
                            }
                        }
                    }
                }
            }
            return rekenzonesIds;
        }

        /// <summary>
        /// Geef alle gebruiksfuncties: subsubtop-van-hierarchie
        /// We zijn op zoek naar alle verwarmde zones
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefGebouwGebruiksfuncties(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst gbsfuncties = new DhBasisGuidLijst();
            // The list returned here holds rekenzones; gebruiksfuncties are taken from the direct
            // sub-groups of each rekenzone.
            var klimatiseringzones = GeefGebouwRekenzones(gebouwModel, instantieId);
            foreach (Guid item in klimatiseringzones)
            {
                var subitems = gebouwModel.GeefRuimtegroepSubRuimtegroepen(item);
                foreach (Guid subitem in subitems)
                {
                    if (IsGebruiksfunctie(gebouwModel, subitem))
                    {
                        gbsfuncties.Add(subitem);
                    }
                }
            }
            return gbsfuncties;
        }

        /// <summary>
        /// Geef alle klimatiseringszones: subtop-van-hierarchie
        /// We zijn op zoek naar alle verwarmde zones
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefGebouwKlimatiseringszones(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst klimaatsubZoneOfKlimaatzoneIds = new DhBasisGuidLijst();
            // Only GBO children are expanded, and the klimatiseringszones of each are appended in
            // order.
            DhBasisGuidLijst kzoneIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId);
            for (int ndx1 = 0; ndx1 < kzoneIds.Count; ndx1++)
            {
                if (IsGBO(gebouwModel, kzoneIds[ndx1]))
                {
                    klimaatsubZoneOfKlimaatzoneIds.AddRange(GeefKlimatiseringszones(gebouwModel, kzoneIds[ndx1]));
                }
            }
            return klimaatsubZoneOfKlimaatzoneIds;
        }

        /// <summary>
        /// Geef alle klimatiseringszones: top-van-hierarchie
        /// We zijn op zoek naar alle verwarmde zones
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefKlimatiseringszones(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst kzoneIds = new DhBasisGuidLijst();
            // A direct child is either an energiegebouw, whose direct children are filtered for
            // klimatiseringszones, or a klimatiseringszone itself. Example: children
            // [energiegebouw with kz1 and kz2, kz3] give [kz1, kz2, kz3].
            DhBasisGuidLijst geGebouwOfrpIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId);
            for (int ndx1 = 0; ndx1 < geGebouwOfrpIds.Count; ndx1++)
            {
                if (IsEnergiegebouw(gebouwModel, geGebouwOfrpIds[ndx1]))
                {
                    DhBasisGuidLijst gekeKlimZones
                        = gebouwModel.GeefRuimtegroepSubRuimtegroepen(geGebouwOfrpIds[ndx1]);
                    for (int ndx2 = 0; ndx2 < gekeKlimZones.Count; ndx2++)
                    {
                        if (IsKlimatiseringszone(gebouwModel, gekeKlimZones[ndx2]))
                        {
                            kzoneIds.Add(gekeKlimZones[ndx2]);
                        }
                    }
                }
                else if (IsKlimatiseringszone(gebouwModel, geGebouwOfrpIds[ndx1]))
                {
                    kzoneIds.Add(geGebouwOfrpIds[ndx1]);
                }
            }
            return kzoneIds;
        }

        /// <summary>
        /// Geef de ruimtes die onder de opgegeven rekenzone bevonden
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefRekenzoneRuimtes(DhInstantiesModel gebouwModel
                                                                   , Guid instantieId, bool alleenBinnen = true, bool alleenVerwarmd = true)
        {
            // Descends two group levels below the id, then collects the rooms of every group at
            // the second level.
            DhBasisGuidLijst ruimteIds = new DhBasisGuidLijst();
            DhBasisGuidLijst ids = gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId);
            for (int ndx1 = 0; ndx1 < ids.Count; ndx1++)
            {
                DhBasisGuidLijst ruimtegroepIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(ids[ndx1]);
                for (int ndx2 = 0; ndx2 < ruimtegroepIds.Count; ndx2++)
                {
                    DhBasisGuidLijst ruimteIdsTemp = gebouwModel.GeefRuimtegroepRuimtes(ruimtegroepIds[ndx2]);
                    for (int ndx3 = 0; ndx3 < ruimteIdsTemp.Count; ndx3++)
                    {
                        bool connected = true;
                        // With both flags false every room is added. With either flag true, a room
                        // is added only when it is not a kruipruimte, AOR or AOS.
                        if (alleenBinnen || alleenVerwarmd)
                        {
                            connected = false;

                            if (!GebouwModelDataExtractor.IsKruipruimte(gebouwModel, ruimteIdsTemp[ndx3]) && !GebouwModelDataExtractor.IsAOR(gebouwModel, ruimteIdsTemp[ndx3]) && !GebouwModelDataExtractor.IsAOS(gebouwModel, ruimteIdsTemp[ndx3]))
                            {
                                connected = true;
                                bool Binnen = gebouwModel.GeefInstantieEigenschapWaarde(ruimteIdsTemp[ndx3], "binnen", false, false, false);
                                if (alleenBinnen && Binnen)
                                {
                                    connected = connected;
                                }
                                bool Verwarmd = gebouwModel.GeefInstantieEigenschapWaarde(ruimteIdsTemp[ndx3], cVerwarmdEigenschap, false, false, false);
                                if (alleenVerwarmd && Verwarmd)
                                {
                                    connected = connected;
                                }
                            }
                        }
                        if (connected)
                        {
                            ruimteIds.Add(ruimteIdsTemp[ndx3]);
                        }
                    }
                }
            }
            return ruimteIds;
        }

        /// <summary>
        /// Geef het naam-van-het-ouderinstantie-type van het opgegeven child instantie
        /// </summary>
        public static DorviNo.DhDbKlasseEnum GeefParentKlasseType(DhInstantiesModel gebouwModel, Guid childId)
        {
            // Maps a child class to the class one level up: RUG and RU to RUG, BD and CON to RU,
            // OD to BD, Knooplijn to OD, Gat to CON. Any other class returns enum value 0.
            DorviNo.DhDbKlasseEnum type = 0;
            DorviNo.DhDbKlasseEnum childType = gebouwModel.GeefInstantieType(childId);
            if (childType == DhDbKlasseEnum.RUG) type = DhDbKlasseEnum.RUG;
            else if (childType == DhDbKlasseEnum.RU) type = DhDbKlasseEnum.RUG;
            else if (childType == DhDbKlasseEnum.BD) type = DhDbKlasseEnum.RU;
            else if (childType == DhDbKlasseEnum.CON) type = DhDbKlasseEnum.RU;
            else if (childType == DhDbKlasseEnum.OD) type = DhDbKlasseEnum.BD;
            else if (childType == DhDbKlasseEnum.Knooplijn) type = DhDbKlasseEnum.OD;
            else if (childType == DhDbKlasseEnum.Gat) type = DhDbKlasseEnum.CON;
            return type;
        }

        /// <summary>
        /// Geef de instanties die het opgegeven instantieId beheerd en het type heeft van het opgegeven model
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefGebouwModelOudersInstantie(Guid instantieId, DorviNo.DhDbKlasseEnum Klasse, DhGebouwModel.DhInstantiesModel model)
        {
            // The class goes into a one-element list because the model overload takes a list of
            // classes.
            var KlasseIn = new System.Collections.Generic.List<DhDbKlasseEnum>();
            KlasseIn.Add(Klasse);
            var Result = model.GeefSubInstantieInstanties(instantieId, KlasseIn, true, false);
            return Result;
        }

        /// <summary>
        /// Geef alle esuitvoeringsobjecten eenzelfde klasse naar boven in het opgegeven model
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefAlleObjectenNaarBoven(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId, DorviNo.DhDbKlasseEnum klasse)
        {
            DhBasisGuidLijst klasses = new DhBasisGuidLijst();
            // Recursive: ids of the wanted class are kept, and any other id is searched again from
            // itself. A branch ends when the model returns no ids for it.
            DhBasisGuidLijst ouderIds = GeefGebouwModelOudersInstantie(instantieId, klasse, gebouwModel);
            for (int ndx = 0; ndx < ouderIds.Count; ndx++)
            {
                if (gebouwModel.GeefInstantieType(ouderIds[ndx]) == klasse)
                {
                    klasses.Add(ouderIds[ndx]);
                }
                else
                {
                    klasses.AddRange(GeefAlleObjectenNaarBoven(gebouwModel, ouderIds[ndx], klasse));
                }
            }
            return klasses;
        }

        /// <summary>
        /// Geef alle subbrandcompartimenten of vluchtroutes naar boven in het opgegeven model
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefAlleSubBCsOfVluchtroutesNaarBoven(DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst subBCOfVluchtroutes = new DhBasisGuidLijst();
            // Only RUG and RU ids are handled; anything else returns an empty list.
            if (gebouwModel.GeefInstantieType(instantieId) != DhDbKlasseEnum.RUG && gebouwModel.GeefInstantieType(instantieId) != DhDbKlasseEnum.RU)
                return subBCOfVluchtroutes;

            DhBasisGuidLijst ruimtecompartiments = new DhBasisGuidLijst();
            // For a group, its sub-groups are the candidates; for a room, the groups it belongs
            // to.
            if (gebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
                ruimtecompartiments.AddRange(gebouwModel.GeefSubRuimtegroepRuimtegroepen(instantieId));
            else
                ruimtecompartiments.AddRange(gebouwModel.GeefRuimteRuimtegroepen(instantieId));

            for (int ndx = 0; ndx < ruimtecompartiments.Count; ndx++)
            {
                if (IsSubBrandcompartiment(gebouwModel, ruimtecompartiments[ndx])
                    || IsBeschermdSubBrandcompartiment(gebouwModel, ruimtecompartiments[ndx])
                    || IsVluchtroute(gebouwModel, ruimtecompartiments[ndx]))
                {
                    subBCOfVluchtroutes.Add(ruimtecompartiments[ndx]);
                }
            }

            if (subBCOfVluchtroutes.Count == 0)
            {
                //Dit kan alleen aan de hoofdruimtegroep van een compartiment liggen.
                //Deze ouderRuimteCompartiment van IsSubBrandCompartiments
                for (int ndx = 0; ndx < ruimtecompartiments.Count; ndx++)
                {
                    // Each candidate is searched in turn, and the lists returned are appended in
                    // candidate order.
                    subBCOfVluchtroutes.AddRange(GeefAlleSubBCsOfVluchtroutesNaarBoven(gebouwModel, ruimtecompartiments[ndx]));
                }
            }
            else
            {
                // Otherwise the found set is widened with the beschermde subcompartimenten below
                // each subbrandcompartiment and all direct sub-groups of each beschermd
                // subbrandcompartiment. Contains checks add each new id only once.
                DhBasisGuidLijst Beschermd = new DhBasisGuidLijst();
                foreach (Guid item in subBCOfVluchtroutes)
                {
                    if (IsSubBrandcompartiment(gebouwModel, item))
                    {
                        var items = GeefBeschermdeSubCompartimenten(gebouwModel, item);
                        foreach (Guid subItem in items)
                        {
                            if (!Beschermd.Contains(subItem))
                            {
                                Beschermd.Add(subItem);
                            }
                        }
                    }
                    else if (IsBeschermdSubBrandcompartiment(gebouwModel, item))
                    {
                        //Beschermde subcompartimenten (en vluchtrouten) kunnen vervlochten zijn.
                        var items = gebouwModel.GeefSubRuimtegroepRuimtegroepen(item);
                        foreach (Guid subItem in items)
                        {
                            if (!Beschermd.Contains(subItem))
                            {
                                Beschermd.Add(subItem);
                            }
                        }
                    }
                }
                foreach (Guid item in Beschermd)
                {
                    if (!subBCOfVluchtroutes.Contains(item))
                    {
                        subBCOfVluchtroutes.Add(item);
                    }
                }
            }
            return subBCOfVluchtroutes;
        }

        /// <summary>
        /// Geef alle Constructies naar boven in het opgegeven model
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefAlleConstructiesNaarBoven(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst hResult = new DhBasisGuidLijst();
            // Copies the CON instances linked to instantieId into a new list, in model order.
            DhBasisGuidLijst hConstructies = gebouwModel.GeefSubInstantieInstanties(instantieId
                                                                                   , DorviNo.DhDbKlasseEnum.CON);
            for (int ndx = 0; ndx < hConstructies.Count; ndx++)
            {
                hResult.Add(hConstructies[ndx]);
            }
            return hResult;
        }
        /// <summary>
        /// Geef alle ruimten naar boven in het opgegeven model
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefAlleRuimtesNaarBoven(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst hResult = new DhBasisGuidLijst();
            DhBasisGuidLijst ruimten = GeefAlleConstructiesNaarBoven(gebouwModel, instantieId);
            foreach (Guid item in ruimten)
            {
                // For each construction, the linked instances of the class GeefParentKlasseType
                // gives for instantieId are read; only RU instances are kept, each once.
                foreach (Guid sRuimte in gebouwModel.GeefSubInstantieInstanties(item, GeefParentKlasseType(gebouwModel, instantieId)))
                {
                    if (gebouwModel.GeefInstantieType(sRuimte) == DhDbKlasseEnum.RU && !hResult.Contains(sRuimte))
                    {
                        hResult.Add(sRuimte);
                    }
                }
            }
            return hResult;
        }

        /// <summary>
        /// Geef de namen van de bestanden die horen bij de opgegeven instantieId
        /// </summary>
        public static List<string> GeefRapportBestanden(DhGebouwModel.DhInstantiesModel gebouwModel, Guid InstantieId)
        {
            List<string> BestandsNamen = new List<string>();
            // DataExtractor.BepaalRapporten supplies the external files; only their Pad values are
            // returned, in the same order.
            var ExterneBestanden = DataExtractor.BepaalRapporten(gebouwModel.GeefInstantie(InstantieId));
            foreach (ExternBestand item in ExterneBestanden)
            {
                BestandsNamen.Add(item.Pad);
            }
            return BestandsNamen;
        }

        /// <summary>
        /// Geef het Id van het object dat als gebouw wordt geinterpreteerd
        /// </summary>
        public static Guid GeefGebouwObject(DhGebouwModel.DhInstantiesModel gebouwModel)
        {
            Guid gebouwObjectId = Guid.Empty;
            // The deel-object ids come from the regelgeving service, not from GeefDeelObjectIds.
            // The first instance passing IsGebouw wins, and Guid.Empty means none passed.
            DhBasisGuidLijst gebouwStdObjectIds = RegelgevingDienst.RegelgevingFactory.GeefRegelgevingDienst().GeefDeelObjectIds("gebouw");
            if (gebouwStdObjectIds.Count > 0)
            {
                DhBasisGuidLijst gebouwIds = gebouwModel.GeefAlleInstanties(gebouwStdObjectIds);
                for (int ndx = 0; ndx < gebouwIds.Count; ndx++)
                {
                    if (GebouwModelDataExtractor.IsGebouw(gebouwModel, gebouwIds[ndx]))
                    {
                        gebouwObjectId = gebouwIds[ndx];
                        break;
                    }
                }
            }
            return gebouwObjectId;
        }

        /// <summary>
        /// Zoek alle rechtsteeks bevatte ruimtegroepruimten van het ruimtegroep object.
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefAlleRuimtegroepRuimtes(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId)
        {
            DhBasisGuidLijst childlist = new DhBasisGuidLijst();
            // Recursive. Input that is not RUG gives an empty list, and rooms of nested groups
            // come before the group's own direct rooms. Example: group G with sub-group S holding
            // room r1, plus its own room r2, gives [r1, r2].
            if (gebouwModel.GeefInstantieType(instantieId) != DhDbKlasseEnum.RUG)
                return childlist;
            DhBasisGuidLijst ruimtegroeplist = gebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.RUG);
            for (int ndx = 0; ndx < ruimtegroeplist.Count; ndx++)
            {
                childlist.AddRange(GeefAlleRuimtegroepRuimtes(gebouwModel, ruimtegroeplist[ndx]));
            }
            childlist.AddRange(gebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.RU));
            return childlist;
        }

        /// <summary>
        /// Geef het Bouwbesluit Oppervlakte van het opgegeven instantieId
        /// </summary>
        public static bool GeefBouwbesluitOppervlakte(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId, out double oppervlakte)
        {
            oppervlakte = 0.0;
            bool oppervlakteIsBekend = false;
            double? oppervlakteTemp = null;
            // Lookup by class: RU and RUG read "bouwbesluit oppervlakte"; CON falls back to
            // "oppervlakte" when that value is null. Other classes leave the value null, so the
            // method returns false with oppervlakte 0.0.
            switch (gebouwModel.GeefInstantieType(instantieId))
            {
                case DhDbKlasseEnum.RU:
                    oppervlakteTemp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "bouwbesluit oppervlakte", null, false, false);
                    break;
                case DhDbKlasseEnum.CON:
                    oppervlakteTemp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "bouwbesluit oppervlakte", null, false, false);
                    if (oppervlakteTemp == null)
                    {
                        oppervlakteTemp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "oppervlakte", null, false, false);
                    }
                    break;
                case DhDbKlasseEnum.RUG:
                    oppervlakteTemp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "bouwbesluit oppervlakte", null, false, false);
                    break;
            }

            if (oppervlakteTemp != null)
            {
                oppervlakte = oppervlakteTemp.Value;
                oppervlakteIsBekend = true;
            }
            else
            {
                oppervlakteIsBekend = false;
            }
            return oppervlakteIsBekend;
        }

        /// <summary>
        /// Geef de naam van het opgegeven instantieId
        /// </summary>
        public static string GeefInstantieNaam(DhGebouwModel.DhInstantiesModel gebouwModel, Guid instantieId)
        {
            // The model's own instance name is the default when the "naam" property has no value.
            return gebouwModel.GeefInstantieEigenschapWaarde<string>(instantieId, "naam", gebouwModel.GeefInstantieNaam(instantieId), false, false);
        }

        /// <summary>
        /// Geef de bouwdelen van de opgegeven ruimte, constructie, gat of knooplijn.
        /// Als alleenDirect waar is dan worden alleen de direct gekoppelde bouwdelen gegeven.
        /// </summary>
        public static DhBasisGuidLijst GeefRuimteConstructieGatKnooplijnBouwdelen(DhInstantiesModel gebouwModel
                                                                            , Guid RuimteOfConstructieOfGatOfKnooplijnId, bool alleenDirect = false)
        {
            // Only Klassiek models use the expanded search for rooms and constructions; other
            // models and other classes fall through to the plain model call at the end.
            if (gebouwModel.ModelType == InstantiesModelType.Klassiek)
            {
                DhInstantie instantie = gebouwModel.GeefInstantie(RuimteOfConstructieOfGatOfKnooplijnId);
                if (instantie.Klasse == DhDbKlasseEnum.RU)
                {
                    // For a room: its direct bouwdelen, plus, unless alleenDirect, the bouwdelen
                    // of every "vulling" bouwdeelgroep of every construction of the room.
                    var GeefRuimteConstructieRelateLijst = gebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(RuimteOfConstructieOfGatOfKnooplijnId).Cast<Guid>().ToList<Guid>();
                    if (alleenDirect) return GebouwModelDataExtractor.MaakBasisGuidLijst(GeefRuimteConstructieRelateLijst);
                    // Three nested from clauses flatten room to construction to bouwdeelgroep
                    // ("vulling", flag true) to bouwdeel.
                    var GeefRuimteConstructiesConstBD = (from risList in gebouwModel.GeefRuimteConstructies(RuimteOfConstructieOfGatOfKnooplijnId).Cast<Guid>()
                                                         from bdgList in gebouwModel.GeefConstructieBouwdeelgroepen(risList, "vulling", true).Cast<Guid>()
                                                         from bdg2bdList in gebouwModel.GeefBouwdeelgroepBouwdelen(bdgList).Cast<Guid>()
                                                         select bdg2bdList).ToList<Guid>();
                    // Concat does not remove ids that occur in both parts; the merged sequence is
                    // copied into a new list.
                    return GebouwModelDataExtractor.MaakBasisGuidLijst(GeefRuimteConstructieRelateLijst.Concat<Guid>(GeefRuimteConstructiesConstBD));
                }
                if (instantie.Klasse == DhDbKlasseEnum.CON)
                {
                    // For a construction the same steps start at its own bouwdeelgroepen, one
                    // level shorter than the room path.
                    var GeefRuimteConstructieRelateLijst = gebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(RuimteOfConstructieOfGatOfKnooplijnId).Cast<Guid>().ToList<Guid>();
                    if (alleenDirect) return GebouwModelDataExtractor.MaakBasisGuidLijst(GeefRuimteConstructieRelateLijst);
                    var GeefRuimteConstructiesConstBD = (from bdgList in gebouwModel.GeefConstructieBouwdeelgroepen(RuimteOfConstructieOfGatOfKnooplijnId, "vulling", true).Cast<Guid>()
                                                         from bdg2bdList in gebouwModel.GeefBouwdeelgroepBouwdelen(bdgList).Cast<Guid>()
                                                         select bdg2bdList).ToList<Guid>();
                    return GebouwModelDataExtractor.MaakBasisGuidLijst(GeefRuimteConstructieRelateLijst.Concat<Guid>(GeefRuimteConstructiesConstBD));
                }
            }

            DhBasisGuidLijst bouwdeelIds = gebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(RuimteOfConstructieOfGatOfKnooplijnId);
            return bouwdeelIds;
        }

        /// <summary>
        /// Copies any sequence of Guids into a DhBasisGuidLijst in enumeration order.
        /// </summary>
        private static LorsaLin.DhBasisGuidLijst MaakBasisGuidLijst(IEnumerable<Guid> guids)
        {
            LorsaLin.DhBasisGuidLijst Result = new DhBasisGuidLijst();
            foreach (var item in guids)
            {
                Result.Add(item);
            }
            return Result;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een relatie met de opgegeven naam heeft
        /// </summary>
        public static bool HeeftRelatie(DhInstantiesModel gebouwModel, Guid InstantieId, string RelatieNaam)
        {
            // Exact, case-sensitive match against the instance's relation names.
            List<string> lijstVanRelaties = gebouwModel.GeefInstantieRelatieNamen(InstantieId);
            return lijstVanRelaties.Contains(RelatieNaam);
        }

        /// <summary>
        /// Vind de Ventilatoren
        /// </summary>
        public static DhBasisGuidLijst BepaalVentilatorIds(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            // Parts are collected in a fixed order: central extract, decentral extract, central
            // supply, decentral supply, then the ventilatoren below each WTW-centraal part. Null
            // lists from the model are skipped.
            DhBasisGuidLijst ventilatorIds = new DhBasisGuidLijst();
            DhBasisGuidLijst ventilatie2DPositieOnderdelen = new DhBasisGuidLijst();

            if (HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechAfCent))
            {
                ventilatie2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfCent);
                if (ventilatie2DPositieOnderdelen != null) ventilatorIds.AddRange(ventilatie2DPositieOnderdelen);
            }
            if (HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechAfDec))
            {
                ventilatie2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfDec);
                if (ventilatie2DPositieOnderdelen != null) ventilatorIds.AddRange(ventilatie2DPositieOnderdelen);
            }
            if (HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechToeCent))
            {
                ventilatie2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeCent);
                if (ventilatie2DPositieOnderdelen != null) ventilatorIds.AddRange(ventilatie2DPositieOnderdelen);
            }
            if (HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechToeDec))
            {
                ventilatie2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeDec);
                if (ventilatie2DPositieOnderdelen != null) ventilatorIds.AddRange(ventilatie2DPositieOnderdelen);
            }
            if (HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWCentraal))
            {
                ventilatie2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
                if (ventilatie2DPositieOnderdelen != null)
                {
                    for (int ndx = 0; ndx < ventilatie2DPositieOnderdelen.Count; ndx++)
                    {
                        // The WTW parts themselves are not added, only their sub-parts linked
                        // through the ventilatoren relation.
                        if (HeeftRelatie(GebouwModel, ventilatie2DPositieOnderdelen[ndx], cRelatieVentilatoren))
                        {
                            DhBasisGuidLijst ventilatorOnderdelen = GebouwModel.GeefOnderdeelSubOnderdelen(ventilatie2DPositieOnderdelen[ndx], cRelatieVentilatoren);
                            if (ventilatorOnderdelen != null) ventilatorIds.AddRange(ventilatorOnderdelen);
                        }
                    }
                }
            }

            return ventilatorIds;
        }

        /// <summary>
        /// Vind de opwekker; als deze niet op basis van een specifieke relatie kan worden gevonden dan wordt gekeken naar de opwekker in het algemeen (opwekkingstoestel, preferent)
        /// </summary>
        public static Guid BepaalOpwekker(DhInstantiesModel GebouwModel, Guid SysteemId, string Relatie)
        {
            // The specific relation is asked first, and its first part wins. Only when that gives
            // Guid.Empty is the preferent relation asked, again taking its first part. Example:
            // with no "koelen" relation but preferent part p, the result is p.
            Guid o2DPositieOpwekkerId = Guid.Empty;

            if (HeeftRelatie(GebouwModel, SysteemId, Relatie))
            {
                DhBasisGuidLijst o2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, Relatie);
                if ((o2DPositieOnderdelen != null) && (o2DPositieOnderdelen.Count > 0))
                {
                    o2DPositieOpwekkerId = o2DPositieOnderdelen[0];
                }
            }
            if ((o2DPositieOpwekkerId == Guid.Empty) && (HeeftRelatie(GebouwModel, SysteemId, cRelatieOpwekkerPreferent)))
            {
                DhBasisGuidLijst o2DPositieOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpwekkerPreferent);
                if ((o2DPositieOnderdelen != null) && (o2DPositieOnderdelen.Count > 0))
                {
                    o2DPositieOpwekkerId = o2DPositieOnderdelen[0];
                }
            }
            return o2DPositieOpwekkerId;
        }

        /// <summary>
        /// Vind de verwarmingsopwekker
        /// </summary>
        public static Guid BepaalOpwekkerVerwarming(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            // Thin wrapper fixing the relation; the preferent fallback comes from BepaalOpwekker.
            return CYMELIA.GebouwModelDataExtractor.BepaalOpwekker(GebouwModel, SysteemId, cRelatieOpwekkerVerwarming);
        }

        /// <summary>
        /// Vind de tapwateropwekker
        /// </summary>
        public static Guid BepaalOpwekkerTapwater(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            return CYMELIA.GebouwModelDataExtractor.BepaalOpwekker(GebouwModel, SysteemId, cRelatieOpwekkerTapwater);
        }

        /// <summary>
        /// Vind de koelingopwekker
        /// </summary>
        public static Guid BepaalOpwekkerKoeling(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            return CYMELIA.GebouwModelDataExtractor.BepaalOpwekker(GebouwModel, SysteemId, cRelatieOpwekkerKoeling);
        }

        /// <summary>
        /// Bepaalt of sprake is van een lokale verwarming
        /// </summary>
        public static bool IsLokaleVerwarming(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            Guid OpwekkerId = BepaalOpwekkerVerwarming(GebouwModel, SysteemId);
            // Short-circuits: an empty Guid or a generator that is not OD returns false before any
            // Soort lookup.
            return (OpwekkerId != Guid.Empty) && (GebouwModel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.OD) && (IsLokaleOpwekker(GebouwModel, OpwekkerId));
        }

        /// <summary>
        /// Bepaalt of sprake is van een centrale verwarming
        /// </summary>
        public static bool IsCentraleVerwarming(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            Guid OpwekkerId = BepaalOpwekkerVerwarming(GebouwModel, SysteemId);
            if ((OpwekkerId != Guid.Empty) && (GebouwModel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.OD))
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                // Central when the Soort names a cv ketel, warmtepomp or luchtverwarming. Example:
                // "CV-ketel HR" lowercases to contain both "cv" and "ketel" and passes.
                GebouwModel.GeefOnderdeelDeelObjecten(OpwekkerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                bool ketel = IsCvKetel(Soort);
                bool warmtepomp = IsWarmtepomp(Soort);
                bool luchtverwarming = IsLuchtverwarming(Soort);
                return ketel || warmtepomp || luchtverwarming;
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of sprake is van stadsverwarming
        /// </summary>
        public static bool IsStadsVerwarming(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            Guid OpwekkerId = BepaalOpwekkerVerwarming(GebouwModel, SysteemId);
            // Same structure as IsLokaleVerwarming, with the externe warmtebron test.
            return (OpwekkerId != Guid.Empty) && (GebouwModel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.OD) && (IsExterneWarmtebron(GebouwModel, OpwekkerId));
        }

        /// <summary>
        /// Bepaalt of sprake is van een luchtverwarming
        /// </summary>
        private static bool IsLuchtverwarming(string Soort)
        {
            return Soort.ToLower().Contains("luchtverwarming");
        }

        /// <summary>
        /// Bepaalt of sprake is van een warmtepomp
        /// </summary>
        private static bool IsWarmtepomp(string Soort)
        {
            return Soort.ToLower().Contains("warmtepomp");
        }

        /// <summary>
        /// Bepaalt of sprake is van een cv ketel
        /// </summary>
        private static bool IsCvKetel(string Soort)
        {
            // Both substrings must appear somewhere, in any order.
            return (Soort.ToLower().Contains("cv") && Soort.ToLower().Contains("ketel")); //CV = Centrale Verwarming
        }

        /// <summary>
        /// Bepaalt of sprake is van een lokale opwekker
        /// </summary>
        private static bool IsLokaleOpwekker(DhInstantiesModel GebouwModel, Guid OpwekkerId)
        {
            if (GebouwModel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefOnderdeelDeelObjecten(OpwekkerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                // Substring test after lowercasing, so longer Soort texts that contain the phrase
                // also pass.
                return Soort.ToLower().Contains("lokale verwarmer");
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of sprake is van een externe bron Opwekker
        /// </summary>
        private static bool IsExterneWarmtebron(DhInstantiesModel GebouwModel, Guid OpwekkerId)
        {
            if (GebouwModel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefOnderdeelDeelObjecten(OpwekkerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                // Substring test after lowercasing; only OD instances reach it.
                return Soort.ToLower().Contains("externe warmtebron");
            }
            return false;
        }


        /// <summary>
        /// Bepaalt het systeem collectief
        /// </summary>
        public static bool IsSysteemCollectief(DhInstantiesModel GebouwModel, Guid SysteemId)
        {
            // The default for "individueel systeem" is false, so a system without the property
            // counts as collectief.
            bool Individueel = GebouwModel.GeefInstantieEigenschapWaarde(SysteemId, "individueel systeem", false, false, false);
            return !Individueel;
        }

        /// <summary>
        /// Doorloopt de bouwdelen van een Rekenzone om het gewenste 'installatiedeel' te vinden
        /// </summary>
        private static DhBasisGuidLijst GeefInstallatieBouwdelen(DhInstantiesModel GebouwModel, Guid RekenzoneId)
        {
            // Path: direct sub-groups of the rekenzone that are klimatiseringszones, their rooms
            // that are installation rooms, the constructions of those rooms that are EPG
            // installatie, then all bouwdelen of those constructions. GeefSystemen runs the same
            // inner steps from one klimatiseringszone.
            DhBasisGuidLijst ConstructieBouwdelen = new DhBasisGuidLijst();
            foreach (Guid SubsysteemId in GebouwModel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId))
            {
                if (IsKlimatiseringszone(GebouwModel, SubsysteemId))
                {
                    foreach (Guid RuimteId in GebouwModel.GeefRuimtegroepRuimtes(SubsysteemId))
                    {
                        if (IsInstallatieRuimte(GebouwModel, RuimteId))
                        {
                            foreach (Guid ConstructieId in GebouwModel.GeefRuimteConstructies(RuimteId))
                            {
                                if (IsInstallatieConstructie(GebouwModel, ConstructieId))
                                {
                                    ConstructieBouwdelen.AddRange(GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(GebouwModel, ConstructieId));
                                }
                            }
                        }
                    }
                }
            }

            return ConstructieBouwdelen;
        }

        /// <summary>
        /// Doorloopt de subcomponenten van come bepaalde installatiezone om het gewenste systeem te vinden
        /// </summary>
        public static DhBasisGuidLijst GeefSystemen(DhInstantiesModel GebouwModel, Guid KlimatiseringszoneId)
        {
            DhBasisGuidLijst ConstructieBouwdelen = new DhBasisGuidLijst();
            foreach (Guid RuimteId in GebouwModel.GeefRuimtegroepRuimtes(KlimatiseringszoneId))
            {
                if (IsInstallatieRuimte(GebouwModel, RuimteId))
                {
                    foreach (Guid ConstructieId in GebouwModel.GeefRuimteConstructies(RuimteId))
                    {
                        if (IsInstallatieConstructie(GebouwModel, ConstructieId))
                        {
                            DhBasisGuidLijst Bouwdeelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(GebouwModel, ConstructieId);
                            // Empty lists are skipped before AddRange.
                            if (Bouwdeelen.Count > 0) ConstructieBouwdelen.AddRange(Bouwdeelen);
                        }
                    }
                }
            }
            return ConstructieBouwdelen;
        }

        /// <summary>
        /// Doorloopt de bouwdelen van een Rekenzone om het ventilatiesysteem te vinden
        /// </summary>
        public static Guid GeefVentilatiesysteem(DhInstantiesModel GebouwModel, Guid RekenzoneId)
        {
            Guid VentilatieSysteem = System.Guid.Empty;
            // The first bouwdeel that passes wins, in the traversal order of
            // GeefInstallatieBouwdelen; Guid.Empty means none passed.
            foreach (Guid BouwdeelId in GeefInstallatieBouwdelen(GebouwModel, RekenzoneId))
            {
                if (IsVentilatiesysteem(GebouwModel, BouwdeelId))
                {
                    VentilatieSysteem = BouwdeelId;
                    break;
                }
            }
            return VentilatieSysteem;
        }

        /// <summary>
        /// Doorloopt de bouwdelen van een Rekenzone om het verwarmingsysteem te vinden
        /// </summary>
        public static Guid GeefVerwarmingsysteem(DhInstantiesModel GebouwModel, Guid RekenzoneId)
        {
            Guid VerwarmingsysteemId = System.Guid.Empty;
            // First match in traversal order, as in GeefVentilatiesysteem; a klimaatsysteem can be
            // found by both.
            foreach (Guid BouwdeelId in GeefInstallatieBouwdelen(GebouwModel, RekenzoneId))
            {
                if (IsVerwarmingssysteem(GebouwModel, BouwdeelId))
                {
                    VerwarmingsysteemId = BouwdeelId;
                    break;
                }
            }
            return VerwarmingsysteemId;
        }

        /// <summary>
        /// Doorloopt de bouwdelen van een Rekenzone om het tapwatersysteem te vinden
        /// </summary>
        public static Guid GeefTapwatersysteem(DhInstantiesModel GebouwModel, Guid RekenzoneId)
        {
            Guid TapwatersYsteemId = System.Guid.Empty;
            // First match in traversal order; Guid.Empty when no bouwdeel passes.
            foreach (Guid BouwdeelId in GeefInstallatieBouwdelen(GebouwModel, RekenzoneId))
            {
                if (IsTapwatersysteem(GebouwModel, BouwdeelId))
                {
                    TapwatersYsteemId = BouwdeelId;
                    break;
                }
            }
            return TapwatersYsteemId;
        }

        /// <summary>
        /// Doorloopt de bouwdelen van een Rekenzone om alle PV-systemen te vinden
        /// </summary>
        public static DhBasisGuidLijst GeefPVsystemen(DhInstantiesModel GebouwModel, Guid RekenzoneId)
        {
            DhBasisGuidLijst lijstmetPVsystemen = new DhBasisGuidLijst();
            // All matches are kept, unlike the finders that return a single id.
            foreach (Guid BouwdeelId in GeefInstallatieBouwdelen(GebouwModel, RekenzoneId))
            {
                if (IsPVsysteem(GebouwModel, BouwdeelId))
                {
                    lijstmetPVsystemen.Add(BouwdeelId);
                }
            }
            return lijstmetPVsystemen;
        }

        /// <summary>
        /// Bepaalt of het gevraagde BouwDeelId een ventilatiesysteem is
        /// </summary>
        public static bool IsVentilatiesysteem(DhInstantiesModel GebouwModel, Guid BouwdeelId)
        {
            if (GebouwModel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                // Soort containing "ventilatiesysteem", or a "klimaatsysteem" whose Opbouw
                // contains ventilatie, energieconcept, eigen combinatie or zelf invullen. A
                // klimaatsysteem with Opbouw "energieconcept" therefore also passes the verwarming
                // and tapwater tests.
                return (Soort.ToLower().Contains("ventilatiesysteem") || ((Soort.ToLower().Contains("klimaatsysteem")) && (Opbouw.ToLower().Contains("ventilatie") || (Opbouw.ToLower().Contains("energieconcept")) || (Opbouw.ToLower().Contains("eigen combinatie")) || (Opbouw.ToLower().Contains("zelf invullen")))));
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of het gevraagde BouwDeelId een verwarmingsysteem is
        /// </summary>
        public static bool IsVerwarmingssysteem(DhInstantiesModel GebouwModel, Guid BouwdeelId)
        {
            if (GebouwModel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                // Mirror of the ventilation test, with "verwarmingssysteem" and "verwarming" as
                // the specific words.
                return (Soort.ToLower().Contains("verwarmingssysteem") || ((Soort.ToLower().Contains("klimaatsysteem")) && (Opbouw.ToLower().Contains("verwarming") || Opbouw.ToLower().Contains("energieconcept") || Opbouw.ToLower().Contains("eigen combinatie") || Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of het gevraagde BouwDeelId een tapwatersysteem is
        /// </summary>
        public static bool IsTapwatersysteem(DhInstantiesModel GebouwModel, Guid BouwdeelId)
        {
            if (GebouwModel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                // "warmtapwatersysteem", or a klimaatsysteem whose Opbouw contains tapwater or one
                // of the three shared words.
                return (Soort.ToLower().Contains("warmtapwatersysteem") || ((Soort.ToLower().Contains("klimaatsysteem")) && (Opbouw.ToLower().Contains("tapwater") || Opbouw.ToLower().Contains("energieconcept") || Opbouw.ToLower().Contains("eigen combinatie") || Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of het gevraagde BouwDeelId een PV-systeem is
        /// </summary>
        public static bool IsPVsysteem(DhInstantiesModel GebouwModel, Guid BouwdeelId)
        {
            if (GebouwModel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                // "pv systeem" with a space; "pvt systeem" does not contain it, so PVT parts are
                // handled separately by IsPVTsysteem on OD instances.
                return (Soort.ToLower().Contains("pv systeem"));
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of het gevraagde onderdeelId een pvt-systeem is
        /// </summary>
        public static bool IsPVTsysteem(DhInstantiesModel GebouwModel, Guid OnderdeelId)
        {
            if (GebouwModel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Type = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                GebouwModel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                // Only OD instances are tested, whereas IsPVsysteem looks at BD.
                return (Soort.ToLower().Contains("pvt systeem"));
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of er een gekoppeld zonne-energiesysteem is
        /// </summary>
        public static bool HeeftZonneEnergieSysteemVoorTapwater(DhInstantiesModel GebouwModel, Guid BouwdeelId)
        {
            // Needs a BD that has the zonne-energiesysteem relation; only the first related part
            // is examined.
            if ((GebouwModel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD) && (HeeftRelatie(GebouwModel, BouwdeelId, cRelatieZonneEnergieSysteem)))
            {
                DhBasisGuidLijst ZonneEnergieSysteemOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(BouwdeelId, cRelatieZonneEnergieSysteem);
                if (ZonneEnergieSysteemOnderdelen.Count > 0)
                {
                    string Soort = "";
                    string Type = "";
                    string Opbouw = "";
                    string MerkSerie = "";
                    string Kenmerk = "";
                    GebouwModel.GeefOnderdeelDeelObjecten(ZonneEnergieSysteemOnderdelen[0], out Soort, out Type, out Opbouw, out MerkSerie, out Kenmerk);
                    // Soort must contain "zonneboiler" or "pvt systeem", and Opbouw must contain
                    // "tapwater".
                    return ((Soort.ToLower().Contains("zonneboiler") || Soort.ToLower().Contains("pvt systeem")) && Opbouw.ToLower().Contains("tapwater"));
                }
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven soort bij een glasvlak hoort
        /// </summary>
        private static bool IsGlasvlak(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // "raam" must match exactly, while "glas", "beglazing" and "deur" are substrings, so
            // "glasdeur" and "deur" also count.
            return (Soort.ToLower() == "raam" || Soort.ToLower().Contains("glas") || Soort.ToLower().Contains("beglazing") || Soort.ToLower().Contains("deur"));
        }

        /// <summary>
        /// Bepaal of het opgegeven onderdeelId een glasvlak is.
        /// </summary>
        public static bool IsGlasvlak(DhInstantiesModel gebouwModel, Guid OnderdeelId)
        {
            bool LTA_hogerdan0 = false;
            if (gebouwModel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                gebouwModel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                if (IsGlasvlak(Soort, Patroon, MerkSerie, Kenmerk))
                {
                    // A matching Soort is a glasvlak only when its LTA waarde is above 0; a
                    // missing value gives false. This read passes true, true, where most property
                    // reads here pass false, false.
                    double? LTAwaarde = gebouwModel.GeefInstantieEigenschapWaarde<double?>(OnderdeelId, "LTA waarde", null, true, true);
                    if (LTAwaarde != null)
                    {
                        LTA_hogerdan0 = LTAwaarde.Value > 0;
                    }
                }
            }
            return LTA_hogerdan0;
        }

        /// <summary>
        /// Geef alle kozijn-bouwdeelId van het opgegeven RuimteId
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefKozijnen(DhInstantiesModel gebouwModel, Guid RuimteId)
        {
            DhBasisGuidLijst kozijnIds = new DhBasisGuidLijst();
            // Starts with the room's own bouwdelen, then adds those of each of its constructions,
            // skipping ids already present. IsKozijn is applied only after the merge.
            DhBasisGuidLijst bouwdeelIds = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwModel, RuimteId);

            DhBasisGuidLijst constructieIds = gebouwModel.GeefRuimteConstructies(RuimteId);
            for (int ndx1 = 0; ndx1 < constructieIds.Count; ndx1++)
            {
                foreach (Guid BouwdelenId in GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwModel, constructieIds[ndx1]))
                {
                    if (!bouwdeelIds.Contains(BouwdelenId))
                    {
                        bouwdeelIds.Add(BouwdelenId);
                    }
                }
            }

            for (int ndx = 0; ndx < bouwdeelIds.Count; ndx++)
            {
                if (IsKozijn(gebouwModel, bouwdeelIds[ndx]))
                {
                    kozijnIds.Add(bouwdeelIds[ndx]);
                }
            }
            return kozijnIds;
        }


        /// <summary>
        /// Geef alle glas-onderdeelIds van het opgegeven KozijnIds
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefGlasvlakken(DhInstantiesModel gebouwModel, Guid KozijnId, out List<string> Relaties)
        {
            DhBasisGuidLijst glasvlakkentemp = new DhBasisGuidLijst();
            Relaties = new List<string>();
            // Parts linked without a relation name come first. RelatiesTemp gets "" for each of
            // them, so index ndx in both lists refers to the same part.
            DhBasisGuidLijst glasonderdeelIds = gebouwModel.GeefBouwdeelOnderdelen(KozijnId);

            List<string> RelatiesTemp = new List<string>();
            for (int ndx = 0; ndx < glasonderdeelIds.Count; ndx++)
            {
                RelatiesTemp.Add("");
            }

            List<string> relnames = gebouwModel.GeefInstantieRelatieNamen(KozijnId);
            foreach (string item in relnames)
            {
                // Relation names containing glas, beglazing, raam or deur (case-sensitive) add
                // their OD parts, each paired with that name in RelatiesTemp. A part reachable
                // both ways appears twice.
                if (item.Contains("glas") || item.Contains("beglazing") || item.Contains("raam") || item.Contains("deur"))
                {
                    var items = gebouwModel.GeefInstantieSubInstanties(KozijnId, DhDbKlasseEnum.OD, item);
                    glasonderdeelIds.AddRange(items);
                    for (int ndx = 0; ndx < items.Count; ndx++)
                    {
                        RelatiesTemp.Add(item);
                    }
                }
            }

            // A part is kept only when it passes IsGlasvlak (Soort and LTA above 0) and has
            // daglichtoppervlakte above 0. Relaties stays index-aligned with the result.
            for (int ndx = 0; ndx < glasonderdeelIds.Count; ndx++)
            {
                if (IsGlasvlak(gebouwModel, glasonderdeelIds[ndx]))
                {
                    double? daglichtopp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(glasonderdeelIds[ndx], "daglichtoppervlakte", null, true, true);
                    if (daglichtopp != null)
                    {
                        if (daglichtopp.Value > 0)
                        {
                            glasvlakkentemp.Add(glasonderdeelIds[ndx]);
                            Relaties.Add(RelatiesTemp[ndx]);
                        }
                    }
                }
            }
            return glasvlakkentemp;
        }


        /// <summary>
        /// Geef alle glas instanties, waarvan het daglichtoppervlakte groter dan 0 is
        /// </summary>
        public static int GeefGlasvlakken(DhInstantiesModel gebouwModel, Guid RekenzoneId, out DhBasisGuidLijst Glasvlakken
            , out DhBasisGuidLijst Kozijnen, out List<string> Relaties)
        {
            int _TempGlasvlakken = 0;
            Glasvlakken = new DhBasisGuidLijst();
            Kozijnen = new DhBasisGuidLijst();
            Relaties = new List<string>();
            // Descends two group levels below the rekenzone, then per room its frames, and per
            // frame its glass surfaces.
            DhBasisGuidLijst psubRzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);

            for (int ndx1 = 0; ndx1 < psubRzIds.Count; ndx1++)
            {
                DhBasisGuidLijst psubsubRzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(psubRzIds[ndx1]);

                for (int ndx2 = 0; ndx2 < psubsubRzIds.Count; ndx2++)
                {
                    DhBasisGuidLijst pRuimteIds = gebouwModel.GeefRuimtegroepRuimtes(psubsubRzIds[ndx2]);

                    // Hoofdalgoritme
                    for (int ndx3 = 0; ndx3 < pRuimteIds.Count; ndx3++)
                    {
                        DhBasisGuidLijst kozijnIds = GebouwModelDataExtractor.GeefKozijnen(gebouwModel, pRuimteIds[ndx3]);

                        for (int ndx4 = 0; ndx4 < kozijnIds.Count; ndx4++)
                        {
                            List<string> relaties = new List<string>();
                            DhBasisGuidLijst TempGlasvlakken = GebouwModelDataExtractor.GeefGlasvlakken(gebouwModel, kozijnIds[ndx4], out relaties);

                            for (int ndx5 = 0; ndx5 < TempGlasvlakken.Count; ndx5++)
                            {
                                // The three out lists grow together, so index i refers to one
                                // glass surface, its frame and its relation name, and the return
                                // value equals Glasvlakken.Count. A frame reachable from two rooms
                                // contributes its surfaces twice.
                                double? daglichtopp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(TempGlasvlakken[ndx5], "daglichtoppervlakte", null, true, true);
                                if (daglichtopp != null)
                                {
                                    if (daglichtopp.Value > 0)
                                    {
                                        Glasvlakken.Add(TempGlasvlakken[ndx5]);
                                        Kozijnen.Add(kozijnIds[ndx4]);
                                        Relaties.Add(relaties[ndx5]);
                                        _TempGlasvlakken = _TempGlasvlakken + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return _TempGlasvlakken;
        }

        /// <summary>
        /// Wijzig het ingegeven uwaarde naar de GlasBasis uwaarde
        /// </summary>
        public static int VervangUwaardeGlas(DhInstantiesModel gebouwModel, Guid RekenzoneId, double Uwaarde)
        {
            // Same traversal as the counting GeefGlasvlakken overload, but writes "U-waarde" on
            // each surface it finds. A surface reachable from two rooms is written and counted
            // twice, and the result is the number of writes.
            int _TempGlasvlakken = 0;
            DhBasisGuidLijst psubRzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);

            for (int ndx1 = 0; ndx1 < psubRzIds.Count; ndx1++)
            {
                DhBasisGuidLijst psubsubRzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(psubRzIds[ndx1]);

                for (int ndx2 = 0; ndx2 < psubsubRzIds.Count; ndx2++)
                {
                    DhBasisGuidLijst pRuimteIds = gebouwModel.GeefRuimtegroepRuimtes(psubsubRzIds[ndx2]);

                    // Hoofdalgoritme
                    for (int ndx3 = 0; ndx3 < pRuimteIds.Count; ndx3++)
                    {
                        DhBasisGuidLijst kozijnIds = GebouwModelDataExtractor.GeefKozijnen(gebouwModel, pRuimteIds[ndx3]);

                        for (int ndx4 = 0; ndx4 < kozijnIds.Count; ndx4++)
                        {
                            List<string> relaties = new List<string>();
                            DhBasisGuidLijst TempGlasvlakken = GebouwModelDataExtractor.GeefGlasvlakken(gebouwModel, kozijnIds[ndx4], out relaties);

                            for (int ndx5 = 0; ndx5 < TempGlasvlakken.Count; ndx5++)
                            {
                                double? daglichtopp = gebouwModel.GeefInstantieEigenschapWaarde<double?>(TempGlasvlakken[ndx5], "daglichtoppervlakte", null, true, true);
                                if (daglichtopp != null)
                                {
                                    if (daglichtopp.Value > 0)
                                    {
                                        gebouwModel.WijzigInstantieEigenschapWaarde(TempGlasvlakken[ndx5], "U-waarde", Uwaarde);
                                        _TempGlasvlakken = _TempGlasvlakken + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return _TempGlasvlakken;
        }

        /// <summary>
        /// Bepaalt of het gevraagde OnderdeelId een Tappunt is
        /// </summary>
        public static bool IsTappunt(DhInstantiesModel gebouwModel, Guid OnderdeelId)
        {
            if (gebouwModel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                gebouwModel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                // Two exact labels, "tappunt" and "tapkraan".
                return (Soort.ToLower() == "tappunt" || Soort.ToLower() == "tapkraan");
            }
            return false;
        }

        /// <summary>
        /// Bepaalt of het gevraagde OnderdeelId een PerimeterVloer is
        /// </summary>
        public static bool IsPerimeterVloer(DhInstantiesModel gebouwModel, Guid OnderdeelId)
        {
            if (gebouwModel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string Soort = "";
                string Patroon = "";
                string Opbouw = "";
                string MerkSerie = "";
                string Kenmerk = "";
                gebouwModel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);
                // Requires Soort "knoop" and the exact Opbouw "fundering - begane grondvloer".
                return (Soort.ToLower() == "knoop" && Opbouw.ToLower() == "fundering - begane grondvloer");
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een bouwbesluitgebied [type=bouwbesluitgebied, soort=brandcompartiment] is.
        /// </summary>
        public static bool IsBrandcompartiment(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                // The string overload compares Soort only.
                return IsBrandcompartiment(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsBrandcompartiment(string Soort, string SoortType, string Kenmerk)
        {
            // Exact label, so the sub and beschermd sub variants do not match here.
            return Soort.ToLower() == "brandcompartiment";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een bouwbesluitgebied [type=bouwbesluitgebied, soort=subbrandcompartiment] is.
        /// </summary>
        public static bool IsSubBrandcompartiment(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                return IsSubBrandcompartiment(Soort, SoortType, Kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een bouwbesluitgebied [type=bouwbesluitgebied, soort=beschermd subbrandcompartiment] is.
        /// </summary>
        public static bool IsBeschermdSubBrandcompartiment(DhInstantiesModel gebouwModel, Guid ruimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(ruimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(ruimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                return IsBeschermdSubBrandcompartiment(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsSubBrandcompartiment(string Soort, string SoortType, string Kenmerk)
        {
            // Exact label, so "beschermd subbrandcompartiment" does not match as a plain
            // sub-compartment.
            return Soort.ToLower() == "subbrandcompartiment";
        }

        private static bool IsBeschermdSubBrandcompartiment(string Soort, string SoortType, string Kenmerk)
        {
            // Exact label; such groups are kept apart from plain sub-compartments.
            return Soort.ToLower() == "beschermd subbrandcompartiment";
        }

        /// <summary>
        /// Bepaal of het opgegeven instantieId een bouwbesluitgebied [type=bouwbesluitgebied, soort=vluchtroute] is.
        /// </summary>
        public static bool IsVluchtroute(DhInstantiesModel gebouwModel, Guid RuimtegroepId)
        {
            if (gebouwModel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Soort = "";
                string SoortType = "";
                string Opbouw = "";
                string Kenmerk = "";

                gebouwModel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Soort, out SoortType, out Opbouw, out Kenmerk);
                return IsVluchtroute(Soort, SoortType, Kenmerk);
            }
            return false;
        }
        private static bool IsVluchtroute(string Soort, string SoortType, string Kenmerk)
        {
            // Exact label; used together with the compartment tests in
            // GeefAlleSubBCsOfVluchtroutesNaarBoven.
            return Soort.ToLower() == "vluchtroute";
        }

        /// <summary>
        /// Geef alle brandcmpartimenten in het model
        /// </summary>
        public static void GeefAlleBrandcompartimenten(DhInstantiesModel gebouwModel, bool alleenWezen
                                                     , out DhBasisGuidLijst AlleBrandcompartimentIds
                                                     , out DhBasisGuidLijst AlleSubBrandcompartimentIds
                                                     , out DhBasisGuidLijst AlleBeschermdeSubBrandcompartimentIds)
        {
            // All instances of the three compartment deel-object Guids are fetched in one model
            // call, then sorted into the matching out lists.
            DhBasisGuidLijst types = new DhBasisGuidLijst();
            types.Add(cDOIDBrand);
            types.Add(cDOIDSubBrand);
            types.Add(cDOIDBeschermdSubBrand);
            DhBasisGuidLijst ruimtegroepen = gebouwModel.GeefAlleInstanties(types);

            AlleBrandcompartimentIds = new DhBasisGuidLijst();
            AlleSubBrandcompartimentIds = new DhBasisGuidLijst();
            AlleBeschermdeSubBrandcompartimentIds = new DhBasisGuidLijst();

            for (int ndx = 0; ndx < ruimtegroepen.Count; ndx++)
            {
                bool doorgaan = true;
                if (alleenWezen)
                {
                    // With alleenWezen, a group without any RUG sub-instance is skipped.
                    if (gebouwModel.GeefSubInstantieInstanties(ruimtegroepen[ndx], DhDbKlasseEnum.RUG).Count == 0) doorgaan = false;
                }

                if (doorgaan)
                {
                    if (GebouwModelDataExtractor.IsBrandcompartiment(gebouwModel, ruimtegroepen[ndx]))
                    {
                        AlleBrandcompartimentIds.Add(ruimtegroepen[ndx]);
                    }
                    if (GebouwModelDataExtractor.IsSubBrandcompartiment(gebouwModel, ruimtegroepen[ndx]))
                    {
                        AlleSubBrandcompartimentIds.Add(ruimtegroepen[ndx]);
                    }
                    if (GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(gebouwModel, ruimtegroepen[ndx]))
                    {
                        AlleBeschermdeSubBrandcompartimentIds.Add(ruimtegroepen[ndx]);
                    }
                }
            }
        }

        /// <summary>
        /// Geef alle brandcmpartimenten in het model
        /// </summary>
        public static void GeefAlleBrandcompartimenten(DhInstantiesModel gebouwModel, Guid ouderId
                                                     , out DhBasisGuidLijst AlleBrandcompartimentIds
                                                     , out DhBasisGuidLijst AlleSubBrandcompartimentIds
                                                     , out DhBasisGuidLijst AlleBeschermdeSubBrandcompartimentIds)
        {
            // Only direct sub-groups of ouderId that are brandcompartimenten are walked, then
            // their sub-compartments and their beschermde subcompartimenten. A
            // subbrandcompartiment sitting directly under ouderId is not collected.
            DhBasisGuidLijst RzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(ouderId);
            AlleBrandcompartimentIds = new DhBasisGuidLijst();
            AlleSubBrandcompartimentIds = new DhBasisGuidLijst();
            AlleBeschermdeSubBrandcompartimentIds = new DhBasisGuidLijst();
            for (int ndx = 0; ndx < RzIds.Count; ndx++)
            {
                if (GebouwModelDataExtractor.IsBrandcompartiment(gebouwModel, RzIds[ndx]))
                {
                    AlleBrandcompartimentIds.Add(RzIds[ndx]);
                    DhBasisGuidLijst subCompartimentIds = GebouwModelDataExtractor.GeefSubCompartimenten(gebouwModel, RzIds[ndx]);
                    AlleSubBrandcompartimentIds.AddRange(subCompartimentIds);

                    for (int ndx1 = 0; ndx1 < subCompartimentIds.Count; ndx1++)
                    {
                        DhBasisGuidLijst BeschermdSubCompartimentIds = GebouwModelDataExtractor.GeefBeschermdeSubCompartimenten(gebouwModel, subCompartimentIds[ndx1]);
                        AlleBeschermdeSubBrandcompartimentIds.AddRange(BeschermdSubCompartimentIds);
                    }
                }
            }
        }

        /// <summary>
        /// Geef alle subcompartimenten van het opgegeven brandcompartimenten
        /// </summary>
        public static DhBasisGuidLijst GeefSubCompartimenten(DhInstantiesModel gebouwModel, Guid brandcompartimentId)
        {
            // Direct sub-groups only; deeper subbrandcompartimenten are not found.
            DhBasisGuidLijst subBrandCompartimentIds = new DhBasisGuidLijst();
            DhBasisGuidLijst RzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(brandcompartimentId);
            for (int ndx = 0; ndx < RzIds.Count; ndx++)
            {
                if (GebouwModelDataExtractor.IsSubBrandcompartiment(gebouwModel, RzIds[ndx]))
                {
                    subBrandCompartimentIds.Add(RzIds[ndx]);
                }
            }
            return subBrandCompartimentIds;
        }

        /// <summary>
        /// Geef alle beschermde subcompartimenten van het opgegeven subBrandcompartimenten
        /// </summary>
        public static DhBasisGuidLijst GeefBeschermdeSubCompartimenten(DhInstantiesModel gebouwModel, Guid subBrandcompartimentId)
        {
            // Direct sub-groups only, filtered on the beschermd label.
            DhBasisGuidLijst beschermdesubBrandCompartimentIds = new DhBasisGuidLijst();
            DhBasisGuidLijst RzIds = gebouwModel.GeefRuimtegroepSubRuimtegroepen(subBrandcompartimentId);
            for (int ndx = 0; ndx < RzIds.Count; ndx++)
            {
                if (GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(gebouwModel, RzIds[ndx]))
                {
                    beschermdesubBrandCompartimentIds.Add(RzIds[ndx]);
                }
            }
            return beschermdesubBrandCompartimentIds;
        }

        /// <summary>
        /// Geef het gewenste object.
        /// </summary>
        public static LorsaLin.DhBasisGuidLijst GeefDeelObjectIds(string bouwbesluitBerekeningType)
        {
            DhBasisGuidLijst ids = new DhBasisGuidLijst();
            // Only "gebouw", in any case, yields ids: the four Guid fields below in a fixed order.
            // Any other text gives an empty list.
            if (bouwbesluitBerekeningType.ToLower() == "gebouw")
            {
                ids.Add(cGebouwGuid);
                ids.Add(cOmgevingGuid);
                ids.Add(cBelemmeringGuid);
                ids.Add(cOverstekGuid);
            }
            return ids;
        }

        /// <summary>
        /// Deel-object ids whose instances GeefAlleBrandcompartimenten fetches before sorting them
        /// by label.
        /// </summary>
        private static readonly Guid cDOIDBrand = new Guid("de073e6d-5ba1-4fe7-831a-c9f1d13c2273");
        private static readonly Guid cDOIDSubBrand = new Guid("bddef459-e2f3-459c-94a0-55c73d796259");
        private static readonly Guid cDOIDBeschermdSubBrand = new Guid("011edd6c-e859-4767-aaf4-5ad979ce668a");
        /// <summary>
        /// Deel-object ids returned by GeefDeelObjectIds for "gebouw", used by
        /// GeefBuitenRuimteVanOmgeving to find the omgeving group.
        /// </summary>
        private static Guid cGebouwGuid = new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877");
        private static Guid cOmgevingGuid = new Guid("51421480-997a-4ead-8030-41fd91ec6df6");
        private static Guid cBelemmeringGuid = new Guid("44707856-ef3f-4c3a-a3d8-88bf0fd8cff5");
        private static Guid cOverstekGuid = new Guid("62dd46ca-234c-4bf4-81fb-2e35db00350d");
    }
}
