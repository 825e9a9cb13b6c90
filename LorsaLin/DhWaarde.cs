/*
 * Static helpers for item values of every eItemWaardeType kind: display names, text round-trips,
 * copying, equality, ordering, type checks, binary storage and distance. Plain kinds (text, bool,
 * int, double, date) are handled inline. Composite kinds are handed to an IDhWaarde object, either
 * the value itself or a fresh instance made through DhRegistratie.Maak or new, which then parses,
 * checks, writes or reads itself. The placeholder strings in the public static fields tie
 * WaardeToString output to WaardeFromString and Check input, which treat them as "no value".
 * Further helpers convert compact identifiers (Wuid) between bytes, text and short hashes, match
 * and rewrite wildcard patterns, and step codes through a character set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Numerics;
using System.Text;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    /// <summary>
    /// Every member is static, so the class keeps no per-instance state. The placeholder strings
    /// below are public, writable static fields read at each call. Changing one alters both what
    /// WaardeToString prints and what IsGeenWaardeString accepts as no value.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class DhWaarde
    {
        /// <summary>Var met string die bij waarde weergegeven wordt als waarde niet bekend is</summary>
        public static string NullString = "<geen waarde>";
        /// <summary>Var met string die bij waarde Bereik weergegeven wordt</summary>
        public static string BereikString = "<bereik>";
        /// <summary>Var met string die bij waarde Onberekenbaar weergegeven wordt</summary>
        public static string OnberekenbaarString = "<onberekenbaar>";
        /// <summary>Var met string die bij waarde ViewerString weergegeven wordt</summary>
        public static string ViewerString = "<speciale viewer nodig>";
        /// <summary>Var met string die bij meerdere waardes weergegeven wordt</summary>
        public static string MultiWaardenString = "<verschillende waardes>";

        /// <summary>Geeft lijst met bestaand Recept types</summary>
        /// <returns>Geeft lijst terug</returns>
        public static List<string> GeefReceptTypes()
        {
            // Collects the display names of all kinds IsReceptType allows, which is every kind
            // except DhOpbouw and DhRelatie.
            List<string> Lijst = new List<string>();
            // Enum.GetValues yields every member, and TypeToString throws for a member it has no
            // case for. A new enum member without a name there therefore makes this call throw.
            foreach (eItemWaardeType item in Enum.GetValues(typeof(eItemWaardeType)))
            {
                if (IsReceptType(item))
                {
                    Lijst.Add(DhWaarde.TypeToString(item));
                }
            }
            // Sorted by display name, so the order does not follow the enum values.
            Lijst.Sort();
            return Lijst;
        }

        /// <summary>Geeft lijst met bestaand item types</summary>
        /// <returns>Geeft lijst terug</returns>
        public static List<string> GeefItemTypes()
        {
            // Same walk as GeefReceptTypes, but filtered by IsItemType, which drops DhBestek,
            // DhGeometrie, DhAlfaGeometrie and DhAfbeeldStijl.
            List<string> Lijst = new List<string>();
            foreach (eItemWaardeType item in Enum.GetValues(typeof(eItemWaardeType)))
            {
                if (IsItemType(item))
                {
                    Lijst.Add(DhWaarde.TypeToString(item));
                }
            }
            Lijst.Sort();
            return Lijst;
        }


        /// <summary>Bepaalt de string passend bij Type waarde</summary>
        /// <param name="Type">eItemWaardeType type</param>
        /// <returns>Type</returns>
        public static string TypeToString(eItemWaardeType Type)
        {
            // These names must stay exactly in step with TypeFromString, which maps the same
            // strings back; a changed spelling here breaks parsing of names written earlier.
            switch (Type)
            {
                case eItemWaardeType.DhOnbepaald:
                    return "Onbekend";
                case eItemWaardeType.DhBool:
                    return "Logisch";
                case eItemWaardeType.DhInt:
                    return "Geheel getal";
                case eItemWaardeType.DhDouble:
                    return "Getal";
                case eItemWaardeType.DhString:
                    return "Tekst";
                case eItemWaardeType.DhPunt:
                    return "Punt";
                case eItemWaardeType.DhGeometrie:
                    return "Geometrie";
                case eItemWaardeType.DhBestek:
                    return "Bestek";
                case eItemWaardeType.DhAfbeeldStijl:
                    return "Afbeeldingstijl";
                case eItemWaardeType.DhRelatie:
                    return "Relatie";
                case eItemWaardeType.DhOpbouw:
                    return "Opbouw";
                case eItemWaardeType.DhKleur:
                    return "Kleur";
                case eItemWaardeType.DhDatum:
                    return "Datum";
                case eItemWaardeType.DhAfbeeldingen:
                    return "Afbeeldingen";
                case eItemWaardeType.DhTekstBestanden:
                    return "Tekstbestanden";
                case eItemWaardeType.DhBestanden:
                    return "Bestanden";
                case eItemWaardeType.DhAlfaGeometrie:
                    return "Alfa geometrie";
                case eItemWaardeType.DhBouwkundigObject:
                    return "Bouwkundig object";
                case eItemWaardeType.DhInterval:
                    return "Interval";
                case eItemWaardeType.DhBereik:
                    return "Bereik";
                case eItemWaardeType.DhCuf:
                    return "Cuf";
                // Reached only by a value outside the listed members, for example an int cast to
                // the enum.
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Bepaalt de eItemWaardeType passend bij de naamstring</summary>
        /// <param name="TypeNaam">TypeNaam string</param>
        /// <returns>Type</returns>
        public static eItemWaardeType TypeFromString(string TypeNaam)
        {
            // Exact, case-sensitive match against the names TypeToString produces. "logisch", or
            // "Tekst" with a trailing space, falls to the default and throws.
            switch (TypeNaam)
            {
                case "Onbekend":
                    return eItemWaardeType.DhOnbepaald;
                case "Logisch":
                    return eItemWaardeType.DhBool;
                case "Geheel getal":
                    return eItemWaardeType.DhInt;
                case "Getal":
                    return eItemWaardeType.DhDouble;
                case "Tekst":
                    return eItemWaardeType.DhString;
                case "Punt":
                    return eItemWaardeType.DhPunt;
                case "Geometrie":
                    return eItemWaardeType.DhGeometrie;
                case "Bestek":
                    return eItemWaardeType.DhBestek;
                case "Afbeeldingstijl":
                    return eItemWaardeType.DhAfbeeldStijl;
                case "Relatie":
                    return eItemWaardeType.DhRelatie;
                case "Opbouw":
                    return eItemWaardeType.DhOpbouw;
                case "Kleur":
                    return eItemWaardeType.DhKleur;
                case "Datum":
                    return eItemWaardeType.DhDatum;
                case "Afbeeldingen":
                    return eItemWaardeType.DhAfbeeldingen;
                case "Tekstbestanden":
                    return eItemWaardeType.DhTekstBestanden;
                case "Bestanden":
                    return eItemWaardeType.DhBestanden;
                case "Alfa geometrie":
                    return eItemWaardeType.DhAlfaGeometrie;
                case "Bouwkundig object":
                    return eItemWaardeType.DhBouwkundigObject;
                case "Interval":
                    return eItemWaardeType.DhInterval;
                case "Bereik":
                    return eItemWaardeType.DhBereik;
                case "Cuf":
                    return eItemWaardeType.DhCuf;
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Geeft aan of in set relatie waarde past</summary>
        /// <param name="Type">Waarde type</param>
        /// <returns>Waar als juist waarde</returns>
        public static bool IsRelatieType(eItemWaardeType Type)
        {
            // Relations and build-ups (DhOpbouw) are the two kinds left out of the recipe types
            // and refused as text input by Check.
            return (Type == eItemWaardeType.DhRelatie || Type == LorsaLin.eItemWaardeType.DhOpbouw);
        }

        /// <summary>Zet doorgegeven waarde om in een string die het voorstelt</summary>
        /// <param name="Type">eItemWaradeType</param>
        /// <param name="Waarde">Waarde van het doorgegeven type</param>
        /// <returns>Geeft string terug met de pijfergegevens</returns>
        public static string WaardeToString(eItemWaardeType Type, object Waarde)
        {
            // Formats with the thread's current culture.
            return WaardeToString(Type, Waarde, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>Zet doorgegeven waarde om in een string die het voorstelt</summary>
        /// <param name="Type">eItemWaradeType</param>
        /// <param name="Waarde">Waarde van het doorgegeven type</param>
        /// <param name="Cultuur">Cultuur om aan te geven hoe het getal weergegeven moet worden</param>
        /// <returns>Geeft string terug met de pijfergegevens</returns>
        public static string WaardeToString(eItemWaardeType Type, object Waarde, System.Globalization.CultureInfo Cultuur)
        {
            // A null value of any kind, DhOnbepaald included, prints as the NullString
            // placeholder, which WaardeFromString reads back as null.
            if (Waarde == null)
            {
                return NullString;
            }
            
            switch (Type)
            {
                case eItemWaardeType.DhOnbepaald:
                case eItemWaardeType.DhBool:
                case eItemWaardeType.DhInt:
                case eItemWaardeType.DhDouble:
                case eItemWaardeType.DhString:
                    // Convert.ToString applies the culture to numbers, so 1.5 prints as "1,5" in a
                    // culture whose decimal separator is a comma.
                    return System.Convert.ToString(Waarde, Cultuur);
                case eItemWaardeType.DhDatum:
                    // For this kind the value must be a boxed DateTime; any other object makes the
                    // cast throw.
                    DateTime Date = (DateTime)Waarde;
                    // A date of 3 March 3333 is shown as the no-value placeholder, not as a date.
                    if ((Date.Year == 3333) && (Date.Month == 3) && (Date.Day == 3))
                    {
                        return DhWaarde.NullString;
                    }
                    // Only the date part is printed, with the culture's short date pattern, so any
                    // time of day is dropped.
                    return Date.Date.ToString(Cultuur.DateTimeFormat.ShortDatePattern);
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // Composite kinds print themselves. An object of such a kind that does not
                    // implement IDhWaarde gets ViewerString instead of an exception.
                    IDhWaarde Item = Waarde as IDhWaarde;
                    if (Item == null)
                    {
                        return DhWaarde.ViewerString;
                    }
                    else
                    {
                        return Item.WaardeToString(Cultuur);
                    }
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Zet doorgegeven string om in waarde van het doorgegeven type</summary>
        /// <param name="WaardeType">eItemWaardeType type waarde</param>
        /// <param name="Waarde">Waarde string met de pijfergegevens</param>
        /// <returns>Geeft waarde terug van het doorgegeven type</returns>
        public static object WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
            // Parses with the thread's current culture.
            return WaardeFromString(WaardeType, Waarde, System.Globalization.CultureInfo.CurrentCulture);
        }


        /// <summary>Zet doorgegeven string om in waarde van het doorgegeven type</summary>
        /// <param name="WaardeType">eItemWaardeType type waarde</param>
        /// <param name="Waarde">Waarde string met de pijfergegevens</param>
        /// <param name="Cultuur">Cultuur waarin de string weergegeven is</param>
        /// <returns>Geeft waarde terug van het doorgegeven type</returns>
        public static object WaardeFromString(eItemWaardeType WaardeType, string Waarde, System.Globalization.CultureInfo Cultuur)
        {
            // Any placeholder text (NullString, BereikString, OnberekenbaarString or "<>") becomes
            // null before the kind is looked at, whatever the kind.
            if (DhWaarde.IsGeenWaardeString(Waarde))
            {
                return null;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    // DhOnbepaald never yields a value; any text gives null.
                    return null;
                case eItemWaardeType.DhString:
                    return Waarde;
                case eItemWaardeType.DhBool:
                    bool IsGelukt;
                    // The success flag is dropped, so text StringToBool cannot read yields false
                    // rather than an error.
                    return DhWaarde.StringToBool(Waarde,out IsGelukt);
                case eItemWaardeType.DhInt:
                    // Convert.ToInt32 throws FormatException or OverflowException on text that is
                    // not a whole number in int range.
                    return System.Convert.ToInt32(Waarde, Cultuur);
                case eItemWaardeType.DhDouble:
                    // Either '.' or ',' is accepted as the decimal mark. For a culture using ',',
                    // the text "1.5" becomes "1,5" and parses to 1.5; for a culture using '.',
                    // "1,5" becomes "1.5". Cultures with another separator get the text unchanged.
                    string DecimalString = Waarde;
                    // negeren welk type scheidingsteken er opgegeven wordt
                    if (Cultuur.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        DecimalString = DecimalString.Replace(".", ",");
                    }
                    else if (Cultuur.NumberFormat.NumberDecimalSeparator == ".")
                    {
                        DecimalString = DecimalString.Replace(",", ".");
                    }
                    return System.Convert.ToDouble(DecimalString, Cultuur);
                case eItemWaardeType.DhDatum:
                     // Convert.ToDateTime throws on text that is not a date in the given culture.
                     return System.Convert.ToDateTime(Waarde, Cultuur);
                case eItemWaardeType.DhPunt:
                     // Each composite kind creates an empty object by its registered class name
                     // through DhRegistratie.Maak. That object then parses the text itself, using
                     // the same kind and culture.
                     IDhWaarde GeomItem = LorsaLin.DhRegistratie.Maak("DhGeometrie.DhGePunt") as IDhWaarde;
                    GeomItem.WaardeFromString(WaardeType, Waarde, Cultuur);
                    return GeomItem;
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhCuf:
                    // Four kinds share one class, which receives WaardeType so the parse can
                    // differ per kind.
                    IDhWaarde ExtItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentie") as IDhWaarde;
                    ExtItem.WaardeFromString(WaardeType, Waarde, Cultuur);
                    return ExtItem;
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                    // The three file-list kinds (see IsBestandenLijst) share one list class.
                    IDhWaarde ExtListItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentieLijst") as IDhWaarde;
                    ExtListItem.WaardeFromString(WaardeType,Waarde,Cultuur);
                    return ExtListItem;
                case eItemWaardeType.DhKleur:
                    IDhWaarde KleurItem = LorsaLin.DhRegistratie.Maak("DhKleuren.DhKleurverwijzing") as IDhWaarde;
                    KleurItem.WaardeFromString(WaardeType,Waarde,Cultuur);
                    return KleurItem;
                case eItemWaardeType.DhAlfaGeometrie:
                    IDhWaarde GeomContainer = LorsaLin.DhRegistratie.Maak("DhAlfaGeometrie.DhAlfaGeometrieContainer") as IDhWaarde;
                    GeomContainer.WaardeFromString(WaardeType, Waarde, Cultuur);
                    return GeomContainer;
                case eItemWaardeType.DhBouwkundigObject:
                    IDhWaarde BkoItem = LorsaLin.DhRegistratie.Maak("DhObject.DhDbObject") as IDhWaarde;
                    BkoItem.WaardeFromString(WaardeType,Waarde,Cultuur);
                    return BkoItem;
                case eItemWaardeType.DhInterval:
                    // Intervals and ranges are built with new rather than through DhRegistratie
                    // and are filled through the IDhWaarde interface.
                    DhBereikInterval BereikInterval = new DhBereikInterval();
                    ((IDhWaarde)BereikInterval).WaardeFromString(WaardeType, Waarde, Cultuur);
                    return BereikInterval;
                case eItemWaardeType.DhBereik:
                    DhBereik Bereik = new DhBereik();
                    ((IDhWaarde)Bereik).WaardeFromString(WaardeType, Waarde, Cultuur);
                    return Bereik;
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                    // Relations cannot be built from text, so these kinds always return null.
                    return null;
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Bepaalt het type van de waarde</summary>
        /// <param name="Waarde">Waarde waarvan het type bepaald wordt</param>
        /// <returns>Geeft het type terug</returns>
        public static eItemWaardeType WaardeToType(object Waarde)
        {
            // Maps a runtime object back to its kind. The checks run in this order and match only
            // exact boxed types, so a long or a float is not recognised as a number.
            if (Waarde == null)
            {
                return LorsaLin.eItemWaardeType.DhOnbepaald;
            }
            else if (Waarde is string)
            {
                return LorsaLin.eItemWaardeType.DhString;
            }
            else if (Waarde is bool)
            {
                return LorsaLin.eItemWaardeType.DhBool;
            }
            else if (Waarde is int)
            {
                return LorsaLin.eItemWaardeType.DhInt;
            }
            else if (Waarde is double)
            {
                return LorsaLin.eItemWaardeType.DhDouble;
            }
            else if (Waarde is DateTime)
            {
                return LorsaLin.eItemWaardeType.DhDatum;
            }
            else if (Waarde is IDhWaarde)
            {
                // Composite objects report their own kind through their WaardeToType.
                return (Waarde as IDhWaarde).WaardeToType();
            }
            else
            {
                // Anything else, for example a decimal or a long, counts as DhOnbepaald.
                return LorsaLin.eItemWaardeType.DhOnbepaald;
            }
        }


        /// <summary>Probeert Waarde in double weer te geven en zet Gelukt naar of het gelukt is</summary>
        /// <param name="Waarde">Waarde die omgezet moet worden als double</param>
        /// <param name="Gelukt">Als het gelukt is waar, anders onwaar</param>
        /// <returns>Geeft double terug</returns>
        public static double ObjectToDouble(object Waarde, out bool Gelukt)
        {
            // Only boxed double and int are accepted; an int is widened, so 3 gives 3.0.
            if (Waarde is double)
            {
                Gelukt = true;
                return (double)Waarde;
            }
            else if (Waarde is int)
            {
                Gelukt = true;
                return (int)Waarde;
            }
            else
            {
                // Any other object, null included, gives 0 with Gelukt false.
                Gelukt = false;
                return 0;
            }
        }


        /// <summary>Probeert Waarde in integer weer te geven en zet Gelukt naar of het gelukt is</summary>
        /// <param name="Waarde">Waarde die omgezet moet worden als double</param>
        /// <param name="Gelukt">Als het gelukt is waar, anders onwaar</param>
        /// <returns>Geeft integer terug</returns>
        public static int ObjectToInt(object Waarde, out bool Gelukt)
        {
            // A double is accepted only when it lies within 0.001 of the whole number
            // Convert.ToInt32 rounds it to. 2.0004 gives 2, while 2.4 rounds to 2, differs by 0.4
            // and fails.
            if (Waarde is double)
            {
                double Dbl = (double)Waarde;
                // Convert.ToInt32 rounds to nearest with ties to even. It throws OverflowException
                // for a double outside the int range, NaN included.
                int Int = System.Convert.ToInt32(Dbl);
                if (Math.Abs(Int - Dbl) < 0.001)
                {
                    Gelukt = true;
                    return Int;
                }
                else
                {
                    Gelukt = false;
                    return 0;
                }
            }
            else if (Waarde is int)
            {
                Gelukt = true;
                return (int)Waarde;
            }
            else
            {
                // Strings and other objects are not parsed; they fail with 0.
                Gelukt = false;
                return 0;
            }
        }


        /// <summary>Geeft lijst met stringen van eItemWaardeStatus terug</summary>
        /// <returns>Geeft lijst met stringen terug</returns>
        public static List<string> GeefStatussen()
        {
            // Unlike the type lists, statuses stay in enum order and are not sorted.
            List<string> Lijst = new List<string>();
            foreach (eItemWaardeStatus Waarde in Enum.GetValues(typeof(eItemWaardeStatus)))
            {
                // StatusToString throws for a member without a name, so every enum member needs a
                // case there.
                Lijst.Add(StatusToString(Waarde));
            }

            return Lijst;
        }

        /// <summary>Bepaalt de string passend bij de status</summary>
        /// <param name="Status">Status waarvan string gevonden moet worden</param>
        /// <returns>Geef string terug passend bij de status</returns>
        public static String StatusToString(eItemWaardeStatus Status)
        {
            // These names must match StatusFromString exactly so that a status stored as text can
            // be read back.
            switch (Status)
            {
                case eItemWaardeStatus.DhOnbepaald:
                    return "Onbekend";
                case eItemWaardeStatus.DhVast:
                    return "Vast";
                case eItemWaardeStatus.DhInvoer:
                    return "Invoer toegestaan";
                case eItemWaardeStatus.DhBerekend:
                    return "Berekend";
                case eItemWaardeStatus.DhHerbereken:
                    return "Moet opnieuw berekend worden";
                case eItemWaardeStatus.DhOnberekenbaar:
                    return "Kan niet berekend worden";
                default: throw new DhException("Onbekende waardestatus");
            }
        }

        /// <summary>Bepaalt eItemWaardeStatus passend bij de naamstring</summary>
        /// <param name="StatusNaam">status string</param>
        /// <returns>Geeft status terug</returns>
        public static eItemWaardeStatus StatusFromString(string StatusNaam)
        {
            // Case-sensitive match; any text other than the six names throws DhException.
            switch (StatusNaam)
            {
                case "Onbekend":
                    return eItemWaardeStatus.DhOnbepaald;
                case "Vast":
                    return eItemWaardeStatus.DhVast;
                case "Invoer toegestaan":
                    return eItemWaardeStatus.DhInvoer;
                case "Berekend" :
                    return eItemWaardeStatus.DhBerekend;
                case "Moet opnieuw berekend worden":
                    return eItemWaardeStatus.DhHerbereken;
                case "Kan niet berekend worden":
                    return eItemWaardeStatus.DhOnberekenbaar;
                default: throw new DhException("Onbekende waardestatus");
            }
        }


        /// <summary>Genereert een Wuid string van de Wuid</summary>
        /// <param name="pWuid">De wuid</param>
        /// <returns>string met Wuid</returns>
        public static string WuidCompactNaarString(byte[] pWuid)
        {
            // Picks the text form: the fixed-length letter form for arrays longer than four bytes
            // that start with 1,0,0,0, and Base64 otherwise. Null also takes the Base64 path,
            // where Convert.ToBase64String throws ArgumentNullException.
            int Soort = 2;//oude soort
            if (pWuid != null)
            {
                if (pWuid.Length > 4)
                {
                    if (pWuid[0] == 1 && pWuid[1] == 0 && pWuid[2] == 0 && pWuid[3] == 0)
                    {
                        Soort = 1;
                    }
                }
            }
            // The Base64 branch replaces '+', '/' and '=' with '-', '_' and ')';
            // WuidStringNaarCompact reverses these substitutions before decoding.
            if (Soort == 1)
            {
                //vaste lengte, 2 * pWuid.length bijvoorbeeld 68 c.q 136 karakters
                int AantalBytes = pWuid.Length;
                char[] CharArray = new char[2 * AantalBytes];
                // Each byte becomes two letters from 'A' to 'P', low nibble first, so 0x3C gives
                // 'M' (12) then 'D' (3). The 1,0,0,0 prefix therefore always encodes as
                // "BAAAAAAA", which is how WuidStringNaarCompact recognises this form.
                for (int i = 0; i < AantalBytes; i++)
                {
                    byte Byte = pWuid[i];
                    byte Laag = (byte)(Byte&0x0F);
                    byte Hoog = (byte)(Byte / 16);
                    CharArray[2 * i] = (char)(Laag + 65);//begin bij 65 ('A')
                    CharArray[2 * i+1] = (char)(Hoog + 65);
                }
                return new string(CharArray, 0, 2 * AantalBytes);
            }
            else
            {
                //variabele lengte, Length
                return Convert.ToBase64String(pWuid).Replace('+', '-').Replace('/', '_').Replace('=', ')');
            }
        }
        /// <summary>Genereert een Wuid</summary>
        /// <param name="strWuid">string met Wuid</param>
        /// <returns>pWuid de wuid</returns>
        public static byte[] WuidStringNaarCompact(string strWuid)
        {
            // Text starting with "BAAAAAAA", the encoding of the 1,0,0,0 prefix, is taken as the
            // letter form. Anything else is treated as Base64 with the WuidCompactNaarString
            // substitutions reversed.
            if (strWuid.StartsWith("BAAAAAAA"))
            {                 
                // The letter form must have even length, since each pair of characters yields one
                // byte.
                byte[] ByteArray = new byte[strWuid.Length / 2];
                char[] CharArray = strWuid.ToCharArray();
                for (int i = 0; i < CharArray.Length; i += 2)
                {
                    // Each pair is low nibble then high nibble: "MD" gives 12 | (3 << 4) = 0x3C.
                    // Characters are expected in 'A'..'P'; one below 'A' makes Convert.ToByte
                    // throw on the negative difference.
                    sbyte Low = Convert.ToSByte(CharArray[i]);
                    sbyte High = Convert.ToSByte(CharArray[i + 1]);
                    byte CLow = Convert.ToByte(Low - 65);
                    byte CHigh = (byte)(Convert.ToByte(High - 65) << 4);
                    CHigh |= CLow;
                    ByteArray[i / 2] = (CHigh);
                }
                return ByteArray;
            }
            else
            {
                // Convert.FromBase64String throws FormatException on text that is not valid Base64
                // after the reverse substitutions.
                return Convert.FromBase64String(strWuid.Replace(')', '=').Replace('_', '/').Replace('-', '+'));
            }
        }
        /// <summary>Genereert een Hashcode van de wuid</summary>
        /// <param name="Wuid">De wuid</param>
        /// <param name="Stelsel">Het grondstelsel voor de omrekening</param>
        /// <param name="Aantal">Het aantal tekens voor de omrekening</param>
        /// <returns>een string met een hash</returns>
        public static string WuidStringNaarHash(string Wuid, string Stelsel, int Aantal)
        {
            // Builds a short code of Aantal characters drawn from Stelsel. Totaal becomes
            // Basis^Aantal, the number of distinct codes. With a 36-character Stelsel and Aantal 4
            // that is 1,679,616.
            byte[] ByteArray = WuidStringNaarCompact(Wuid);
            ulong Basis = Convert.ToUInt64(Stelsel.Length);
            BigInteger Totaal = new BigInteger(Basis);
            // Multiplies Aantal-1 more times; for Aantal 0 or 1 Totaal stays equal to Basis.
            for (int B = 1; B < Aantal; B++)
            {
                Totaal *= new BigInteger(Basis);
            }
            // Lengte counts how many base-256 digits Totaal needs. For 1,679,616 the steps are
            // 6,561, then 25, then 0, so Lengte is 3.
            int Lengte = 0;
            BigInteger temp = Totaal;
            while (temp > 0)
            {
                temp = temp /256;
                Lengte++;
            }
            byte[] NieuweByteArray = new byte[Lengte];
            //op 0 zetten voor voor dat het gevuld wordt
            for (int i = 0; i < Lengte; i++)
            {
                NieuweByteArray[i] = 0;
            }
            // Folds the Wuid bytes from index 8 onward into Lengte bytes. Each byte is XORed into
            // slot i % Lengte, then the next slot is XORed with that slot rotated left one bit, so
            // each input byte also changes its neighbour. Bytes 0 to 7 never reach the hash.
            for (int i = 8; i < ByteArray.Length; i++)
            {
                int index = i % Lengte;
                NieuweByteArray[index] ^= ByteArray[i];
                int index1 = (i + 1) % Lengte;
                NieuweByteArray[index1] ^= RotateLeft(NieuweByteArray[index], 1);
            }

            // Reads the folded bytes as a little-endian number: slot 0 is the lowest byte, slot 1
            // counts times 256, and so on.
            BigInteger BigValue = new BigInteger(0);
            BigInteger BigLeftShift = new BigInteger(1);
            for (int T = 0; T < Lengte; T++)
            {
                BigValue += NieuweByteArray[T] * BigLeftShift;
                BigLeftShift = BigLeftShift*256;
            }
            string Resultaat = "";
            // Writes exactly Aantal digits of BigValue in base Basis, least significant first,
            // each taken from Stelsel; any part of BigValue at or above Basis^Aantal is dropped.
            // With Stelsel "0123456789", Aantal 2 and BigValue 345 the result is "54".
            for (int A = 0; A < Aantal; A++)
            {
                // Rest lies in 0..Basis-1, so it always indexes a character of Stelsel.
                int Rest = (int)(BigValue % Basis);
                Resultaat += Stelsel[Rest].ToString();
                BigValue = BigValue / Basis;
            }
            return Resultaat;
        }

        /// <summary>
        /// Rotates a byte left by Count bits; Count &amp; 7 keeps the shift in 0..7. The shift
        /// happens in int and the cast keeps the low eight bits, so 0x81 rotated by 1 is 0x102 |
        /// 0x01, cast to 0x03.
        /// </summary>
        private static byte RotateLeft(byte value, int Count)
        {
            Count = Count & 7;
            return (byte)((value << Count) | value >> (8 - Count));
        }

        /// <summary>Geeft aan of twee wuids overeenkomen</summary>
        /// <param name="Wuid1"></param>
        /// <param name="Wuid2"></param>
        /// <returns>True als Wuids overeenkomen</returns>
        public static bool WuidEquals(byte[] Wuid1, byte[] Wuid2)
        {
            // Two null arrays count as equal; a null array never equals a non-null one.
            if (Wuid1 == null)
            {
                return Wuid2 == null;
            }
            else if (Wuid2 == null)
            {
                return false;
            }
            else
            {
                if (Wuid1.Length != Wuid2.Length)
                {
                    return false;
                }
                else
                {
                    // Compares byte by byte and stops at the first difference; arrays of different
                    // length were already rejected.
                    for (int I = 0; I < Wuid1.Length; I++)
                    {
                        if (Wuid1[I] != Wuid2[I])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>Deze methode zet de doorgegeven waarde in een nieuw object</summary>
        /// <param name="WaardeType" type="eItemWaardeType">eItemWaardeType type van de waarde</param>
        /// <param name="Waarde" type="Object">De oorspronkelijke waarde</param>
        /// <returns>object met de nieuwe waarde</returns>
        public static object Copy(eItemWaardeType WaardeType, object Waarde)
        {
            // Null stays null for every kind, so a missing value never needs an IDhWaarde.
            if (Waarde == null)
            {
                return null;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    // A non-null value of kind DhOnbepaald is not copied; null is returned.
                    return null;
                case eItemWaardeType.DhString:
                    // The plain kinds need no deep copy. The cast unboxes and the return boxes a
                    // fresh copy, and a string is immutable, so the same reference is shared. A
                    // cast throws InvalidCastException if the object does not match the kind.
                    return (string)Waarde;
                case eItemWaardeType.DhBool:
                    return (bool)Waarde;
                case eItemWaardeType.DhInt:
                    return (int)Waarde;
                case eItemWaardeType.DhDouble:
                    return (double)Waarde;
                case eItemWaardeType.DhDatum:
                    return (DateTime)Waarde;
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // Composite values copy themselves through WaardeCopy.
                    return (Waarde as IDhWaarde).WaardeCopy();
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Geeft aan of twee waardes hetzelfde zijn</summary>
        /// <param name="WaardeType" type="eItemWaardeType">eItemWaardeType type van de waarde</param>
        /// <param name="Waarde1" type="Object">object met een waarde</param>
        /// <param name="Waarde2" type="Object">object met een waarde</param>
        /// <returns>bool: Waarheid of de waarde hetzelfde zijn</returns>
        public static bool Equals(eItemWaardeType WaardeType, object Waarde1, object Waarde2)
        {
            // snelste routine voor normale object vergelijking
            // gebruik dit tenzij ook van formaat moet worden afgeweken
            if (Waarde1 == null && Waarde2 == null)
            {
                // Two nulls are equal, whatever the kind.
                return true;
            }
            // Exactly one null is never equal, even for DhOnbepaald.
            if (Waarde1 == null && Waarde2 != null)
            {
                return false;
            }
            if (Waarde1 != null && Waarde2 == null)
            {
                return false;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    // Two non-null DhOnbepaald values always count as equal, without being
                    // inspected.
                    return true;
                case eItemWaardeType.DhString:
                    string V1 = (string)Waarde1;
                    string V2 = (string)Waarde2;
                    // == on strings compares content ordinally and case-sensitively; the
                    // IgnoreCase overload handles case-insensitive text.
                    return (V1 == V2);
                case eItemWaardeType.DhBool:
                    bool V1b = (bool)Waarde1;
                    bool V2b = (bool)Waarde2;
                    return (V1b == V2b);
                case eItemWaardeType.DhInt:
                    int V1i = (int)Waarde1;
                    int V2i = (int)Waarde2;
                    return (V1i == V2i);
                case eItemWaardeType.DhDouble:
                    double V1d = (double)Waarde1;
                    double V2d = (double)Waarde2;
                    // Exact double comparison: 0.1 + 0.2 does not equal 0.3 here, and NaN never
                    // equals NaN. Unlike Compare, this needs a boxed double, so a boxed int makes
                    // the cast throw.
                    return (V1d == V2d);
                case eItemWaardeType.DhDatum:
                    DateTime V1Dt = (DateTime)Waarde1;
                    DateTime V2Dt = (DateTime)Waarde2;
                    // DateTime.Equals compares ticks only, so two dates with the same ticks but a
                    // different Kind are equal.
                    return V1Dt.Equals(V2Dt);
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // The first value decides equality through its own WaardeEquals; both values
                    // must implement IDhWaarde.
                    IDhWaarde IV1 = Waarde1 as IDhWaarde;
                    IDhWaarde IV2 = Waarde2 as IDhWaarde;
                    return IV1.WaardeEquals(IV2);
                default: throw new DhException("Onbekend waardetype");
            }

        }

        /// <summary>Geeft aan of twee waardes hetzelfde zijn</summary>
        /// <param name="WaardeType" type="eItemWaardeType">Waardetype</param>
        /// <param name="Waarde1" type="Object">1e waarde</param>
        /// <param name="Waarde2" type="Object">2e waarde</param>
        /// <param name="IgnoreCase" type="bool">waar als tekst niet hoofdlettergevoelig vergeleken moet worden</param>
        /// <returns>Waar als waardes overeenkomen</returns>
        public static bool Equals(eItemWaardeType WaardeType, object Waarde1, object Waarde2, bool IgnoreCase)
        {
            // snelste routine voor normale object vergelijking
            // gebruik dit tenzij ook van formaat moet worden afgeweken
            if (IgnoreCase && (WaardeType == eItemWaardeType.DhString))
            {
                // Only two non-null strings are compared ignoring case, using the current culture.
                // Every other kind, and any null, goes to the plain Equals.
                if (Waarde1 != null && Waarde2 != null)
                {
                    string V1 = (string)Waarde1;
                    string V2 = (string)Waarde2;
                    // "Straat" and "STRAAT" are equal here but not in the plain Equals.
                    return (string.Compare(V1, V2, StringComparison.CurrentCultureIgnoreCase)==0);
                }
            }
            return Equals(WaardeType, Waarde1, Waarde2);
        }
        
        /// <summary>Vergelijkt twee waardes</summary>
        /// <param name="WaardeType" type="eItemWaardeType">Waardetype</param>
        /// <param name="Waarde1" type="Object">1e waarde</param>
        /// <param name="Waarde2" type="Object">2e waarde</param>
        /// <returns>Geeft een positief getal terug als waarde1>waarde2, 0 als waarde1=waarde2 en een negatief getal als waarde1<waarde2</returns>
        public static int Compare(eItemWaardeType WaardeType, object Waarde1, object Waarde2)
        {
            // genormaliseerde integer terug geven as result
            // snelste methode voor vergelijkingen van waarde1==waarde2 heel veel keer
            // overige vergelijkingen met Equals methode, repageert voor null
            //null eerst testen
            if (Waarde1 == null && Waarde2 == null)
            {
                // Null sorts before any value: (null, x) gives -1, (x, null) gives 1, and two
                // nulls give 0.
                return 0;
            }
            else if (Waarde1 == null && Waarde2 != null)
            {
                return -1;
            }
            else if (Waarde1 != null && Waarde2 == null)
            {
                return 1;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    // All DhOnbepaald values rank equal.
                    return 0;
                case eItemWaardeType.DhString:
                    string V1 = (string)Waarde1;
                    string V2 = (string)Waarde2;
                    // string.Compare without options is culture-sensitive and case-sensitive, so
                    // its order can disagree with the ordinal == used by Equals.
                    return string.Compare(V1, V2);
                case eItemWaardeType.DhBool:
                    bool V1b = (bool)Waarde1;
                    bool V2b = (bool)Waarde2;
                    // false sorts before true.
                    if (V1b == V2b)
                            return 0;
                    else if (V2b == true)
                                return -1;
                    else return 1;
                case eItemWaardeType.DhInt:
                    int V1i = (int)Waarde1;
                    int V2i = (int)Waarde2;
                    // Explicit branches return -1, 0 or 1 directly instead of subtracting the two
                    // ints.
                    if (V1i == V2i)
                        return 0;
                    else if (V1i < V2i)
                        return -1;
                    else return 1;
                case eItemWaardeType.DhDouble:
                    bool IsGelukt = false;
                    // Values go through ObjectToDouble, so a boxed int under this kind is compared
                    // as a number, and an object that is neither int nor double counts as 0. A NaN
                    // on either side fails both == and <, so the result is 1.
                    double V1d = DhWaarde.ObjectToDouble(Waarde1,out IsGelukt);
                    double V2d = DhWaarde.ObjectToDouble(Waarde2,out IsGelukt);
                    if (V1d == V2d)
                        return 0;
                    else if (V1d < V2d)
                        return -1;
                    else 
                        return 1;
                case eItemWaardeType.DhDatum:
                    DateTime V1Dt = (DateTime)Waarde1;
                    DateTime V2Dt = (DateTime)Waarde2;
                    // DateTime.CompareTo compares ticks and ignores Kind.
                    return V1Dt.CompareTo(V2Dt);
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // The first value orders itself against the second through WaardeCompare.
                    IDhWaarde IV1 = Waarde1 as IDhWaarde;
                    IDhWaarde IV2 = Waarde2 as IDhWaarde;
                    return IV1.WaardeCompare(IV2);
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Vergelijkt twee waardes</summary>
        /// <param name="WaardeType" type="eItemWaardeType">Waardetype</param>
        /// <param name="Waarde1" type="Object">1e waarde</param>
        /// <param name="Waarde2" type="Object">2e waarde</param>
        /// <param name="IgnoreCase" type="bool">waar als tekst niet hoofdlettergevoelig vergeleken moet worden</param>
        /// <returns>Geeft een positief getal terug als waarde1>waarde2, 0 als waarde1=waarde2 en een negatief getal als waarde1<waarde2</returns>
        public static int Compare(eItemWaardeType WaardeType, object Waarde1, object Waarde2, bool IgnoreCase)
        {
            // Mirrors the IgnoreCase Equals: case-insensitive current-culture ordering applies
            // only to two non-null strings. Everything else goes to the plain Compare.
            if (IgnoreCase && (WaardeType == eItemWaardeType.DhString))
            {
                if (Waarde1 != null && Waarde2 != null)
                {
                    string V1 = (string)Waarde1;
                    string V2 = (string)Waarde2;
                    return (string.Compare(V1, V2, StringComparison.CurrentCultureIgnoreCase));
                }
            }
            return Compare(WaardeType, Waarde1, Waarde2);
        }

        /// <summary>Deze methode check de doorgegeven string op juistheid</summary>
        /// <param name="WaardeType" type="eItemWaardeType">eItemWaardeType type van de waarde</param>
        /// <param name="Waarde" type="string">string met waarde</param>
        /// <returns>DhResultaat terug</returns>
        public static DhResultaat Check(eItemWaardeType WaardeType, string Waarde)
        {
            // Validates user text without keeping a value. A placeholder string passes, and the
            // DhResultaat is returned as constructed.
            DhResultaat Resultaat = new DhResultaat();
            if (DhWaarde.IsGeenWaardeString(Waarde)) { return Resultaat; }
            // ViewerString stands for a value with no text form, so it cannot be entered back.
            if (Waarde == ViewerString)
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Deze waarde kan niet veranderd worden op deze manier";
                return Resultaat;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Waarde type is onbepaald";
                    return Resultaat;
                case eItemWaardeType.DhString:
                    // Any text is valid for the text kind.
                    return Resultaat;
                case eItemWaardeType.DhBool:
                    bool IsGelukt;
                    // Uses the same rules as WaardeFromString for DhBool: J, Ja, Y, Yes, N, Nee,
                    // No in any case, or whatever bool.TryParse accepts.
                    StringToBool(Waarde,out IsGelukt);
                    Resultaat.Resultaat = IsGelukt;
                    if (!Resultaat.Resultaat)
                    {
                        Resultaat.Melding = "Waarde type is geen logische waarde";
                    }
                    return Resultaat;
                case eItemWaardeType.DhInt:
                    int WaardeInt;
                    // This parse and the two below use the current culture with its own
                    // separators. There is no Cultuur parameter here and no swap of '.' and ',' as
                    // in WaardeFromString.
                    Resultaat.Resultaat = int.TryParse(Waarde, out WaardeInt);
                    if (!Resultaat.Resultaat)
                    {
                        Resultaat.Melding = "Waarde type is geen geheel getal";
                    }
                    return Resultaat;
                case eItemWaardeType.DhDouble:
                    double WaardeDbl;
                    Resultaat.Resultaat = double.TryParse(Waarde, out WaardeDbl);
                    if (!Resultaat.Resultaat)
                    {
                        Resultaat.Melding = "Waarde type is geen getal";
                    }
                    return Resultaat;
                case eItemWaardeType.DhDatum:
                    DateTime WaardeDt;
                    Resultaat.Resultaat = DateTime.TryParse(Waarde, out WaardeDt);
                    if (!Resultaat.Resultaat)
                    {
                        Resultaat.Melding = "Waarde type is geen datum";
                    }
                    return Resultaat;
                case eItemWaardeType.DhPunt:
                    // Composite kinds are checked by an empty instance of the class
                    // WaardeFromString would create for the same kind.
                    IDhWaarde GeomItem = LorsaLin.DhRegistratie.Maak("DhGeometrie.DhGePunt") as IDhWaarde;
                    return GeomItem.WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhCuf:
                    IDhWaarde ExtItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentie") as IDhWaarde;
                    return ExtItem.WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                    IDhWaarde ExtListItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentieLijst") as IDhWaarde;
                    return ExtListItem.WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhKleur:
                    IDhWaarde KleurItem = LorsaLin.DhRegistratie.Maak("DhKleuren.DhKleurverwijzing") as IDhWaarde;
                    return KleurItem.WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhAlfaGeometrie:
                    IDhWaarde GeomContainer = LorsaLin.DhRegistratie.Maak("DhAlfaGeometrie.DhAlfaGeometrieContainer") as IDhWaarde;
                    return GeomContainer.WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhBouwkundigObject:
                    IDhWaarde BkoItem = LorsaLin.DhRegistratie.Maak("DhObject.DhDbObject") as IDhWaarde;
                    return BkoItem.WaardeCheck(WaardeType,Waarde);
                case eItemWaardeType.DhInterval:
                    return ((IDhWaarde)new DhBereikInterval()).WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhBereik:
                    return ((IDhWaarde)new DhBereik()).WaardeCheck(WaardeType, Waarde);
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                    // Relations can never be entered as text, which matches WaardeFromString
                    // returning null for them.
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Deze waarde kan niet veranderd worden op deze manier";
                    return Resultaat;
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Deze methode check de doorgegeven types</summary>
        /// <param name="WaardeType">eItemWaardeType type van de waarde</param>
        /// <param name="Waarde">object met waarde</param>
        /// <returns>Waar als de waarde gelijk is aan het type</returns>
        public static bool CheckType(eItemWaardeType WaardeType, object Waarde)
        {
            // A null value fits every kind.
            if (Waarde == null)
            {
                return true;
            }

            // DhOnbepaald accepts any object.
            if (WaardeType == eItemWaardeType.DhOnbepaald)
            {
                return true;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhString:
                    // Plain kinds need the exact boxed type, so a boxed int fails for DhDouble
                    // even though Compare accepts it.
                    return (Waarde is string);
                case eItemWaardeType.DhBool:
                    return (Waarde is bool);
                case eItemWaardeType.DhInt:
                    return (Waarde is int);
                case eItemWaardeType.DhDouble:
                    return (Waarde is double);
                case eItemWaardeType.DhDatum:
                    return (Waarde is DateTime);
                case eItemWaardeType.DhPunt:
                    // Composite kinds ask an empty instance of the responsible class whether the
                    // object fits. Unlike in Check, relations here are judged by a
                    // DhObject.DhRelatie instance.
                    IDhWaarde GeomItem = LorsaLin.DhRegistratie.Maak("DhGeometrie.DhGePunt") as IDhWaarde;
                    return GeomItem.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhCuf:
                    IDhWaarde ExtItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentie") as IDhWaarde;
                    return ExtItem.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                    IDhWaarde ExtListItem = LorsaLin.DhRegistratie.Maak("DhObject.DhExterneReferentieLijst") as IDhWaarde;
                    return ExtListItem.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhKleur:
                    IDhWaarde KleurItem = LorsaLin.DhRegistratie.Maak("DhKleuren.DhKleurverwijzing") as IDhWaarde;
                    return KleurItem.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhAlfaGeometrie:
                    IDhWaarde GeomContainer = LorsaLin.DhRegistratie.Maak("DhAlfaGeometrie.DhAlfaGeometrieContainer") as IDhWaarde;
                    return GeomContainer.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhBouwkundigObject:
                    IDhWaarde BkoItem = LorsaLin.DhRegistratie.Maak("DhObject.DhDbObject") as IDhWaarde;
                    return BkoItem.WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhInterval:
                    return ((IDhWaarde)new DhBereikInterval()).WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhBereik:
                    return ((IDhWaarde)new DhBereik()).WaardeCheckType(WaardeType, Waarde);
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                    IDhWaarde RelatieItem = LorsaLin.DhRegistratie.Maak("DhObject.DhRelatie") as IDhWaarde;
                    return RelatieItem.WaardeCheckType(WaardeType, Waarde);
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Geeft waarde weer als string van binair weergave</summary>
        /// <param name="Bestand" type="BinaryWriter">Bestand</param>
        /// <param name="WaardeType" type="eItemWaardeType">eItemWaardeType type van de waarde</param>
        /// <param name="Waarde" type="object">waarde</param>
        /// <param name="Compact" type="bool">binaire weergave</param>
        public static void WriteObject(BinaryWriter Bestand, eItemWaardeType WaardeType, object Waarde, bool Compact)
        {
            // Null throws here; ReadObject returns null only when it reads the DhOnbepaald tag.
            if (Waarde == null)
            {
                throw new DhException("Waarde van null mag niet binair geschreven worden in DhWaarde.WriteObject");
            }
            else
            {
                // The kind tag is one byte in compact mode and a four-byte int otherwise.
                // ReadObject must be called with the same Compact flag, or every later read is
                // misaligned.
                if (Compact)
                {
                    byte Type = (byte)WaardeType;
                    Bestand.Write(Type);
                }
                else
                {
                    int Type = (int)WaardeType;
                    Bestand.Write(Type);
                }
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhString:
                    string SWaarde = (string)Waarde;
                    // BinaryWriter writes the string with a length prefix, which ReadString in
                    // ReadObject consumes.
                    Bestand.Write(SWaarde);
                    break;
                case eItemWaardeType.DhBool:
                    bool BWaarde = (bool)Waarde;
                    Bestand.Write(BWaarde);
                    break;
                case eItemWaardeType.DhInt:
                    int IWaarde = (int)Waarde;
                    Bestand.Write(IWaarde);
                    break;
                case eItemWaardeType.DhDouble:
                    double DWaarde = (double)Waarde;
                    Bestand.Write(DWaarde);
                    break;
                case eItemWaardeType.DhDatum:
                    DateTime DtWaarde = (DateTime)Waarde;
                    // ToBinary packs ticks and Kind into one long, and DateTime.FromBinary in
                    // ReadObject restores both.
                    Bestand.Write(DtWaarde.ToBinary());
                    break;
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // The runtime class's full name is written before the payload. ReadObject
                    // passes that name to DhRegistratie.Maak, so it must stay resolvable there for
                    // stored data to load. The object then writes its own payload in the chosen
                    // format.
                    string FullName = Waarde.GetType().FullName;
                    Bestand.Write(FullName);
                    IDhWaarde ItemWaarde = Waarde as IDhWaarde;
                    if (Compact)
                    {
                        ItemWaarde.WriteCompact(Bestand);
                    }
                    else
                    {
                        ItemWaarde.Write(Bestand);
                    }
                    break;
                // The default comes before the DhOnbepaald case, but case order does not matter:
                // DhOnbepaald writes only its tag and no payload.
                default: throw new DhException("Onbekend waardetype");
                case eItemWaardeType.DhOnbepaald:
                    break;
            }
        }

        /// <summary>Leest gegevens in strings uit een binair bestand</summary>
        /// <param name="Bestand" type="BinaryReader">binair bestand</param>
        /// <param name="Compact" type="bool">strings zijn binair weergegeven</param>
        /// <param name="WaardeType" type="out eItemWaardeType">output type waarde</param>
        /// <returns>object van de juiste waarde</returns>
        public static object ReadObject(BinaryReader Bestand, bool Compact, out eItemWaardeType WaardeType)
        {
            // Reads the tag in the width WriteObject used. The out parameter is set before the
            // switch, so the caller learns the kind even when null is returned. A tag outside the
            // listed kinds reaches the default and throws.
            if (Compact)
            {
                byte Type = Bestand.ReadByte();
                WaardeType = (eItemWaardeType)Type;
            }
            else
            {
                int Type = Bestand.ReadInt32();
                WaardeType = (eItemWaardeType)Type;
            }

            switch (WaardeType)
            {
                case eItemWaardeType.DhOnbepaald:
                    // Matches WriteObject, which writes only the tag for DhOnbepaald.
                    return null;
                case eItemWaardeType.DhString:
                    return Bestand.ReadString();
                case eItemWaardeType.DhBool:
                    return Bestand.ReadBoolean();
                case eItemWaardeType.DhInt:
                    return Bestand.ReadInt32();
                case eItemWaardeType.DhDouble:
                    return Bestand.ReadDouble();
                case eItemWaardeType.DhDatum:
                    return DateTime.FromBinary(Bestand.ReadInt64());
                case eItemWaardeType.DhPunt:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhAfbeeldStijl:
                case eItemWaardeType.DhRelatie:
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhKleur:
                case eItemWaardeType.DhAfbeeldingen:
                case eItemWaardeType.DhTekstBestanden:
                case eItemWaardeType.DhBestanden:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhBouwkundigObject:
                case eItemWaardeType.DhInterval:
                case eItemWaardeType.DhBereik:
                case eItemWaardeType.DhCuf:
                    // The stored class name, not the kind, decides which class is created. The new
                    // object then reads its own payload in the format chosen by Compact.
                    string ClassName = Bestand.ReadString();
                    IDhWaarde Item = LorsaLin.DhRegistratie.Maak(ClassName) as IDhWaarde;
                    if (Compact)
                    {
                        Item.ReadCompact(Bestand);
                    }
                    else
                    {
                        Item.Read(Bestand);
                    }
                    return Item;
                default: throw new DhException("Onbekend waardetype");
            }
        }

        /// <summary>Bepaalt de afstand tussen twee waardes</summary>
        /// <param name="Waarde1" type="object">waarde1</param>
        /// <param name="Waarde2" type="object">waarde2</param>
        /// <param name="Type" type="eItemWaardeType">eItemWaardeType type van de waarde</param>
        /// <returns>de afstand tussen deze waardes</returns>
        public static double BepaalAfstand(object Waarde1, object Waarde2, eItemWaardeType Type)
        {
            switch (Type)
            {
                case eItemWaardeType.DhInt:
                    // Absolute difference of the two ints, returned as a double.
                    return Math.Abs((int)Waarde1 - (int)Waarde2);
                case eItemWaardeType.DhDouble:
                    return Math.Abs((double)Waarde1 - (double)Waarde2);
                case eItemWaardeType.DhDatum:
                    DateTime V1 = (DateTime)Waarde1;
                    DateTime V2 = (DateTime)Waarde2;
                    // TimeSpan.Days keeps whole days only: noon on the 1st and midnight on the 3rd
                    // are 1 day and 12 hours apart, which gives 1.
                    return Math.Abs(V1.Subtract(V2).Days);
                case eItemWaardeType.DhString:
                    //berekenen als getal met grondslag 256 (0-255)
                    string STR1 = (string)Waarde1;
                    string STR2 = (string)Waarde2;
                    // Over the positions both strings share, each step shifts the sum one base-256
                    // place and adds that position's character difference. "AB" and "AD" give 0,
                    // then 0*256+2 = 2; "B" and "A" give 1.
                    double Som = 0;
                    for (int i = 0; i < STR1.Length && i < STR2.Length; i++)
                    {
                        char cSTR1 = ' ';
                        if (i < STR1.Length) { cSTR1 = STR1[i]; }
                        char cSTR2 = ' ';
                        if (i < STR2.Length) { cSTR2 = STR2[i]; }
                        Som = 256 * Som + Math.Abs(cSTR1 - cSTR2);
                    }
                    return Som;
                // Every other kind knows only equal or not equal, so its distance is 0 or 1,
                // decided by Equals.
                default:
                    // 0 afstand als gelijk, anders afstand 1
                    if (DhWaarde.Equals(Type, Waarde1, Waarde2))
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
            }
        }

        /// <summary>Geeft weergave string kleur terug</summary>
        /// <param name="Kleur">Kleur</param>
        /// <returns>String met de kleur</returns>
        public static string ColorToString(Color? Kleur)
        {
            // Output is "R,G,B,A" in decimal, so opaque red gives "255,0,0,255", which
            // StringToColor reads back. A null colour gives the NullString placeholder.
            if (Kleur != null)
            {
                Color ColTemp = Kleur.Value;
                return (ColTemp.R.ToString() + "," + ColTemp.G.ToString() + "," + ColTemp.B.ToString() + "," + ColTemp.A.ToString());
            }
            else
            {
                return DhWaarde.NullString;
            }
        }

        /// <summary>
        /// Parses "R,G,B" or "R,G,B,A" text back into a Color, with alpha 255 when only three parts
        /// are given, so "10,20,30" is opaque. Each part must be a byte 0..255, and byte.TryParse
        /// also allows surrounding spaces, so "10, 20, 30" works. A wrong part count, an
        /// out-of-range part, or the NullString placeholder (one part) gives null.
        /// </summary>
        public static Color? StringToColor(string KleurString)
        {
            if (string.IsNullOrEmpty(KleurString))
            {
                return null;
            }

            string[] Strings = KleurString.Split(new char[] { ',' });
            if ((Strings.Length < 3) || (Strings.Length > 4))
            {
                return null;
            }

            byte R = 0;
            byte G = 0;
            byte B = 0;
            byte A = 255;

            // Each later TryParse runs only if the earlier ones succeeded, so the first bad part
            // decides the outcome.
            bool Gelukt = byte.TryParse(Strings[0], out R);
            if (Gelukt)
            {
                Gelukt = byte.TryParse(Strings[1], out G);
            }
            if (Gelukt)
            {
                Gelukt = byte.TryParse(Strings[2], out B);
            }
            if ((Gelukt) && (Strings.Length == 4))
            {
                Gelukt = byte.TryParse(Strings[3], out A);
            }

            if (!Gelukt)
            {
                return null;
            }

            // Color.FromArgb takes alpha first.
            return Color.FromArgb(A, R, G, B);
        }

        /// <summary>Geeft aan of waardeType bestanden lijst weergeeft</summary>
        /// <param name="WaardeType"></param>
        /// <returns></returns>
        public static bool IsBestandenLijst(eItemWaardeType WaardeType)
        {
            // These are the three file-list kinds; WaardeFromString, Check and CheckType route
            // exactly these to DhObject.DhExterneReferentieLijst.
            switch (WaardeType)
            {
                case LorsaLin.eItemWaardeType.DhAfbeeldingen:
                case LorsaLin.eItemWaardeType.DhBestanden:
                case LorsaLin.eItemWaardeType.DhTekstBestanden:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Geeft aan of de waarde berekend moeten worden</summary>
        /// <param name="Status">Waarde</param>
        /// <returns>Geeft terug Waar als de wsarde berekend moeten worden</returns>
        public static bool MoetBerekend(LorsaLin.eItemWaardeStatus Status)
        {
            // Compares the status's numeric enum value: any status numbered 3 or higher needs
            // calculating, so the order of eItemWaardeStatus members matters here.
            return ((int)Status >= 3);
        }

        /// <summary>Geeft aan of Waarde een NullString, BereikString, OnberekenbaarString rawaarde is</summary>
        /// <param name="Waarde">string die af te vragen is</param>
        /// <returns>Waar as string een van</returns>
        public static bool IsGeenWaardeString(string Waarde)
        {
            // "<>" also counts as no value, besides the three placeholder fields. ViewerString and
            // MultiWaardenString do not, so WaardeFromString passes them on to the kind's parser.
            return ( Waarde == DhWaarde.NullString || Waarde ==  DhWaarde.BereikString || Waarde == "<>" || Waarde == DhWaarde.OnberekenbaarString);
        }

        /// <summary>Geeft aan of Wildcard een wildcard karakter bevat ('?' of '*')</summary>
        /// <param name="Wildcard">Wildcard string</param>
        public static bool HeeftWildcard(string Wildcard)
        {
            // '?' and '*' are the only wildcard characters the wildcard helpers below understand.
            char[] Wildcards = { '?', '*' };
            return (Wildcard.IndexOfAny(Wildcards) >= 0);
        }

        /// <summary>Geeft aan of Bron overeenkomt met Wildcard string</summary>
        /// <param name="Wildcard">Wildcard string</param>
        /// <param name="Bron">Bron string</param>
        /// <returns>Waar als Bron met Wildcard overeenkomt, anders onwaar</returns>
        public static bool VoldoetAanWildcard(string Wildcard, string Bron)
        {
            // Regex.Escape turns '*' and '?' into "\*" and "\?", which are then replaced by ".*"
            // and ".". The anchors require the whole Bron to match, case-sensitively: "a*.txt"
            // matches "ab.txt" but not "ab.txt.bak" or "AB.txt".
            Regex RegEx = new Regex("^" + Regex.Escape(Wildcard).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            return RegEx.IsMatch(Bron);
        }

        /// <summary>Geeft de wildcard delen terug die in Bron zitten</summary>
        /// <param name="Wildcard">Wildcard</param>
        /// <param name="Bron">Bron</param>
        /// <returns>100% wildcard string. De verschillende stukken zijn de match resultaten uit Bron</returns>
        public static List<string> SplitsInWildcardDelen(string Wildcard, string Bron)
        {
            // Builds a regex much like VoldoetAanWildcard's, but captures each wildcard in a named
            // group w0, w1, ... from left to right. The listed special characters are escaped and
            // all others are copied as they are.
            StringBuilder Expressie = new StringBuilder();
            Expressie.Append("^");
            int Teller = 0;
            for (int i = 0; i < Wildcard.Length; i++)
            {
                switch (Wildcard[i])
                {
                    case '?':
                        // A '?' captures exactly one character.
                        Expressie.Append("(?<w");
                        Expressie.Append(Teller);
                        Teller++;
                        Expressie.Append(">.)");
                        break;
                    case '*':
                        Expressie.Append("(?<w");
                        Expressie.Append(Teller);
                        Teller++;
                        // A '*' captures any run greedily, so with two stars the first takes as
                        // much as it can: "*-*" on "a-b-c" gives "a-b" and "c".
                        Expressie.Append(">.*)");
                        break;
                    case ' ':
                    case '#':
                    case '$':
                    case '(':
                    case ')':
                    case '+':
                    case '.':
                    case '[':
                    case '\\':
                    case '^':
                    case '{':
                    case '|':
                        Expressie.Append('\\');
                        Expressie.Append(Wildcard[i]);
                        break;
                    default:
                        Expressie.Append(Wildcard[i]);
                        break;
                }
            }
            Expressie.Append("$");
            Regex RegEx = new Regex(Expressie.ToString());
            Match pattern = RegEx.Match(Bron);
            List<string> Lijst = new List<string>();
            // Group 0 is the whole match, so the parts start at index 1, and the named groups
            // follow in the order they were defined. For example, "a*-?" on "abc-d" gives "bc" and
            // "d".
            for (int i = 1; i < pattern.Groups.Count; i++)
            {
                string Strng = pattern.Groups[i].Value;
                Lijst.Add(Strng);
            }
            return Lijst;
        }

        /// <summary>
        /// Rewrites Bron into Doel's pattern: each '*' or '?' in Doel, in order, takes the next
        /// part captured from Bron by Wildcard, and other characters are copied. "*.txt" with Bron
        /// "rapport.txt" and Doel "*.bak" gives "rapport.bak". Doel must not hold more markers than
        /// Wildcard has, or Delen[Teller] throws ArgumentOutOfRangeException.
        /// </summary>
        public static string VervangWildcard(string Wildcard, string Bron, string Doel)
        {
            List<string> Delen = DhWaarde.SplitsInWildcardDelen(Wildcard, Bron);
            StringBuilder Builder = new StringBuilder();
            int Teller = 0;
            for (int i = 0; i < Doel.Length; i++)
            {
                char c = Doel[i];
                if ((c == '*') || (c == '?'))
                {
                    Builder.Append(Delen[Teller]);
                    Teller++;
                }
                else
                {
                    Builder.Append(Doel[i]);
                }
            }
            return Builder.ToString();
        }
        /// <summary>Geeft een nieuwe code op basis van een bekendgestelde bekendgestelde codes</summary>
        /// <param name="Codes">is de stelsel aan codes, bijvoorbeeld 0123456789</param>
        /// <param name="HuidigeCode">is de hundige code bijvoorbeeld 099</param>
        /// <param name="NieuweCode">is de volgende code bijvoorbeeld 100</param>
        /// <returns>Waar als gelukt, onwaar bij overflow (wat heeft geleid tot trunc van het resulaat)</returns>
        /// <remarks>bij elke overflow kan de code langer worden</remarks>
        public static bool GeefOpvolgendeCode(string Codes, string HuidigeCode, ref string NieuweCode)
        {
            // Increments HuidigeCode as a number whose digits are the characters of Codes, from
            // the right with carry. With Codes "0123456789", "099" becomes "100" and returns true,
            // while "999" wraps to "000" and returns false. HuidigeCode must be non-empty, because
            // the loop reads a character before it tests index.
            int l = HuidigeCode.Length;
            bool overflow = true;
            int index = l - 1;
            // The result always keeps the length of HuidigeCode; positions left of where the carry
            // stops are copied unchanged.
            NieuweCode = HuidigeCode;
            do
            {
                char Huidig = HuidigeCode[index];
                char Nieuw = Huidig;
                // overflow acts as the carry and stays true only while a character wrapped from
                // the last to the first character of Codes. A character not in Codes stays as it
                // is and ends the carry, so "A9" becomes "A0" and returns true.
                overflow = GeefOpvolgendeChar(Codes, Huidig, ref Nieuw);
                //index-de charachter van de NieuweCode vervangen door Nieuw
                char[] tempCode = NieuweCode.ToCharArray();
                // Strings are immutable, so the one character is replaced through a char array and
                // a new string.
                tempCode[index] = Nieuw;
                NieuweCode = new string(tempCode);
                index--;
            } while (overflow == true && index >= 0);
            // A carry left over after the leftmost character means every position wrapped.
            if (overflow)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Returns the character after Huidig in Codes through Nieuw, and whether that step wrapped
        /// around. A character outside Codes leaves Nieuw as the caller set it and reports no wrap.
        /// Codes.IndexOf finds the first occurrence, so a repeated character in Codes always steps
        /// from its first position.
        /// </summary>
        private static bool GeefOpvolgendeChar(string Codes, char Huidig, ref char Nieuw)
        {
            //deze methode geeft de nieuwe char terug als ook aangegeven wordt of er een warap around is
            int index = Codes.IndexOf(Huidig);
            if (index < 0)
            {
                //foute karakter gebruikt, dit niet meetellen
                return false;
            }
            if (index == Codes.Length - 1)
            {
                //laatste karakter, de levert auto een overflow op
                //naar het eerste karakter
                Nieuw = Codes[0];
                return true;
            }
            Nieuw = Codes[index + 1];
            return false;
            
        }

        /// <summary>
        /// Reads yes/no text: J, Ja, Y and Yes give true, and N, Nee and No give false, ignoring
        /// case. Anything else goes to bool.TryParse, which accepts "True" or "false" in any case.
        /// On failure IsGelukt is false and the result is false.
        /// </summary>
        private static bool StringToBool(string Waarde, out bool IsGelukt)
        {
            IsGelukt = true;
            
            //speciale waarden:
            if (string.Compare(Waarde,"Ja",true) == 0) { return true; }
            if (string.Compare(Waarde,"Yes",true) == 0) { return true; }
            if (string.Compare(Waarde,"J",true) == 0) { return true; }
            if (string.Compare(Waarde,"Y",true) == 0) { return true; }
            if (string.Compare(Waarde,"Nee",true) == 0) { return false; }
            if (string.Compare(Waarde,"No",true) == 0) { return false; }
            if (string.Compare(Waarde,"N",true) == 0) { return false; }

            bool Waarheid;
            IsGelukt = bool.TryParse(Waarde, out Waarheid);
            return Waarheid;
        }

        /// <summary>
        /// Excludes DhOpbouw and DhRelatie from the recipe types in GeefReceptTypes; every other
        /// member, DhOnbepaald included, counts as a recipe type.
        /// </summary>
        private static bool IsReceptType(eItemWaardeType Type)
        {
            switch (Type)
            {
                case eItemWaardeType.DhOpbouw:
                case eItemWaardeType.DhRelatie:
                    // items geen recepen
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Excludes DhBestek, DhGeometrie, DhAlfaGeometrie and DhAfbeeldStijl; every other member,
        /// DhOnbepaald and the relation kinds included, appears in GeefItemTypes.
        /// </summary>
        private static bool IsItemType(eItemWaardeType Type)
        {
            switch (Type)
            {
                case eItemWaardeType.DhBestek:
                case eItemWaardeType.DhGeometrie:
                case eItemWaardeType.DhAlfaGeometrie:
                case eItemWaardeType.DhAfbeeldStijl:
                    // recepen geen items
                    return false;
                default:
                    return true;
            }
        }
    }
}
