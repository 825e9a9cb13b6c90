/*
 * Copies a value, a bouwkundig bereik or a courant bereik from an item of a deelobject into the
 * matching items of the kenmerken and groepskenmerken of bouwobjecten that carry that deelobject.
 * For each copy, conflict or refusal it records a KopieerResultaat. Kopieer first validates the
 * source and picks the bouwobjecten: either the given one, or a list fetched with the deelobject
 * as filter. It then decides which groepskenmerken may take the value and writes into those. After
 * that, for each bouwobject it either only checks its kenmerken or writes into them. ZetWaarde
 * holds the allowed source/target pairings, and ControleerWaarde only reports conflicts.
 */
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviRix.ObjectenLaag
{
    public class KopieerDeelobjectWaardeNaarKenmerkenDienst
    {
        /// <summary>
        /// One outcome of a copy: the object it concerns, whether it is a warning (true) or plain
        /// information (false, the default), and the message text.
        /// </summary>
        internal class KopieerResultaat
        {
            public AlgemeenObject deelobject;
            public bool waarschuwing;
            public string opmerking;
        }

        /// <summary>
        /// Selects which part of an item is read or written; ZetWaarde throws for Geen and for any
        /// pairing it does not handle.
        /// </summary>
        public enum SubWaardeType
        {
            Geen,
            SubWaarde,
            SubBouwkundigBereik,
            SubCourantBereik
        }

        // Kopieer een 'eigen' waarde, bouwkundig bereik of courant bereik van een deelobject naar de kenmerken of groepskenmerken.
        //
        // Zoek de overeenkomende bouwobjecten.
        // Controleer of de eindgebruiker de waarde overschrijft.
        // Controleer of het deelobject al een waarde heeft.
        internal static List<KopieerResultaat> Kopieer(BouwModel.Item bronItem, BouwModel.BouwObject doelWolk, SubWaardeType vanWaardeType, SubWaardeType naarWaardeType)
        {
            var result = new List<KopieerResultaat>();

            // controleer of je van een deelobject een waarde kunt kopieren
            if (bronItem.Eigenaar is DeelObjectAlgemeen == false)
            {
                // Only the owner's type is checked here; this warning is then the sole result, and
                // nothing is written or signalled.
                result.Add(MaakKopieerWaarschuwing(bronItem.Eigenaar, "Is geen deelobject"));
                return result;
            }

            if (doelWolk != null)
            {
                DeelObject bronKenmerk = bronItem.Eigenaar as DeelObject;
                // With a given bouwobject, the deelobject must appear in that bouwobject's
                // deelobjecten of its own type; otherwise a single warning is returned and nothing
                // changes.
                if (doelWolk.DeelObjecten[bronKenmerk.DeelObjectType].Contains(bronKenmerk) == false)
                {
                    result.Add(MaakKopieerWaarschuwing(bronItem.Eigenaar, "Bouwobject bevat deelobject niet"));
                    return result;
                }
            }

            // Maak een lijst met te controleren bouwobjecten.

            DeelObject brondeelobject = bronItem.Eigenaar as DeelObject;

            List<BouwObject> controleerTeLaden = null;

            // A given bouwobject limits the work to that one; without it, the bouwobjecten of the
            // deelobject's bouwobject type are fetched with the deelobject as filter.
            if (doelWolk != null)
            {
                controleerTeLaden = new List<BouwObject> { doelWolk };
            }
            else
            {
                controleerTeLaden = BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst(
                    "", 
                    brondeelobject.DeelObjectType.BouwObjectType, 
                    new List<DeelObject> { brondeelobject },
                    false);
            }

            // Filter de lijst, indien er groepskenmerken gebruikt worden op vertegenwoordigers

            var groepsKenmerkkenLijst = BepaalGroepskenmerkBouwobjecten(brondeelobject, controleerTeLaden, bronItem.Eigenschap, naarWaardeType);

            // Kopieer naar groepskenmerken

            foreach (DeelObject groepsKenmerk in groepsKenmerkkenLijst)
            {
                // Groepskenmerken are written before the bouwobjecten are handled, so that a
                // bouwobject covered by an accepted groepskenmerk can then be treated as receiving
                // the value through it.
                ZetWaardeInDeelObject(bronItem, vanWaardeType, naarWaardeType, groepsKenmerk, result);
            }

            // Kopieer naar kenmerken

            // Ga door alle bouwobjecten
            foreach (BouwObject bouwobject in controleerTeLaden)
            {
                // A bouwobject whose single groepskenmerk was accepted gets the value through that
                // groepskenmerk, so its own kenmerken are not written. Their own ranges are
                // cleared when a plain value is copied, and any own value or matching own range
                // they still hold is reported as a warning.
                if (KanViaGroepsKenmerk(groepsKenmerkkenLijst, bouwobject))
                {
                    // hier worden eventuele bereiken van een waarde verwijderd als die niet bereikbaar is.

                    VerwijderKenmerkBereiken(bronItem, vanWaardeType, bouwobject, result);

                    // Controleer of de waarde al gezet is in de kenmerken van het bouwobject

                    foreach (DeelObject kenmerk in bouwobject.Kenmerken)
                    {
                        ControleerWaardeInDeelObject(bronItem, vanWaardeType, naarWaardeType, kenmerk, result);
                    }
                }
                else
                {
                    // Kopieer naar kenmerken

                    foreach (DeelObject kenmerk in bouwobject.Kenmerken)
                    {
                        // Controleer of het deelobject uniek gebruikt wordt.
                        if (BouwObjectDiensten.WordtUniekGebruikt(kenmerk, bouwobject.BouwObjectType))
                        {
                            // Only a kenmerk that is used uniquely for this bouwobject type is
                            // written; any other kenmerk stays unchanged and yields a warning.
                            ZetWaardeInDeelObject(bronItem, vanWaardeType, naarWaardeType, kenmerk, result);
                        }
                        else
                        {
                            result.Add(MaakKopieerWaarschuwing(kenmerk, "Kan niet in groepskenmerk of kenmerk plaatsen, want ze zijn niet uniek bij het bouwobject"));
                        }
                    }
                }
            }

            // Raised once after all writes, even when every result is a warning; the early returns
            // above skip it.
            DirtyEvent.Stuur();

            return result;
        }


        /// <summary>
        /// Check-only counterpart of ZetWaardeInDeelObject: it never creates an item, so a kenmerk
        /// without an item for the property adds nothing to the list.
        /// </summary>
        private static void ControleerWaardeInDeelObject(BouwModel.Item bronItem, SubWaardeType vanWaardeType, SubWaardeType naarWaardeType, DeelObject deelobject, List<KopieerResultaat> resultaatLijst)
        {
            Item item = deelobject.GeefItem(bronItem.Eigenschap);

            // Als het item niet bestaat, dan is er niks aan de hand 
            if (item != null)
            {
                var x = ControleerWaarde(item, bronItem, vanWaardeType, naarWaardeType);
                if (x != null)
                {
                    resultaatLijst.Add(x);
                }
            }
        }


        /// <summary>
        /// Ensures the target has an item for the property, creating it when absent, then lets
        /// ZetWaarde write and records its outcome. The item is created even when ZetWaarde then
        /// warns or throws.
        /// </summary>
        private static void ZetWaardeInDeelObject(BouwModel.Item bronItem, SubWaardeType vanWaardeType, SubWaardeType naarWaardeType, DeelObject deelobject, List<KopieerResultaat> resultaatLijst)
        {
            Item item = deelobject.GeefItem(bronItem.Eigenschap);

            if (item == null)
            {
                item = ItemDiensten.MaakDeelObjectItem(null, bronItem.Eigenschap, deelobject);
            }

            var x = ZetWaarde(item, bronItem, vanWaardeType, naarWaardeType);
            if (x != null)
            {
                resultaatLijst.Add(x);
            }
        }

        /// <summary>
        /// Acts only when a plain value is copied. Each kenmerk item that has its own range loses
        /// all four ranges and is marked changed. If that item is not zelfstandig, it is also
        /// removed from the kenmerk. Items without an own range are left as they are.
        /// </summary>
        private static void VerwijderKenmerkBereiken(Item bronItem, SubWaardeType vanWaardeType, BouwObject bouwobject, List<KopieerResultaat> resultaatLijst)
        {
            if (vanWaardeType == SubWaardeType.SubWaarde)
            {
                foreach (DeelObject kenmerk in bouwobject.Kenmerken)
                {
                    // Controleer of het kenmerk de waarde hoort te bevatten
                    Item item = kenmerk.GeefItem(bronItem.Eigenschap);
                    // Het kenmerk bevat de waarde
                    if (item != null)
                    {
                        // Controleer of de waarde uit het intern bereik gehaald hoeft te worden
                        if (item.DhItem.HeeftEigenBereik)
                        {
                            // verwijder de bereiken
                            item.DhItem.AbsoluutBereik = null;
                            item.DhItem.BouwkundigBereik = null;
                            item.DhItem.CourantBereik = null;
                            item.DhItem.DynamischBereik = null;
                            item.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;

                            // verwijder de item als hij nergens voor in gebruikt wordt
                            if (item.DhItem.IsZelfstandig == false)
                            {
                                ItemDiensten.VerwijderDeelObjectItem(item, kenmerk, false);
                                MaakKopieerWaarschuwing(kenmerk, "Bereik en item verwijderd");
                            }
                            else
                            {
                                MaakKopieerWaarschuwing(kenmerk, "Bereik verwijderd");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the bouwobject has exactly one groepskenmerk and
        /// BepaalGroepskenmerkBouwobjecten accepted it; with two or more groepskenmerken it is
        /// false, so the kenmerken are written directly.
        /// </summary>
        private static bool KanViaGroepsKenmerk(List<DeelObject> groepsKenmerken, BouwObject bouwobject)
        {
            return bouwobject.GroepsKenmerken.Count == 1 && groepsKenmerken.Contains(bouwobject.GroepsKenmerken[0]);
        }

        /// <summary>
        /// Builds the same result as an info entry, with waarschuwing set to true.
        /// </summary>
        private static KopieerResultaat MaakKopieerWaarschuwing(AlgemeenObject deelobject, string opmerking)
        {
            var result = MaakKopieerInfo(deelobject, opmerking);
            result.deelobject = deelobject;
            result.waarschuwing = true;
            return result;
        }

        private static KopieerResultaat MaakKopieerInfo(AlgemeenObject deelobject, string opmerking)
        {
            var result = new KopieerResultaat();
            result.deelobject = deelobject;
            result.opmerking = opmerking;
            return result;
        }

        /// <summary>
        /// Reports conflicts only and never writes. An own value on the target always warns,
        /// whereas an own range warns only when it matches naarWaardeType. Returns null when there
        /// is no conflict, e.g. naarWaardeType SubWaarde with no own value.
        /// </summary>
        private static KopieerResultaat ControleerWaarde(Item doelItem, Item bronItem, SubWaardeType vanWaardeType, SubWaardeType naarWaardeType)
        {
            AlgemeenObject doelDeelobject = doelItem.Eigenaar;

            if (doelItem.DhItem.HeeftEigenWaarde)
            {
                return MaakKopieerWaarschuwing(doelDeelobject, "Waarde is al gezet in " + doelDeelobject.GeefTypeNaam());
            }
            else
            {
                if (naarWaardeType == SubWaardeType.SubBouwkundigBereik)
                {
                    if (doelItem.DhItem.HeeftEigenBouwkundigBereik)
                    {
                        return MaakKopieerWaarschuwing(doelDeelobject, "Bouwkundig bereik is al gezet in " + doelDeelobject.GeefTypeNaam());
                    }
                }
                else if (naarWaardeType == SubWaardeType.SubCourantBereik)
                {
                    if (doelItem.DhItem.HeeftEigenCourantBereik)
                    {
                        return MaakKopieerWaarschuwing(doelDeelobject, "Courant bereik is al gezet in " + doelDeelobject.GeefTypeNaam());
                    }
                }
            }

            return null;
        }


        // Kopieer van een bouwkundig/courant/eigen waarde naar een [bouwkundig/courant] bereik.
        private static KopieerResultaat ZetWaarde(Item doelItem, Item bronItem, SubWaardeType vanWaardeType, SubWaardeType naarWaardeType)
        {
            AlgemeenObject doelDeelobject = doelItem.Eigenaar;

            // The own-value check comes before the pairing check, so a target with its own value
            // gets a warning even for a pairing that would otherwise throw.
            if (doelItem.DhItem.HeeftEigenWaarde)
            {
                return MaakKopieerWaarschuwing(doelDeelobject, "Waarde is al gezet in " + doelDeelobject.GeefTypeNaam());
            }

            // Van een waarde naar een waarde
            if (vanWaardeType == SubWaardeType.SubWaarde && naarWaardeType == SubWaardeType.SubWaarde)
            {
                // The value-to-value case is the only one delegated to ItemDiensten; the range
                // cases below copy the range objects directly.
                ItemDiensten.KopieerWaardeMethodeOfOpbouw(null, doelItem, bronItem);

                return MaakKopieerInfo(doelDeelobject, "Waarde is gekopieerd");
            }

            // Van een waarde naar een bouwkundig bereik.
            else if (naarWaardeType == SubWaardeType.SubBouwkundigBereik)
            {
                if (doelItem.DhItem.HeeftEigenBouwkundigBereik)
                {
                    return MaakKopieerWaarschuwing(doelDeelobject, "Bouwkundig bereik is al gezet in " + doelDeelobject.GeefTypeNaam());
                }
                else
                {
                    // A bouwkundig range can only be filled from a bouwkundig range; e.g. van
                    // SubWaarde naar SubBouwkundigBereik reaches the throw below.
                    if (vanWaardeType == SubWaardeType.SubBouwkundigBereik)
                    {
                        // Copy() gives the target its own range object; both the range and the
                        // item are then marked changed.
                        doelItem.DhItem.BouwkundigBereik = bronItem.DhItem.BouwkundigBereik.Copy() as LorsaLin.DhBereik;
                        doelItem.DhItem.BouwkundigBereik.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                        doelItem.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                        return MaakKopieerInfo(doelDeelobject, "Bouwkundig bereik is gekopieerd");
                    }
                    else
                    {
                        throw new System.ApplicationException("Ongeldig toestand van/naar");
                    }
                }
            }

            // Van een waarde naar een courant bereik.
            else if (naarWaardeType == SubWaardeType.SubCourantBereik)
            {
                if (doelItem.DhItem.HeeftEigenCourantBereik)
                {
                    return MaakKopieerWaarschuwing(doelDeelobject, "Courant bereik is al gezet in " + doelDeelobject.GeefTypeNaam());
                }
                else
                {
                    if (vanWaardeType == SubWaardeType.SubBouwkundigBereik)
                    {
                        // A bouwkundig range can become a courant one: the copy's Kategorie is
                        // switched to courant before the range and the item are marked changed.
                        doelItem.DhItem.CourantBereik = bronItem.DhItem.BouwkundigBereik.Copy() as LorsaLin.DhBereik;
                        doelItem.DhItem.CourantBereik.Kategorie = LorsaLin.eBereikKategorie.DhCourant;
                        doelItem.DhItem.CourantBereik.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                        doelItem.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;

                        return MaakKopieerInfo(doelDeelobject, "Bouwkundig bereik is gekopieerd naar courant bereik");
                    }
                    else if (vanWaardeType == SubWaardeType.SubCourantBereik)
                    {
                        // A courant range is copied as it is, and its Kategorie is left untouched.
                        doelItem.DhItem.CourantBereik = bronItem.DhItem.CourantBereik.Copy() as LorsaLin.DhBereik;
                        doelItem.DhItem.CourantBereik.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                        doelItem.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;

                        return MaakKopieerInfo(doelDeelobject, "Courant bereik is gekopieerd");
                    }
                    else
                    {
                        throw new System.ApplicationException("Ongeldig toestand van/naar");
                    }
                }
            }
            else
            {
                // Reached for naarWaardeType Geen, or for van SubBouwkundigBereik or
                // SubCourantBereik naar SubWaarde.
                throw new System.ApplicationException("Ongeldig toestand van/naar");
            }
        }

        // Zoek de bouwobjecten in de gegeven lijst die het deelobject heeft als groepskenmerk en waar het groepskenmerk vanprecies 1 bouwobject is.
        private static List<DeelObject> BepaalGroepskenmerkBouwobjecten(DeelObject startDeelObject, List<BouwObject> bouwobjecten, ItemEigenschap eigenschap, SubWaardeType doelType)
        {
            // Verzamel 
            List<BouwObject> bouwobjectenTeBekijken = new List<BouwObject>();
            // Returns the accepted groepskenmerken, not bouwobjecten. Candidates are the
            // bouwobjecten with exactly one groepskenmerk, and a groepskenmerk is accepted only
            // when every bouwobject the lookup finds for it is itself a candidate. Example: G is
            // the single groepskenmerk of A and B, but the lookup for G also returns C, which has
            // two groepskenmerken, so G is rejected.
            List<DeelObject> deelobjectenTeBekijken = new List<DeelObject>();

            // Filter de bouwobjecten die een groepskenmerk bevatten
            foreach (BouwObject bouwobject in bouwobjecten)
            {
                if (bouwobject.GroepsKenmerken != null && bouwobject.GroepsKenmerken.Count == 1)
                {
                    bouwobjectenTeBekijken.Add(bouwobject);
                }
            }

            foreach (BouwObject groepsbouwobjecten in bouwobjectenTeBekijken)
            {
                DeelObject groepskenmerk = groepsbouwobjecten.GroepsKenmerken[0];

                // Als het groepskenmerk nog niet verwerkt is
                if (deelobjectenTeBekijken.Contains(groepskenmerk) == false)
                {
                    List<BouwObject> bouwobjectenVolgensKenmerk =
                        BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst(
                        "",
                        startDeelObject.DeelObjectType.BouwObjectType,
                        new List<DeelObject> { groepskenmerk },
                        false);

                    // Controleer of er in deze lijst wolken zitten die het groepsbouwobject niet bevat
                    // Het groepskenmerk mag dan niet gebruikt worden.
                    bool groepskenmerkWordtGeenUitzonderingGebruikt = false;

                    // One bouwobject outside the candidate list is enough to reject the
                    // groepskenmerk.
                    foreach (BouwObject groepskenmerkBouwobject in bouwobjectenVolgensKenmerk)
                    {
                        if (bouwobjectenTeBekijken.Contains(groepskenmerkBouwobject) == false)
                        {
                            groepskenmerkWordtGeenUitzonderingGebruikt = true;
                            break;
                        }
                    }

                    if (groepskenmerkWordtGeenUitzonderingGebruikt == false)
                    {
                        deelobjectenTeBekijken.Add(groepsbouwobjecten.GroepsKenmerken[0]);
                    }
                }
            }

            return deelobjectenTeBekijken;
        }
    }
}
