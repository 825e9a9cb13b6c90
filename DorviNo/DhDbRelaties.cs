/*
 * Keeps the bookkeeping for object relations: N:M links between partners, 1:N1 links where an
 * owner lists its members and each member points back to its owner, and plain 1:N and split 1:NAb
 * element collections. Each side of a relation is a struct (a count plus an array with spare room)
 * stored on the participating object and reached only through an interface's Get/Set pair with an
 * interface number, so the static methods at the end all get a copy of the struct, change it and
 * set it back. Two-sided relations store on each side the index of the matching entry on the other
 * side, and removal fills a hole by moving the last entry into it and then repairing that entry's
 * back index. DhDbRResizeInfo decides how the arrays grow when full and when they are shrunk, and
 * the Test methods check the cross indices through assertions.
 */
namespace DorviNo
{

    //
    //
    // ==================================================================================================================
    // Unit Relaties:        Unit die handelt over de N:M-, de 1:N- en de 1:N1-relaties
    // ==================================================================================================================
    //
    //

    public static class DhDbRelaties
    {

        #region "Specificatie-elementen"

        //
        //
        // ==================================================================================================================
        // Type DhDbRResizeInfo:       Informatie voor het alloceren en bijstellen van de ruimte voor een relatie
        // ==================================================================================================================
        //
        //

        public class DhDbRResizeInfo
        {
            /// <summary>
            /// Extra slots, beyond the one being filled, that GroeiZonodig adds when it grows a
            /// full array; KrimpZonodigGeneriek also keeps this much slack above Count when it
            /// shrinks a non-empty array.
            /// </summary>
            public uint GroeiRuimteAlsNietLeeg;
            /// <summary>
            /// Surplus above Count plus GroeiRuimteAlsNietLeeg at which a non-empty array is
            /// shrunk; any negative value turns shrinking of non-empty arrays off.
            /// </summary>
            public int KrimpRuimteAlsNietLeeg; // Negatief of -1 = Geen
            /// <summary>
            /// Length an empty array is cut back to when it is shrunk; with 0 the array is released
            /// and set to null.
            /// </summary>
            public uint GroeiRuimteAlsLeeg;
            /// <summary>
            /// Threshold for shrinking an empty array: it is cut back once its length reaches this
            /// value plus GroeiRuimteAlsLeeg; a negative value disables it.
            /// </summary>
            public int KrimpRuimteAlsLeeg; // Negatief = Geen
            /// <summary>
            /// Proportional growth in percent of Count, used only when it gives a longer array than
            /// the fixed GroeiRuimteAlsNietLeeg step; 0 turns it off.
            /// </summary>
            public uint GroeiPercentage;
            /// <summary>
            /// Added to the requested initial length by the Alloceer methods of every set type.
            /// </summary>
            public uint GroeiRuimteBijAlloceren;

            /// <summary>
            /// Takes the six settings in field order; the two shrink settings are signed so that a
            /// negative value can switch shrinking off.
            /// </summary>
            public DhDbRResizeInfo(uint GroeiRuimteAlsNietLeeg, int KrimpRuimteAlsNietLeeg, uint GroeiRuimteAlsLeeg, int KrimpRuimteAlsLeeg, uint GroeiPercentage, uint GroeiRuimteBijAlloceren)
            {
                this.GroeiRuimteAlsNietLeeg = GroeiRuimteAlsNietLeeg;
                this.KrimpRuimteAlsNietLeeg = KrimpRuimteAlsNietLeeg;
                this.GroeiRuimteAlsLeeg = GroeiRuimteAlsLeeg;
                this.KrimpRuimteAlsLeeg = KrimpRuimteAlsLeeg;
                this.GroeiPercentage = GroeiPercentage;
                this.GroeiRuimteBijAlloceren = GroeiRuimteBijAlloceren;
            }


            // Constanten:

            public static DhDbRResizeInfo ResizeInfoFixed = new DhDbRResizeInfo(0, -1, 0, -1, 0, 0);
            /// <summary>
            /// ResizeInfoFixed above never shrinks (both thresholds -1) and grows one slot at a
            /// time: a null array becomes length 1 and a full one Count + 1. ResizeInfoKrimpKaal
            /// grows the same way but shrinks a row to exactly Count, and an empty row to null,
            /// once there is a slot to spare. Both are shared static instances with public fields,
            /// so every relation using one sees any change to it.
            /// </summary>
            public static DhDbRResizeInfo ResizeInfoKrimpKaal = new DhDbRResizeInfo(0, 1, 0, 1, 0, 0);


            // INTERNE HULPROUTINES:

            internal bool KrimpZonodigGeneriek<T>(int Count, ref T[] Row)
            {
                // Returns true only when Row was replaced by a shorter array or by null; the
                // callers write their struct back to the owning object only in that case. The
                // first Count entries keep their positions.
                uint OorgLen;
                uint NwLen;
                T[] NwRow;
                bool IsgekrompenResult;

                // Als er geen set is, is krimpen niet zinvol:
                if (Row == null)
                {
                    // A null row has nothing to release, so nothing changes and no write-back is
                    // asked for.
                    return false;
                }

                OorgLen = (uint)Row.Length;
                // NwLen starts at the current length, so when no rule below applies the comparison
                // further down yields no shrink.
                NwLen = OorgLen;

                // Bepaal de nieuwe lengte:
                if (Count == 0)
                {
                    // Leeg:
                    if (KrimpRuimteAlsLeeg >= 0)
                    {
                        // Example: KrimpRuimteAlsLeeg 4 and GroeiRuimteAlsLeeg 2 cut an empty row
                        // of length 6 or more back to 2; a row of length 5 stays as it is.
                        if (OorgLen >= KrimpRuimteAlsLeeg + GroeiRuimteAlsLeeg)
                        {
                            NwLen = GroeiRuimteAlsLeeg;
                        }
                    }
                }
                else
                {
                    // Niet leeg:
                    if (KrimpRuimteAlsNietLeeg >= 0)
                    {
                        // Example: Count 3, KrimpRuimteAlsNietLeeg 4, GroeiRuimteAlsNietLeeg 2: a
                        // row of length 10 reaches 3 + 4 + 2 = 9 and is cut to 3 + 2 = 5, while a
                        // row of length 8 is kept. With ResizeInfoKrimpKaal any row longer than
                        // Count is cut to exactly Count.
                        if (OorgLen >= Count + KrimpRuimteAlsNietLeeg + GroeiRuimteAlsNietLeeg)
                        {
                            NwLen = (uint)Count + GroeiRuimteAlsNietLeeg;
                        }
                    }
                }

                // Krimp:
                IsgekrompenResult = NwLen < OorgLen;
                if (NwLen < OorgLen)
                {
                    // Only an empty set can reach length 0 here, since a non-empty one keeps at
                    // least Count slots; the row is then released instead of being replaced by an
                    // empty array.
                    if (NwLen == 0)
                    {
                        Row = null;
                    }
                    else
                    {
                        // The new array gets the reduced length and only the Count live entries
                        // are copied into it; the slots after them start at their default.
                        NwRow = new T[(int)NwLen];
                        if (Count != 0)
                        {
                            System.Array.Copy(Row, NwRow, Count);
                        }
                        Row = NwRow;
                    }
                }
                return IsgekrompenResult;
            }

            /// <summary>
            /// Makes sure Row has a free slot at index Count, which every Add method writes right
            /// after this call. An array with room to spare is left untouched, so callers keep
            /// Row.Length &gt;= Count; existing entries keep their positions.
            /// </summary>
            internal void GroeiZonodig<T>(ref T[] Row, int Count)
            {
                int NwLen;

                if (Row == null)
                {
                    // A null array is treated as empty and gets one slot for the element being
                    // added plus GroeiRuimteAlsNietLeeg spare slots.
                    Row = new T[(int)GroeiRuimteAlsNietLeeg + 1];
                }
                else if (Row.Length == Count)
                {
                    // Growth happens only when the array is exactly full; the fixed step gives
                    // Count + GroeiRuimteAlsNietLeeg + 1.
                    NwLen = Count + (int)GroeiRuimteAlsNietLeeg + 1;
                    if (GroeiPercentage != 0)
                    {
                        // The percentage step is taken only if it is larger. Example: Count 10,
                        // GroeiRuimteAlsNietLeeg 2, GroeiPercentage 50: the fixed step gives 13,
                        // this one 10 + 500 / 100 = 15, so the new length is 15.
                        int IntTmp = Count + DhDbTools.IntDelingCeiling(Count * (int)GroeiPercentage, 100);
                        if (IntTmp > NwLen)
                        {
                            NwLen = IntTmp;
                        }
                    }
                    T[] NwRow = new T[NwLen];
                    // Copies the Count live entries; the slots beyond them start at their default.
                    System.Array.Copy(Row, NwRow, Count);
                    Row = NwRow;
                }
            }
        }

        #endregion


        //
        // ==================================================================================================================
        // Type sDhDbRNMPartnerRef:        Specificatie-element voor eenN:M-relatie
        // ==================================================================================================================
        //

        public struct sDhDbRNMPartnerRef
        {
            /// <summary>
            /// The object at the other end of this link, reached through its own
            /// sDhDbRNMPartnerRefSet.
            /// </summary>
            public DhDbRelaties.iDhDbRNMPartner Partner; // Wijst naar de andere DhpglDbNMPartner in deze unidirectionele partnerRef
            /// <summary>
            /// The two entries of one link name each other by index; the Remove methods rewrite
            /// this number whenever the partner's entry is moved, and a cleared slot holds -1.
            /// </summary>
            public int IndexNr;                          // Index naar dit element vanuit de partner
        }


        //
        // ==================================================================================================================
        // Type sDhDbRNMPartnerRefSet:        Een deel van de relatie-informatie die bij een DhpglDbNMPartner hoort
        // ==================================================================================================================
        //

        // (Toetsingen om te kijken of de aanroeper de juiste class gebruikt worden vermeden om de statische kosten laag te houden.)

        public struct sDhDbRNMPartnerRefSet
        {
            /// <summary>
            /// Number of live entries; only PartnerRefRow[0..Count) is meaningful, the array may be
            /// longer or null.
            /// </summary>
            public int Count;
            public sDhDbRNMPartnerRef[] PartnerRefRow;

            /// <summary>
            /// Links two partners in one step. P2's set is passed by ref so that its growth and new
            /// count reach the caller, which still has to write both structs back to their objects,
            /// as the static AddNOpMRelatie does.
            /// </summary>
            public void AddNOpMRelatie(ref sDhDbRNMPartnerRefSet P2PartnerRefSet, iDhDbRNMPartner P1, int P1InterfaceNr, DhDbRResizeInfo P1ResizeInfo, iDhDbRNMPartner P2, int P2InterfaceNr, DhDbRResizeInfo P2ResizeInfo)
            {
                // Each side's new entry goes at its current Count, so both indices are read before
                // either side appends and each side stores the other's future index. Example: P1
                // has 2 links and P2 has 5; P1 gets entry 2 pointing to (P2, 5) and P2 gets entry
                // 5 pointing to (P1, 2).
                int P1PartnerIndexNr = Count;
                int P2PartnerIndexNr = P2PartnerRefSet.Count;

                AddHalveNOpMRelatie(P1, P1InterfaceNr, P1ResizeInfo, P2, P2PartnerIndexNr);
                P2PartnerRefSet.AddHalveNOpMRelatie(P2, P2InterfaceNr, P2ResizeInfo, P1, P1PartnerIndexNr);
            }

            /// <summary>
            /// Appends one entry at index Count after GroeiZonodig has made room by ResizeInfo's
            /// rules.
            /// </summary>
            private void AddHalveNOpMRelatie(iDhDbRNMPartner Current, int CurInterfaceNr, DhDbRResizeInfo ResizeInfo, iDhDbRNMPartner Partner, int PartnerIndexNr)
            {
                ResizeInfo.GroeiZonodig(ref PartnerRefRow, Count);
                PartnerRefRow[Count].Partner = Partner;
                PartnerRefRow[Count].IndexNr = PartnerIndexNr;
                Count++;
            }

            /// <summary>
            /// Removes the link at P1IndexNr from both sides and returns the partner it pointed to.
            /// The partner's set is changed as a copy and stored with SetPartnerRefSet here; this
            /// struct itself must be written back by the caller, as the static RemoveNOpMRelatie
            /// does. The interface numbers are passed crosswise to the two halves because each half
            /// repairs entries held on the other side.
            /// </summary>
            public iDhDbRNMPartner RemoveNOpMRelatie(iDhDbRNMPartner P1, int P1InterfaceNr, int P1IndexNr, int P2InterfaceNr)
            {
                sDhDbRNMPartnerRef RefHere = PartnerRefRow[P1IndexNr];
                iDhDbRNMPartner OtherPartner = RefHere.Partner;
                int OtherIndexNr = RefHere.IndexNr;
                DhDbRResizeInfo ResizeInfo;
                sDhDbRNMPartnerRefSet RemoteRefSet = OtherPartner.GetPartnerRefSet(P2InterfaceNr, out ResizeInfo);
                // This side goes first; its half removal moves this set's last entry into the hole
                // and fixes that entry's counterpart. The far side follows with the saved
                // OtherIndexNr, which still names the partner's entry pointing here.
                RemoveHalveNOpMRelatie(P1, P1IndexNr, P2InterfaceNr, OtherPartner, OtherIndexNr);
                RemoteRefSet.RemoveHalveNOpMRelatie(OtherPartner, OtherIndexNr, P1InterfaceNr, P1, P1IndexNr);
                OtherPartner.SetPartnerRefSet(P2InterfaceNr, RemoteRefSet);
                return OtherPartner;
            }

            /// <summary>
            /// Removes entry CurIndexNr by moving the last entry into its place and writing the new
            /// position into the far entry that belongs to the moved one; order within the set is
            /// not kept. Example: Count 4, removing index 1: entry 3 moves to 1, its far entry's
            /// IndexNr goes from 3 to 1, slot 3 is cleared and Count becomes 3.
            /// </summary>
            private void RemoveHalveNOpMRelatie(iDhDbRNMPartner CurPartner, int CurIndexNr, int PartnerInterfaceNr, iDhDbRNMPartner OtherPartner, int OtherIndexNr)
            {
                sDhDbRNMPartnerRef OtherRefMovingUp;
                sDhDbRNMPartnerRefSet RemoteRefSet;
                DhDbRResizeInfo ResizeInfo;
                int CountMin1;

                // The assertions check the index range and that the entry really points to
                // OtherPartner at OtherIndexNr, so a stale index is reported here.
                DhDbLog.LogAssert(CurIndexNr >= 0, "COMRELPRST_REMHNM_IDXSML");
                DhDbLog.LogAssert(CurIndexNr < Count, "COMRELPRST_REMHNM_IDXBIG");
                DhDbLog.LogAssert(PartnerRefRow[CurIndexNr].IndexNr == OtherIndexNr, "COMRELPRST_REMHNM_PRTNRIDX");
                DhDbLog.LogAssert(PartnerRefRow[CurIndexNr].Partner == OtherPartner, "COMRELPRST_REMHNM_PRTNRREF");
                CountMin1 = Count - 1;
                if (CurIndexNr != CountMin1)
                {
                    OtherRefMovingUp = PartnerRefRow[CountMin1];
                    PartnerRefRow[CurIndexNr] = OtherRefMovingUp;
                    // The moved entry's partner is read on PartnerInterfaceNr, the other side of
                    // this relation. Its back index is corrected in that partner's array directly
                    // and no SetPartnerRefSet follows, so the change reaches the partner through
                    // the array it handed out.
                    RemoteRefSet = OtherRefMovingUp.Partner.GetPartnerRefSet(PartnerInterfaceNr, out ResizeInfo);
                    // Before the change, the far entry must still point back to this object at the
                    // old last index.
                    DhDbLog.LogAssert(RemoteRefSet.PartnerRefRow[OtherRefMovingUp.IndexNr].IndexNr == CountMin1, "COMRELPRST_REMHNM_SPRNGIDX");
                    DhDbLog.LogAssert(RemoteRefSet.PartnerRefRow[OtherRefMovingUp.IndexNr].Partner == CurPartner, "COMRELPRST_REMHNM_SPRNGREF");
                    RemoteRefSet.PartnerRefRow[OtherRefMovingUp.IndexNr].IndexNr = CurIndexNr;
                }
                // The freed slot is cleared so the array keeps no reference to the removed
                // partner; -1 marks it as unused.
                PartnerRefRow[CountMin1].Partner = null;
                PartnerRefRow[CountMin1].IndexNr = -1;
                Count--;
            }

            /// <summary>
            /// Drops every link of this set, walking from the last index down so that each removal
            /// takes the last entry and nothing on this side has to move. Returns whether there was
            /// anything to remove; the static wrapper writes the struct back only then.
            /// </summary>
            public bool RemoveNOpMRelatieAlles(iDhDbRNMPartner P1, int P1InterfaceNr, int P2InterfaceNr)
            {
                bool Ret = Count != 0;
                if (Ret)
                {
                    for (int i = Count - 1; i >= 0; i--)
                    {
                        RemoveNOpMRelatie(P1, P1InterfaceNr, i, P2InterfaceNr);
                    }
                }
                return Ret;
            }

            /// <summary>
            /// Returns true when the array was replaced, which tells the caller to write the struct
            /// back.
            /// </summary>
            public bool KrimpZonodigNOpM(DhDbRResizeInfo ResizeInfo)
            {
                return ResizeInfo.KrimpZonodigGeneriek(Count, ref PartnerRefRow);
            }

            /// <summary>
            /// Pre-sizes the array of an empty set to InitieleLengte plus GroeiRuimteBijAlloceren
            /// slots, or sets it to null when that sum is 0; any array held before is dropped.
            /// </summary>
            public void AlloceerNOpM(uint InitieleLengte, DhDbRResizeInfo ResizeInfo)
            {
                uint InitGr;

                DhDbLog.LogAssert(Count == 0, "COMRELPRST_ALOCNM_NTLEEG");
                DhDbLog.LogAssert(ResizeInfo.GroeiRuimteBijAlloceren >= 0, "COMRELPRST_ALOCNM_NOALOC");
                InitGr = InitieleLengte + ResizeInfo.GroeiRuimteBijAlloceren;
                if (InitGr == 0)
                {
                    PartnerRefRow = null;
                }
                else
                {
                    PartnerRefRow = new sDhDbRNMPartnerRef[(int)InitGr];
                }
            }

            /// <summary>
            /// Checks for every entry that the partner's set on P2InterfaceNr holds, at the stored
            /// index, an entry pointing back to P1Partner at this entry's index; each mismatch goes
            /// to DhDbLog.LogAssert. An empty set passes without any lookup.
            /// </summary>
            public void TestNOpMRelatie(iDhDbRNMPartner P1Partner, int P2InterfaceNr)
            {
                DhDbRResizeInfo ResizeInfo;

                if (Count != 0)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        sDhDbRNMPartnerRef RefVanuitHere = PartnerRefRow[i];
                        // Haal remotepartner op om te testen aan de hand van partnerRefList:
                        sDhDbRNMPartnerRef RefVanuitThere = RefVanuitHere.Partner.GetPartnerRefSet(P2InterfaceNr, out ResizeInfo).PartnerRefRow[RefVanuitHere.IndexNr];
                        DhDbLog.LogAssert(RefVanuitThere.Partner == P1Partner, "COMRELPRST_TSTNM_PARTNER");
                        DhDbLog.LogAssert(RefVanuitThere.IndexNr == i, "COMRELPRST_TSTNM_INDEXNR");
                    }
                }
            }
        }

        //
        // ================================================================================================================== 
        // Specificatie-element  voor een 1:n relatie, deze bevat een array van objectrefs naar objecten die tot de set behoren
        // ================================================================================================================== 
        //

        public struct sDhDbR1N1MemberSet
        {
            /// <summary>
            /// Live members are in MemberRow[0..Count), and each member's sDhDbR1N1OwnerRef holds
            /// its index here.
            /// </summary>
            public int Count;
            public iDhDbR1N1Member[] MemberRow;

            /// <summary>
            /// Adds Member at index Count and fills OwnerRef, the member's back reference, with
            /// this owner and that index. OwnerRef is passed by ref, and the caller writes both it
            /// and this struct back to their objects, as the static Add1OpNOp1Relatie does. A
            /// member that already has an owner is reported by the assertion.
            /// </summary>
            public void Add1OpNOp1Relatie(ref sDhDbR1N1OwnerRef OwnerRef, iDhDbR1N1Owner Owner, iDhDbR1N1Member Member, DhDbRResizeInfo ResizeInfo)
            {
                DhDbLog.LogAssert(OwnerRef.Owner == null, "COMRELMMST_ADD1N1_NTWEES");
                ResizeInfo.GroeiZonodig(ref MemberRow, Count);
                MemberRow[Count] = Member;
                OwnerRef.Owner = Owner;
                OwnerRef.IndexNr = Count;
                Count++;
            }

            /// <summary>
            /// Owner-side removal; it also resets the removed member's back reference.
            /// </summary>
            public iDhDbR1N1Member Remove1OpNOp1Relatie(iDhDbR1N1Owner Owner, int MemberIndexNr, int MemberInterfaceNr)
            {
                return Remove1OpNOp1RelatieIntern(null, Owner, MemberIndexNr, MemberInterfaceNr, true);
            }

            /// <summary>
            /// Removes the member at MemberIndexNr by moving the last member into the hole and
            /// returns the removed one. From the member side WisTerugverwijzing is false, because
            /// that caller resets the member's own sDhDbR1N1OwnerRef itself.
            /// </summary>
            internal iDhDbR1N1Member Remove1OpNOp1RelatieIntern(iDhDbR1N1Member MemberTeChecken, iDhDbR1N1Owner Owner, int MemberIndexNr, int MemberInterfaceNr, bool WisTerugverwijzing)
            {
                // Deze code wordt ook door interfacewrappers voor Elementtype-style aangeroepen.
                // In dat geval is 'MemberTeChecken' gevuld en moet aan de hand daarvan gecontroleerd worden
                // dat de juiste set wordt gebruikt.

                iDhDbR1N1Member MovingMember;
                iDhDbR1N1Member OldMemberHere;
                int CountMin1;

                DhDbLog.LogAssert(MemberIndexNr >= 0, "COMRELMMST_REM1N1I_IDXSML");
                DhDbLog.LogAssert(MemberIndexNr < Count, "COMRELMMST_REM1N1I_IDXBIG");
                OldMemberHere = MemberRow[MemberIndexNr];
                if (MemberTeChecken != null)
                {
                    DhDbLog.LogAssert(OldMemberHere == MemberTeChecken, "COMRELMMST_REM1N1I_MEMBRERR");
                }
                // Example: Count 5, removing index 2: member 4 moves to slot 2, its IndexNr goes
                // from 4 to 2, slot 4 is set to null and Count becomes 4.
                CountMin1 = Count - 1;
                if (MemberIndexNr != CountMin1)
                {
                    // Als MemberIndexNr niet de laatste index is, dan moet het laatste member naar de
                    // vrijgekomen index worden verplaatst en moet de indexverwijzing in dat member worden aangepast:
                    MovingMember = MemberRow[CountMin1];
                    MemberRow[MemberIndexNr] = MovingMember;
                    // GetOwnerRef returns a struct copy, so the corrected IndexNr takes effect
                    // only through the SetOwnerRef call below; the assertions require that the
                    // copy still names this owner at the old last index.
                    sDhDbR1N1OwnerRef OwnerRefRefMovingMember = MovingMember.GetOwnerRef(MemberInterfaceNr);
                    DhDbLog.LogAssert(OwnerRefRefMovingMember.IndexNr == CountMin1, "COMRELMMST_REM1N1I_SPRNGIDX");
                    DhDbLog.LogAssert(OwnerRefRefMovingMember.Owner == Owner, "COMRELMMST_REM1N1I_SPRNGREF");
                    OwnerRefRefMovingMember.IndexNr = MemberIndexNr;
                    MovingMember.SetOwnerRef(MemberInterfaceNr, OwnerRefRefMovingMember);
                }
                // Ook is het zinvol om de vrijgekomen index met nul te vullen:
                MemberRow[CountMin1] = null;
                Count--;

                // Tenslotte wordt de terugverwijzing uit het te verwijderen member verwijderd:
                if (WisTerugverwijzing)
                {
                    // The removed member's reference must still name this owner at its old index
                    // before it is reset to the unowned state of null and -1.
                    sDhDbR1N1OwnerRef OwnerRefRefMember = OldMemberHere.GetOwnerRef(MemberInterfaceNr);
                    DhDbLog.LogAssert(OwnerRefRefMember.IndexNr == MemberIndexNr, "COMRELMMST_REM1N1I_MMBRIDX");
                    DhDbLog.LogAssert(OwnerRefRefMember.Owner == Owner, "COMRELMMST_REM1N1I_MMBRREF");
                    OwnerRefRefMember.IndexNr = -1;
                    OwnerRefRefMember.Owner = null;
                    OldMemberHere.SetOwnerRef(MemberInterfaceNr, OwnerRefRefMember);
                }

                return OldMemberHere;
            }

            /// <summary>
            /// Empties the set from the last index down, so each step takes the last member and no
            /// other member moves; every member's back reference is reset. Returns whether any
            /// member was present.
            /// </summary>
            public bool Remove1OpNOp1RelatieAlles(iDhDbR1N1Owner Owner, int MemberInterfaceNr)
            {
                bool Ret = Count != 0;
                if (Ret)
                {
                    for (int i = Count - 1; i >= 0; i--)
                    {
                        Remove1OpNOp1RelatieIntern(null, Owner, i, MemberInterfaceNr, true);
                    }
                }
                return Ret;
            }

            /// <summary>
            /// Returns true when MemberRow was replaced, so the caller knows to store the struct
            /// again.
            /// </summary>
            public bool KrimpZonodig1OpNOp1Relatie(DhDbRResizeInfo ResizeInfo)
            {
                return ResizeInfo.KrimpZonodigGeneriek(Count, ref MemberRow);
            }

            /// <summary>
            /// Same sizing as the other Alloceer methods: InitieleLengte plus
            /// GroeiRuimteBijAlloceren slots, or null for 0, on a set that is expected to be empty.
            /// </summary>
            public void Alloceer1OpNOp1Relatie(uint InitieleLengte, DhDbRResizeInfo ResizeInfo)
            {
                uint InitGr;

                DhDbLog.LogAssert(Count == 0, "COMRELMMST_ALOC1N1_NTLEEG");
                DhDbLog.LogAssert(ResizeInfo.GroeiRuimteBijAlloceren >= 0, "COMRELMMST_ALOC1N1_NOALOC");
                InitGr = InitieleLengte + ResizeInfo.GroeiRuimteBijAlloceren;
                if (InitGr == 0)
                {
                    MemberRow = null;
                }
                else
                {
                    MemberRow = new iDhDbR1N1Member[(int)InitGr];
                }
            }

            /// <summary>
            /// Checks for every member that its back reference names this owner and the member's
            /// current index.
            /// </summary>
            public void Test1OpNOp1Relatie(iDhDbR1N1Owner Owner, int MemberInterfaceNr)
            {
                if (Count != 0)
                {
                    for (int Idx = 0; Idx < Count; Idx++)
                    {
                        iDhDbR1N1Member MemberHere = MemberRow[Idx];
                        sDhDbR1N1OwnerRef OwnerRefMember = MemberHere.GetOwnerRef(MemberInterfaceNr);
                        DhDbLog.LogAssert(OwnerRefMember.Owner == Owner, "COMRELMMST_TST1N1_OWNER");
                        DhDbLog.LogAssert(OwnerRefMember.IndexNr == Idx, "COMRELMMST_TST1N1_INDEXNR");
                    }
                }
            }

            /// <summary>
            /// Forgets all members without touching their back references, which keep naming this
            /// owner until they are reset separately.
            /// </summary>
            public void Clear()
            {
                Count = 0;
                MemberRow = null;
            }
        }

        //
        // ==================================================================================================================
        // Specificatie-element op een member, deze bevat de verwijzing naar de owner van een 1:N1-relatie
        //==================================================================================================================
        //

        // (Toetsingen om te kijken of de aanroeper de juiste class gebruikt worden vermeden om de statische kosten laag te houden.)

        public struct sDhDbR1N1OwnerRef
        {
            /// <summary>
            /// Set by sDhDbR1N1MemberSet.Add1OpNOp1Relatie; null while the member has no owner.
            /// </summary>
            public iDhDbR1N1Owner Owner; // Indien onvervuld is IndexNr = -1
            /// <summary>
            /// The owner side rewrites this number whenever the member is moved to fill a hole, so
            /// it stays equal to the member's slot.
            /// </summary>
            public int IndexNr;      // Index vanuit de Member in de 'MemberRow'

            /// <summary>
            /// Member-side removal: fetches the owner's member set, removes the slot at IndexNr
            /// there without letting it touch this reference, stores the set back, then clears this
            /// reference. The caller must still store this struct on the member, as the static
            /// Remove1OpNOp1RelatieMember does. MemberTeChecken lets the owner side assert that the
            /// slot really holds that member.
            /// </summary>
            public iDhDbR1N1Owner Remove1OpNOp1Relatie(iDhDbR1N1Member MemberTeChecken, int MemberInterfaceNr, int OwnerInterfaceNr)
            {
                DhDbRResizeInfo OwnerResizeInfo;
                sDhDbR1N1MemberSet OwnerMemberSet;
                iDhDbR1N1Owner OwnerResult;

                OwnerMemberSet = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
                OwnerMemberSet.Remove1OpNOp1RelatieIntern(MemberTeChecken, Owner, IndexNr, MemberInterfaceNr, false);
                Owner.SetMemberSet(OwnerInterfaceNr, OwnerMemberSet);
                // The owner is saved before the fields are cleared so it can be returned.
                OwnerResult = Owner;
                Owner = null;
                IndexNr = -1;
                return OwnerResult;
            }

            /// <summary>
            /// An unowned reference passes only when MagWeesZijn allows it. Otherwise the owner's
            /// set on OwnerInterfaceNr must have a live slot at IndexNr, and that slot must hold
            /// Member.
            /// </summary>
            public void Test1OpNOp1Relatie(iDhDbR1N1Member Member, int OwnerInterfaceNr, bool MagWeesZijn)
            {
                iDhDbR1N1Member MemberUitOwner;

                if (Owner == null)
                {
                    DhDbLog.LogAssert(MagWeesZijn, "COMRELOWRF_TST1N1_ISWEES");
                }
                else
                {
                    DhDbRResizeInfo OwnerResizeInfo;
                    sDhDbR1N1MemberSet MemberSetUitOwner = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
                    DhDbLog.LogAssert(MemberSetUitOwner.MemberRow != null, "COMRELOWRF_TST1N1_NOMMBRS");
                    DhDbLog.LogAssert(MemberSetUitOwner.Count > IndexNr, "COMRELOWRF_TST1N1_NMMBRS");
                    MemberUitOwner = MemberSetUitOwner.MemberRow[IndexNr];
                    DhDbLog.LogAssert(Member == MemberUitOwner, "COMRELOWRF_TST1N1_MEMBER");
                }
            }

            /// <summary>
            /// Resets to the unowned state without touching the owner's member set.
            /// </summary>
            public void Clear()
            {
                IndexNr = -1;
                Owner = null;
            }
        }

        //
        // ==================================================================================================================
        // Type sDhDbR1NAbElementSet:      Een deel van de relatie-informatie die bij een iDhDbR1NAbCollection hoort
        // ==================================================================================================================
        //

        // (Toetsingen om te kijken of de aanroeper de juiste class gebruikt worden vermeden om de statische kosten laag te houden.)

        public struct sDhDbR1NAbElementSet<T>
        {
            /// <summary>
            /// Total number of live elements; subset A fills ElementRow[0..CountA) and subset B
            /// ElementRow[CountA..Count).
            /// </summary>
            public int Count;
            /// <summary>
            /// Boundary between the subsets; the methods below keep both subsets contiguous, but
            /// not in any order.
            /// </summary>
            public int CountA;
            public T[] ElementRow;

            /// <summary>
            /// Adding to A moves the first B element to the new end and puts Element in the freed
            /// slot at CountA; adding to B just appends. Example: A = [a0, a1], B = [b0]; adding x
            /// to A gives [a0, a1, x, b0] with CountA 3 and Count 4.
            /// </summary>
            public void Add1OpNAbRelatie(T Element, bool IsVoorSetA, DhDbRResizeInfo ResizeInfo)
            {
                ResizeInfo.GroeiZonodig(ref ElementRow, Count);
                if (IsVoorSetA)
                {
                    // With B empty, slot CountA is the same as slot Count and nothing has to move.
                    if (Count > CountA)
                    {
                        ElementRow[Count] = ElementRow[CountA];
                    }
                    ElementRow[CountA] = Element;
                    CountA++;
                }
                else
                {
                    ElementRow[Count] = Element;
                }
                Count++;
            }

            /// <summary>
            /// Removes the element at ElementIndexNr and keeps both subsets contiguous; its subset
            /// is decided from the index before anything moves.
            /// </summary>
            public T Remove1OpNAbRelatie(int ElementIndexNr)
            {
                bool IsVanuitSetA;
                int LastElementIndexNr;
                T OldElement;

                DhDbLog.LogAssert(ElementIndexNr >= 0, "COMRELELST2_REM1N_IDXSML");
                DhDbLog.LogAssert(ElementIndexNr < Count, "COMRELELST2_REM1N_IDXBIG");
                IsVanuitSetA = ElementIndexNr < CountA;
                OldElement = ElementRow[ElementIndexNr];
                LastElementIndexNr = Count - 1;
                // When the element is last overall nothing has to move. Otherwise one move is
                // enough when removing from B, when removing the last A element (the last B
                // element takes that slot, which becomes B's first once CountA drops), or when
                // removing from A while B is empty; only the case tested next needs two moves.
                if (ElementIndexNr != LastElementIndexNr)
                {
                    // Example: [a0, a1, a2, b0, b1], removing index 0: a2 fills slot 0, b1 fills
                    // slot 2 and slot 4 is cleared, giving [a2, a1, b1, b0] with CountA 2.
                    if (IsVanuitSetA && ElementIndexNr != CountA - 1 && Count > CountA)
                    {
                        // Confiscatiewissel:
                        ElementRow[ElementIndexNr] = ElementRow[CountA - 1];
                        ElementRow[CountA - 1] = ElementRow[LastElementIndexNr];
                    }
                    else
                    {
                        // Ruilen:
                        ElementRow[ElementIndexNr] = ElementRow[LastElementIndexNr];
                    }
                }
                ElementRow[LastElementIndexNr] = default(T);
                Count--;
                if (IsVanuitSetA)
                {
                    CountA--;
                }
                return OldElement;
            }

            /// <summary>
            /// Removes the element at the end of the chosen subset and reports through Gevonden
            /// whether that subset had one; when it is empty the default value is returned and
            /// nothing changes.
            /// </summary>
            public T Remove1OpNAbRelatieLaatste(bool IsVanuitSetA, out bool Gevonden)
            {
                T OldElement;

                if (IsVanuitSetA)
                {
                    if (CountA == 0)
                    {
                        Gevonden = false;
                        return default(T);
                    }
                    Gevonden = true;
                    Count--;
                    CountA--;
                    // The last A slot is taken, and if B is not empty its last element moves into
                    // that slot, which becomes B's first. Example: [a0, a1, b0, b1] returns a1 and
                    // leaves [a0, b1, b0] with CountA 1.
                    OldElement = ElementRow[CountA];
                    if (Count != CountA)
                    {
                        ElementRow[CountA] = ElementRow[Count];
                    }
                }
                else
                {
                    if (Count == CountA)
                    {
                        Gevonden = false;
                        return default(T);
                    }
                    Gevonden = true;
                    Count--;
                    OldElement = ElementRow[Count];
                }
                // In both branches slot Count is now just past the end and is cleared.
                ElementRow[Count] = default(T);
                return OldElement;
            }

            /// <summary>
            /// Searches only the subsets chosen by the flags, removes the first match through
            /// Remove1OpNAbRelatie and returns true; when nothing matches and MoetBestaan is set,
            /// the miss is reported to the log.
            /// </summary>
            public bool Remove1OpNAbRelatieWaarde(T Waarde, bool IsVanuitSetA, bool IsVanuitSetB, bool MoetBestaan)
            {
                int Idx = ZoekWaarde(Waarde, IsVanuitSetA, IsVanuitSetB);
                bool Result = Idx >= 0;
                if (Result)
                {
                    Remove1OpNAbRelatie(Idx);
                    return Result;
                }
                DhDbLog.LogAssert(!MoetBestaan, "COMRELELST2_REM1NWRD_NTEXST");
                return Result;
            }

            /// <summary>
            /// Empties A, B or both, clearing the freed slots, and returns whether any element was
            /// removed.
            /// </summary>
            public bool Remove1OpNAbRelatieAlles(bool IsVanuitSetA, bool IsVanuitSetB)
            {
                int IdxStart;
                int IdxLimiet;

                if (IsVanuitSetA)
                {
                    if (IsVanuitSetB)
                    {
                        IdxStart = 0;
                        IdxLimiet = Count;
                        Count = 0;
                        CountA = 0;
                    }
                    else
                    {
                        // Removing only A shifts the B elements to the front and clears the tail.
                        // Example: CountA 3, Count 5: the two B elements move from 3..4 to 0..1,
                        // Count becomes 2 and slots 2..4 are cleared; System.Array.Copy handles
                        // the overlapping ranges within one array.
                        IdxStart = Count - CountA;
                        IdxLimiet = Count;
                        if (CountA != 0)
                        {
                            System.Array.Copy(ElementRow, CountA, ElementRow, 0, IdxStart);
                        }
                        Count -= CountA;
                        CountA = 0;
                    }
                }
                else
                {
                    // Only B: A stays in place and slots CountA..Count are cleared. Without either
                    // flag the assertion reports it and, if execution goes on, B is cleared.
                    DhDbLog.LogAssert(IsVanuitSetB, "COMRELELST2_REM1NALL_PRMNOSETS");
                    IdxStart = CountA;
                    IdxLimiet = Count;
                    Count = CountA;
                }
                // False when the chosen range was already empty, so no slot had to be cleared.
                bool Result = !(IdxStart == IdxLimiet);
                if (Result)
                {
                    for (int Idx = IdxStart; Idx < IdxLimiet; Idx++)
                    {
                        ElementRow[Idx] = default(T);
                    }
                }
                return Result;
            }

            /// <summary>
            /// Moves one element across the boundary and returns its new index. An A element is
            /// swapped with the last A slot and CountA drops, so that slot becomes B's first; a B
            /// element is swapped with B's first slot and CountA grows. Example: [a0, a1, b0],
            /// moving index 0 gives [a1, a0, b0] with CountA 1 and returns 1.
            /// </summary>
            public int SwapSubSet1OpNAbRelatie(int ElementIndexNr)
            {
                int ElementTeAnderSubSetIndexNr;
                DhDbLog.LogAssert(ElementIndexNr >= 0, "COMRELELST2_SWP1N_IDXSML");
                DhDbLog.LogAssert(ElementIndexNr < Count, "COMRELELST2_SWP1N_IDXBIG");
                if (ElementIndexNr < CountA)
                {
                    CountA--;
                    ElementTeAnderSubSetIndexNr = CountA;
                }
                else
                {
                    ElementTeAnderSubSetIndexNr = CountA;
                    CountA++;
                }
                if (ElementIndexNr != ElementTeAnderSubSetIndexNr)
                {
                    T TmpElement = ElementRow[ElementIndexNr];
                    ElementRow[ElementIndexNr] = ElementRow[ElementTeAnderSubSetIndexNr];
                    ElementRow[ElementTeAnderSubSetIndexNr] = TmpElement;
                }
                return ElementTeAnderSubSetIndexNr;
            }

            /// <summary>
            /// Finds the first match in the chosen subsets and moves it to the other subset; a
            /// missing value is reported by the assertion.
            /// </summary>
            public void SwapSubSet1OpNAbRelatieWaarde(T Waarde, bool IsVanuitSetA, bool IsVanuitSetB)
            {
                int Idx = ZoekWaarde(Waarde, IsVanuitSetA, IsVanuitSetB);
                DhDbLog.LogAssert(Idx >= 0, "COMRELELST2_RSWP1NWRD_NTEXST");
                SwapSubSet1OpNAbRelatie(Idx);
            }

            /// <summary>
            /// Joins the subsets by moving only the boundary: every element stays in its slot and
            /// ends up in A (CountA = Count) or in B (CountA = 0).
            /// </summary>
            public void MergeNaar1Set1OpNAbRelatie(bool NaarSetA)
            {
                if (NaarSetA)
                {
                    CountA = Count;
                }
                else
                {
                    CountA = 0;
                }
            }

            public bool KrimpZonodig1OpNAbRelatie(DhDbRResizeInfo ResizeInfo)
            {
                return ResizeInfo.KrimpZonodigGeneriek(Count, ref ElementRow);
            }

            /// <summary>
            /// Same sizing as the other Alloceer methods; CountA is not changed here, and the
            /// assertion expects an empty set.
            /// </summary>
            public void Alloceer1OpNAbRelatie(uint InitieleLengte, DhDbRResizeInfo ResizeInfo)
            {
                uint InitieleLengteMetAlloc;

                DhDbLog.LogAssert(Count == 0, "COMRELELST2_ALOC1N_NTLEEG");
                DhDbLog.LogAssert(ResizeInfo.GroeiRuimteBijAlloceren >= 0, "COMRELELST2_ALOC1N_NOALOC");
                InitieleLengteMetAlloc = InitieleLengte + ResizeInfo.GroeiRuimteBijAlloceren;
                if (0 < InitieleLengteMetAlloc)
                {
                    ElementRow = new T[(int)InitieleLengteMetAlloc];
                }
                else
                {
                    ElementRow = null;
                }
            }

            /// <summary>
            /// Adopts the given array as it is, without copying: its first CountA entries become A
            /// and the next CountB entries B, so the array must hold at least CountA + CountB
            /// entries.
            /// </summary>
            public void Initialiseer1OpNAbRelatie(T[] ElementRow, int CountA, int CountB)
            {
                this.ElementRow = ElementRow;
                this.CountA = CountA;
                Count = CountA + CountB;
            }

            /// <summary>
            /// Size of B, derived from the two stored counts.
            /// </summary>
            public int CountB
            {
                get
                {
                    return Count - CountA;
                }
            }

            /// <summary>
            /// Returns the index of the first match in the chosen subsets, or -1; with both flags
            /// set the whole range is searched. Value types are compared with Equals and everything
            /// else by reference, so two distinct objects with equal content do not match.
            /// </summary>
            private int ZoekWaarde(T Waarde, bool IsVanuitSetA, bool IsVanuitSetB)
            {
                int Idx;
                int IdxStart;
                int IdxLimiet;

                Idx = -1;
                if (IsVanuitSetA)
                {
                    if (IsVanuitSetB)
                    {
                        IdxStart = 0;
                        IdxLimiet = Count;
                    }
                    else
                    {
                        IdxStart = 0;
                        IdxLimiet = CountA;
                    }
                }
                else
                {
                    DhDbLog.LogAssert(IsVanuitSetB, "COMRELELST2_ZKWRD_PRMNOSETS");
                    IdxStart = CountA;
                    IdxLimiet = Count;
                }
                if (IdxStart != IdxLimiet)
                {
                    // The test looks at the value at run time, so a boxed value stored under T =
                    // object is still compared with Equals.
                    if (Waarde is System.ValueType)
                    {
                        for (int i = IdxStart; i < IdxLimiet; i++)
                        {
                            if (ElementRow[i].Equals(Waarde))
                            {
                                Idx = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = IdxStart; i < IdxLimiet; i++)
                        {
                            if ((object)ElementRow[i] == (object)Waarde)
                            {
                                Idx = i;
                                break;
                            }
                        }
                    }
                }
                return Idx;
            }
        }

        //
        // ==================================================================================================================
        // Type sDhDbR1NElementSet:        Een deel van de relatie-informatie die bij een iDhDbR1NCollection hoort
        // ==================================================================================================================
        //

        // (Toetsingen om te kijken of de aanroeper de juiste class gebruikt worden vermeden om de statische kosten laag te houden.)

        public struct sDhDbR1NElementSet<T>
        {
            /// <summary>
            /// Live elements are in ElementRow[0..Count); the array may be longer, or null until
            /// something is added or allocated.
            /// </summary>
            public int Count;
            public T[] ElementRow;
            /// <summary>
            /// Appends at index Count after GroeiZonodig has made room.
            /// </summary>
            public void Add1OpNRelatie(T Element, DhDbRResizeInfo ResizeInfo)
            {
                ResizeInfo.GroeiZonodig(ref ElementRow, Count);
                ElementRow[Count] = Element;
                Count++;
            }
            /// <summary>
            /// Removes by moving the last element into the hole, so order is not kept and the
            /// former last element now sits at ElementIndexNr. Example: [e0, e1, e2, e3], removing
            /// index 1 returns e1 and leaves [e0, e3, e2].
            /// </summary>
            public T Remove1OpNRelatie(int ElementIndexNr)
            {
                int CountMin1;
                T OldElement;
                DhDbLog.LogAssert(ElementIndexNr >= 0, "COMRELELST_REM1N_IDXSML");
                DhDbLog.LogAssert(ElementIndexNr < Count, "COMRELELST_REM1N_IDXBIG");
                OldElement = ElementRow[ElementIndexNr];
                CountMin1 = Count - 1;
                if (ElementIndexNr != CountMin1)
                {
                    T Element = ElementRow[CountMin1];
                    ElementRow[ElementIndexNr] = Element;
                }
                ElementRow[CountMin1] = default(T);
                Count--;
                return OldElement;
            }
            /// <summary>
            /// Pops the last element; on an empty set Gevonden is false and the default value is
            /// returned.
            /// </summary>
            public T Remove1OpNRelatieLaatste(out bool Gevonden)
            {
                int CountMin1;
                T OldElement;
                if (Count == 0)
                {
                    Gevonden = false;
                    return default(T);
                }
                Gevonden = true;
                CountMin1 = Count - 1;
                OldElement = ElementRow[CountMin1];
                ElementRow[CountMin1] = default(T);
                Count--;
                return OldElement;
            }
            /// <summary>
            /// Removes the first element equal to Waarde and returns whether one was found; a miss
            /// with MoetBestaan set is reported to the log.
            /// </summary>
            public bool Remove1OpNRelatieWaarde(T Waarde, bool MoetBestaan)
            {
                // Het zoeken naar 'Waarde' bij een ref-type kan natuurlijk uitsluitend op de referentie.

                int Idx;
                bool Result;

                Idx = -1;
                if (Count == 0)
                {
                    Result = false;
                }
                else
                {
                    if (Waarde is System.ValueType)
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            if (ElementRow[i].Equals(Waarde))
                            {
                                Idx = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            if ((object)ElementRow[i] == (object)Waarde)
                            {
                                Idx = i;
                                break;
                            }
                        }
                    }
                    Result = Idx >= 0;
                }
                if (Result)
                {
                    Remove1OpNRelatie(Idx);
                    return Result;
                }
                DhDbLog.LogAssert(!MoetBestaan, "COMRELELST_REM1NWRD_NTEXST");
                return Result;
            }
            /// <summary>
            /// Clears every slot in use so the array keeps no references, but keeps the array for
            /// reuse; returns false for an already empty set so the caller can skip the write-back.
            /// </summary>
            public bool Remove1OpNRelatieAlles()
            {
                bool Result = Count != 0;
                if (Result)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        ElementRow[i] = default(T);
                    }
                    Count = 0;
                }
                return Result;
            }
            public bool KrimpZonodig1OpNRelatie(DhDbRResizeInfo ResizeInfo)
            {
                return ResizeInfo.KrimpZonodigGeneriek(Count, ref ElementRow);
            }
            /// <summary>
            /// Pre-sizes an empty set to InitieleLengte plus GroeiRuimteBijAlloceren slots, or sets
            /// the array to null when that sum is 0.
            /// </summary>
            public void Alloceer1OpNRelatie(uint InitieleLengte, DhDbRResizeInfo ResizeInfo)
            {
                uint InitGr;
                DhDbLog.LogAssert(Count == 0, "COMRELELST_ALOC1N_NTLEEG");
                DhDbLog.LogAssert(ResizeInfo.GroeiRuimteBijAlloceren >= 0, "COMRELELST_ALOC1N_NOALOC");
                InitGr = InitieleLengte + ResizeInfo.GroeiRuimteBijAlloceren;
                if (InitGr == 0)
                {
                    ElementRow = null;
                }
                else
                {
                    ElementRow = new T[(int)InitGr];
                }
            }
            /// <summary>
            /// Drops the array as well as the count, unlike Remove1OpNRelatieAlles, which keeps the
            /// array.
            /// </summary>
            public void Reset1OpNRelatie()
            {
                Count = 0;
                ElementRow = null;
            }
        }

        #region "Interfaces voor de relatie-specificatie-elementen"

        //
        // ==================================================================================================================
        // Interfaces voor de relatie-specificatie-elementen:   
        // ==================================================================================================================
        //

        // Interface voor een ElementType wat aan een 1:N-relatie mee mag doen:
        public interface iDhDbR1NCollection
        {
            /// <summary>
            /// Get hands out a copy of the set chosen by InterfaceNr together with its resize
            /// rules; Set stores a changed copy back, which the static methods below do after each
            /// change.
            /// </summary>
            void SetElementSet<T>(int InterfaceNr, DhDbRelaties.sDhDbR1NElementSet<T> ElementSet);
            DhDbRelaties.sDhDbR1NElementSet<T> GetElementSet<T>(int InterfaceNr, out DhDbRelaties.DhDbRResizeInfo ResizeInfo);
        }

        // Interface voor een ElementType wat aan een 1:NAb-relatie mee mag doen:
        public interface iDhDbR1NAbCollection
        {
            /// <summary>
            /// Same Get/Set pair for the split A/B sets, one per InterfaceNr.
            /// </summary>
            void SetElementAbSet<T>(int InterfaceNr, DhDbRelaties.sDhDbR1NAbElementSet<T> ElementAbSet);
            DhDbRelaties.sDhDbR1NAbElementSet<T> GetElementAbSet<T>(int InterfaceNr, out DhDbRelaties.DhDbRResizeInfo ResizeInfo);
        }

        // Interface voor een ElementType wat aan een N:M-relatie mee mag doen:
        public interface iDhDbRNMPartner
        {
            /// <summary>
            /// One partner set per InterfaceNr; the N:M methods use one number for each side of a
            /// relation.
            /// </summary>
            void SetPartnerRefSet(int InterfaceNr, DhDbRelaties.sDhDbRNMPartnerRefSet PartnerRefSet);
            DhDbRelaties.sDhDbRNMPartnerRefSet GetPartnerRefSet(int InterfaceNr, out DhDbRelaties.DhDbRResizeInfo ResizeInfo);
        }

        // Interface voor een 1:N-relatie, deze interface moet reeds gedeclareerd kunnen worden voor het type 'DhpglElMember':
        public interface iDhDbR1N1Member
        {
            /// <summary>
            /// The member keeps one sDhDbR1N1OwnerRef per InterfaceNr; it has no resize rules
            /// because it holds a single reference.
            /// </summary>
            void SetOwnerRef(int InterfaceNr, DhDbRelaties.sDhDbR1N1OwnerRef OwnerRef);
            DhDbRelaties.sDhDbR1N1OwnerRef GetOwnerRef(int InterfaceNr);
        }

        // Interface voor een 1:N-relatie, deze interface moet reeds gedeclareerd kunnen worden voor het type 'DhpglElOwner':
        public interface iDhDbR1N1Owner
        {
            /// <summary>
            /// The owner keeps one sDhDbR1N1MemberSet per InterfaceNr together with the resize
            /// rules for its MemberRow.
            /// </summary>
            void SetMemberSet(int InterfaceNr, DhDbRelaties.sDhDbR1N1MemberSet MemberSet);
            DhDbRelaties.sDhDbR1N1MemberSet GetMemberSet(int InterfaceNr, out DhDbRelaties.DhDbRResizeInfo ResizeInfo);
        }

        #endregion


        #region _Relatie-methoden

        //
        // ==================================================================================================================
        // Relatie-methoden:   
        // ==================================================================================================================
        //

        public static void AddNOpMRelatie(iDhDbRNMPartner P1, int P1InterfaceNr, iDhDbRNMPartner P2, int P2InterfaceNr)
        {
            // Both sets are fetched before the change and both are stored afterwards, because the
            // appends, new counts and any grown arrays exist only in these local copies.
            DhDbRelaties.DhDbRResizeInfo P1ResizeInfo;
            DhDbRelaties.DhDbRResizeInfo P2ResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet P1SetRefSet = P1.GetPartnerRefSet(P1InterfaceNr, out P1ResizeInfo);
            DhDbRelaties.sDhDbRNMPartnerRefSet P2SetRefSet = P2.GetPartnerRefSet(P2InterfaceNr, out P2ResizeInfo);
            P1SetRefSet.AddNOpMRelatie(ref P2SetRefSet, P1, P1InterfaceNr, P1ResizeInfo, P2, P2InterfaceNr, P2ResizeInfo);
            P1.SetPartnerRefSet(P1InterfaceNr, P1SetRefSet);
            P2.SetPartnerRefSet(P2InterfaceNr, P2SetRefSet);
        }

        /// <summary>
        /// Links Member to Owner: the owner's member set and the member's owner reference are read
        /// as copies, updated together and both stored back; a member that already has an owner
        /// trips the assertion.
        /// </summary>
        public static void Add1OpNOp1Relatie(iDhDbR1N1Owner Owner, int OwnerInterfaceNr, iDhDbR1N1Member Member, int MemberInterfaceNr)

        {
            DhDbRelaties.DhDbRResizeInfo OwnerResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet OwnerMemberSet = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
            DhDbRelaties.sDhDbR1N1OwnerRef MemberOwnerRef = Member.GetOwnerRef(MemberInterfaceNr);
            OwnerMemberSet.Add1OpNOp1Relatie(ref MemberOwnerRef, Owner, Member, OwnerResizeInfo);
            Owner.SetMemberSet(OwnerInterfaceNr, OwnerMemberSet);
            Member.SetOwnerRef(MemberInterfaceNr, MemberOwnerRef);
        }

        /// <summary>
        /// Appends Element to the collection's set, using the collection's own resize rules, and
        /// stores the set back.
        /// </summary>
        public static void Add1OpNRelatie<T>(iDhDbR1NCollection Collection, int InterfaceNr, T Element)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1NElementSet<T> ElementSet;
            ElementSet = Collection.GetElementSet<T>(InterfaceNr, out ResizeInfo);
            ElementSet.Add1OpNRelatie(Element, ResizeInfo);
            Collection.SetElementSet<T>(InterfaceNr, ElementSet);
        }

        /// <summary>
        /// Removes P1's link at P1IndexNr on both sides and returns the former partner; the
        /// partner's set is stored inside the struct method and P1's set here.
        /// </summary>
        public static iDhDbRNMPartner RemoveNOpMRelatie(iDhDbRNMPartner P1, int P1InterfaceNr, int P1IndexNr, int P2InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo P1ResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet P1SetRefSet = P1.GetPartnerRefSet(P1InterfaceNr, out P1ResizeInfo);
            DhDbRelaties.iDhDbRNMPartner P2 = P1SetRefSet.RemoveNOpMRelatie(P1, P1InterfaceNr, P1IndexNr, P2InterfaceNr);
            P1.SetPartnerRefSet(P1InterfaceNr, P1SetRefSet);
            return P2;
        }

        /// <summary>
        /// Removes all of P1's links; P1's set is stored only when it had links, while each
        /// partner's set is stored during its own removal.
        /// </summary>
        public static void RemoveNOpMRelatieAlles(iDhDbRNMPartner P1, int P1InterfaceNr, int P2InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo P1ResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet P1SetRefSet = P1.GetPartnerRefSet(P1InterfaceNr, out P1ResizeInfo);
            if (P1SetRefSet.RemoveNOpMRelatieAlles(P1, P1InterfaceNr, P2InterfaceNr))
            {
                P1.SetPartnerRefSet(P1InterfaceNr, P1SetRefSet);
            }
        }

        /// <summary>
        /// Removes the member at MemberIndexNr from the owner, resets that member's owner reference
        /// and returns the member.
        /// </summary>
        public static iDhDbR1N1Member Remove1OpNOp1RelatieOwner(iDhDbR1N1Owner Owner, int OwnerInterfaceNr, int MemberIndexNr, int MemberInterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo OwnerResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet OwnerMemberSet = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
            DhDbRelaties.iDhDbR1N1Member Result = OwnerMemberSet.Remove1OpNOp1Relatie(Owner, MemberIndexNr, MemberInterfaceNr);
            Owner.SetMemberSet(OwnerInterfaceNr, OwnerMemberSet);
            return Result;
        }

        /// <summary>
        /// Unlinks every member from the owner; the owner's set is stored only if it was not empty.
        /// </summary>
        public static void Remove1OpNOp1RelatieOwnerAlles(iDhDbR1N1Owner Owner, int OwnerInterfaceNr, int MemberInterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo OwnerResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet OwnerMemberSet = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
            if (OwnerMemberSet.Remove1OpNOp1RelatieAlles(Owner, MemberInterfaceNr))
            {
                Owner.SetMemberSet(OwnerInterfaceNr, OwnerMemberSet);
            }
        }

        /// <summary>
        /// Removes the member from its owner's set starting from the member side; afterwards
        /// MemberOwnerRef holds null and -1 and is stored on the member, which is then unowned.
        /// Returns the former owner.
        /// </summary>
        public static DhDbRelaties.iDhDbR1N1Owner Remove1OpNOp1RelatieMember(iDhDbR1N1Member Member, int MemberInterfaceNr, int OwnerInterfaceNr)
        {
            DhDbRelaties.sDhDbR1N1OwnerRef MemberOwnerRef = Member.GetOwnerRef(MemberInterfaceNr);
            DhDbRelaties.iDhDbR1N1Owner Result = MemberOwnerRef.Remove1OpNOp1Relatie(Member, MemberInterfaceNr, OwnerInterfaceNr);
            Member.SetOwnerRef(MemberInterfaceNr, MemberOwnerRef);
            return Result;
        }

        /// <summary>
        /// The element that was last now sits at ElementIndexNr, because removal moves it into the
        /// hole.
        /// </summary>
        public static T Remove1OpNRelatie<T>(iDhDbR1NCollection Collection, int InterfaceNr, int ElementIndexNr)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1NElementSet<T> ElementSet = Collection.GetElementSet<T>(InterfaceNr, out ResizeInfo);
            T Result = ElementSet.Remove1OpNRelatie(ElementIndexNr);
            Collection.SetElementSet<T>(InterfaceNr, ElementSet);
            return Result;
        }
        /// <summary>
        /// The set is stored back only when it held elements.
        /// </summary>
        public static void Remove1OpNRelatieAlles<T>(iDhDbR1NCollection Collection, int InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1NElementSet<T> ElementSet = Collection.GetElementSet<T>(InterfaceNr, out ResizeInfo);
            if (ElementSet.Remove1OpNRelatieAlles())
            {
                Collection.SetElementSet<T>(InterfaceNr, ElementSet);
            }
        }

        /// <summary>
        /// Shrinks by the partner's own resize rules and stores the set only when its array was
        /// replaced.
        /// </summary>
        public static void KrimpZonodigNOpMRelatie(iDhDbRNMPartner CurPartner, int CurInterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo CurResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet CurPartnerRefSet = CurPartner.GetPartnerRefSet(CurInterfaceNr, out CurResizeInfo);
            if (CurPartnerRefSet.KrimpZonodigNOpM(CurResizeInfo))
            {
                CurPartner.SetPartnerRefSet(CurInterfaceNr, CurPartnerRefSet);
            }
        }

        /// <summary>
        /// Same for an owner's member set: stored back only when MemberRow was replaced.
        /// </summary>
        public static void KrimpZonodig1OpNOp1Relatie(iDhDbR1N1Owner Owner, int InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet MemberSet = Owner.GetMemberSet(InterfaceNr, out ResizeInfo);
            if (MemberSet.KrimpZonodig1OpNOp1Relatie(ResizeInfo))
            {
                Owner.SetMemberSet(InterfaceNr, MemberSet);
            }
        }

        /// <summary>
        /// Same for a 1:N element set: stored back only when ElementRow was replaced.
        /// </summary>
        public static void KrimpZonodig1OpNRelatie<T>(iDhDbR1NCollection Collection, int InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1NElementSet<T> ElementSet = Collection.GetElementSet<T>(InterfaceNr, out ResizeInfo);
            if (ElementSet.KrimpZonodig1OpNRelatie(ResizeInfo))
            {
                Collection.SetElementSet<T>(InterfaceNr, ElementSet);
            }
        }

        /// <summary>
        /// Pre-sizes the partner's set, which is asserted to be empty, and stores it back.
        /// </summary>
        public static void AlloceerNOpMRelatie(iDhDbRNMPartner CurPartner, int CurInterfaceNr, uint InitieleLengte)
        {
            DhDbRelaties.DhDbRResizeInfo CurResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet CurPartnerRefSet = CurPartner.GetPartnerRefSet(CurInterfaceNr, out CurResizeInfo);
            CurPartnerRefSet.AlloceerNOpM(InitieleLengte, CurResizeInfo);
            CurPartner.SetPartnerRefSet(CurInterfaceNr, CurPartnerRefSet);
        }

        /// <summary>
        /// Pre-sizes the owner's empty member set and stores it back.
        /// </summary>
        public static void Alloceer1OpNOp1Relatie(iDhDbR1N1Owner Owner, int InterfaceNr, uint InitieleLengte)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet MemberSet = Owner.GetMemberSet(InterfaceNr, out ResizeInfo);
            MemberSet.Alloceer1OpNOp1Relatie(InitieleLengte, ResizeInfo);
            Owner.SetMemberSet(InterfaceNr, MemberSet);
        }

        /// <summary>
        /// Pre-sizes the collection's empty element set and stores it back.
        /// </summary>
        public static void Alloceer1OpNRelatie<T>(iDhDbR1NCollection Collection, int InterfaceNr, uint InitieleLengte)
        {
            DhDbRelaties.DhDbRResizeInfo ResizeInfo;
            DhDbRelaties.sDhDbR1NElementSet<T> ElementSet = Collection.GetElementSet<T>(InterfaceNr, out ResizeInfo);
            ElementSet.Alloceer1OpNRelatie(InitieleLengte, ResizeInfo);
            Collection.SetElementSet<T>(InterfaceNr, ElementSet);
        }

        /// <summary>
        /// Consistency check of one partner's links; it changes nothing, so no write-back follows.
        /// </summary>
        public static void TestNOpMRelatie(iDhDbRNMPartner P1Partner, int P1InterfaceNr, int P2InterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo P1ResizeInfo;
            DhDbRelaties.sDhDbRNMPartnerRefSet P1RefSet = P1Partner.GetPartnerRefSet(P1InterfaceNr, out P1ResizeInfo);
            P1RefSet.TestNOpMRelatie(P1Partner, P2InterfaceNr);
        }

        /// <summary>
        /// Checks, from the owner side, every member's back reference.
        /// </summary>
        public static void Test1OpNOp1RelatieOwner(iDhDbR1N1Owner Owner, int OwnerInterfaceNr, int MemberInterfaceNr)
        {
            DhDbRelaties.DhDbRResizeInfo OwnerResizeInfo;
            DhDbRelaties.sDhDbR1N1MemberSet OwnerMemberSet = Owner.GetMemberSet(OwnerInterfaceNr, out OwnerResizeInfo);
            OwnerMemberSet.Test1OpNOp1Relatie(Owner, MemberInterfaceNr);
        }

        /// <summary>
        /// Checks, from the member side, that its owner's set holds it at the stored index, or that
        /// it is allowed to be unowned.
        /// </summary>
        public static void Test1OpNOp1RelatieMember(iDhDbR1N1Member Member, int OwnerInterfaceNr, int MemberInterfaceNr, bool MagWeesZijn)
        {
            DhDbRelaties.sDhDbR1N1OwnerRef MemberOwnerRef;
            MemberOwnerRef = Member.GetOwnerRef(MemberInterfaceNr);
            MemberOwnerRef.Test1OpNOp1Relatie(Member, OwnerInterfaceNr, MagWeesZijn);
        }

        #endregion

    }
}
