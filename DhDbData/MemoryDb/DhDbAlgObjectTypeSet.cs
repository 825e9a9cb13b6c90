/*
 * Builds and holds a table with one record per algebraic object type, indexed by the type's
 * integer value, and fills in each record's class link and capability flags from fixed static type
 * lists. The static constructor first joins the integer values of one of those lists into a
 * comma-separated string. Init must run once on a fresh or reset instance and receives a
 * class-type set. Phase 1 gives every object type exactly one class family and gives each class
 * record an array that points back to its types. Phase 2 sets the flags. Reset clears the table so
 * that Init can run again, and CheckRelaties afterwards asserts that each record's class-and-type
 * relation array is fully filled.
 */
using System;

namespace DhDbData.MemoryDb
{
    internal class DhDbAlgObjectTypeSet
    {
        //
        // De volgorde is belangrijk: deze moet aansluiten bij 'DhDbAlgObjectType'.
        // 
        internal const int VERZAMELING_MIN_INDEX = 1;
        /// <summary>
        /// The array length is the number of enum members, and records are stored at their cast
        /// value. This works only while the enum's values run 0, 1, 2 and so on without gaps. For
        /// example, with values 0 to 15 the array has 16 slots, and Init leaves slot 0 empty
        /// because it starts at VERZAMELING_MIN_INDEX.
        /// </summary>
        private static readonly int VERZAMELING_ARRAY_LEN = Enum.GetValues(typeof(DhDbAlgObjectType)).Length;
        /// <summary>
        /// This is the highest valid slot and it is inclusive: each loop over the table runs from
        /// VERZAMELING_MIN_INDEX up to and including this value.
        /// </summary>
        internal static readonly int VERZAMELING_MAX_INDEX = VERZAMELING_ARRAY_LEN - 1;


        //
        // Alle algebraische objecttypen.
        //
        internal DhDbAlgObjectTypeRec[] Verzameling;


        //
        // Geeft aan of de algebraische objecttypen geinitialiseerd zijn.
        //
        private bool Geinitialiseerd;


        //
        // De algofficietypen in relatietype 'Mod' (bestaande uit 'ModelInfo').
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenInModFamilie =
        {
            DhDbAlgObjectType.ModelInfo
        };


        //
        // De algebraische objecttypen in relatietype 'Do' (behorend bij 'DoObject').
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenInDoFamilie =
        {
            DhDbAlgObjectType.ItemContainerDeelobject,
            DhDbAlgObjectType.Deelobject,
            DhDbAlgObjectType.InstantieDeelobject
        };


        //
        // De algebraische objecttypen in relatietype 'Bo' (behorend bij 'BoObject').
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenInBoFamilie =
        {
            DhDbAlgObjectType.ItemContainerBouwobject,
            DhDbAlgObjectType.SjabloonBouwobject,
            DhDbAlgObjectType.FilterBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.InstantieFilterBouwobject,
            DhDbAlgObjectType.KnijpFilterBouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };


        //
        // De algofficietypen met 'alg.DeelobjectItem'-relaties.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben =
        {
            DhDbAlgObjectType.SjabloonBouwobject,  // BO
            DhDbAlgObjectType.FilterBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.InstantieFilterBouwobject,
            DhDbAlgObjectType.KnijpFilterBouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };
        /// <summary>
        /// The static constructor fills this once with the integer values of the list above, joined
        /// by commas. For types with values 3, 4 and 5 it would read "3,4,5". It is null until the
        /// class is first touched.
        /// </summary>
        internal static string AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben_IntLijst = null;


        //
        // De algofficietypen met 'alg.Deelobject'-relaties.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieDeelobjectRelatiesKunnenHebben =
        {
            DhDbAlgObjectType.Deelobject,  // DO
            DhDbAlgObjectType.InstantieDeelobject
        };


        //
        // De algebraische objecttypen met relaties van type: 'alg.Opbouw'-'Item'.
        // Bestaande uit de algropbjecttypen van soort: 'ItemContainer', 'Sjabloon' en 'Instantie', en (fu)Bouwobject.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieOpbouwItemRelatiesKunnenHebben_Opbouw =  
        {
            DhDbAlgObjectType.ItemContainerBouwobject,
            DhDbAlgObjectType.ItemContainerDeelobject,
            DhDbAlgObjectType.SjabloonBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.Deelobject,
            DhDbAlgObjectType.InstantieDeelobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };

        //
        // De algebraische objecttypen met relaties van type: 'alg.Opbouw' - 'alg.Item'.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieOpbouwItemRelatiesKunnenHebben_VrijeRelatie =    
        {
            DhDbAlgObjectType.ItemContainerBouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };

        //
        // De algebraische objecttypen die relaties van type: 'alg.Opbouw'-'Opbouw' kunnen hebben.
        // Bestaande uit de algopbjecttypen van soort: 'Sjabloon', 'Instantie' en '(fu)Bouwobject'.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieOpbouwRelatiesKunnenHebben_Opbouw =   
        {
            DhDbAlgObjectType.FilterBouwobject,
            DhDbAlgObjectType.SjabloonBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.InstantieFilterBouwobject,
            DhDbAlgObjectType.KnijpFilterBouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };


        //
        // De algebraische objecttypen die relaties van type: 'alg.Opbouw' - alg.Opbouw' kunnen hebben.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieOpbouwRelatiesKunnenHebben_VrijeRelatie =   
        {
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };


        //
        // De algofficietypen die slechts maximaal één relatie naar een alg.Opbouw-instantie met de rol 'alg.Opbouw'
        // mogen hebben. Voor alle algofficietypen buiten deze lijst geldt, dat deze een oneindig aantal relaties
        // kunnen hebben naar een alg.Opbouw-instantie met de rol 'alg.Opbouw'.
        //
        private static readonly DhDbAlgObjectType[] AlgObjectTypenDieMax1OpbouwRelatieKunnenHebben =
        {
            DhDbAlgObjectType.KnijpFilterBouwobject
        };


        //
        // De bouwobjecttypen die gebruikt worden bij de filter-match.
        //
        internal static readonly DhDbAlgObjectType[] BoAlgObjectTypenVoorFilterMatch =
        {
            DhDbAlgObjectType.SjabloonBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };


        //
        // De filterbouwobjecttypen die gebruikt worden bij de filter-match.
        //
        internal static readonly DhDbAlgObjectType[] FboAlgObjectTypenVoorFilterMatch =
        {
            DhDbAlgObjectType.FilterBouwobject,
            DhDbAlgObjectType.InstantieFilterBouwobject
        };

        //
        // De algebraische objecttypen die een "Ebos" mogen hebben.
        //
        internal static readonly DhDbAlgObjectType[] AlgObjectTypenDieEbosKunnenHebben =
        {
            DhDbAlgObjectType.SjabloonBouwobject,
            DhDbAlgObjectType.Bouwobject,
            DhDbAlgObjectType.InstantieDefinitieBouwobject,
            DhDbAlgObjectType.InstantiePlaatsingBouwobject
        };

        /// <summary>
        /// This runs once before the class is first used. It writes the first value bare and
        /// prefixes each later value with a comma, so the result has no leading or trailing
        /// separator. With an empty source list the field would stay null.
        /// </summary>
        static DhDbAlgObjectTypeSet()
        {
            //
            // Afgeleide maken van 'ToString'.
            //
            for (int i = 0; i < AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben.Length; i++)
            {
                DhDbAlgObjectType AlgObjectType = AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben[i];
                if (i == 0)
                {
                    AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben_IntLijst = ((int)AlgObjectType).ToString();
                }
                else
                {
                    AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben_IntLijst = 
                        AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben_IntLijst + "," + ((int)AlgObjectType).ToString();
                }
            }
        }


        /// <summary>
        /// This leaves Verzameling null and Geinitialiseerd false, so nothing can be looked up
        /// until Init has run.
        /// </summary>
        internal DhDbAlgObjectTypeSet()
        {

        }


        /// <summary>
        /// Init fills the table from scratch and wires it into the given class-type set. The assert
        /// on Geinitialiseerd means a second call needs Reset in between. In phase 2, each loop
        /// asserts that a flag is still false before setting it, so a type listed twice in the same
        /// static list trips that loop's assert.
        /// </summary>
        internal void Init(DhDbKlasseTypeSet KlasseTypeSet)
        {
            DorviNo.DhDbLog.LogAssert(
                !this.Geinitialiseerd,
                "MDBAOTPST_INIT_ALINIT"
            );


            //
            // De initialisatie van de interne lijsten.
            //
            this.Verzameling = new DhDbAlgObjectTypeRec[VERZAMELING_ARRAY_LEN];
            // Slot 0 is skipped and stays null. Every other slot gets a new record for the type
            // whose integer value equals the slot index.
            for (int i = VERZAMELING_MIN_INDEX; i <= VERZAMELING_MAX_INDEX; i++)
            {
                DhDbAlgObjectTypeRec rec = new DhDbAlgObjectTypeRec((DhDbAlgObjectType)i);
                this.Verzameling[i] = rec;
            }


            //
            // FASE 1. Zet alle alg.object-typen van de familie alg.Bo(-Klasse) in de objecttype-recs,
            //         alsmede alle klassen.
            //
            bool[] AlgObjectTypenVerwerkt = new bool[this.Verzameling.Length];
            // Each family call marks its types in AlgObjectTypenVerwerkt, which is shared across
            // the three calls. Together the Bo, Do and Mod lists must cover every index from 1 to
            // the maximum exactly once. InitSub catches a type that appears twice, and the loop
            // below catches a type that is missing.
            this.InitSub(AlgObjectTypenInBoFamilie, DorviNo.DhDbKlasseType.Bouwobject, AlgObjectTypenVerwerkt, KlasseTypeSet);
            this.InitSub(AlgObjectTypenInDoFamilie, DorviNo.DhDbKlasseType.Deelobject, AlgObjectTypenVerwerkt, KlasseTypeSet);
            this.InitSub(AlgObjectTypenInModFamilie, DorviNo.DhDbKlasseType.Modelinfo, AlgObjectTypenVerwerkt, KlasseTypeSet);


            //
            // FASE 2. Het aangeven van alle eigenschappen van de algebraische objectypen.
            //


            //
            // Controle op de compleetheid.
            //
            for (int i = VERZAMELING_MIN_INDEX; i <= VERZAMELING_MAX_INDEX; i++)
            {
                // A type left out of all three family lists fails here, because its processed flag
                // was never set.
                DorviNo.DhDbLog.LogAssert(
                    AlgObjectTypenVerwerkt[i],
                    "MDBAOTPST_INIT_AOTPVRWKT"
                );
            }


            //
            // Alleen voor: objecttypen met 'alg.DeelobjectItem'-relaties.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieDeelobjectItemRelatiesKunnenHebben)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanDeelobjectItemRelatiesHebben,
                    "MDBAOTPST_INIT_KANDOIR"
                );
                // Records for types not named in this list keep whatever value the flag had when
                // the record was constructed.
                this.Verzameling[(int)AlgObjectType].KanDeelobjectItemRelatiesHebben = true;
            }


            //
            // Alleen voor: objecttypen met 'alg.Deelobject'-relaties.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieDeelobjectRelatiesKunnenHebben)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanDeelobjectRelatiesHebben,
                    "MDBAOTPST_INIT_KANDOR"
                );
                this.Verzameling[(int)AlgObjectType].KanDeelobjectRelatiesHebben = true;
            }


            //
            // Voor 'alg.bouwdelen'. Alleen: de algebraische objecttypen met relaties van type: 'alg.Opbouw'-'Item'.
            // Bestaande uit de algropbjecttypen van soort: 'ItemContainer', 'Sjabloon' en 'Instantie', en (fu)Bouwobject.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieOpbouwItemRelatiesKunnenHebben_Opbouw)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanOpbouwItemRelatiesHebben_Opbouw,
                    "MDBAOTPST_INIT_KANOIROPB"
                );
                // Opbouw-Item relations and Opbouw-Opbouw relations each have two separate flags:
                // one fed by the larger _Opbouw list and one by the smaller _VrijeRelatie list. A
                // type can carry all of them; InstantieDefinitieBouwobject, for example, appears
                // in all four lists.
                this.Verzameling[(int)AlgObjectType].KanOpbouwItemRelatiesHebben_Opbouw = true;
            }


            //
            // Voor 'alg.bouwdelen'. Alleen: de algebraische objecttypen met relaties van type: 'alg.Opbouw'-'Item'.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieOpbouwItemRelatiesKunnenHebben_VrijeRelatie)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanOpbouwItemRelatiesHebben_VrijeRelatie,
                    "MDBAOTPST_INIT_KANOIRVRL"
                );
                this.Verzameling[(int)AlgObjectType].KanOpbouwItemRelatiesHebben_VrijeRelatie = true;
            }


            //
            // Voor 'alg.bouwdelen'. Alleen: de algebraische objecttypen met relaties van type: 'alg.Opbouw'-'alg.Opbouw'
            // Bestaande uit de algropbjecttypen van soort: 'Sjabloon', 'Instantie', en '(fu)Bouwobject'.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieOpbouwRelatiesKunnenHebben_Opbouw)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanOpbouwRelatiesHebben_Opbouw,
                    "MDBAOTPST_INIT_KANOROPB"
                );
                this.Verzameling[(int)AlgObjectType].KanOpbouwRelatiesHebben_Opbouw = true;
            }


            //
            // Voor 'alg.bouwdelen'. Alleen: de algebraische objecttypen met relaties van type: 'alg.Opbouw'-'alg.Opbouw'
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieOpbouwRelatiesKunnenHebben_VrijeRelatie)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanOpbouwRelatiesHebben_VrijeRelatie,
                    "MDBAOTPST_INIT_KANORVRL"
                );
                this.Verzameling[(int)AlgObjectType].KanOpbouwRelatiesHebben_VrijeRelatie = true;
            }


            //
            // Alleen voor de algebraische objecttypen.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieMax1OpbouwRelatieKunnenHebben)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanMax1OpbouwRelatieHebben,
                    "MDBAOTPST_INIT_KANMAX1OR"
                );
                // Only KnijpFilterBouwobject gets this flag. The static list's comment states that
                // every other type may have an unlimited number of such relations.
                this.Verzameling[(int)AlgObjectType].KanMax1OpbouwRelatieHebben = true;
            }


            //
            // Alleen voor de algebraische objecttypen.
            //
            foreach (DhDbAlgObjectType AlgObjectType in BoAlgObjectTypenVoorFilterMatch)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].IsBoAlgobjectTypeVoorFilterMatch,
                    "MDBAOTPST_INIT_ISBOFILMT"
                );
                // The Bo and Fbo filter-match lists share no type, so no record ends up with both
                // of these flags set.
                this.Verzameling[(int)AlgObjectType].IsBoAlgobjectTypeVoorFilterMatch = true;
            }


            //
            // Alleen voor de algebraische objecttypen.
            //
            foreach (DhDbAlgObjectType AlgObjectType in FboAlgObjectTypenVoorFilterMatch)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].IsFboAlgobjectTypeVoorFilterMatch,
                    "MDBAOTPST_INIT_ISFBOFILMT"
                );
                this.Verzameling[(int)AlgObjectType].IsFboAlgobjectTypeVoorFilterMatch = true;
            }


            //
            // Alleen voor: alg.object-typen die "Ebos" mogen hebben.
            //
            foreach (DhDbAlgObjectType AlgObjectType in AlgObjectTypenDieEbosKunnenHebben)
            {
                DorviNo.DhDbLog.LogAssert(
                    !this.Verzameling[(int)AlgObjectType].KanEbosHebben,
                    "MDBAOTPST_INIT_KANEBO"
                );
                // These are the same four types as the Bo filter-match list, but they are kept in
                // a separate list with a separate flag, so either list can change without
                // affecting the other.
                this.Verzameling[(int)AlgObjectType].KanEbosHebben = true;
            }

            // This is set only after every phase has finished, which is what makes a second Init
            // without Reset trip the assert at the top.
            this.Geinitialiseerd = true;
        }


        /// <summary>
        /// Links one class family to its object types in both directions. Each type record points
        /// to the class record, and the class record gets a new array whose slot i points back to
        /// the i-th type in the list; VolgNrInKlasseType stores that same i. For example,
        /// Deelobject is at position 1 of the Do list, so its VolgNrInKlasseType is 1 and slot 1 of
        /// the Deelobject class array holds its record.
        /// </summary>
        private void InitSub(
            DhDbAlgObjectType[] AlgObjectTypenInXFamilie,
            DorviNo.DhDbKlasseType KlasTyp,
            bool[] AlgObjectTypenVerwerkt,
            DhDbKlasseTypeSet KlasseTypeSet
        )
        {
            DhDbKlasseTypeRec KlasseTypeRec = KlasseTypeSet.Verzameling[(int)KlasTyp];
            // Replacing the array drops any links the class record held before. Because the new
            // array starts with all slots null and each i is written once, the null check on the
            // slot further down passes.
            KlasseTypeRec.RelatieKlasseType2AoTypeRec = new DhDbAlgObjectTypeRec[AlgObjectTypenInXFamilie.Length];
            for (int i = 0; i < AlgObjectTypenInXFamilie.Length; i++)
            {
                DhDbAlgObjectType AlgObjectType = AlgObjectTypenInXFamilie[i];
                DorviNo.DhDbLog.LogAssert(
                    !AlgObjectTypenVerwerkt[(int)AlgObjectType],
                    "MDBAOTPST_INITSUB_AOTPVRWKT"
                );
                AlgObjectTypenVerwerkt[(int)AlgObjectType] = true;


                // This record is the one Init created for this index, so the link set here is
                // visible through Verzameling.
                DhDbAlgObjectTypeRec AoTypeRec = this.Verzameling[(int)AlgObjectType];


                //
                // Klasse.
                //
                DorviNo.DhDbLog.LogAssert(
                    AoTypeRec.KlasseTypeRec == null,
                    "MDBAOTPST_INITSUB_KLASTPRC"
                );
                // If a type were already owned by another class, the assert just above would fail
                // before it could be relinked here.
                AoTypeRec.KlasseTypeRec = KlasseTypeRec;


                //
                // Relatie.
                //
                DorviNo.DhDbLog.LogAssert(
                    KlasseTypeRec.RelatieKlasseType2AoTypeRec[i] == null,
                    "MDBAOTPST_INITSUB_RELATI"
                );
                KlasseTypeRec.RelatieKlasseType2AoTypeRec[i] = AoTypeRec;


                //
                // VolgNrInKlasseType.
                //
                AoTypeRec.VolgNrInKlasseType = i;
            }
        }


        /// <summary>
        /// Drops the table and clears the flag so that Init can run again. The class-type records
        /// keep the back-arrays InitSub gave them until the next Init replaces them.
        /// </summary>
        internal void Reset()
        {
            this.Verzameling = null;
            this.Geinitialiseerd = false;
        }


        /// <summary>
        /// Asserts that every record from index 1 upward has a RelatieAoType2KlasseEnAoType array
        /// with no null entries. Nothing in this class fills that array, so the check relies on it
        /// having been filled beforehand. Init must also have run, because the table is null before
        /// that.
        /// </summary>
        internal void CheckRelaties()
        {
            for (int i = VERZAMELING_MIN_INDEX; i <= VERZAMELING_MAX_INDEX; i++)
            {
                DhDbAlgObjectTypeRec rec = this.Verzameling[i];
                DorviNo.DhDbLog.LogAssert(
                    rec.RelatieAoType2KlasseEnAoType != null,
                    "MDBAOTPST_CHKRELS_KLAOARR"
                );

                for (int k = 0; k < rec.RelatieAoType2KlasseEnAoType.Length; k++)
                {
                    DorviNo.DhDbLog.LogAssert(
                        rec.RelatieAoType2KlasseEnAoType[k] != null,
                        "MDBAOTPST_CHKRELS_KLAO"
                    );
                }
            }
        }
    }
}
