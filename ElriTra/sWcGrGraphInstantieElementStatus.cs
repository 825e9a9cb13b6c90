/*
 * Packs one graph element's status for one instance into a mark byte, a value byte, a 32-bit
 * possible-values word and, for nodes, a next-instance index. The low four bits of the mark byte
 * are status flags. The mark byte's high bits and parts of the possible-values word may also hold
 * a wish value, whose masks, shifts and undefined codes come from the node's
 * WcGrGraphNodeExtensie, so the value, possible-values and wish accessors all need that extension.
 * Undefined is stored as the extension's own code and translated to WAARDE_ONBEPAALD or
 * MOGELIJKE_WAARDEN_UNDEF on the way in and out.
 */
using System;
using DorviNo;

namespace ElriTra
{
 internal struct sWcGrGraphInstantieElementStatus
 {
//
#pragma warning disable 649			// field # assigned to, but never used
//
// De waarden WAARDE_ONBEPAALD en MOGELIJKE_WAARDEN_UNDEF MOETEN EXACT de waarden zijn
// die worden toegekend in WcGrGraphElement.CalcEigenlijkeWaardeCount.
// 
 internal const byte WAARDE_ONBEPAALD				= 255;
 internal const uint MOGELIJKE_WAARDEN_UNDEF			= 0xFFFFFFFF;
 
// 
// ELEMENT_STATUS_MARK_GET_MASK is een bitmask waarvan de 4 laagste orde-bits 
// aangeven bij welke van de gedefinieerde marks toegepassen functies defined 
// zijn (value 1) of undefined (value = 0).
//
 internal const byte ELEMENT_STATUS_MARK_AANTAL_BITS = 4; // Het aantal bits per sGraphInstantieNodeStatus dat door ELEMENT_STATUS_MARK_GET_MASK wordt afgedekt.
 /// <summary>
 /// Evaluates to 0x0F, and the check and wipe masks below to 0xF0.
 /// </summary>
 internal const byte ELEMENT_STATUS_MARK_GET_MASK	 = (1 << ELEMENT_STATUS_MARK_AANTAL_BITS) - 1; 
 internal const byte ELEMENT_STATUS_MARK_CHECK_MASK	 = unchecked((byte ) ~ELEMENT_STATUS_MARK_GET_MASK);		// Moet leeg zijn na toepassing ELEMENT_STATUS_MARK_GET_MASK
 internal const byte ELEMENT_STATUS_MARK_WIS_MASK	 = unchecked((byte ) ~ELEMENT_STATUS_MARK_GET_MASK);		// Uitsluiten wat niet betaamt

 //
 // Hier de actuele definitie van de marks.
 //

 [Flags]
 internal enum eWcGrElementStatusMark : byte
 {
  Geen                  = 0x00,
  WaardeInvalid         = 0x01,
  OuderIsGewijzigd      = 0x02,
  WensWaardeAanwezig    = 0x04,
  WensWaardeAangevraagd = 0x08,
 };

 /// <summary>
 /// The neutral mark byte has all four flags clear and the high nibble set.
 /// </summary>
 private const byte NEUTRAAL_DATA_VAN_MARK          = 0xF0;
 private const byte NEUTRAAL_DATA_VAN_WAARDE        = WAARDE_ONBEPAALD;
 private const uint NEUTRAAL_DATA_VAN_MOGELIJKE_WAARDEN = MOGELIJKE_WAARDEN_UNDEF;


 // NextGraphInstantieIndex betreft het DAG-algoritme.
 internal const ushort NextGraphInstantieIndexSentinel		= 0xFFFF;		// Element is node en heeft geen GraphInstantie of is laatste in de keten.	
 internal const ushort NextGraphInstantieIndexNotUsed		= 0xFFFE;		// Element is geen node, en alleen voor nodes wordt NextGraphInstantieIndex gebruikt. 
 /// <summary>
 /// The maximum index is 0xFFFD, allowing 0xFFFE instances (indices 0 to 0xFFFD) while keeping
 /// 0xFFFE and 0xFFFF free as sentinels.
 /// </summary>
 internal const ushort MAX_GRAPH_INSTANTIE_INDEX            = NextGraphInstantieIndexNotUsed - 1;
 internal const ushort MAX_AANTAL_GRAPH_INSTANTIES			= MAX_GRAPH_INSTANTIE_INDEX + 1;

	/// <summary>
	/// Combines OuderIsGewijzigd and WensWaardeAanwezig, which is 0x06.
	/// </summary>
	internal const sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark WENSWAARDEMODUS_MASK = sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.OuderIsGewijzigd | sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig;

 internal const int DataVanMark_VELDLENGTE   = 8;
 internal const int DataVanWaarde_VELDLENGTE = 8;
 internal const int DataVanMogelijkeWaarden_VELDLENGTE = 0x20;

 /// <summary>
 /// Filled by the static constructor. Because it is a struct, each assignment of it copies the
 /// status rather than sharing it.
 /// </summary>
 internal static sWcGrGraphInstantieElementStatus NeutraalElementStatus;
 private byte DataVanMark;						// DataVanMark bevat marks.
 private byte DataVanWaarde;
 private uint DataVanMogelijkeWaarden;


 internal ushort NextGraphInstantieIndex;      // Deze wordt alleen gevuld voor nodes. Voor elementen van een andere soort staat er NextGraphInstantieIndexNotUsed in.

	static sWcGrGraphInstantieElementStatus()
 {
	 NeutraalElementStatus.DataVanMark			= NEUTRAAL_DATA_VAN_MARK;
	 NeutraalElementStatus.DataVanWaarde		= NEUTRAAL_DATA_VAN_WAARDE;
	 NeutraalElementStatus.DataVanMogelijkeWaarden	= NEUTRAAL_DATA_VAN_MOGELIJKE_WAARDEN;
	 NeutraalElementStatus.NextGraphInstantieIndex = NextGraphInstantieIndexNotUsed;
 }
 
 //
 //
 // Publieke methods
 //
 //
 internal void Markeer(eWcGrElementStatusMark Mask)
 {
  // Sets the mask bits unconditionally and leaves all other bits unchanged.
  DataVanMark |= (byte) Mask;
 }

 internal bool MarkeerAlsNodig(eWcGrElementStatusMark Mask)
 {
  // True only if none of the mask bits were set. With a two-bit mask where one bit is already set,
  // nothing changes and the method returns false.
  bool ResultaatIsNodigHetWijzigen = ((DataVanMark & (byte) Mask) == 0);

  if (ResultaatIsNodigHetWijzigen == true)
   DataVanMark |= (byte) Mask;

  return ResultaatIsNodigHetWijzigen;
 }

 /// <summary>
 /// Same rule as the overload above, but counts each change in MarkTeller instead of returning it.
 /// </summary>
 internal void MarkeerAlsNodig(eWcGrElementStatusMark Mask, ref int MarkTeller)
 {
  if ((DataVanMark & (byte) Mask) == 0)
  {
   DataVanMark |= (byte) Mask;
   MarkTeller++;
  }
 }

 internal void OnMarkeer(eWcGrElementStatusMark Mask)
 {
  DataVanMark &= (byte) ~Mask;
 }

 internal bool OnMarkeerAlsNodig(eWcGrElementStatusMark Mask)      // Rapporteert of een wijziging heeft plaatsgevonden.
 {
  // True if any of the mask bits is set, in which case all of them are cleared.
  bool ResultaatIsNodigHetWijzigen = ((DataVanMark & (byte) Mask) != 0);

  if (ResultaatIsNodigHetWijzigen == true)
   DataVanMark &= (byte) ~Mask;

  return ResultaatIsNodigHetWijzigen;
 }

 internal void OnMarkeer()
 {
  // Clears the four flags but keeps the high nibble, which may hold the second part of the wish
  // value.
  DataVanMark &= NEUTRAAL_DATA_VAN_MARK;
 }

 internal bool HeeftMarkering(eWcGrElementStatusMark Mask)
 {
  // True if any of the mask bits is among the low four flags.
  return ((DataVanMark & ELEMENT_STATUS_MARK_GET_MASK) & (byte) Mask) != 0;
 }

 internal bool MarkeringIsGelijk(eWcGrElementStatusMark Mask)
 {
  // True only if the four flags equal the mask exactly, for example WENSWAARDEMODUS_MASK requires
  // both of its flags set and the other two clear.
  return (DataVanMark & ELEMENT_STATUS_MARK_GET_MASK) == (byte) Mask;
 }


 //
 //
 // Waarde invoeren/getten/wissen. De waarde is NIET noodzakelijkerwijs een van de waarden
 // die aangegeven worden door bIstMogelijkeWaarde. Een node kan op INVALID worden gezet
// door ZetWaarde.
 //
 internal bool IsNeutraal
 {
  get
  {
   // Ignores the four flags and NextGraphInstantieIndex. It only requires the value and
   // possible-values fields to hold all ones and every high-nibble bit to be set.
   return DataVanWaarde == NEUTRAAL_DATA_VAN_WAARDE && 
          DataVanMogelijkeWaarden  == NEUTRAAL_DATA_VAN_MOGELIJKE_WAARDEN && 
          (DataVanMark & NEUTRAAL_DATA_VAN_MARK) == NEUTRAAL_DATA_VAN_MARK;
  }
 }

 internal byte GetWaarde(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // Reads only the value bits selected by the extension. The extension's undefined code is
  // returned as WAARDE_ONBEPAALD (255).
  byte Waarde = (byte) (DataVanWaarde & GraphNodeExtensie.WaardeGetMask);

  if (Waarde == GraphNodeExtensie.WaardeUndefined)
   Waarde = WAARDE_ONBEPAALD;
  
  return Waarde;
 }

 internal void ZetWaarde(byte Waarde, WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // 255 is stored as the extension's undefined code. Any other value must have no bits inside the
  // check mask. The field is then wiped and ORed, so bits outside the value field are kept.
  if (Waarde == 255)
   Waarde = GraphNodeExtensie.WaardeUndefined;
  else
   DhDbLog.LogAssert((Waarde & GraphNodeExtensie.WaardeCheckMask) == 0x00, "WG_GI_ES_ZETWRD_BITSCHK");
   

  DataVanWaarde &= GraphNodeExtensie.WaardeWisMask;
  DataVanWaarde |= Waarde;
 }

 internal void WisWaarde(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  DataVanWaarde &= GraphNodeExtensie.WaardeWisMask;
  DataVanWaarde |= GraphNodeExtensie.WaardeUndefined;
 }

 //
 //  Mogelijke waarden invoeren/getten/wissen. (32 bits, iedere bit staat voor een eigenlijke waarde)
 //
 internal uint GetMogelijkeWaarden(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // The extension's undefined code is mapped back to 0xFFFFFFFF so callers see one common
  // undefined value.
  uint MogelijkeWaarden = DataVanMogelijkeWaarden & GraphNodeExtensie.MogelijkeWaardenGetMask;

  if (MogelijkeWaarden == GraphNodeExtensie.MogelijkeWaardenUndefined)
   MogelijkeWaarden = MOGELIJKE_WAARDEN_UNDEF;
  
  return MogelijkeWaarden;
 }

 internal bool MogelijkeWaardenIsUndefined(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  uint MogelijkeWaarden = DataVanMogelijkeWaarden & GraphNodeExtensie.MogelijkeWaardenGetMask;

  return MogelijkeWaarden == GraphNodeExtensie.MogelijkeWaardenUndefined;
 }
 
 internal void ZetMogelijkeWaarden(uint MogelijkeWaarden, WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // 0xFFFFFFFF is stored as the extension's undefined code. Only the possible-values bits are
  // replaced, which keeps any wish bits in the same word.
  if (MogelijkeWaarden == MOGELIJKE_WAARDEN_UNDEF)
   MogelijkeWaarden = GraphNodeExtensie.MogelijkeWaardenUndefined;
  else
   DhDbLog.LogAssert((MogelijkeWaarden & GraphNodeExtensie.MogelijkeWaardenCheckMask) == 0x00, "WG_GI_ES_ZETMOGWRD_BITSCHK");

  DataVanMogelijkeWaarden &= GraphNodeExtensie.MogelijkeWaardenWisMask;
  DataVanMogelijkeWaarden |= MogelijkeWaarden;
 }


 //
 // Wenswaarde ophalen en invoeren
 //

 internal byte GetWensWaarde(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  byte WensWaarde;

  // The wish value may be split in two. Its low part comes from the possible-values word and its
  // high part from the mark byte, shifted above part 1's bits. Example: with 3 bits in part 1, the
  // wish value 22 (binary 10110) is stored as 110 in part 1 and 10 in part 2, and is read back as
  // (10 << 3) | 110.
  if (GraphNodeExtensie.WensWaardeDeel2Gebruiken)
  {
   byte WensWaardeDeel1 = (byte) (DataVanMogelijkeWaarden >> GraphNodeExtensie.WensWaardeShifterDeel1);
   byte WensWaardeDeel2 = (byte) (DataVanMark >> GraphNodeExtensie.WensWaardeShifterDeel2);
   WensWaardeDeel2    <<= GraphNodeExtensie.WensWaardeAantalBitsInDeel1;
   WensWaarde           = (byte) (WensWaardeDeel1 | WensWaardeDeel2);
  }
  else
   WensWaarde           = (byte) (DataVanMogelijkeWaarden >> GraphNodeExtensie.WensWaardeShifterDeel1);

  DhDbLog.LogAssert(WensWaarde != GraphNodeExtensie.WaardeUndefined, "WG_GI_ES_GETWWRD_UNDEF");

  return WensWaarde;
 }

 internal void ZetWensWaarde(byte WensWaarde, WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // A wish value cannot be undefined and must fit the extension's value bits.
  DhDbLog.LogAssert(WensWaarde != WAARDE_ONBEPAALD, "WG_GI_ES_ZETWWRD_UNDEF");
  DhDbLog.LogAssert((WensWaarde & GraphNodeExtensie.WaardeCheckMask) == 0x00, "WG_GI_ES_ZETWWRD_BITSCHK");

  if (GraphNodeExtensie.WensWaardeDeel2Gebruiken)
  {
   DataVanMogelijkeWaarden &= GraphNodeExtensie.WensWaardeWisMaskDeel1;
   DataVanMogelijkeWaarden |= (uint) ((uint) (WensWaarde << GraphNodeExtensie.WensWaardeShifterDeel1));
   // The bits that do not fit in part 1 are moved down to become part 2 in the mark byte.
   byte WensWaardeRechts    = (byte) (WensWaarde >> GraphNodeExtensie.WensWaardeAantalBitsInDeel1);
   DataVanMark             &= GraphNodeExtensie.WensWaardeWisMaskDeel2;
   DataVanMark             |= (byte) (WensWaardeRechts << GraphNodeExtensie.WensWaardeShifterDeel2);
  }
  else
  {
   DataVanMogelijkeWaarden &= GraphNodeExtensie.WensWaardeWisMaskDeel1;
   DataVanMogelijkeWaarden |= (uint) ((uint) (WensWaarde << GraphNodeExtensie.WensWaardeShifterDeel1));
  }
 }

 internal void WisWensWaarde(WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // Only the wish bits are cleared, leaving possible values and the four flags untouched.
  if (GraphNodeExtensie.WensWaardeDeel2Gebruiken)
  {
   DataVanMogelijkeWaarden &= GraphNodeExtensie.WensWaardeWisMaskDeel1;
   DataVanMark             &= GraphNodeExtensie.WensWaardeWisMaskDeel2;
  }
  else
   DataVanMogelijkeWaarden &= GraphNodeExtensie.WensWaardeWisMaskDeel1;
 }


internal string MaakString(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie) 
{
 return MaakString(Node, GraphInstantie, Sessie, false);
}

internal string MaakString(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, bool ToonUitsluitingAlsOnbekend)  // Pak informatie uit GraphInstantieElement zelf.
{
 WcGrGraphNodeExtensie Extensie = Node.GraphNodeExtensie;
 string Resultaat;
 char RechteBegrenzer;
 // Leaf nodes and cluster nodes that are not marked as cluster exit are shown in braces; all other
 // nodes are shown in brackets. && binds tighter than || here.
 if (Node.IsLeaf || Node.ZitInCluster != null && !Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterExitNode))
 {
  Resultaat      = "{";
  RechteBegrenzer = '}';
 }
 else
 {
  Resultaat      = "[";
  RechteBegrenzer = ']';
 }

 // Reads the raw field rather than calling GetWaarde, so undefined is recognised by the
 // extension's own code and printed as "U".
 byte Waarde          = (byte) (DataVanWaarde & Extensie.WaardeGetMask);
 bool WaardeIsUndefined = (Waarde == Extensie.WaardeUndefined);

 if (WaardeIsUndefined) 
  Resultaat += "U";
 else
  Resultaat += Waarde.ToString();

 if (HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid))
  Resultaat += "X";

 Resultaat += "|";

 uint MogelijkeWaarden       = DataVanMogelijkeWaarden & Extensie.MogelijkeWaardenGetMask;
 bool MogelijkeWaardenIsUndef = (MogelijkeWaarden == Extensie.MogelijkeWaardenUndefined);

 if (MogelijkeWaardenIsUndef)
  Resultaat += "U";
 else
 {
  Resultaat += MogelijkeWaarden.ToString("X");
  // An X is added when the value is not among the possible values. Example: value 2 with possible
  // values 0x3 tests bit 0x4, which is absent, giving "2|3X".
  if ((WaardeIsUndefined == false) && (((1 << Waarde) & MogelijkeWaarden) == 0))
   Resultaat += "X";
 }

 if (GraphInstantie != null)
 {
  if (ToonUitsluitingAlsOnbekend)
  {
   Resultaat += "|?|?";
  }
  else
  {
   // Exclusions are read from the session for this node and instance. They are shown only when
   // nonzero, followed by the possible values that remain once they are removed.
   uint Uitsluitingen = Sessie.SessieSet.GeefUitsluitingenIntern(Node.GraphElementId, GraphInstantie.Id);

   if (Uitsluitingen != 0)
   {
    Resultaat += "|" + Uitsluitingen.ToString("X");

    if (MogelijkeWaardenIsUndef) 
     Resultaat += "|U";
    else
    {
     uint RestremmendeWaarden = MogelijkeWaarden & ~Uitsluitingen;
     Resultaat += "|" + RestremmendeWaarden.ToString("X");
     if ((WaardeIsUndefined == false) && (((1 << Waarde) & RestremmendeWaarden) == 0))
      Resultaat += "X";
    }
   }
  }
 }
 // Example result: "[1|6]" for value 1 with possible values 0x6, no exclusions, and a node that is
 // neither a leaf nor a non-exit cluster node.
 Resultaat += RechteBegrenzer.ToString();

 return Resultaat;
}

 internal sWcGrGraphInstantieElementStatusData GeefGraphInstantieElementStatusData(int GraphElementId)
 {
  return new sWcGrGraphInstantieElementStatusData(GraphElementId, this);
 }

 internal bool ToestandIsGewijzigdVoorMaakOngedaan(sWcGrGraphInstantieElementStatus AndereGraphInstantieElementStatus, WcGrGraphNodeExtensie GraphNodeExtensie)
 {
  // Compares only the value bits, the possible-values bits and the four flags. Wish bits, the high
  // nibble and NextGraphInstantieIndex are ignored.
  if ((DataVanWaarde & GraphNodeExtensie.WaardeGetMask) != (AndereGraphInstantieElementStatus.DataVanWaarde & GraphNodeExtensie.WaardeGetMask))
   return true;

  if ((DataVanMogelijkeWaarden & GraphNodeExtensie.MogelijkeWaardenGetMask) != (AndereGraphInstantieElementStatus.DataVanMogelijkeWaarden & GraphNodeExtensie.MogelijkeWaardenGetMask))
   return true;

  if ((DataVanMark & ELEMENT_STATUS_MARK_GET_MASK) != (AndereGraphInstantieElementStatus.DataVanMark & ELEMENT_STATUS_MARK_GET_MASK))
   return true;

  return false;
 }
 }
}
