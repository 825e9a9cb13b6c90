/*
 * Runs a health check on the in-memory database that compares company brands with product brands
 * and with the company-to-product assortment build-up. Company brands are properties of the
 * special item held in AssortimentItemRec, and product brands are properties of the special items
 * at indexes 1 to 8. Each problem found is logged, and each logged error adds one to AantError.
 * CheckMerkenZijnBekendEnUniek works in passes that must run in this order: structural checks on
 * company objects, collecting company brands, collecting product brands per brand item together
 * with the BOs that carry them, walking the assortment build-up, and final passes over the
 * collected tables. The passes share local Hashtables: earlier passes fill them, and later passes
 * read or prune them. ZetMerkInMultiSpellingAdmin is called wherever a brand string is read, so
 * spelling conflicts are gathered across company and product brands alike.
 */
using System;
using System.Collections;
using DorviNo;
using DhDbData.Opdrachten;
using DhDbData.MemoryDb;

namespace DhDbData.HealthChecks
{

    /// <summary>
    /// Holds only the owning health-check object. All working state lives in locals of the check
    /// method, so each call starts from empty tables.
    /// </summary>
    internal class DhDbChMerkenZijnUniekEnBekend
    {
        /// <summary>
        /// This is the owner whose MemDbpManager supplies every set the check reads: classes, AO
        /// types, items, properties and objects.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbChMerkenZijnUniekEnBekend(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary>
        /// AantError is passed by ref and incremented once per logged error, never reset, so the
        /// caller's running total keeps growing across checks. Warnings, traces and asserts do not
        /// change it. The method either returns early, with one error, when AssortimentItemRec is
        /// missing, or runs every pass to the end.
        /// </summary>
        internal void CheckMerkenZijnBekendEnUniek(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {

            // This global flag is read once and only controls whether the informational warning
            // for company brands without products is emitted. Errors in that same pass are logged
            // regardless of it.
            bool MERK_CHECK_MET_TONEN_BEDRIJVEN_ZONDER_PRODUCTEN = DhDbGlobals.CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND_MET_TONEN_BEDRIJVEN_ZONDER_PRODUCTEN;


            // These two AO type records are used later as keys for GeefKlasseEnAoTypeRec.
            // BedAOTPRec selects the company and soort deelobjects, and BedItZelf selects the
            // building objects that must carry brands.
            DhDbAlgObjectTypeRec BedAOTPRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];
            DhDbAlgObjectTypeRec BedItZelf = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[5];



            // MIN_MERK and MAX_MERK bound the brand-item loop inclusively. Each value is both an
            // index into SpecialeItemsArray and a cast to DhDbSpecialeItemsEnum, so 1 to 8 means
            // eight brand items are tried.
            const byte MIN_MERK = 1;
            const byte MAX_MERK = 8;
            DhDbItemRec AssortimentItemRec = HC.MemDbpManager.ItemSet.SpecialeItemsArray[9];

            // Without this item no company brand can be read, and every later pass depends on
            // BedrijfMerkenHashTable. The check therefore stops here after logging a single
            // release-blocking error.
            if (AssortimentItemRec == null)
            {
                AantError++;
                DhDbLog.LogError("CHMZUEB_CHMZUEB_NOBEDMRK", DhDbLogSeverity.ReleaseBlock, "Geen Item [" + DhDbSpecialeItemsEnum.BED_VerkorteNaam + "] gedefinieerd, kan test niet uitvoeren");
                return;
            }


            // BedrijfMerkenHashTable maps a company brand string to its company DO.
            // ProductMerkenHashTable is a set of brands used by both products and companies.
            // MerkenGebruiktDoorProductenHashTable maps a product-only brand to its use count.
            // ProductUUIDMet1BoMerkHashTable maps a BO id to its company brand. The Nodig and Met
            // tables hold BO ids that need, and that have, an assortment link. The last two tables
            // record spelling conflicts.
            Hashtable BedrijfMerkenHashTable = new Hashtable();
            Hashtable ProductMerkenHashTable = new Hashtable();
            Hashtable MerkenGebruiktDoorProductenHashTable = new Hashtable();
            Hashtable ProductUUIDMet1BoMerkHashTable = new Hashtable();
            Hashtable BoUUIDNodigAssortimentOpbouwHashTable = new Hashtable();
            Hashtable BoUUIDMetAssortimentOpbouwHashTable = new Hashtable();
            Hashtable LowercaseMerk2RauwMerkHashTable = new Hashtable();
            Hashtable MultiSpellingMerkenHashTable = new Hashtable();







            {

                DhDbKlasseRec BedrKlasseRec = HC.MemDbpManager.KlasseSet.Verzameling[4];

                // Every AO in this class, under any AO type other than Bouwobject or
                // ItemContainerBouwobject, is reported once. AO types whose object queue is null
                // are skipped, because the queue walk below would otherwise dereference null.
                foreach (DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec in BedrKlasseRec.RelatieKlasse2KlasseEnAoType)
                {
                    DhDbAlgObjectType LoaTP = KlasseEnAoTypeRec.AoTypeRec.AlgObjectType;

                    if (LoaTP == DhDbAlgObjectType.Bouwobject ||
                        LoaTP == DhDbAlgObjectType.ItemContainerBouwobject ||
                        KlasseEnAoTypeRec.QOmvatAlgObjecten == null)
                    {
                        continue;
                    }

                    // Queues here are circular lists. The walk starts at the head's Next and stops
                    // when the item reached is its own queue head, so an empty queue yields no
                    // iterations.
                    for (DhDbQueueItem qAO = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; qAO != qAO.QHead; qAO = qAO.Next)
                    {
                        string AoStr = ((DhDbAlgObjectRec)qAO.Data).MaakAlgObjStrMetType();
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDAOTPFOUT", DhDbLogSeverity.ErrorPermanent, "BOT Bedrijf bevat een BO-achtige met fout AlgObjectType: " + AoStr);
                        AantError++;
                    }
                }
            }


            {
                // For each company DO in the FixBedrijf class, this pass requires at least one
                // deelobject relation that leads to a real Bouwobject.
                DhDbKlasseEnAoTypeRec BedRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.FixBedrijf].GeefKlasseEnAoTypeRec(BedAOTPRec);

                if (BedRec.QOmvatAlgObjecten != null)
                {
                    for (DhDbQueueItem qAO = BedRec.QOmvatAlgObjecten.Next; qAO != qAO.QHead; qAO = qAO.Next)
                    {

                        DhDbAlgObjectRec BedrijfRec = (DhDbAlgObjectRec)qAO.Data;

                        // Company DOs with Populariteit above 98 are exempt from the "used by a
                        // BO" requirement.
                        if(BedrijfRec.Populariteit > 98) {  
                            continue;
                        }

                        bool WordtGebruiktOpBouwobject = false;
                        for (DhDbQueueItem qDIR = BedrijfRec.QOmvatDeelobjectRelaties.Next; qDIR != qDIR.QHead; qDIR = qDIR.Next)
                        {
                            DhDbDeelobjectRelatieRec DOR = (DhDbDeelobjectRelatieRec)qDIR.Data;
                            // The relation's back-reference owner is an item relation, and its
                            // HoortBijBouwobject is the object that uses this DO. Only AO type
                            // Bouwobject counts, and the first hit ends the search.
                            DhDbAlgObjectRec BouwObjectRec = ((DhDbDeelobjectItemRelatieRec)DOR.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                            {
                                if (BouwObjectRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                                {
                                    WordtGebruiktOpBouwobject = true;
                                    break;
                                }
                            }
                        }


                        if (!WordtGebruiktOpBouwobject)
                        {
                            string BedStr = BedrijfRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHMZUEB_CHMZUEB_DONANBO", DhDbLogSeverity.ErrorPermanent, "Bedrijfnaam-DO " + BedStr + " wordt niet gebruikt door een Bedrijf-BO");
                            AantError++;
                        }
                    }
                }
            }





            // Each property of the assortment item is one company-brand slot. Its owning AO is
            // taken from the head of the property's back-reference queue, and the owner's AO type
            // decides which branch below validates it.
            for (DhDbQueueItem qSPit = AssortimentItemRec.QOmvatObjecten.Next; qSPit != qSPit.QHead; qSPit = qSPit.Next)
            {
                DhDbEigenschapRec EigRec = (DhDbEigenschapRec)qSPit.Data;
                DhDbAlgObjectRec BedrijfRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                DhDbKlasseRec BedrKlasseRec = BedrijfRec.GeefKlasseRec();

                string BedStr = BedrijfRec.MaakAlgObjStrMetType();


                // A brand value produced by a method is reported but not skipped, so the AO type
                // checks below still run for it.
                if (EigRec.HeeftMethode())
                {
                    DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDMETH", DhDbLogSeverity.ErrorPermanent, "Bedrijfmerk-eigenschap bij " + BedStr + " wordt bepaald door methode");
                    AantError++;
                }


                // The item-container deelobject only defines the property, so it must carry no
                // value. Its class is asserted to be FixBedrijf, and it is then skipped because it
                // is not a real company.
                if (BedrijfRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                {
                    if (EigRec.Waarde != null)
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDICMRKWRD", DhDbLogSeverity.ErrorPermanent, "Bedrijfmerk-itemcontainer-eigenschap heeft waarde: [" + EigRec.Waarde + "]");
                        AantError++;
                    }


                    DhDbLog.LogAssert(BedrKlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.FixBedrijf, "CHMZUEB_CHMZUEB_BEDICEIGKL");
                    continue;
                }



                // Only ordinary deelobjects in the FixBedrijf class may hold a company brand. A
                // null or empty value is rejected before any table is touched, so the tables only
                // ever hold non-empty brands.
                if (BedrijfRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
                {
                    if (BedrKlasseRec.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.FixBedrijf)
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDMRKDOT", DhDbLogSeverity.ErrorPermanent, "AlgObject " + BedStr + " in verkeerde DOT heeft bedrijfmerk-eigenschap");
                        AantError++;
                        continue;
                    }

                    if (EigRec.Waarde == null)
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_MRKNULL", DhDbLogSeverity.ErrorPermanent, "AlgObject " + BedStr + " heeft null-waarde in bedrijfmerk-eigenschap");
                        AantError++;
                        continue;
                    }

                    if (EigRec.Waarde == String.Empty)
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_MRKEMP", DhDbLogSeverity.ErrorPermanent, "AlgObject " + BedStr + " heeft lege-string als bedrijfmerk-eigenschap");
                        AantError++;
                        continue;
                    }


                    // WaardeRepresentatie(false) is the key used in every brand table. The raw
                    // Waarde is passed alongside it so that spelling differences under the same
                    // key can be detected.
                    string s = EigRec.WaardeRepresentatie(false);
                    ZetMerkInMultiSpellingAdmin(s, EigRec.Waarde, LowercaseMerk2RauwMerkHashTable, MultiSpellingMerkenHashTable);


                    // A brand already held by another company is reported naming both companies.
                    // The first company keeps the table entry, because Hashtable.Add would throw
                    // on the duplicate key.
                    if (BedrijfMerkenHashTable.ContainsKey(s))
                    {
                        string s2 = ((DhDbAlgObjectRec)(BedrijfMerkenHashTable[s])).MaakAlgObjStrMetType();
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDMRKNU", DhDbLogSeverity.ErrorPermanent, "Bedrijfmerk [" + s + "] niet uniek in " + s2 + " en " + BedStr);
                        AantError++;
                    }

                    else
                    {
                        BedrijfMerkenHashTable.Add(s, BedrijfRec);
                    }






                    // BOr remembers the first Bouwobject found using this company DO. Each further
                    // Bouwobject logs one DOREUSED error, so a DO used by three BOs yields two
                    // errors.
                    DhDbAlgObjectRec BOr = null;

                    for (DhDbQueueItem qDit = BedrijfRec.QOmvatDeelobjectRelaties.Next; qDit != qDit.QHead; qDit = qDit.Next)
                    {

                        DhDbDeelobjectRelatieRec QDOitR = (DhDbDeelobjectRelatieRec)qDit.Data;
                        DhDbAlgObjectRec BouwObjectrec = ((DhDbDeelobjectItemRelatieRec)QDOitR.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;

                        if (BouwObjectrec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                        {

                            if (BOr == null)
                            {
                                BOr = BouwObjectrec;
                            }
                            else
                            {
                                string s4 = BOr.MaakAlgObjStrMetType();
                                string s5 = BouwObjectrec.MaakAlgObjStrMetType();

                                DhDbLog.LogError("CHMZUEB_CHMZUEB_DOREUSED", DhDbLogSeverity.ErrorPermanent, "DO " + BedStr + " met bedrijfmerk [" + s + "] gebruikt in meer dan 1 BO: " + s4 + " en " + s5);
                                AantError++;
                            }


                            // Each BO using this DO is registered with the company brand. The
                            // Hashtable indexer returns null for an unknown id, which is why Add
                            // is only reached for new ids. A second, different company brand on
                            // the same BO is reported, and the first one stays.
                            string MerkInBo = ((string)(ProductUUIDMet1BoMerkHashTable[BouwObjectrec.Id]));
                            if (MerkInBo == null)
                            {
                                ProductUUIDMet1BoMerkHashTable.Add(BouwObjectrec.Id, s);
                            }
                            else if (s != MerkInBo)
                            {
                                string s5 = BouwObjectrec.MaakAlgObjStrMetType();
                                DhDbLog.LogError("CHMZUEB_CHMZUEB_BOMLTBMRK1", DhDbLogSeverity.ErrorPermanent, "BO " + s5 + " heeft meer dan 1 bedrijfmerk: [" + s + "] en [" + MerkInBo + "]");
                                AantError++;
                            }
                        }
                    }



                    continue;
                }

                // Reached only when the owner is neither an item-container deelobject nor a
                // deelobject, because both of those branches end in continue.
                DhDbLog.LogError("CHMZUEB_CHMZUEB_BEDMRKAOTP", DhDbLogSeverity.ErrorPermanent, "AlgObject " + BedStr + " van type " + BedrijfRec.MaakAlgObjTypeStr() + " heeft bedrijfmerk-eigenschap");
                AantError++;
            }



            {
                // Every building object of this class and AO type must have received a company
                // brand in the previous pass. Its absence from ProductUUIDMet1BoMerkHashTable is
                // therefore an error.
                DhDbKlasseEnAoTypeRec BouwObjectKlasseRec = HC.MemDbpManager.KlasseSet.Verzameling[4].GeefKlasseEnAoTypeRec(BedItZelf);

                if (BouwObjectKlasseRec.QOmvatAlgObjecten != null)
                {
                    for (DhDbQueueItem qAO = BouwObjectKlasseRec.QOmvatAlgObjecten.Next; qAO != qAO.QHead; qAO = qAO.Next)
                    {
                        DhDbAlgObjectRec BOr = (DhDbAlgObjectRec)qAO.Data;


                        if (!ProductUUIDMet1BoMerkHashTable.ContainsKey(BOr.Id))
                        {
                            string s = BOr.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHMZUEB_CHMZUEB_BONOBMRK", DhDbLogSeverity.ErrorPermanent, "BO " + s + " heeft geen bedrijfmerk");
                            AantError++;
                        }
                    }
                }
            }




            // This runs once per brand item. The product-brand tables built here accumulate across
            // all eight items and are only evaluated after the loop.
            for (byte MerkByte = MIN_MERK; MerkByte <= MAX_MERK; MerkByte++)
            {
                DhDbItemRec ProductMerkItemRec = HC.MemDbpManager.ItemSet.SpecialeItemsArray[MerkByte];

                // A missing brand item is only traced, not counted as an error, and the next index
                // is tried.
                if (ProductMerkItemRec == null)
                {
                    DhDbSpecialeItemsEnum ItemEnum = (DhDbSpecialeItemsEnum)MerkByte;
                    DhDbLog.LogTrace("CHMZUEB_CHMZUEB_NOPRDMRK", DhDbLogSeverity.Special, "Geen Item [" + ItemEnum.ToString() + "] gedefinieerd");
                    continue;
                }

                // The class chain runs from the item's deelobject class to its building-object
                // class, then to that class's kenmerk and groeps-kenmerk DOTs. Either of those
                // DOTs may be null.
                DhDbKlasseRec ItemContainerDeelobjectKlasseRec = ProductMerkItemRec.HoortBijKlasse;
                DhDbLog.LogAssert(ItemContainerDeelobjectKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "CHMZUEB_CHMZUEB_BDOTNODOT");


                DhDbKlasseRec BouwobjectKlasseRec = ItemContainerDeelobjectKlasseRec.BouwobjectKlasse;
                DhDbKlasseRec MerkKenmerkKlasseRec = BouwobjectKlasseRec.KenmerkDot;
                DhDbKlasseRec MerkGroepsKenmerkKlasseRec = BouwobjectKlasseRec.GroepsKenmerkDot;

                DhDbKlasseRec BasisMerkDot = ItemContainerDeelobjectKlasseRec;
                bool KomtVoorAlsBasisMerkDot = false;
                bool TonenBijKenmerkDot = true;

                // BasisMerkDot ends as the groeps-kenmerk DOT if there is one, otherwise the
                // kenmerk DOT, otherwise the item's own class. With both DOTs present: Basis is
                // the groeps DOT, KomtVoor is true and Tonen is true. With only a kenmerk DOT:
                // Basis is that DOT and Tonen is false, so a brand on it is not warned about.
                if (MerkKenmerkKlasseRec != null)
                {
                    BasisMerkDot = MerkKenmerkKlasseRec;
                    KomtVoorAlsBasisMerkDot = true;
                    TonenBijKenmerkDot = false;
                }
                if (MerkGroepsKenmerkKlasseRec != null)
                {
                    BasisMerkDot = MerkGroepsKenmerkKlasseRec;
                    KomtVoorAlsBasisMerkDot = true;
                    TonenBijKenmerkDot = true;
                }



                DhDbSpecialeItemsEnum ItemEnum2 = (DhDbSpecialeItemsEnum)MerkByte;
                bool IsBedrijfMerk = false;
                DhDbKlasseRec BedrijfMerkDot = null;
                // Only these three enum values mark the brand as a company brand. Each of them
                // selects a fixed class whose soort-DOs are checked for use by abstract products
                // after the walk.
                if (ItemEnum2 == DhDbSpecialeItemsEnum.BD_Merk)
                {
                    IsBedrijfMerk = true;
                    BedrijfMerkDot = HC.MemDbpManager.KlasseSet.Verzameling[36];
                }
                else if (ItemEnum2 == DhDbSpecialeItemsEnum.OD_Merk)
                {
                    IsBedrijfMerk = true;
                    BedrijfMerkDot = HC.MemDbpManager.KlasseSet.Verzameling[72];
                }
                else if (ItemEnum2 == DhDbSpecialeItemsEnum.MAT_Merk)
                {
                    IsBedrijfMerk = true;
                    BedrijfMerkDot = HC.MemDbpManager.KlasseSet.Verzameling[66];
                }




                // =====================================
                // Toon info/fouten per Merk deelobject
                // =====================================

                int AantAbstracteBouwObjecten = 0;
                int AantProductenMetMerkInBO = 0;
                // Each property of this brand item is visited. Its owning AO is resolved exactly
                // as for company brands, and AantProductenMetMerkInBO counts the BOs that get a
                // brand for the first time through this item.
                for (DhDbQueueItem qDit = ProductMerkItemRec.QOmvatObjecten.Next; qDit != qDit.QHead; qDit = qDit.Next)
                {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)qDit.Data;
                    DhDbAlgObjectRec ProductMerkDOr = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                    DhDbKlasseRec MerkDOtKr = ProductMerkDOr.GeefKlasseRec();
                    string ProductMerkDOstr = ProductMerkDOr.MaakAlgObjStrMetType();

                    // A method-derived product brand is reported but still validated further.
                    if (EigRec.HeeftMethode())
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_PRODMETH", DhDbLogSeverity.ErrorPermanent, "Productmerk-eigenschap bij " + ProductMerkDOstr + " wordt bepaald door methode");
                        AantError++;
                    }



                    // As with company brands, the item-container deelobject must have no value.
                    // Its class is asserted to be this item's own class, and it is skipped.
                    if (ProductMerkDOr.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                    {
                        if (EigRec.Waarde != null)
                        {
                            DhDbLog.LogError("CHMZUEB_CHMZUEB_PRDICMRKWRD", DhDbLogSeverity.ErrorPermanent, "Productmerk-itemcontainer-eigenschap " + MerkDOtKr.KlasseBasisRec.KlasseEnum.ToString() + " heeft waarde: [" + EigRec.Waarde + "]");
                            AantError++;
                        }


                        DhDbLog.LogAssert(MerkDOtKr == ItemContainerDeelobjectKlasseRec, "CHMZUEB_CHMZUEB_PRDICEIGKL");
                        continue;
                    }



                    // For ordinary deelobjects, warnings are raised when a value sits on a DOT
                    // other than the chosen basis DOT. Null or empty values are errors only on the
                    // basis DOT itself, and only non-empty values go on to table registration.
                    if (ProductMerkDOr.AlgObjectType == DhDbAlgObjectType.Deelobject)
                    {

                        // Alleen merken van deelobjecten tonen: beschikbaar per BouwObject-Deelobject-Eigenschap

                        if (KomtVoorAlsBasisMerkDot && MerkDOtKr == ItemContainerDeelobjectKlasseRec && EigRec.Waarde != null)
                        {
                            DhDbLog.LogWarning("CHMZUEB_CHMZUEB_MRKBASDOT", DhDbLogSeverity.Info, ProductMerkDOstr + " is basisDOT en heeft merk [" + EigRec.Waarde + "], moet bij " + BasisMerkDot.KlasseBasisRec.KlasseEnum.ToString());
                        }
                        if (TonenBijKenmerkDot && MerkDOtKr == MerkKenmerkKlasseRec && EigRec.Waarde != null)
                        {
                            DhDbLog.LogWarning("CHMZUEB_CHMZUEB_MRKKMDOT", DhDbLogSeverity.Info, ProductMerkDOstr + " is kenmerkDOT en heeft merk [" + EigRec.Waarde + "], moet bij " + BasisMerkDot.KlasseBasisRec.KlasseEnum.ToString());
                        }
                        // An empty value on a non-basis DOT is silently accepted, because only
                        // BasisMerkDot is required to hold a brand.
                        if (MerkDOtKr == BasisMerkDot)
                        {
                            if (EigRec.Waarde == null)
                            {
                                DhDbLog.LogError("CHMZUEB_CHMZUEB_MRKDRDOTNULL", DhDbLogSeverity.ErrorPermanent, ProductMerkDOstr + " heeft merk met null-waarde");
                                AantError++;
                            }
                            else if (EigRec.Waarde == String.Empty)
                            {
                                DhDbLog.LogError("CHMZUEB_CHMZUEB_MRKDRDOTEMP", DhDbLogSeverity.ErrorPermanent, ProductMerkDOstr + " heeft merk met lege-string-waarde");
                                AantError++;
                            }
                        }

                        if (!String.IsNullOrEmpty(EigRec.Waarde))
                        {

                            // ---------------------------------------------
                            // algemene info bij een niet-"lege" deel-object
                            // ---------------------------------------------

                            string s = EigRec.WaardeRepresentatie(false);
                            // "abstract" is a reserved brand value. BOs with that brand are
                            // counted separately, and they are what the soort-DO check later looks
                            // for.
                            ZetMerkInMultiSpellingAdmin(s, EigRec.Waarde, LowercaseMerk2RauwMerkHashTable, MultiSpellingMerkenHashTable);
                            bool MerkIsAbstract = s == "abstract";

                            // Brands already known as company brands go into the shared-brand set.
                            // All other brands are counted per use. For example, three product DOs
                            // with an unknown brand "x" leave "x" mapped to 3, which later gives
                            // one error mentioning 3 products. This relies on every company brand
                            // having been collected before this loop.
                            if (BedrijfMerkenHashTable.ContainsKey(s))
                            {
                                ProductMerkenHashTable[s] = null;
                            }
                            else if (MerkenGebruiktDoorProductenHashTable.ContainsKey(s))
                            {
                                int i = (int)MerkenGebruiktDoorProductenHashTable[s];
                                i = i + 1;
                                MerkenGebruiktDoorProductenHashTable[s] = i;
                            }
                            else
                            {
                                int i = 1;
                                MerkenGebruiktDoorProductenHashTable.Add(s, i);
                            }



                            // -------------------
                            // per deel-object-BO
                            // -------------------

                            {
                                // Alleen gerelateerde BouwObjecten (dus niet bijv. gerelateerde Bedrijven)

                                for (DhDbQueueItem qITdi = ProductMerkDOr.QOmvatDeelobjectRelaties.Next; qITdi != qITdi.QHead; qITdi = qITdi.Next)
                                {

                                    // Only relations whose owning item relation belongs to a real
                                    // Bouwobject are considered, so links to companies or other
                                    // objects are skipped.
                                    DhDbDeelobjectRelatieRec DIR = (DhDbDeelobjectRelatieRec)qITdi.Data;
                                    DhDbAlgObjectRec BOr = ((DhDbDeelobjectItemRelatieRec)DIR.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                                    if (BOr.AlgObjectType != DhDbAlgObjectType.Bouwobject)
                                        continue;


                                    // The first brand reaching a BO is kept and counted. A
                                    // different later brand is an error. If that later brand is
                                    // "abstract", the BO is re-marked as abstract so that the
                                    // soort-DO check treats it as abstract.
                                    string MerkInBo = ((string)(BoUUIDNodigAssortimentOpbouwHashTable[BOr.Id]));
                                    if (MerkInBo == null)
                                    {
                                        BoUUIDNodigAssortimentOpbouwHashTable.Add(BOr.Id, s); AantProductenMetMerkInBO++;
                                        if (MerkIsAbstract)
                                            AantAbstracteBouwObjecten++;
                                    }
                                    else if (s != MerkInBo)
                                    {
                                        string s2 = BOr.MaakAlgObjStrMetType();
                                        DhDbLog.LogError("CHMZUEB_CHMZUEB_BOMLTMRK2", DhDbLogSeverity.ErrorPermanent, "BO " + s2 + " heeft meer dan 1 merk: [" + s + "] en [" + MerkInBo + "]");
                                        AantError++;
                                        if (MerkIsAbstract)
                                        {
                                            BoUUIDNodigAssortimentOpbouwHashTable[BOr.Id] = "abstract"; AantAbstracteBouwObjecten++;
                                        }
                                    }
                                }
                            }
                        }
                        continue;
                    }


                    // Brand properties on a KnijpFilterBouwobject are accepted without checks. Any
                    // AO type other than the three handled above is reported.
                    if (ProductMerkDOr.AlgObjectType != DhDbAlgObjectType.KnijpFilterBouwobject)
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_PRDMRKAOTP", DhDbLogSeverity.ErrorPermanent, "AlgObject " + ProductMerkDOstr + " van type " + ProductMerkDOr.MaakAlgObjTypeStr() + " heeft productmerk-eigenschap");
                        AantError++;
                    }

                }






                DhDbKlasseRec BouwobjectOtRec = BouwobjectKlasseRec;
                int AantalBosWaarPrdMerkVanBOtObjectStaatOpgenomen = 0;
                int AantalBouwObjectenMetMerkMetToegestaneAbstracteAftLoos = 0;
                {


                    // Every building object of this item's building-object class that got no brand
                    // from the walk above is classified. Names starting with "ZOEKOBJECT " or
                    // equal to "geen" or "geen deur" are only traced and counted as allowed. All
                    // other such objects are errors and are counted as not allowed.
                    DhDbKlasseEnAoTypeRec BouwObjectAoAlgemeenKeRec = BouwobjectOtRec.GeefKlasseEnAoTypeRec(BedItZelf);

                    if (BouwObjectAoAlgemeenKeRec.QOmvatAlgObjecten != null)
                    {
                        for (DhDbQueueItem qAO = BouwObjectAoAlgemeenKeRec.QOmvatAlgObjecten.Next; qAO != qAO.QHead; qAO = qAO.Next)
                        {
                            DhDbAlgObjectRec BouwObjectRec = (DhDbAlgObjectRec)qAO.Data;


                            if (!(BoUUIDNodigAssortimentOpbouwHashTable.ContainsKey(BouwObjectRec.Id)))
                            {
                                string BOstr = BouwObjectRec.MaakAlgObjStrMetType();

                                string infostr = " " + BOstr + " heeft geen merk";
                                bool IsZoekObject = BouwObjectRec.Naam.StartsWith("ZOEKOBJECT ");
                                bool IsZoekObject2 = (BouwObjectRec.Naam == "geen" || BouwObjectRec.Naam == "geen deur");
                                if (IsZoekObject)
                                {
                                    infostr = "ZoekObject-BO" + infostr;
                                    DhDbLog.LogTrace("CHMZUEB_CHMZUEB_BONOMRKWZ", DhDbLogSeverity.Special, infostr);
                                    AantalBosWaarPrdMerkVanBOtObjectStaatOpgenomen++;
                                }
                                else if (IsZoekObject2)
                                {
                                    infostr = "BO met speciale naam [" + BouwObjectRec.Naam + "]" + infostr;
                                    DhDbLog.LogTrace("CHMZUEB_CHMZUEB_BONOMRKWG", DhDbLogSeverity.Special, infostr);
                                    AantalBosWaarPrdMerkVanBOtObjectStaatOpgenomen++;
                                }
                                else
                                {
                                    infostr = "BO" + infostr;
                                    DhDbLog.LogError("CHMZUEB_CHMZUEB_BONOMRKR", DhDbLogSeverity.ErrorPermanent, infostr);
                                    AantError++;
                                    AantalBouwObjectenMetMerkMetToegestaneAbstracteAftLoos++;
                                }
                            }
                        }
                    }



                    // Per building-object class, this logs BOs with a brand, how many of those are
                    // abstract, and unbranded BOs split into allowed and not-allowed counts.
                    DhDbLog.LogTrace("CHMZUEB_CHMZUEB_STATBOMRK", DhDbLogSeverity.Special, "BOT=" + BouwobjectKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + ": #BO met merk=" + AantProductenMetMerkInBO.ToString() + " waarvan abstract #" + AantAbstracteBouwObjecten.ToString() + ", #BO zonder merk: NietToegestaan=" + AantalBouwObjectenMetMerkMetToegestaneAbstracteAftLoos.ToString() + " WelToegestaan=" + AantalBosWaarPrdMerkVanBOtObjectStaatOpgenomen.ToString());
                }




                // For company-brand items, each leaf soort-DO in the selected class should be used
                // by at least one BO whose recorded brand is "abstract". If none is found, an
                // informational warning is logged and AantError is not touched.
                if (IsBedrijfMerk)
                {
                    int AantRelevanteSoortDo = 0;
                    int AantSoortProdAanAbstractProduct = 0;


                    DhDbKlasseEnAoTypeRec RelevanteProductMerkDot = BedrijfMerkDot.GeefKlasseEnAoTypeRec(BedAOTPRec);

                    if (RelevanteProductMerkDot.QOmvatAlgObjecten != null)
                    {

                        for (DhDbQueueItem qSord = RelevanteProductMerkDot.QOmvatAlgObjecten.Next; qSord != qSord.QHead; qSord = qSord.Next)
                        {

                            DhDbAlgObjectRec SoortDo = (DhDbAlgObjectRec)qSord.Data;

                            // Soort-DOs that have tree children, or whose Populariteit is above
                            // 96, are left out of both the count and the warning.
                            if (!DhDbQueueItem.IsQHeadNullOfLeeg(SoortDo.QOmvatBoomkinderen) || SoortDo.Populariteit > 96)
                                continue;



                            AantRelevanteSoortDo++;
                            bool GebruiktInAbstract = false;


                            for (DhDbQueueItem qDit = SoortDo.QOmvatDeelobjectRelaties.Next; qDit != qDit.QHead; qDit = qDit.Next)
                            {
                                DhDbDeelobjectRelatieRec DOR = (DhDbDeelobjectRelatieRec)qDit.Data;
                                DhDbAlgObjectRec BouwObjectRec = ((DhDbDeelobjectItemRelatieRec)DOR.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;

                                if (BouwObjectRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                                {
                                    string MerkInBo = ((string)(BoUUIDNodigAssortimentOpbouwHashTable[BouwObjectRec.Id]));

                                    if (MerkInBo != null && MerkInBo == "abstract")
                                    {
                                        GebruiktInAbstract = true;
                                        AantSoortProdAanAbstractProduct++;
                                        break;
                                    }
                                }
                            }


                            if (!GebruiktInAbstract)
                            {
                                string s = SoortDo.MaakAlgObjStr(true, false, true);
                                DhDbLog.LogWarning("CHMZUEB_CHMZUEB_SONOTABS", DhDbLogSeverity.Info, "Soort-DO " + s + " wordt niet in enig abstract product gebruikt");
                            }
                        }
                    }


                    DhDbLog.LogTrace("CHMZUEB_CHMZUEB_STATSOMRK", DhDbLogSeverity.Special, "BOT=" + BouwobjectKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + ": aantal relevante soort-DO = #" + AantRelevanteSoortDo.ToString() + " waarvan aan abstract BO #" + AantSoortProdAanAbstractProduct.ToString());
                }

            }




            // The build-up item is looked up by its fixed id. If it is absent, the whole
            // assortment walk is skipped. In that case the Met table stays empty, so any branded
            // BO then triggers the "no product linked" error below.
            DhDbItemRec OpbouwItemBedr2ProdRec;
            HC.MemDbpManager.ItemSet.DHash.TryGetValue(DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD, out OpbouwItemBedr2ProdRec);

            if (OpbouwItemBedr2ProdRec == null)
            {
                DhDbLog.LogError("CHMZUEB_CHMZUEB_NOASSORTIT", DhDbLogSeverity.ErrorPermanent, "Opbouw-item assortiment van bedrijven bestaat niet: " + DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD.ToString());
                AantError++;
            }



            else
            {

                for (DhDbQueueItem qOpbOit = OpbouwItemBedr2ProdRec.QOmvatObjecten.Next; qOpbOit != qOpbOit.QHead; qOpbOit = qOpbOit.Next)
                {

                    // 1-e niveau: de opbouwrelaties die het assortiment van bedrijven bevatten


                    DhDbOpbouwItemRelatieRec OpbouwItemBedr2ProdRecOitR = (DhDbOpbouwItemRelatieRec)qOpbOit.Data;
                    // Each build-up item relation belongs to an upper object, which should be a
                    // company DO. Its type and class decide whether it is skipped, reported, or
                    // walked into.
                    DhDbAlgObjectRec BedOfDosAlgObjRec = (DhDbAlgObjectRec)OpbouwItemBedr2ProdRecOitR.QHoortBijBovenObject.QHead.Data;
                    string AoStr = BedOfDosAlgObjRec.MaakAlgObjStrMetType();
                    DhDbKlasseRec BedrijfOfDotKlasseRec = BedOfDosAlgObjRec.GeefKlasseRec();


                    // The item-container deelobject only defines the build-up. It must belong to
                    // FixBedrijf and have zero build-up relations, and it is skipped.
                    if (BedOfDosAlgObjRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                    {
                        DhDbLog.LogAssert(BedrijfOfDotKlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.FixBedrijf, "CHMZUEB_CHMZUEB_OPBICDOT");
                        DhDbLog.LogAssert(DhDbQueueItem.TelAantalQItemsInQueue(OpbouwItemBedr2ProdRecOitR.QOmvatOpbouwRelaties) == 0, "CHMZUEB_CHMZUEB_OPBICMTORS");
                        continue;
                    }

                    if (BedOfDosAlgObjRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
                    {

                        if (BedrijfOfDotKlasseRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.FixBedrijf)
                        {

                            // ------------------------------------------
                            //  Bepaal merk van het bedrijf
                            // ------------------------------------------


                            DhDbEigenschapKeyRec EigKey = new DhDbEigenschapKeyRec(BedOfDosAlgObjRec.Id, AssortimentItemRec.Id);
                            // The company's brand is found by the composite key of company id and
                            // assortment item id. TryGetValue leaves MerkEigenschap null when the
                            // property is absent.
                            HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKey, out DhDbEigenschapRec MerkEigenschap);


                            bool BedrMerkIsWeldeMerk = false;
                            string GeenOfInvalidMerkstrHul = "invalid ";
                            string MerkstrHul;
                            string Merkstr = null;


                            // MerkstrHul is either the bracketed brand or a placeholder naming why
                            // it is missing. GeenOfInvalidMerkstrHul is "invalid " unless a valid
                            // brand was found, which makes the log messages read "met invalid merk
                            // <NULL>" versus "met merk [x]".
                            if (MerkEigenschap == null)
                            {
                                MerkstrHul = "<GEEN-EIG>";
                            }
                            else if (MerkEigenschap.Waarde == null)
                            {
                                MerkstrHul = "<NULL>";
                            }
                            else if (MerkEigenschap.Waarde == string.Empty)
                            {
                                MerkstrHul = "<LEEG-STR>";
                            }
                            else
                            {
                                BedrMerkIsWeldeMerk = true;
                                GeenOfInvalidMerkstrHul = string.Empty;
                                Merkstr = MerkEigenschap.WaardeRepresentatie(false);
                                ZetMerkInMultiSpellingAdmin(Merkstr, MerkEigenschap.Waarde, LowercaseMerk2RauwMerkHashTable, MultiSpellingMerkenHashTable);
                                MerkstrHul = "[" + Merkstr + "]";
                            }




                            // -----------------------
                            // Test opbouwinformatie
                            // -----------------------

                            if (DhDbQueueItem.IsQHeadNullOfLeeg(OpbouwItemBedr2ProdRecOitR.QOmvatOpbouwRelaties))
                            {
                                // An empty assortment is only an error when the company's valid
                                // brand is also used by products. Either way there is nothing to
                                // walk, so the loop continues.
                                if (BedrMerkIsWeldeMerk && ProductMerkenHashTable.ContainsKey(Merkstr))
                                {
                                    DhDbLog.LogError("CHMZUEB_CHMZUEB_GBMRKNOORS", DhDbLogSeverity.ErrorPermanent, AoStr + " met door producten gebruikt merk " + MerkstrHul + " heeft lege assortiment-opbouw");
                                    AantError++;
                                }

                                continue;
                            }


                            for (DhDbQueueItem qOpbOr = OpbouwItemBedr2ProdRecOitR.QOmvatOpbouwRelaties.Next; qOpbOr != qOpbOr.QHead; qOpbOr = qOpbOr.Next)
                            {
                                // 2-e niveau: de opbouwrelaties binnen het assortiment van het bedrijf


                                AldeRenOpbouwRelatieRec OpbouwRelatieBedrijfRecOpbRelRec = (AldeRenOpbouwRelatieRec)qOpbOr.Data;
                                // Each build-up relation points to a lower object. That object
                                // must be a Bouwobject, or a knijpfilter whose knijpobject is a
                                // Bouwobject. Any other case logs an error and leaves
                                // EchterBouwObjectRec null, so the brand comparison below is
                                // skipped.
                                DhDbAlgObjectRec BouwObjectOfKnijpFilterBouwObjectRec = (DhDbAlgObjectRec)OpbouwRelatieBedrijfRecOpbRelRec.QHoortBijOnderBouwobject.QHead.Data;
                                string OnderAoStr = BouwObjectOfKnijpFilterBouwObjectRec.MaakAlgObjStrMetType();

                                DhDbAlgObjectRec EchterBouwObjectRec;


                                if (BouwObjectOfKnijpFilterBouwObjectRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                                {
                                    EchterBouwObjectRec = BouwObjectOfKnijpFilterBouwObjectRec;
                                }
                                else if (BouwObjectOfKnijpFilterBouwObjectRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                                {
                                    if (BouwObjectOfKnijpFilterBouwObjectRec.QHoortBijKnijpObject == null)
                                    {
                                        DhDbLog.LogError("CHMZUEB_CHMZUEB_ONDRKFBO0", DhDbLogSeverity.ErrorPermanent, AoStr + " met " + GeenOfInvalidMerkstrHul + "merk " + MerkstrHul + " heeft assortiment-opbouw naar knijpfilter " + OnderAoStr + " zonder knijpobject");
                                        AantError++;
                                        EchterBouwObjectRec = null;
                                    }
                                    else
                                    {
                                        EchterBouwObjectRec = (DhDbAlgObjectRec)BouwObjectOfKnijpFilterBouwObjectRec.QHoortBijKnijpObject.QHead.Data;

                                        if (EchterBouwObjectRec.AlgObjectType != DhDbAlgObjectType.Bouwobject)
                                        {
                                            string KnijpObjectStr = EchterBouwObjectRec.MaakAlgObjStrMetType();
                                            DhDbLog.LogError("CHMZUEB_CHMZUEB_ONDERAOTP1", DhDbLogSeverity.ErrorPermanent, AoStr + " met " + GeenOfInvalidMerkstrHul + "merk " + MerkstrHul + " heeft assortiment-opbouw naar knijpfilter " + OnderAoStr + " met knijpobject " + KnijpObjectStr + " van type " + EchterBouwObjectRec.MaakAlgObjTypeStr());
                                            AantError++;
                                            EchterBouwObjectRec = null;
                                        }
                                    }
                                }
                                else
                                {
                                    DhDbLog.LogError("CHMZUEB_CHMZUEB_ONDERAOTP2", DhDbLogSeverity.ErrorPermanent, AoStr + " met " + GeenOfInvalidMerkstrHul + "merk " + MerkstrHul + " heeft assortiment-opbouw naar " + OnderAoStr + " van type " + BouwObjectOfKnijpFilterBouwObjectRec.MaakAlgObjTypeStr());
                                    AantError++;
                                    EchterBouwObjectRec = null;
                                }





                                if (EchterBouwObjectRec != null)
                                {
                                    string s501b = EchterBouwObjectRec.MaakAlgObjStrMetType();
                                    // A BO found in the Nodig table is marked as reached through a
                                    // company assortment. Setting a null value under the key still
                                    // adds the key, which is all the later count comparison uses.
                                    string Prd2Merk = (string)(BoUUIDNodigAssortimentOpbouwHashTable[EchterBouwObjectRec.Id]);
                                    bool IsVerbondenMetPrd2MerkObject = Prd2Merk != null;

                                    string PrdMerkStr;
                                    if (IsVerbondenMetPrd2MerkObject)
                                    {
                                        Prd2Merk = "[" + Prd2Merk + "]";
                                        PrdMerkStr = " met merk " + Prd2Merk;
                                        BoUUIDMetAssortimentOpbouwHashTable[EchterBouwObjectRec.Id] = null;
                                    }
                                    else
                                    {
                                        PrdMerkStr = " zonder (geldig) merk";
                                    }


                                    // The brand check needs both a valid company brand and a
                                    // branded BO. Both sides are bracketed, so "[x]" is compared
                                    // with "[x]". If either side is missing, MERKFOUT2 is logged.
                                    // For example, a company with <NULL> brand linking to a BO
                                    // branded [y] gives MERKFOUT2.
                                    if (BedrMerkIsWeldeMerk & IsVerbondenMetPrd2MerkObject)
                                    {

                                        if (MerkstrHul != Prd2Merk)
                                        {
                                            DhDbLog.LogError("CHMZUEB_CHMZUEB_MERKFOUT1", DhDbLogSeverity.ErrorPermanent, AoStr + " met " + GeenOfInvalidMerkstrHul + "merk " + MerkstrHul + " heeft assortiment-opbouw naar " + s501b + PrdMerkStr);
                                            AantError++;
                                        }
                                    }
                                    else
                                    {
                                        DhDbLog.LogError("CHMZUEB_CHMZUEB_MERKFOUT2", DhDbLogSeverity.ErrorPermanent, AoStr + " met " + GeenOfInvalidMerkstrHul + "merk " + MerkstrHul + " heeft assortiment-opbouw naar " + s501b + PrdMerkStr);
                                        AantError++;
                                    }
                                }
                            }
                        }

                        else
                        {
                            // A deelobject outside FixBedrijf may not own an assortment build-up.
                            DhDbLog.LogError("CHMZUEB_CHMZUEB_DOTASRT", DhDbLogSeverity.ErrorPermanent, "AlgObject " + AoStr + " in verkeerde DOT heeft assortiment-opbouw");
                            AantError++;
                            continue;
                        }
                    }



                    else
                    {
                        DhDbLog.LogError("CHMZUEB_CHMZUEB_AOTPASRT", DhDbLogSeverity.ErrorPermanent, "AlgObject " + AoStr + " van type " + BedOfDosAlgObjRec.MaakAlgObjTypeStr() + " heeft assortiment-opbouw");
                        AantError++;
                        continue;
                    }
                }

            }




            // The Met table only receives ids that are keys of the Nodig table, so equal counts
            // mean every branded BO was reached. Only when the counts differ are the Nodig entries
            // scanned to report each unreached BO with its brand.
            if (BoUUIDNodigAssortimentOpbouwHashTable.Count > 0)
            {
                if (BoUUIDMetAssortimentOpbouwHashTable.Count == 0)
                {
                    DhDbLog.LogError("CHMZUEB_CHMZUEB_NOASORTS", DhDbLogSeverity.ErrorPermanent, "Geen enkel product met merk is via assortiment-opbouw verbonden met een bedrijf");
                    AantError++;
                }
                else if (BoUUIDNodigAssortimentOpbouwHashTable.Count != BoUUIDMetAssortimentOpbouwHashTable.Count)
                {
                    foreach (DictionaryEntry de in BoUUIDNodigAssortimentOpbouwHashTable)
                    {
                        Guid AoUUID = (Guid)de.Key;
                        if (!BoUUIDMetAssortimentOpbouwHashTable.ContainsKey(AoUUID))
                        {
                            string merkstr = (string)de.Value;
                            DhDbAlgObjectRec AlgObjectRec;
                            // The BO is looked up by id only to build the message. It is asserted
                            // to exist before being dereferenced.
                            HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AoUUID, out AlgObjectRec);
                            DhDbLog.LogAssert(AlgObjectRec != null, "CHMZUEB_CHMZUEB_LOSTBO");
                            string AoStr = AlgObjectRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHMZUEB_CHMZUEB_PRODNOBED", DhDbLogSeverity.ErrorPermanent, "Product " + AoStr + " met merk [" + merkstr + "] is niet via assortiment-opbouw verbonden met een bedrijf");
                            AantError++;
                        }
                    }
                }
            }



            // Every brand left in this table was used by products but never matched a company
            // brand, so each one is an error carrying its use count.
            foreach (DictionaryEntry de in MerkenGebruiktDoorProductenHashTable)
            {
                string merkstr = (string)de.Key;
                int aantal = (int)MerkenGebruiktDoorProductenHashTable[merkstr];
                DhDbLog.LogError("CHMZUEB_CHMZUEB_PRDMRKNEX", DhDbLogSeverity.ErrorPermanent, "Merk [" + merkstr + "] van " + aantal.ToString() + " producten bestaat niet bij bedrijven");
                AantError++;
            }




            // For each brand shared by products and a company, the company must have a build-up
            // relation with the assortment item id, and that relation must have at least one
            // member. Only the first matching relation is examined.
            foreach (DictionaryEntry de in ProductMerkenHashTable)
            {
                string merkstr = (string)de.Key;
                DhDbAlgObjectRec Bedr = (DhDbAlgObjectRec)(BedrijfMerkenHashTable[merkstr]);
                // Every key here was added only after BedrijfMerkenHashTable.ContainsKey
                // succeeded, so the lookup is expected to find the company. The assert records it
                // if not.
                DhDbLog.LogAssert(Bedr != null, "CHMZUEB_CHMZUEB_BEDNMINHSH");
                string BedrStr = Bedr.MaakAlgObjStrMetType();


                bool MerkEnBedrijfToegevoegd = false;
                bool MerkEnBedrijfHebbenProdOmvat = false;

                if (Bedr.QOmvatOpbouwItemRelaties != null)
                {
                    for (DhDbQueueItem qOpbOit = Bedr.QOmvatOpbouwItemRelaties.Next; qOpbOit != qOpbOit.QHead; qOpbOit = qOpbOit.Next)
                    {

                        // 1-e niveau: de opbouwrelatie die het assortiment van bedrijven bevat

                        DhDbOpbouwItemRelatieRec OpbouwItemBedr2ProdRecOitR = (DhDbOpbouwItemRelatieRec)qOpbOit.Data;

                        if (((DhDbItemRec)(OpbouwItemBedr2ProdRecOitR.QHoortBijItem.QHead.Data)).Id == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD)
                        {
                            MerkEnBedrijfToegevoegd = true;
                            MerkEnBedrijfHebbenProdOmvat = !(DhDbQueueItem.IsQHeadNullOfLeeg(OpbouwItemBedr2ProdRecOitR.QOmvatOpbouwRelaties));
                            break;
                        }
                    }
                }



                if (!MerkEnBedrijfToegevoegd)
                {
                    DhDbLog.LogError("CHMZUEB_CHMZUEB_ASRTBGBRMRK1", DhDbLogSeverity.ErrorPermanent, "Bedrijf " + BedrStr + " met gebruikt merk [" + merkstr + "] heeft geen assortiment-opbouw");
                    AantError++;
                }




                else if (!MerkEnBedrijfHebbenProdOmvat)
                {
                    DhDbLog.LogError("CHMZUEB_CHMZUEB_ASRTBGBRMRK2", DhDbLogSeverity.ErrorPermanent, "Bedrijf " + BedrStr + " met gebruikt merk [" + merkstr + "] heeft lege assortiment-opbouw");
                    AantError++;
                }
                // Removing the shared brand leaves only unused company brands in
                // BedrijfMerkenHashTable, which both the next loop and the final count depend on.
                // This is safe during the loop because a different table is being enumerated.
                BedrijfMerkenHashTable.Remove(merkstr);

            }




            // Each company brand no products use gets an optional warning. It is an error if the
            // company still has a non-empty assortment build-up, and an empty build-up is fine.
            foreach (DictionaryEntry de in BedrijfMerkenHashTable)
            {
                string merkstr = (string)de.Key;
                DhDbAlgObjectRec RO = (DhDbAlgObjectRec)de.Value;
                string AoStr = RO.MaakAlgObjStrMetType();
                if (MERK_CHECK_MET_TONEN_BEDRIJVEN_ZONDER_PRODUCTEN)
                {
                    DhDbLog.LogWarning("CHMZUEB_CHMZUEB_BEDMRKNOTUS", DhDbLogSeverity.Info, "Merk [" + merkstr + "] van bedrijf " + AoStr + " wordt niet gebruikt door producten");
                }

                if (RO.QOmvatOpbouwItemRelaties != null)
                {
                    for (DhDbQueueItem qOpbOit = RO.QOmvatOpbouwItemRelaties.Next; qOpbOit != qOpbOit.QHead; qOpbOit = qOpbOit.Next)
                    {

                        // 1-e niveau: de opbouwrelatie die het assortiment van bedrijven bevat

                        DhDbOpbouwItemRelatieRec OpbouwItemBedr2ProdRecOitR = (DhDbOpbouwItemRelatieRec)qOpbOit.Data;

                        if (((DhDbItemRec)(OpbouwItemBedr2ProdRecOitR.QHoortBijItem.QHead.Data)).Id == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD)
                        {
                            // Only the first relation with the assortment item id is inspected,
                            // and both outcomes break out of the loop.
                            uint QSz = DhDbQueueItem.TelAantalQItemsInQueue(OpbouwItemBedr2ProdRecOitR.QOmvatOpbouwRelaties);

                            if (QSz == 0)
                            {
                                break;
                            }

                            DhDbLog.LogError("CHMZUEB_CHMZUEB_ASRTBONGMRK", DhDbLogSeverity.ErrorPermanent, "Bedrijf " + AoStr + " met ongebruikt merk [" + merkstr + "] heeft toch assortiment-opbouw met #" + QSz.ToString() + " objecten");
                            AantError++;
                            break;
                        }
                    }
                }
            }





            // Each key marked by ZetMerkInMultiSpellingAdmin gives one error, however many
            // spellings were seen.
            foreach (DictionaryEntry de in MultiSpellingMerkenHashTable)
            {
                string LowercaseMerk = (string)de.Key;
                DhDbLog.LogError("CHMZUEB_CHMZUEB_MULTMERK", DhDbLogSeverity.ErrorPermanent, "Merk [" + LowercaseMerk + "] is niet-consistent gespeld");
                AantError++;
            }




            // Toon meldingen over bedrijven zonder producten

            int x = BedrijfMerkenHashTable.Count;
            // x is the number of company brands left after the removals above, which is the number
            // of companies whose brand no product uses.
            if (x > 0)
            {
                DhDbLog.LogTrace("CHMZUEB_CHMZUEB_NBEDZPRD", DhDbLogSeverity.Special, "Aantal bedrijven zonder producten: " + x.ToString());
            }


            // The closing summary shows shared brands, company-only brands and product-only
            // brands. Only the counts are logged; the entries were reported individually above.
            DhDbLog.LogTrace("CHMZUEB_CHMZUEB_STATMRK", DhDbLogSeverity.Special, "#gebruikte bedrijf/product-merken=" + ProductMerkenHashTable.Count.ToString() + ",#bedrijfmerken zonder product=" + x.ToString() + ",#productmerken zonder bedrijf=" + MerkenGebruiktDoorProductenHashTable.Count.ToString());



        }   // CheckMerkenZijnBekendEnUniek()

        /// <summary>
        /// The first raw value seen under a key is stored as the reference spelling. A later raw
        /// value that differs from it marks the key in MultiSpellingMerken, and writing through the
        /// indexer keeps that one entry per key. A raw value equal to the stored one changes
        /// nothing.
        /// </summary>
        private static void ZetMerkInMultiSpellingAdmin(string MerkLowercase, string MerkRauw, Hashtable LowercaseMerk2RauwMerk, Hashtable MultiSpellingMerken)
        {
            string AntwoordMerk = (string)(LowercaseMerk2RauwMerk[MerkLowercase]);
            if (AntwoordMerk == null)
            {
                LowercaseMerk2RauwMerk.Add(MerkLowercase, MerkRauw);
                return;
            }
            if (MerkRauw != AntwoordMerk)
            {
                MultiSpellingMerken[MerkLowercase] = null;
            }
        }


    }   // class DhDbChMerkenZijnUniekEnBekend
}   // namespace DhDbData.HealthChecks
