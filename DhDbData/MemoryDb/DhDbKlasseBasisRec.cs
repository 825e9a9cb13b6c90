using DorviNo;
using System;

namespace DhDbData.MemoryDb
{
	/// <summary>
	/// Class metadata: links an object type (BOT) to its sub-object types (DOT) through back and
	/// forward references.
	/// </summary>
	internal class DhDbKlasseBasisRec
	{
		internal int VolgNrInKlasseType = -1;
		internal Guid Id;
		internal string AfbeeldNaam;

		internal DhDbKlasseType KlasseType;
		internal byte AantDeelobjectTypen;
		internal DhDbDeelobjectType DeelobjectType;

		internal byte DotInBotItemIdVolgNr = 255;
		internal byte VolgNrInBotVoorTonen = 255;

		internal DhDbKlasseEnum KlasseEnum;
		internal DhDbKlasseEnum BotKlasseEnum;

		internal string NaamAfkorting;

		internal Guid DeelobjectItemGuid;

		// een BOT/DOT-klasse kent een lopende-pointer naar de bijbehorende basis-klasse
		internal DhDbKlasseBasisRec BotKlasseBasisRec;

		// een BOT-klasse kent lopende-pointer naar elke bijbehorende basis-DOT-klassen
		internal DhDbKlasseBasisRec[] OmvatDeelobjectBasisKlassen;

		// een BOT-klasse kent lopende pointer naar shallow-copy met omvat-deelobject gesorteerd in eboEvalOrder
		internal DhDbKlasseBasisRec[] OmvatDeelobjectBasisKlassenEboEvalOrder;

		// een BOT-klasse kent permutatie van dotIndexen die een eerste kans hebben gekregen: KmDot zit in [0] !
		// symmetrie verlies: een eboKlas (met hierin deze objTyp.rec) bevat alleen nog deelObjecten van het betreffende type in
		// het juiste aantal, maar NIET persé op de dot-volgnr-in-BOT-positie behorende bij deelobjectItem(DOT)Guid !!
		internal int[] DotPermutatieKmEerst;

		/// <summary>
		/// At most one per BOT. A second Kenmerk DOT trips the assert in the constructor.
		/// </summary>
		internal DhDbKlasseBasisRec KenmerkDot;

		internal DhDbKlasseBasisRec GroepsKenmerkDot;

		internal DhDbKlasseBasisRec SoortDotVoorEigZoeken;

		internal DhDbZoekApi.sDhDbBotVerzameling BotNaarBotZoekOvergangenUp;
		internal DhDbZoekApi.sDhDbBotVerzameling BotNaarBotZoekOvergangenDown;

		// constructor die een bestaande plaats in de verzameling kan innemen
		internal DhDbKlasseBasisRec( DhDbObjectType Klas )
		{
			DhDbLog.LogAssert( !string.IsNullOrEmpty( Klas.AfbeeldNaam ), "MDBKLASBRC_CTROBJTP_NOAFBNAM" );
			DhDbLog.LogAssert( !string.IsNullOrEmpty( Klas.Afkorting ), "MDBKLASBRC_CTROBJTP_NOAFKO" );
			Id = Klas.KlasseId;
			AfbeeldNaam = Klas.AfbeeldNaam;
			KlasseEnum = Klas.KlasseEnum;
			KlasseType = Klas.DbKlasseType;
			NaamAfkorting = Klas.Afkorting;

			DeelobjectItemGuid = Klas.DeelobjectItemGuid;

			if ( KlasseType == DhDbKlasseType.Deelobject )
			{
				DeelobjectType = Klas.DbDeelobjectType;
				DotInBotItemIdVolgNr = ( byte )Klas.DotInBotItemIdVolgNr;
				VolgNrInBotVoorTonen = ( byte )Klas.VolgNrInBOT;

				DhDbObjectType BotKlas = AldeRenDictionary.ObjectType( Klas.BOTIndex );
				BotKlasseEnum = BotKlas.KlasseEnum;

				BotKlasseBasisRec = DhDbKlasseSet.VerzamelingBasis[ ( int ) BotKlasseEnum ];
				DhDbLog.LogAssert( ( BotKlasseBasisRec != null ), "MDBKLASBRC_CTROBJTP_NOTEXST" );
				// Each DotInBotItemIdVolgNr slot may be filled only once. A duplicate number is
				// asserted.
				DhDbLog.LogAssert( BotKlasseBasisRec.OmvatDeelobjectBasisKlassen[ DotInBotItemIdVolgNr ] == null, "MDBKLASBRC_CTROBJTP_PLEKBZT" );
				BotKlasseBasisRec.OmvatDeelobjectBasisKlassen[ DotInBotItemIdVolgNr ] = this;

				if ( DeelobjectType == DhDbDeelobjectType.Kenmerk )
				{
					DhDbLog.LogAssert( BotKlasseBasisRec.KenmerkDot == null, "MDBKLASBRC_CTROBJTP_BOT2KDOTS" );
					BotKlasseBasisRec.KenmerkDot = this;

					// de permutatie van dot-index-in-Bot-tonen-als-Dot-van-Bron hier effectueren (beperkt tot KMD, zie toelichting bij DhDbObjectType)
					if ( DotInBotItemIdVolgNr != 0 )
					{
						BotKlasseBasisRec.DotPermutatieKmEerst[ DotInBotItemIdVolgNr ] = 0;
						BotKlasseBasisRec.DotPermutatieKmEerst[ 0 ] = DotInBotItemIdVolgNr;
					}
				}
				else if ( DeelobjectType == DhDbDeelobjectType.GroepsKenmerk )
				{
					DhDbLog.LogAssert( BotKlasseBasisRec.GroepsKenmerkDot == null, "MDBKLASBRC_CTROBJTP_BOT2GDOTS" );
					BotKlasseBasisRec.GroepsKenmerkDot = this;
				}
				// Runs for any DOT type, independent of the Kenmerk/Groepskenmerk branches above.
				if ( KlasseEnum == BotKlas.SoortDotVoorEigZoeken )
				{
					DhDbLog.LogAssert( BotKlasseBasisRec.SoortDotVoorEigZoeken == null, "MDBKLASBRC_CTROBJTP_BOT2SODOS" );
					BotKlasseBasisRec.SoortDotVoorEigZoeken = this;
				}
			}
			else
			{
				DeelobjectType = DhDbDeelobjectType.Onbepaald;
				DotInBotItemIdVolgNr = 255;
				VolgNrInBotVoorTonen = 255;

				BotKlasseEnum = DhDbKlasseEnum.Geen;
				BotKlasseBasisRec = null;
			}

			// The arrays are sized from AantalDots, so DotInBotItemIdVolgNr values of the DOTs
			// must be below it.
			if ( KlasseType == DhDbKlasseType.Bouwobject )
			{
				AantDeelobjectTypen = ( byte )Klas.AantalDots;
				OmvatDeelobjectBasisKlassen = new DhDbKlasseBasisRec[ AantDeelobjectTypen ];
				OmvatDeelobjectBasisKlassenEboEvalOrder = new DhDbKlasseBasisRec[ AantDeelobjectTypen ];
				DotPermutatieKmEerst = new int[ AantDeelobjectTypen ];
				DhDbAlgObjectRec.ZetDefaultPermutatie( DotPermutatieKmEerst );
			}
		}

		internal bool HeeftInSjabloonEenBronReferentie
		{
			get { return ( DeelobjectType == DhDbDeelobjectType.Kenmerk ); }
		}
	}
}
