/*
 * Holds in-memory lookup structures for the DhDb store. Two sets build one record per item type
 * and one per item value type, indexed by the enum's integer value. Each record carries the head
 * of a queue, and VoegToeItemRec appends an item record to the queue of its type. A set must go
 * through Init before VoegToeItemRec, and Reset lets Init run again. DhDbKlasseRec links a
 * bouwobject (bot) class to its deelobject (dot) classes, so a bot's KlasseRec must already sit in
 * the DhDbKlasseSet before any of its dots is constructed.
 */
#region Using

using System;
using System.Collections.Generic;

using DorviNo;

#endregion

namespace DhDbData.MemoryDb
{
//************************************************************************
//* Opdracht        : DhDbItemType-verzameling                           *
//*                                                                      *
//* Omschrijving    : Struct ter bewaring van een verzameling DhDbItem-  *
//*                   Types.                                             *
//*                                                                      *
//* Doelbeschrijving: SG  / Gast / CO / KVZ / Boom / ...                 *
//*                                                                      *
//* Overige speciale attributen: Geen                                    *
//*                                                                      *
//************************************************************************

    internal class DhDbItemTypeRec
    {
        /// <summary>
        /// The item type this record stands for; it is also its index in
        /// DhDbItemTypeSet.Verzameling.
        /// </summary>
        internal DhDbItemType   ItemType;
        /// <summary>
        /// Head of the queue that collects the item records of this type; VoegToeItemRec appends to
        /// it.
        /// </summary>
        internal DhDbQueueItem  QOmvatItems;

        internal DhDbItemTypeRec (DhDbItemType ItemType)
        {
            this.ItemType = ItemType;

            // The record passes itself to MaakQHead, so the queue head is created together with
            // its owner and is non-null from construction on.
            QOmvatItems = DhDbQueueItem.MaakQHead (this);
        }
    }

    /// <summary>
    /// Set of DhDbItemTypeRec records held in an array whose slot index is the integer value of
    /// DhDbItemType.
    /// </summary>
    internal class DhDbItemTypeSet
    {
        /// <summary>
        /// Array of length ARRAY_LEN; after Init slots MIN_INDEX through MAX_INDEX hold a record
        /// and slot 0 stays null.
        /// </summary>
        internal DhDbItemTypeRec[]  Verzameling;

        /// <summary>
        /// Number of DhDbItemType values. Indexing by the enum's integer value relies on those
        /// values running from 0 to ARRAY_LEN - 1.
        /// </summary>
        private static readonly int  ARRAY_LEN;

        /// <summary>
        /// Guards the order of calls: VoegToe only runs before it is set, and VoegToeItemRec only
        /// runs after.
        /// </summary>
        private bool     Geinitialiseerd;

        /// <summary>
        /// Value 0 of the enum gets no record, because filling starts here.
        /// </summary>
        private const int   MIN_INDEX = 1;
        private static readonly int   MAX_INDEX;

        /// <summary>
        /// Comma-separated integer values of the Deelobject and Eigenschap item types, of the form
        /// "a,b", built once in the static constructor.
        /// </summary>
        internal static string   ItemTypenDieEigenschappenKunnenHebben_IntLijst;
        /// <summary>
        /// Comma-separated integer values of the Opbouw and VrijeRelatie item types, built the same
        /// way as the list above.
        /// </summary>
        internal static string   ItemTypenDieOpbouwKunnenHebben_IntLijst;

        static DhDbItemTypeSet ()
        {
            // For example, if the enum has 5 values, ARRAY_LEN is 5 and MAX_INDEX is 4, so Init
            // fills slots 1 to 4.
            ARRAY_LEN = Enum.GetValues (typeof (DhDbItemType)).Length;
            MAX_INDEX = ARRAY_LEN - 1;

            ItemTypenDieEigenschappenKunnenHebben_IntLijst =
                ((int)DhDbItemType.Deelobject    ).ToString () +
                "," +
                ((int)DhDbItemType.Eigenschap).ToString ();

            ItemTypenDieOpbouwKunnenHebben_IntLijst =
                ((int)DhDbItemType.Opbouw)        .ToString () +
                "," +
                ((int)DhDbItemType.VrijeRelatie)        .ToString ();
        }

        /// <summary>
        /// Allocates a fresh array and creates one record with its own queue head for every item
        /// type from MIN_INDEX to MAX_INDEX. The flag is set only after the loop, because VoegToe
        /// checks that it is still false.
        /// </summary>
        internal void Init ()
        {
            DhDbLog.LogAssert (!Geinitialiseerd, "MDBITTPST_INIT_ALINIT");

            Verzameling = new DhDbItemTypeRec[ARRAY_LEN];
            for (int IntItemType = MIN_INDEX; IntItemType <= MAX_INDEX; IntItemType++)
            {
                VoegToe ((DhDbItemType)IntItemType);
            }
            Geinitialiseerd = true;
        }

        /// <summary>
        /// Drops the array, and with it every record and queue, then clears the flag so Init may be
        /// called again.
        /// </summary>
        internal void  Reset ()
        {
            Verzameling     = null;
            Geinitialiseerd = false;
        }

        /// <summary>
        /// Only called from Init while the set is not yet initialised. It overwrites whatever the
        /// slot held.
        /// </summary>
        private void  VoegToe (DhDbItemType ItemType)
        {
            DhDbLog.LogAssert (!Geinitialiseerd, "MDBITTPST_VOTO_INIT");

            DhDbItemTypeRec Rec = new DhDbItemTypeRec  (ItemType);
            Verzameling[(int)ItemType] = Rec;
        }

        /// <summary>
        /// Appends ItemRec to the queue of its ItemType and returns the value from VoegAanQToe. The
        /// checks require Init to have run, the index to be no higher than MAX_INDEX and the slot
        /// to hold a record with a queue head. An item type of value 0 fails the record check
        /// because slot 0 is never filled.
        /// </summary>
        internal DhDbQueueItem  VoegToeItemRec (DhDbItemRec ItemRec)
        {
            DhDbLog.LogAssert (Geinitialiseerd, "MDBITTPST_VTITR_NOINIT");

            int  Index = (int)ItemRec.ItemType;
            DhDbLog.LogAssert  (Index <= MAX_INDEX, "MDBITTPST_VTITR_MAXIND");

            DhDbItemTypeRec ItemTypeRec = Verzameling[Index];
            DhDbLog.LogAssert (ItemTypeRec != null, "MDBITTPST_VTITR_NOREC");

            DhDbLog.LogAssert (ItemTypeRec.QOmvatItems != null, "MDBITTPST_VTITR_NOREC2");

            return  ItemTypeRec.QOmvatItems.VoegAanQToe  (ItemRec);
        }
    }


//************************************************************************
//* Opdracht        : DhDbItemWaardeType-verzameling                     *
//*                                                                      *
//* Omschrijving    : Struct ter bewaring van een verzameling DhDb-      *
//*                   ItemWaardeTypes.                                   *
//*                                                                      *
//* Doelbeschrijving: SG  / Gast / CO / KVZ / Boom / ...                 *
//*                                                                      *
//* Overige speciale attributen: Geen                                    *
//*                                                                      *
//************************************************************************

    internal class DhDbItemWaardeTypeRec
    {
        /// <summary>
        /// The value type this record stands for; it is also its index in
        /// DhDbItemWaardeTypeSet.Verzameling.
        /// </summary>
        internal LorsaLin.eItemWaardeType   WaardeType;
        /// <summary>
        /// Head of the queue of item records with this value type, created in the constructor with
        /// this record as owner.
        /// </summary>
        internal DhDbQueueItem             QOmvatItems;

        internal DhDbItemWaardeTypeRec (LorsaLin.eItemWaardeType WaardeType)
        {
            this.WaardeType = WaardeType;
            QOmvatItems = DhDbQueueItem.MaakQHead (this);
        }

    }

    /// <summary>
    /// Same layout and call order as DhDbItemTypeSet, but keyed on LorsaLin.eItemWaardeType and fed
    /// from ItemRec.WaardeType.
    /// </summary>
    internal class DhDbItemWaardeTypeSet
    {
        internal DhDbItemWaardeTypeRec[]  Verzameling;

        private static readonly int  ARRAY_LEN;

        private bool     Geinitialiseerd;

        private const int   MIN_INDEX = 1;
        private static readonly int   MAX_INDEX;

        static DhDbItemWaardeTypeSet ()
        {
            // Indexing by the enum's integer value relies on its values running from 0 to
            // ARRAY_LEN - 1; slot 0 stays empty because Init starts at MIN_INDEX.
            ARRAY_LEN   = Enum.GetValues (typeof (LorsaLin.eItemWaardeType)).Length;
            MAX_INDEX   = ARRAY_LEN - 1;
        }

        /// <summary>
        /// Creates one record per value type from 1 to MAX_INDEX. The flag is set after the loop
        /// because VoegToe checks that it is still false.
        /// </summary>
        internal void Init ()
        {
            DhDbLog.LogAssert (!Geinitialiseerd, "MDBITWTPST_INIT_ALINIT");

            Verzameling = new DhDbItemWaardeTypeRec[ARRAY_LEN];
            for (int IntItemType = MIN_INDEX; IntItemType <= MAX_INDEX; IntItemType++)
            {
                VoegToe ((LorsaLin.eItemWaardeType)IntItemType);
            }
            Geinitialiseerd = true;
        }

        /// <summary>
        /// Discards all records and queues and allows a new Init.
        /// </summary>
        internal void  Reset ()
        {
            Verzameling     = null;
            Geinitialiseerd = false;
        }

        private void  VoegToe (LorsaLin.eItemWaardeType ItemWaardeType)
        {
            DhDbLog.LogAssert (!Geinitialiseerd, "MDBITWTPST_VOTO_INIT");

            DhDbItemWaardeTypeRec Rec = new DhDbItemWaardeTypeRec  (ItemWaardeType);
            Verzameling[(int)ItemWaardeType] = Rec;
        }

        /// <summary>
        /// Appends ItemRec to the queue of its WaardeType and returns the value from VoegAanQToe.
        /// It checks, in order, that Init has run, that the index is in range, and that the record
        /// and its queue head exist.
        /// </summary>
        internal DhDbQueueItem  VoegToeItemRec (DhDbItemRec ItemRec)
        {
            DhDbLog.LogAssert (Geinitialiseerd, "MDBITWTPST_VTITR_NOINIT");

            int  Index = (int)ItemRec.WaardeType;
            DhDbLog.LogAssert  (Index <= MAX_INDEX, "MDBITWTPST_VTITR_MAXIND");

            DhDbItemWaardeTypeRec ItemWaardeTypeRec = Verzameling[Index];
            DhDbLog.LogAssert (ItemWaardeTypeRec != null, "MDBITWTPST_VTITR_NOREC");

            DhDbLog.LogAssert (ItemWaardeTypeRec.QOmvatItems != null, "MDBITWTPST_VTITR_NOREC2");

            return  ItemWaardeTypeRec.QOmvatItems.VoegAanQToe  (ItemRec);
        }
    }

//************************************************************************
//* Opdracht        : Klasserec                                          *
//*                                                                      *
//* Omschrijving    : Rec met eigenschappen van een Bot- en van een      *
//*                    Eigenschap- en Did-klasse.                        *
//*                                                                      *
//* Doelbeschrijving: BO / KenmarkItem / SuperKenmerk / GroepKenmerk     *
//*                                                                      *
//* Overige speciale attributen: Geen                                    *
//*                                                                      *
//************************************************************************

    internal class DhDbKlasseRec
    {
        /// <summary>
        /// While true, the Mark property stores nothing, and both OnMarkeerKlassen overloads only
        /// do the optional purge of the list.
        /// </summary>
        internal static readonly bool   MARK_IN_KLASSEREC_IS_DUMMY = true;
        internal DhDbKlasseTypeRec      KlasseTypeRec;
        internal DhDbKlasseBasisRec     KlasseBasisRec;

        internal DhDbKlasseRec          BouwobjectKlasse;       // Bot: Pull-pointer naar Botklasse, waarvan deze klasse een deelobject is!
        /// <summary>
        /// Sized AantDots for a bot; each dot constructor fills the slot given by its
        /// DotInBotItemIdVolgNr. Null for non-bot classes.
        /// </summary>
        internal DhDbKlasseRec[]        OmvatDeelobjectKlassen; // Bot: Array die bij iedere DeelobjectIndex de Dot-KlasseRec bevat die hierin zit!
        /// <summary>
        /// Allocated with the same length as OmvatDeelobjectKlassen for bots only; this class does
        /// not fill it.
        /// </summary>
        internal DhDbKlasseRec[]        OmvatDeelobjectKlassenEboEvalOrder;
        internal DhDbItemRec            DeelobjectItem;  // pointer naar itemrec — Bot/Did/Eig bevat de pointer naar het overeenkomstige Item.
        internal DhDbAlgObjectRec       ItemContainer;
        internal DhDbItemRec            MerkEigItem;                    // SysteemEig: 'Any'.

        internal DhDbKlasseRec          KenmerkDot;                     // Bot heeft een Pull-pointer naar Dot die deze taak heeft
        internal DhDbKlasseRec          GroepsKenmerkDot;               // Bot heeft een Pull-pointer naar Groeps-Dot
        internal DhDbKlasseRec          SoortDotVoorEigZoeken;
        internal DhDbKlasseEnAoTypeRec[] RelatieKlasse2KlasseEnAoType;  // Bot alleen. Hieruit kan bepaald worden of (en welke) bot-relatie er tussen sbot en dbot is.


        internal bool                   HeeftNooitEbos;

        //Tbv het opwerken van bbrs en verdere en afwaartse objecten...
        internal bool                   AlleDeelobjectTypenDoorDoirsGebruikt;               //Kan alleen afgevangen worden als tpl(Doir)
        /// <summary>
        /// Raised by one for each dot class constructed under this bot, so it starts equal to the
        /// number of dot classes. It falls when a dot type gets its first using relation and rises
        /// again when it loses its last one.
        /// </summary>
        internal byte                   AantDeelobjectTypenNietInDoirsGebruikt;             //Ook alleen voor bouwobjectklasse
        /// <summary>
        /// Kept on dot classes: the number of relations currently using this dot type, maintained
        /// by CheckOpOngebruikteDotsInDoirs.
        /// </summary>
        internal int                    AantGebruikendeDoirs;                               //Ook alleen voor bouwobjectklasse
        //Releasevar
        internal uint                   AantalAlgObjecten;                                  //Altijd
        internal uint                   AantalOpbouwItems;                                  //Alleen voor Bot en Eig
        internal uint                   AantalEigenschapEisItems;                           //Alleen voor Bot

        internal DhDbKlasseBotFilterMatchInfo  KlasseBotFilterMatchInfo;

        /// <summary>
        /// For a dot class, registers this record in the bot KlasseRec found in KlasseSet by
        /// BotKlasseEnum. It fills the slot VolgNrInBot and, depending on the dot type, the bot's
        /// KenmerkDot, GroepsKenmerkDot and SoortDotVoorEigZoeken pointers. The asserts check that
        /// each of these slots or pointers was still empty. VolgNrInBot must be lower than the
        /// AantDots the bot was built with.
        /// </summary>
        internal DhDbKlasseRec  (   DhDbKlasseBasisRec     KlasseBRec,
                                    int             AantDots,
                                    DhDbKlasseSet   KlasseSet )
        {
            // AantDots is het aantal deelobjetTypen (= 0 als het geen bot is)

            KlasseBasisRec = KlasseBRec;
            DhDbKlasseType KlasseType = KlasseBRec.KlasseType;

            DeelobjectItem = null;
            ItemContainer = null;

            if (KlasseType == DhDbKlasseType.Deelobject) // Bot: pointers beheren
            {
                //Vul ook de Pull-pointer naar de bot/eigenschapklasse, waarvan deze dot deel van uitmaakt.
                DhDbDeelobjectType       DotType   = KlasseBRec.DeelobjectType;
                int             IntKlasseEnum       = (int)KlasseBasisRec.BotKlasseEnum;
                DhDbKlasseRec   KlasseRec           = KlasseSet.Verzameling[IntKlasseEnum];

                DhDbLog.LogAssert (KlasseRec != null, "MDBKLASRC_CTROBJTP_NOTEXST");

                byte VolgNrInBot    = KlasseBRec.DotInBotItemIdVolgNr;

                BouwobjectKlasse = KlasseRec;

                DhDbLog.LogAssert (KlasseRec.OmvatDeelobjectKlassen [VolgNrInBot] == null, "MDBKLASRC_CTROBJTP_PLEKBZT");
                KlasseRec.OmvatDeelobjectKlassen [VolgNrInBot] = this;


                if (DotType == DhDbDeelobjectType.Kenmerk)
                {
                    // Elke nieuw ingevulde KlasseRec-KenmerkDot moet nu null zijn, anders was de Bootstrap fout!
                    DhDbLog.LogAssert (KlasseRec.KenmerkDot == null, "MDBKLASRC_CTROBJTP_BOT2KDOTS");
                    KlasseRec.KenmerkDot = this;
                }
                else if (DotType == DhDbDeelobjectType.GroepsKenmerk)
                {
                    // Elke nieuw ingevulde KlasseRec-GroepsKenmerkDot moet nu null zijn, anders was de Bootstrap fout!
                    DhDbLog.LogAssert (KlasseRec.GroepsKenmerkDot == null, "MDBKLASRC_CTROBJTP_BOT2GDOTS");
                    KlasseRec.GroepsKenmerkDot = this;
                }

                // The bot's basis record names which dot basis record to use for eigenschap
                // lookups; only the dot whose basis record matches becomes the bot's
                // SoortDotVoorEigZoeken.
                if (KlasseRec.KlasseBasisRec.SoortDotVoorEigZoeken == KlasseBasisRec)
                {
                    DhDbLog.LogAssert (KlasseRec.SoortDotVoorEigZoeken == null, "MDBKLASRC_CTROBJTP_BOT2SODOTS");
                    KlasseRec.SoortDotVoorEigZoeken = this;
                }

                //Bbr-gerelateerd
                KlasseRec.AantDeelobjectTypenNietInDoirsGebruikt++;
            }
            else
                BouwobjectKlasse = null;

            // Only bots get the dot arrays. Eigenschap and Did classes end with both arrays null,
            // like dots.
            if (KlasseType == DhDbKlasseType.Bouwobject)
            {
                OmvatDeelobjectKlassen               = new DhDbKlasseRec [AantDots];
                OmvatDeelobjectKlassenEboEvalOrder   = new DhDbKlasseRec [AantDots];
            }
            else
                OmvatDeelobjectKlassen               = null;
        }

        /// <summary>
        /// Returns the item of the bot's kenmerk dot, or null when no dot of type Kenmerk was
        /// registered under this class.
        /// </summary>
        internal DhDbItemRec  GeefKenmerkItem ()
        {
            if (KenmerkDot == null)
                return null;
            else
                return (KenmerkDot.DeelobjectItem);
        }

        /// <summary>
        /// Returns the item of the bot's groepskenmerk dot, or null when no such dot was
        /// registered.
        /// </summary>
        internal DhDbItemRec GeefGroepsKenmerkItem()
        {
            if (GroepsKenmerkDot == null)
                return null;
            else
                return (GroepsKenmerkDot.DeelobjectItem);
        }
        /// <summary>
        /// Looks up the relation info for an algemeen-object type. The assert requires that the
        /// type belongs to this class's KlasseTypeRec; its VolgNrInKlasseType is then used as the
        /// index into RelatieKlasse2KlasseEnAoType.
        /// </summary>
        internal DhDbKlasseEnAoTypeRec  GeefKlasseEnAoTypeRec (DhDbAlgObjectTypeRec AoTypeRec)
        {
            DhDbLog.LogAssert (KlasseTypeRec == AoTypeRec.KlasseTypeRec, "MDBKLASRC_GKLAORC_KLASTP");
            return  (RelatieKlasse2KlasseEnAoType [AoTypeRec.VolgNrInKlasseType]);
        }

        /// <summary>
        /// Called on a dot class whenever a relation that uses it is added (Toevoegen true) or
        /// removed (false). The count is lowered before the zero test on removal and raised after
        /// it on adding, so the test sees zero only on the first add and on the last removal.
        /// Example: with the count at 0, an add lowers the bot's unused-dot counter and the count
        /// becomes 1; a second add only raises it to 2. Two removals bring it back to 0, and the
        /// second one raises the bot's counter again.
        /// </summary>
        internal void  CheckOpOngebruikteDotsInDoirs (bool Toevoegen)
        {
            // In deze en in de aan te roepen funcs wordt, als Toevoegen,
            // het aantal DEELOBJECT_TYPES verlaagd.
            // als (not Toevoegen) SUBOBJECT_INSTANTIES

            DhDbLog.LogAssert (KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "MDBKLASRC_CODTDOIR_KLASTP");

            if (!Toevoegen)
                AantGebruikendeDoirs--;

            if (AantGebruikendeDoirs == 0)
            {
                DhDbKlasseRec BouwObjectKlasseRec = BouwobjectKlasse;

                if (Toevoegen)
                {
                    BouwObjectKlasseRec.AantDeelobjectTypenNietInDoirsGebruikt--;

                    // When the last unused dot type of the bot gets used, the bot is flagged and a
                    // trace is logged.
                    if (BouwObjectKlasseRec.AantDeelobjectTypenNietInDoirsGebruikt == 0)
                    {
                        BouwObjectKlasseRec.AlleDeelobjectTypenDoorDoirsGebruikt = true;
                        DhDbLog.LogTrace
                        (   "MDBKLASRC_CODTDOIR_KOPPOK", DhDbLogSeverity.DHDB_LOG_LEVEL_TOUW_INTERN,
                            "Bot " + BouwObjectKlasseRec.KlasseBasisRec.NaamAfkorting + " gebruikt nu al zijn Dots in DeelobjectItemRelaties"
                        );
                    }
                }
                else
                {
                    BouwObjectKlasseRec.AantDeelobjectTypenNietInDoirsGebruikt++;

                    // The flag and the trace change only on the transition from all dots used to
                    // not all used.
                    if (BouwObjectKlasseRec.AlleDeelobjectTypenDoorDoirsGebruikt)
                    {
                        BouwObjectKlasseRec.AlleDeelobjectTypenDoorDoirsGebruikt = false;
                        DhDbLog.LogTrace
                        (   "MDBKLASRC_CODTDOIR_KOPPNOK", DhDbLogSeverity.DHDB_LOG_LEVEL_DEVEL_DEBUG,
                            "Bot " + BouwObjectKlasseRec.KlasseBasisRec.NaamAfkorting + " gebruikt niet meer al zijn Dots in DeelobjectItemRelaties"
                        );
                    }
                }
            }
            if (Toevoegen)
                AantGebruikendeDoirs++;
        }

        /// <summary>
        /// Schrijft de naam/id-paren van de KlasseRec en alléén de bij KlasseRec behorende
        /// ItemContainer, KlasseRecs van het DeelobjectType (als KlasseRec een DidKlasseRec is) en
        /// KlasseRecs van het Botklasse dat als bouwobject hoort bij het DeelobjectType
        /// (als KlasseRec een DidKlasseRec is).
        /// </summary>
        internal void Dump(string FilePad)
        {
            // Appends one tab-separated line describing this class to the file at FilePad. Every
            // line starts with the class type number, short name, enum number, enum name and id.
            // Bots add the dot type count and the item container, and dots add their dot type,
            // sequence number, bot name and id, their item name and id, and the item container.
            char DumpSep = '\t';

            string lijn;
            string itemContLine;

            // With no item container the text "Geen IC" is written, so the column is never empty.
            if (ItemContainer == null)
                itemContLine = "Geen IC";
            else
                itemContLine = ItemContainer.Naam + DumpSep + ItemContainer.Id;

            DhDbKlasseType klasseType = KlasseBasisRec.KlasseType;
            DhDbKlasseEnum klasseEnum = KlasseBasisRec.KlasseEnum;

            if
            (
                klasseType == DhDbKlasseType.Bouwobject
            )
            {
                lijn =
                    ((int)klasseType).ToString ()    + DumpSep +
                    KlasseBasisRec.NaamAfkorting    + DumpSep +
                    (int)klasseEnum                 + DumpSep +
                    klasseEnum                      + DumpSep + 
                    KlasseBasisRec.Id           + DumpSep +
                    KlasseBasisRec.AantDeelobjectTypen  + DumpSep +
                    itemContLine;
            }
            else if
            (
                klasseType == DhDbKlasseType.Deelobject
            )
            {
                // For dots this line reads BouwobjectKlasse and DeelobjectItem. Both must be set
                // before Dump runs, since the constructor leaves DeelobjectItem null. The line is
                // built before the try block, so errors here are not wrapped in a DhDbException.
                lijn =
                    ((int)klasseType).ToString ()         + DumpSep +
                    KlasseBasisRec.NaamAfkorting         + DumpSep +
                    (int)klasseEnum                      + DumpSep +
                    klasseEnum                           + DumpSep +
                    KlasseBasisRec.Id                + DumpSep +
                    (int)KlasseBasisRec.DeelobjectType   + DumpSep + 
                    KlasseBasisRec.DotInBotItemIdVolgNr  + DumpSep +
                    BouwobjectKlasse.KlasseBasisRec.NaamAfkorting    + DumpSep +
                    BouwobjectKlasse.KlasseBasisRec.Id           + DumpSep +
                    DeelobjectItem.Naam			         + DumpSep +
                    DeelobjectItem.Id 			         + DumpSep +
                    itemContLine;
            }
            else
            {
                 lijn =
                     ((int)klasseType).ToString ()    + DumpSep +
                     KlasseBasisRec.NaamAfkorting    + DumpSep +
                     (int)klasseEnum                 + DumpSep +
                     klasseEnum                      + DumpSep +
                     KlasseBasisRec.Id;
            }
            System.IO.StreamWriter writer = null;
            try
            {
                // Create a new stream to write to the file.
                writer = new System.IO.StreamWriter
                             ( FilePad, true, System.Text.Encoding.Default );

                // Write a string to the file.
                writer.WriteLine (lijn);

            }
            catch (Exception exc)
            {
                // Any failure while opening or writing is rethrown as a non-fatal DhDbException
                // carrying the original exception.
                throw new DorviNo.DhDbException
                (   "MDBKLASRC_DUMP_STRWRI",
                    DhDbLogSeverity.DHDB_LOG_LEVEL_NON_FATAL,
                    "Schrijven naar dumpfile faalt",
                    exc
                );
            }
            finally
            {
                // Closes the writer whether or not the write succeeded; writer is still null if
                // the constructor itself failed.
                if (writer != null)
                    writer.Close();
            }

        }

        /// <summary>
        /// The getter always returns 0 and the setter discards the value, which matches
        /// MARK_IN_KLASSEREC_IS_DUMMY being true.
        /// </summary>
        internal byte Mark
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Adds this class to KlasLijst and ORs Mark into the stored mark when none of Mark's bits
        /// were set yet. Because the getter returns 0, the test holds on every call, so each call
        /// adds the class to the list again.
        /// </summary>
        internal void Markeer
            (   byte                       Mark,
                List <DhDbKlasseRec>    KlasLijst )
        {
            if ((this.Mark & Mark) == 0)
            {
                KlasLijst.Add (this);
                this.Mark |= Mark;
            }
        }

        internal void Markeer (byte Mark)
        {
            this.Mark |= Mark;
        }

        /// <summary>
        /// Clears the bits of Mask from the mark; for example, a mark of 0b0110 with Mask 0b0010
        /// would become 0b0100.
        /// </summary>
        internal void OnMarkeer (byte Mask)
        {
            Mark &= ((byte) ~Mask);
        }

        /// <summary>
        /// Resets the mark of every class in the list to 0 and, when Purge is set, empties the
        /// list. With the dummy flag set, only the purge runs.
        /// </summary>
        internal static void OnMarkeerKlassen
            (   List <DhDbKlasseRec>    KlasLijst,
                bool                    Purge )
        {
            if (MARK_IN_KLASSEREC_IS_DUMMY)
            {
                if (Purge)
                    KlasLijst.Clear ();
                return;
            }

            for (int i = 0; i < KlasLijst.Count; i++)
                KlasLijst[i].Mark = 0;
            if (Purge)
                KlasLijst.Clear ();
        }

        /// <summary>
        /// Like the overload above, but clears only the Mask bits of each class's mark instead of
        /// the whole mark.
        /// </summary>
        internal static void OnMarkeerKlassen
            (   List <DhDbKlasseRec>    KlasLijst,
                byte                    Mask,
                bool                    Purge )
        {
            if (MARK_IN_KLASSEREC_IS_DUMMY)
            {
                if (Purge)
                    KlasLijst.Clear ();
                return;
            }

            // The complement is computed once, outside the loop, and applied to every class in the
            // list.
            byte InvMask = ((byte) ~Mask);
            for (int i = 0; i < KlasLijst.Count; i++)
                KlasLijst[i].Mark &= InvMask;
            if (Purge)
                KlasLijst.Clear ();
        }
    }
}
