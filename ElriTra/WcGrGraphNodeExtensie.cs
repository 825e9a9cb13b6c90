/*
 * Describes how a node's status is packed into bits, with one shared descriptor for keuze nodes
 * and one for set nodes, chosen by the runtime type of the application node. From the node type
 * the constructor derives the widths of the value, the possible-values field and the wish value,
 * and builds get, check and clear masks for each. When the wish value does not fit the top bits of
 * a 32-bit word, it is split over that word and a byte. The constructor also prepares
 * VerseNodeElementStatus: unmarked, with undefined value and undefined possible values.
 */
using System;
using DorviNo;

namespace ElriTra
{
   internal class WcGrGraphNodeExtensie
   {
      internal const byte MINIMUM_AANTAL_KEUZES = 2;
      internal const byte MINIMUM_AANTAL_SETS   = 2;

      internal enum eWcGrApplicatieNodeType: byte
      {
         KN, SN, //Keuze, Set
         VD, VN  //Vrijstaand deel, Vrijstaand nul
      }

      /// <summary>
      /// Bit 0 of an option mask stands for the not-allowed option; ECHTE_OPTIES_MASK is its
      /// complement and covers every other bit.
      /// </summary>
      internal const byte OPTIE_NIET_TOEGESTAAN = 0;
      internal const UInt32 OPTIE_NIET_TOEGESTAAN_MASK = 0x00000001u;
      internal const UInt32 ECHTE_OPTIES_MASK = 0xFFFFFFFEu;


      /// <summary>
      /// BepaalGraphNodeExtensie hands out these two instances, so every node of one kind shares
      /// the same object.
      /// </summary>
      internal static readonly WcGrGraphNodeExtensie GraphNodeExtensie_KN = new WcGrGraphNodeExtensie(eWcGrApplicatieNodeType.KN);
      internal static readonly WcGrGraphNodeExtensie GraphNodeExtensie_SN = new WcGrGraphNodeExtensie(eWcGrApplicatieNodeType.SN);


      internal readonly eWcGrApplicatieNodeType ApplicatieNodeType;

      internal readonly sWcGrGraphInstantieElementStatus VerseNodeElementStatus;
      
      internal readonly TypeCode TypeCode;
      internal readonly byte ResultAantalBytes;

      internal readonly byte WaardeAantalBits;
      internal readonly byte WaardeGetMask; 
      internal readonly byte WaardeCheckMask;
      internal readonly byte WaardeWisMask;
      internal readonly byte WaardeUndefined;

      internal readonly byte MogelijkeWaardenAantalBits;
		internal readonly UInt32 MogelijkeWaardenGetMask;
		internal readonly UInt32 MogelijkeWaardenCheckMask;
		internal readonly UInt32 MogelijkeWaardenWisMask;
		internal readonly UInt32 MogelijkeWaardenUndefined;

      internal readonly byte WensWaardeAantalBits;
      internal readonly bool WensWaardeDeel2Gebruiken;
      internal readonly int WensWaardeShifterDeel1;
      internal readonly int WensWaardeShifterDeel2;
      internal readonly UInt32 WensWaardeWisMaskDeel1;
      internal readonly byte WensWaardeWisMaskDeel2;

      internal readonly int WensWaardeAantalBitsInDeel1;
      internal readonly byte MaxAantalKeuzes;




      /// <summary>
      /// Only KN and SN are handled; VD and VN reach the assertion in the default branch and leave
      /// the type-specific widths at zero.
      /// </summary>
      internal WcGrGraphNodeExtensie(eWcGrApplicatieNodeType ApplicatieNodeType)
      {
         int  WensWaardeAantalBitsInDeel2;

         this.ApplicatieNodeType = ApplicatieNodeType;

         switch (ApplicatieNodeType)
         {
            case eWcGrApplicatieNodeType.KN:
               this.TypeCode = TypeCode.UInt32;
               this.ResultAantalBytes = 4;
               this.WaardeAantalBits = 5;

					// deze mask is ook voor keuze maar bewust wel ZO 
					// want in het algemeen horen verschillende getallen bij SN en KN

					byte WaardeMask = (byte)((1 << this.WaardeAantalBits) - 1);
					// For KN the possible-values width becomes the mask value 31, not 5, so that
					// field takes bits 0 to 30 of a 32-bit word; MaxAantalKeuzes is also 31.
					this.MogelijkeWaardenAantalBits = WaardeMask;

					this.MaxAantalKeuzes = WaardeMask ;
               break;

            case eWcGrApplicatieNodeType.SN:
               this.TypeCode = TypeCode.UInt16;
               this.ResultAantalBytes = 2;
               this.WaardeAantalBits = 8;
					this.MogelijkeWaardenAantalBits = (byte)(this.WaardeAantalBits + 1);

					// For SN: an 8-bit value, 9 possible-value bits and at most 254 choices (256 -
					// 2).
					this.MaxAantalKeuzes = 
						(byte) ((1 << this.WaardeAantalBits) - 2);
               break;

            default:
               DhDbLog.LogAssert(false, "WG_GC_NE_CTR_APLNODTP1");
               break;
         }

         // Worked: KN gives value mask 0x1F and clear mask 0xE0, while SN gives 0xFF and 0x00.
         // Undefined is the all-ones value, 31 or 255.
         this.WaardeGetMask   = (byte)((1 << this.WaardeAantalBits) - 1);
         this.WaardeCheckMask = (byte)~this.WaardeGetMask;
         this.WaardeWisMask   = this.WaardeCheckMask;
         this.WaardeUndefined = this.WaardeGetMask; // Alle bits zetten.

			// Shifted as a long so a width of 31 or 32 does not overflow: KN gives 0x7FFFFFFF and
			// SN 0x1FF.
			this.MogelijkeWaardenGetMask = (UInt32)((1L << this.MogelijkeWaardenAantalBits) - 1L);
			this.MogelijkeWaardenCheckMask = ~this.MogelijkeWaardenGetMask;
			this.MogelijkeWaardenWisMask = this.MogelijkeWaardenCheckMask;
			this.MogelijkeWaardenUndefined = this.MogelijkeWaardenGetMask; // Alle bits zetten

         // Bits left above the possible values in the 32-bit word: 1 for KN and 23 for SN; the
         // assertion needs at least one.
         WensWaardeAantalBitsInDeel2 = 32 - this.MogelijkeWaardenAantalBits;
         DhDbLog.LogAssert(WensWaardeAantalBitsInDeel2 > 0, "WG_GC_NE_CTR_WWBTSDL1");

         // Also sets the wish width equal to the value width. The split is used when the wish bits
         // exceed the free top bits, which holds for KN (1 < 5) and not for SN (23 < 8 is false).
         this.WensWaardeDeel2Gebruiken = 
            WensWaardeAantalBitsInDeel2 < (this.WensWaardeAantalBits = this.WaardeAantalBits);

         if (this.WensWaardeDeel2Gebruiken)
         {
            // KN trace: 1 bit sits in the word at shift 31 (clear mask 0x7FFFFFFF), and the other
            // 4 bits sit in the top of a byte at shift 4 (clear mask 0x0F). The assertion limits
            // this rest to four bits, so the low four bits of that byte stay outside the wish
            // field.
            this.WensWaardeAantalBitsInDeel1   = (byte)WensWaardeAantalBitsInDeel2;
            this.WensWaardeShifterDeel1        = (int)(32 - this.WensWaardeAantalBitsInDeel1);
            this.WensWaardeWisMaskDeel1        = ~(UInt32)(((1 << this.WensWaardeAantalBitsInDeel1) - 1) << this.WensWaardeShifterDeel1);

            int WensWaardeAantalBitsInDeel1Copy    = WensWaardeAantalBitsInDeel1;
            int WensWaardeAantalBitsInDeel2_Rest   = WensWaardeAantalBits - WensWaardeAantalBitsInDeel1Copy;

            DhDbLog.LogAssert(WensWaardeAantalBitsInDeel2_Rest > 0, "WG_GC_NE_CTR_WWNBTDL21");

            DhDbLog.LogAssert(WensWaardeAantalBitsInDeel2_Rest + 4 <= 8, "WG_GC_NE_CTR_WWNBTDL22");

            this.WensWaardeShifterDeel2        = (int)(8 - WensWaardeAantalBitsInDeel2_Rest);
            this.WensWaardeWisMaskDeel2        = (byte)~(((1 << WensWaardeAantalBitsInDeel2_Rest) - 1) << this.WensWaardeShifterDeel2);
         }
         else
         {
            // SN trace: all 8 wish bits sit at shift 24 with clear mask 0x00FFFFFF; shift -1 and
            // clear mask 0xFF mark the byte part as unused.
            this.WensWaardeAantalBitsInDeel1   = WensWaardeAantalBits;  
            this.WensWaardeShifterDeel1        = (int)(32 - this.WensWaardeAantalBitsInDeel1);
            this.WensWaardeWisMaskDeel1        = ~(UInt32)(((1 << this.WensWaardeAantalBitsInDeel1) - 1) << this.WensWaardeShifterDeel1);
            this.WensWaardeShifterDeel2        = -1;
            this.WensWaardeWisMaskDeel2        = 0xFF;
         }

         // Marks are cleared first, then value and possible values are set to their undefined
         // patterns through this descriptor.
         this.VerseNodeElementStatus = new sWcGrGraphInstantieElementStatus();
         this.VerseNodeElementStatus.OnMarkeer();
         this.VerseNodeElementStatus.ZetWaarde(this.WaardeUndefined, this);
         this.VerseNodeElementStatus.ZetMogelijkeWaarden(this.MogelijkeWaardenUndefined, this);
         this.VerseNodeElementStatus.NextGraphInstantieIndex = 65534;
      }

		/// <summary>
		/// Maps by runtime type; an unknown node type fails the assertion and falls back to KN.
		/// </summary>
		internal static eWcGrApplicatieNodeType BepaalApplicatieNodeType(iWcGrApplicatieNode AplNode)
		{
			if (AplNode is WcGrKeuzeNode)
			{
				return eWcGrApplicatieNodeType.KN;
			}
			else if (AplNode is WcGrSetNode)
			{
				return eWcGrApplicatieNodeType.SN;
			}
			else
			{
				DhDbLog.LogAssert(false, "WG_GC_NE_BPLNDTP_APLNODTP");
				return eWcGrApplicatieNodeType.KN;
			}
		}
		/// <summary>
		/// Maps to the shared descriptors the same way; an unknown type fails the assertion and
		/// yields null.
		/// </summary>
		internal static WcGrGraphNodeExtensie BepaalGraphNodeExtensie(iWcGrApplicatieNode AplNode)
      {
			if (AplNode is WcGrKeuzeNode)
			{
				return WcGrGraphNodeExtensie.GraphNodeExtensie_KN;
			}
			else if (AplNode is WcGrSetNode)
			{
				return WcGrGraphNodeExtensie.GraphNodeExtensie_SN;
			}
			else
			{
				DhDbLog.LogAssert(false, "WG_GC_NE_BPLGNDE_APLNODTP");
				return null;
			}
		}
	}
}
