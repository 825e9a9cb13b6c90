/*
 * Decides whether a list of part objects contains anything from a fixed catalogue of door frames,
 * installation objects, drains, lighting and turning circles, by matching each object's class
 * together with its name. The caller passes the list and a wuid string to the constructor. Every
 * public check queries the stored list again on each call, so changes the caller makes to that
 * list afterwards are seen. No shown member reads the wuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using DhObject;


namespace Regelgeving.Labels
    {
    public class ZorgLabelInstantieFilter
        {
        /// <summary>
        /// Every check reads this list. If it is null, each check throws ArgumentNullException from
        /// Any.
        /// </summary>
        List<DhDbObject> mDeelObjecten;
        string mWuid;
        public ZorgLabelInstantieFilter(List<DhDbObject> deelObjecten, string wuid)
            {
            mDeelObjecten = deelObjecten;
            mWuid = wuid;
            }

        /// <summary>
        /// The method returns true at the first alternative that matches, because || stops
        /// evaluating once it finds a true value. The tapkraan clause is grouped as (ZoekDOT
        /// &amp;&amp; BevatDOT), since &amp;&amp; binds more tightly than ||. It therefore needs
        /// both a tapkraan installation object and a Waterafvoer whose name contains "douche".
        /// </summary>
        public bool IsWuidRelevant()
            {
            return
                ZoekDOT(DhDbKlasseEnum.Deurkozijn, "buitendeurkozijn")||
                ZoekDOT(DhDbKlasseEnum.Deurkozijn, "binnendeurkozijn inmetsel met deur", "binnendeurkozijn montage met deur")||
                ZoekDOT(DhDbKlasseEnum.Deurkozijn, "schuifpui")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "aanwezigheidsimulator")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "vaatwasser", "bed", "waterbed") ||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "wand")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "brandmelder")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "centrale huisschakelaar")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "deurspion")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "douche")||
                IsInloopdouche() ||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "douchekop")||
                ZoekDOT(DhDbKlasseEnum.Afvoer, "douchebak")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "tapkraan") && BevatDOT(DhDbKlasseEnum.Waterafvoer, "douche")||
                IsDouchesteun() ||
                IsDouchezitje() ||
                IsDraaicirkel() ||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "dwaaldetectie")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "fornuis")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "gordijn", "rolgordijn", "plissé gordijn", "paneelgordijn")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "intercom")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "aanrechtblad","keukenblok")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "keukenkast", "keukenkast boven", "keukenkast boven hoek", "keukenkast hoog", "keukenkast onder", "keukenkast onder hoek", "keukenblok")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "koelkast", "koel vries combinatie")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "kookplaat")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "CO melder")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject, "tapkraan")||
                ZoekDOT(DhDbKlasseEnum.Deurkozijn,"personenlift", "mindervalidenlift", "panoramalift")||
                ZoekDOT(DhDbKlasseEnum.VerlichtingObject,"locatie nachtverlichting")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"rookmelder")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"stopcontact", "stopcontact met schakelaar")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"tafel","bureau", "eettafel", "kantinetafel", "klaptafel", "tafel met stoelen", "vergadertafel")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"telefoon")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"toiletbril")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"toilet combinatie")||
                ZoekDOT(DhDbKlasseEnum.Afvoer,"toiletpot", "wandtoiletpot")||
                ZoekDOT(DhDbKlasseEnum.Deurkozijn,"trap")||
                ZoekDOT(DhDbKlasseEnum.InstallatieObject,"traphekje");
            }
        /// <summary>
        /// Both IsWuidRelevant and outside callers use this helper and the three after it. Each one
        /// checks a single class against its own name list.
        /// </summary>
        public bool IsDraaicirkel()
            {
            return ZoekDOT(DhDbKlasseEnum.Draaicirkel, "draaicirkel rolstoel", "draaivierkant rolstoel", "draaicirkel rolstoel deur");
            }
        public bool IsDouchezitje()
            {
            return ZoekDOT(DhDbKlasseEnum.InstallatieObject, "douchezitting");
            }
        public bool IsDouchesteun()
            {
            return ZoekDOT(DhDbKlasseEnum.InstallatieObject, "wandbeugel");
            }
        public bool IsInloopdouche()
            {
            return ZoekDOT(DhDbKlasseEnum.Waterafvoer, "afvoer hoek");
            }

        /// <summary>
        /// The match on name is exact and case-sensitive, because the default string equality is
        /// ordinal. For example, an InstallatieObject named "Rookmelder" does not match
        /// "rookmelder". An empty list or an empty name array gives false.
        /// </summary>
        private bool ZoekDOT(DhDbKlasseEnum DOT, params string[] mogelijkeNamen)
            {
            return mDeelObjecten.Any(deelObject => deelObject.Klasse == DOT && mogelijkeNamen.Contains(deelObject.Naam));
            }
        /// <summary>
        /// Unlike ZoekDOT, this is an ordinal substring match. A Waterafvoer named "afvoer douche
        /// links" matches "douche". The class is tested first, so only objects of the given class
        /// have their Naam searched.
        /// </summary>
        private bool BevatDOT(DhDbKlasseEnum DOT, string tekst)
            {
            return mDeelObjecten.Any(deelObject => deelObject.Klasse == DOT && deelObject.Naam.Contains(tekst));
            }
        }
    }
