/*
 * Holds a relation between three Guid keys (BouwobjectId, DeelobjectItemId and BronBouwobjectId)
 * and offers static add, change, delete, exists and read operations on it. None of these
 * operations reaches any storage. Each public overload forwards to a companion overload with a
 * default level byte: 0 for writes and 255 for reads. The companion then raises a failed assertion
 * through DhDbLog.LogAssert and returns null where a value is expected. Every constructor and data
 * operation carries the Obsolete attribute, so each call site gets a compiler warning. Only the
 * IdString helpers do real work, building a text key from two of the Guids.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Info;
using DhDbData.Opdrachten.DeelobjectItemRelatie;
using DhDbData.Kluis2;

namespace DhDbData
{
    /// <summary>
    /// Plain data holder: the public Guid fields are set only by the three-argument constructor,
    /// and IdString reads the first two of them.
    /// </summary>
    public class DhDbDeelobjectItemRelatie
    {
        //----- EXTERN BEKENDE VELDEN -----
        public Guid BouwobjectId;
        /// <summary>
        /// Together with BouwobjectId this forms the key that IdString renders.
        /// </summary>
        public Guid DeelobjectItemId;
        /// <summary>
        /// Stored by the constructor but left out of the IdString key.
        /// </summary>
        public Guid BronBouwobjectId;

        //----- INTERN GEBRUIKTE CONSTANTEN -----

        private const string TypeTag = "DOIR";

        //------ CONSTRUCTOR METHODS ------

        [Obsolete("Deze class is niet in gebruik")]
        public DhDbDeelobjectItemRelatie() { }

        [Obsolete("Deze class is niet in gebruik")]
        public DhDbDeelobjectItemRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid bronBouwobjectId)
        {

            // The arguments are copied into the public fields without any checks, so Guid.Empty
            // values are kept as given.
            this.BouwobjectId = bouwobjectId;
            this.DeelobjectItemId = deelobjectItemId;
            this.BronBouwobjectId = bronBouwobjectId;

        }

        #region VoegToe(...) EN JE OMHULSEL(...)

        /// <summary>
        /// Gebruiken te vervangen door methode VoegToe(...).
        /// </summary>
        /// <param name="o">Objectnaam in het geheugen.</param>
        [Obsolete("Deze class is niet in gebruik")]
        public static void VoegToeNIETMEERGEBRUIKEN(DhDbDeelobjectItemRelatie o)
        {
            // Forwards with level 0, so this overload ends in the same assertion as the
            // two-argument one.
            VoegToeNIETMEERGEBRUIKEN(o, 0);

        }

        /// <summary>
        /// Gebruiken te vervangen door methode VoegToe(...).
        /// </summary>
        /// <param name="o">Objectnaam in het geheugen.</param>
        [Obsolete("Deze class is niet in gebruik")]
        public static void VoegToeNIETMEERGEBRUIKEN(DhDbDeelobjectItemRelatie o, byte niveau)
        {
            // LogAssert gets a constant false condition, so every call reports this assertion key
            // and the method does nothing else.
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_VOEGTOE_NIETMEERGEBRUIKENSUKKEL");
        }

        #endregion

        #region Wijzig

        /// <summary>
        /// Gebruiken te vervangen door methode Wijzig(...).
        /// </summary>
        /// <param name="o">Objectnaam in het geheugen.</param>
        [Obsolete("Deze class is niet in gebruik")]
        public static void Wijzig(DhDbDeelobjectItemRelatie o)
        {
            // Uses level 0 as the default, like the add overload.
            Wijzig(o, 0);
        }

        /// <summary>
        /// Gebruiken te vervangen door methode Wijzig(...).
        /// </summary>
        /// <param name="o">Objectnaam in het geheugen.</param>
        [Obsolete("Deze class is niet in gebruik")]
        public static void Wijzig(DhDbDeelobjectItemRelatie o, byte niveau)
        {
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_WIJZIG_NIETMEERGEBRUIKENSUKKEL");
        }

        #endregion

        #region Verwijder

        /// <summary>
        /// Gebruiken te vervangen door methode Verwijder(...).
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static void Verwijder(Guid bouwobjectId, Guid deelobjectItemId)
        {
            // Same level-0 default as the add and change overloads; the call ends in the assertion
            // of the three-argument overload.
            DhDbDeelobjectItemRelatie.Verwijder(bouwobjectId, deelobjectItemId, 0);
        }

        /// <summary>
        /// Gebruiken te vervangen door methode Verwijder(...).
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static void Verwijder(Guid bouwobjectId, Guid deelobjectItemId, byte niveau)
        {
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_VERWIJDER_NIETMEERGEBRUIKENSUKKEL");
        }

        #endregion

        #region Bestaat, Lees

        /// <summary>
        /// Gebruiken te vervangen door methode Bestaat(...).
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        private static bool BestaatIntern(Guid bouwobjectId, Guid deelobjectItemId, byte niveau, Boolean InFysiekeDb)
        {
            DhDbLocatieInfo info = BestaatIntern(bouwobjectId, deelobjectItemId, false, niveau, InFysiekeDb);
            return info.InDefaultNivo || info.InAlternatiefNivo == DhDbInDbNivo.True;


        }


        [Obsolete("Deze class is niet in gebruik")]
        private static DhDbLocatieInfo BestaatIntern(Guid bouwobjectId, Guid deelobjectItemId, Boolean forceer, byte niveau, Boolean InFysiekeDb)
        {
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_BESTAAT_DONOTUSEF");
            return null;
        }



        /// <summary>
        /// Gebruiken te vervangen door methode Lees(...).
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static DhDbInfoDeelobjectItemRelatie Lees(Guid bouwobjectId, Guid deelobjectItemId, Boolean forceer)
        {
            // Unlike the add, change and delete overloads, the reads default to level 255 rather
            // than 0.
            return Lees(bouwobjectId, deelobjectItemId, forceer, 255);

        }



        [Obsolete("Deze class is niet in gebruik")]
        public static DhDbInfoDeelobjectItemRelatie Lees(Guid bouwobjectId, Guid deelobjectItemId, Boolean forceer, byte niveau)
        {

            // After the assertion the method returns null instead of an info record, so a caller
            // always receives null.
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_LEES_DONOTUSEF");
            return null;
        }

        /// <summary>
        /// Defaults the level to 255, the same value Lees uses.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static List<DhDbInfoDeelobjectItemRelatie> LeesLijst(Guid bouwobjectId, Guid deelobjectItemId, Guid bronBouwobjectId)
        { return LeesLijst(bouwobjectId, deelobjectItemId, bronBouwobjectId, 255); }

        [Obsolete("Deze class is niet in gebruik")]
        public static List<DhDbInfoDeelobjectItemRelatie> LeesLijst(Guid bouwobjectId, Guid deelobjectItemId, Guid bronBouwobjectId, byte niveau)
        {
            // As with Lees, the result after the assertion is null, not an empty list.
            DhDbLog.LogAssert(false, "DEELOBJITEMREL_LEESLIJST_DONOTUSEF");
            return null;

        }

        #endregion

        #region Private methoden
        /// <summary>
        /// Only the first two Guids form the key: with Guids a and b the result is "DOIR a|b", each
        /// formatted by DhDbDataManager.Guid2String.
        /// </summary>
        private static string IdString(Guid BouwobjectId, Guid DeelobjectItemId)
        {
            return "DOIR " + DhDbDataManager.Guid2String(BouwobjectId) + "|" + DhDbDataManager.Guid2String(DeelobjectItemId);
        }

        private string IdString()
        {
            // Instance form of the key, built from this object's own BouwobjectId and
            // DeelobjectItemId.
            return IdString(BouwobjectId, DeelobjectItemId);
        }


        #endregion


     

    }
}
