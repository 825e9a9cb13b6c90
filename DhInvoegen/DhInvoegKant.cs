/*
 * Holds one side of a frame insertion: its name, its insertion points in a local plane, the
 * frame-style type read from the model, and a solution type and margin that can be taken from
 * another side through GelijkAan. ZetBasisVlak sets the local plane, and BepaalInvoegPunten fills
 * the points from model placements and derives missing ones. BepaalBasisPunten merges these with
 * the shell's points, and BepaalVoorkantSpouwlat uses the result to find where the spouwlat front
 * may go. The virtual members are hooks; in this base they give no intermediair, no candidates and
 * a gap-only solution.
 */
using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhInvoegen
{
	public class DhInvoegKant
	{
		private string mNaam;

		/// <summary>
		/// When set, the Marge and Oplossing getters read from this side instead of the own fields,
		/// following the chain to a side with no GelijkAan; the setters still write the own fields,
		/// which stay hidden while the link exists.
		/// </summary>
		private DhInvoegKant mGelijkAan;

		private DhInvoegKant.OplossingsType mOplossing;

		private double mMarge;

		private DhInvoegPunten mInvoegPunten;

		private DhGeSegment mExtrusieSegment;

		private DhKozijnStijlInvoegTypeEnum mKozijnStijlType;

		private DhInvoegVerjonging mVerjonging;

		private DhInstantie mComplicerendeKnoop;

		private DhInstantie mKnooplijnOuder;

		public virtual DhGeTransformatie InvoegObjectTrans
		{
			get
			{
				return new DhGeTransformatie();
			}
		}

		public DhInstantie ComplicerendeKnoop
		{
			get
			{
				return this.mComplicerendeKnoop;
			}
			set
			{
				this.mComplicerendeKnoop = value;
			}
		}

		public DhInvoegPunten InvoegPunten
		{
			get
			{
				return this.mInvoegPunten;
			}
		}

		/// <summary>
		/// With no intermediair here, BepaalVoorkantSpouwlat returns NaN for a plain DhInvoegKant.
		/// </summary>
		public virtual DhInvoegIntermediair Intermediair
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// True only when the name starts with "Links"; the empty default name gives false.
		/// </summary>
		public bool IsLinks
		{
			get
			{
				return this.mNaam.StartsWith("Links");
			}
		}

		public DhInvoegKant GelijkAan
		{
			get
			{
				return this.mGelijkAan;
			}
			set
			{
				this.mGelijkAan = value;
			}
		}

		public double Marge
		{
			get
			{
				if (this.mGelijkAan == null)
				{
					return this.mMarge;
				}
				return this.mGelijkAan.Marge;
			}
			set
			{
				this.mMarge = value;
			}
		}

		public string Naam
		{
			get
			{
				return this.mNaam;
			}
			set
			{
				this.mNaam = value;
			}
		}

		public DhInstantie KnoopLijn
		{
			get
			{
				return this.mKnooplijnOuder;
			}
			set
			{
				this.mKnooplijnOuder = value;
			}
		}

		public DhInvoegKant.OplossingsType Oplossing
		{
			get
			{
				if (this.mGelijkAan == null)
				{
					return this.mOplossing;
				}
				return this.mGelijkAan.Oplossing;
			}
			set
			{
				this.mOplossing = value;
			}
		}

		public DhKozijnStijlInvoegTypeEnum KozijnStijlType
		{
			get
			{
				return this.mKozijnStijlType;
			}
			set
			{
				this.mKozijnStijlType = value;
			}
		}

		public DhGeSegment ExtrusieSegment
		{
			get
			{
				return this.mExtrusieSegment;
			}
		}

		public DhInvoegVerjonging Verjonging
		{
			get
			{
				return this.mVerjonging;
			}
		}

		public DhInvoegKant()
		{
			this.mNaam = "";
			this.mGelijkAan = null;
			this.MaakAlleenGatOplossing();
			this.mInvoegPunten = new DhInvoegPunten();
			this.mKozijnStijlType = DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
			this.mVerjonging = new DhInvoegVerjonging();
			this.mComplicerendeKnoop = null;
		}

		/// <summary>
		/// The first point of each type is copied into this side, and a second one is an error,
		/// except for PlaatsingKozijn, whose points, the first included, are all collected for the
		/// fallback below. Points already held before the call count as present, and error returns
		/// leave the points stored so far in place. The frame-style type comes from the
		/// KozijnStijlInvoegType text of placement points; when several carry a recognised code,
		/// the last one wins.
		/// </summary>
		public DhResultaat BepaalInvoegPunten(List<DhGeModelPlaatsing> Kandidaten, List<DhGeModelPlaatsing> AllePunten)
		{
			DhGePunten dhGePunten = new DhGePunten();
			foreach (DhGeModelPlaatsing kandidaten in Kandidaten)
			{
				InvoegPuntType invoegPuntType = DhInvoegPunten.VanCodeNaarType(kandidaten.Code);
				if (this.mInvoegPunten.GeefPunt(invoegPuntType) == null)
				{
					this.mInvoegPunten.ZetPunt(invoegPuntType, kandidaten.Punt.Copy() as DhGePunt);
				}
				else if (invoegPuntType != InvoegPuntType.PlaatsingKozijn)
				{
					return new DhResultaat(string.Concat("Dubbel invoegpunt in invoeging ", this.mNaam, " met code Plaatsing.Code"));
				}
				if (invoegPuntType == InvoegPuntType.PlaatsingKozijn)
				{
					dhGePunten.Add(kandidaten.Punt);
					string str = kandidaten.GeefTekstWaarde("KozijnStijlInvoegType");
					if (!string.IsNullOrEmpty(str))
					{
						DhKozijnStijlInvoegTypeEnum? nullable = DhKozijnProfielKaderPlaatsing.VanCodeNaarInvoegType(str);
						if (nullable.HasValue)
						{
							this.mKozijnStijlType = nullable.Value;
						}
					}
				}
			}
			if (this.mInvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn) == null)
			{
				return new DhResultaat(string.Concat("Geen plaatsingspunt kozijn in invoeging ", this.mNaam));
			}
			// With no BeginAftimmerlat, at least two placement points are needed: the lowest y
			// becomes PlaatsingKozijn and the highest becomes BeginAftimmerlat. Example: points at
			// y=10 and y=80 give PlaatsingKozijn y=10 and BeginAftimmerlat y=80, while points
			// within tolerance of each other are rejected. On ties the earliest point is kept.
			if (this.mInvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat) == null)
			{
				if (dhGePunten.Count <= 1)
				{
					return new DhResultaat(string.Concat("Geen begin aftimmerlat in kozijn in invoeging ", this.mNaam));
				}
				DhGePunt laagste = dhGePunten[0];
				DhGePunt hoogste = dhGePunten[0];
				foreach (DhGePunt punt in dhGePunten)
				{
					if (punt.y < laagste.y)
					{
						laagste = punt;
					}
					if (punt.y <= hoogste.y)
					{
						continue;
					}
					hoogste = punt;
				}
				if (Math.Abs(hoogste.y - laagste.y) < DhGePunt.PuntTolerantie)
				{
					return new DhResultaat(string.Concat("Geen begin aftimmerlat in kozijn in invoeging ", this.mNaam));
				}
				this.mInvoegPunten.ZetPunt(InvoegPuntType.PlaatsingKozijn, laagste.Copy() as DhGePunt);
				this.mInvoegPunten.ZetPunt(InvoegPuntType.BeginAftimmerlat, hoogste.Copy() as DhGePunt);
			}
			// A missing AansluitingKozijn defaults to a copy of PlaatsingKozijn; if any placement
			// in AllePunten (not only the candidates) has the matching code, compared
			// case-insensitively, the first one supplies the y while x and z stay those of the
			// placement point.
			if (this.mInvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn) == null)
			{
				DhGePunt plaatsingKozijn = this.mInvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
				DhGePunt aansluiting = new DhGePunt(plaatsingKozijn);
				DhGeModelPlaatsing dhGeModelPlaatsing = (
					from p in AllePunten
					where p.Code.ToLower() == DhInvoegPunten.VanTypeNaarCode(InvoegPuntType.AansluitingKozijn).ToLower()
					select p).FirstOrDefault<DhGeModelPlaatsing>();
				if (dhGeModelPlaatsing != null)
				{
					aansluiting = new DhGePunt(plaatsingKozijn.x, dhGeModelPlaatsing.Punt.y, plaatsingKozijn.z);
				}
				this.mInvoegPunten.ZetPunt(InvoegPuntType.AansluitingKozijn, aansluiting);
			}
			return new DhResultaat();
		}

		/// <summary>
		/// The result uses this side's local plane, so ZetBasisVlak must have run first. Shell
		/// points are taken over before this side's own points, which are moved by NeggeMaat along
		/// y.
		/// </summary>
		public DhInvoegPunten BepaalBasisPunten(DhInvoeging Invoeging)
		{
			DhInvoegPunten dhInvoegPunt = new DhInvoegPunten()
			{
				LokaalStelsel = this.mInvoegPunten.LokaalStelsel
			};
			dhInvoegPunt.NeemOver(Invoeging.Schil.InvoegPunten);
			DhGeTransformatie dhGeTransformatie = new DhGeTransformatie();
			dhGeTransformatie.Verplaats(new DhGePunt(0, Invoeging.NeggeMaat, 0));
			dhInvoegPunt.NeemOver(this.mInvoegPunten, dhGeTransformatie);
			return dhInvoegPunt;
		}

		/// <summary>
		/// Works on y values of the merged basis points. The out interval is reset at entry, so
		/// every NaN return leaves it fresh. The gap-only test reads the own field, not the
		/// Oplossing property, so a GelijkAan link does not change it. BinnenkantBuitenblad and
		/// ReferentievlakKozijn are dereferenced without a null check and must be present;
		/// BuitenkantBinnenblad may be absent.
		/// </summary>
		public double BepaalVoorkantSpouwlat(DhInvoeging Invoeging, out DhBereikInterval Interval)
		{
			Interval = new DhBereikInterval();
			double num = double.NaN;
			DhInvoegPunten dhInvoegPunt = this.BepaalBasisOplossingsPunten(Invoeging);
			if (this.mOplossing == DhInvoegKant.OplossingsType.AlleenGat)
			{
				return num;
			}
			if (this.Intermediair == null)
			{
				return num;
			}
			if (this.Intermediair.InvoegPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat) == null)
			{
				return num;
			}
			double afstandVoorkantSpouwlatBinnenkantBuitenblad = this.Intermediair.AfstandVoorkantSpouwlatBinnenkantBuitenblad;
			DhGePunt binnenkantBuitenblad = dhInvoegPunt.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
			DhGePunt buitenkantBinnenblad = dhInvoegPunt.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
			DhGePunt plaatsingKozijn = dhInvoegPunt.GeefPunt(InvoegPuntType.PlaatsingKozijn);
			DhGePunt aansluitingKozijn = dhInvoegPunt.GeefPunt(InvoegPuntType.AansluitingKozijn);
			DhGePunt beginAftimmerlat = dhInvoegPunt.GeefPunt(InvoegPuntType.BeginAftimmerlat);
			Interval.Minimum = binnenkantBuitenblad.y + afstandVoorkantSpouwlatBinnenkantBuitenblad;
			DhKozijnStijlInvoegTypeEnum dhKozijnStijlInvoegTypeEnum = this.mKozijnStijlType;
			// Example for Inmetsel: BinnenkantBuitenblad y=0 with a distance of 20 gives minimum
			// 20; AansluitingKozijn y=100 lies beyond 0 + 32, so PlaatsingKozijn y=5 raises the
			// minimum to 35 and the maximum becomes 100 − 22 = 78. Styles not listed here set no
			// maximum.
			switch (dhKozijnStijlInvoegTypeEnum)
			{
				case DhKozijnStijlInvoegTypeEnum.StijlInmetsel:
				case DhKozijnStijlInvoegTypeEnum.StijlNBvT:
				case DhKozijnStijlInvoegTypeEnum.StijlDeVries:
				{
					if (aansluitingKozijn.y <= binnenkantBuitenblad.y + 32)
					{
						Interval.Maximum = beginAftimmerlat.y - 22;
					}
					else
					{
						if (plaatsingKozijn.y + 30 > (double)Interval.Minimum)
						{
							Interval.Minimum = plaatsingKozijn.y + 30;
						}
						Interval.Maximum = aansluitingKozijn.y - 22;
					}
					break;
				}
				case DhKozijnStijlInvoegTypeEnum.StijlMontage:
				{
					if (aansluitingKozijn.y + 40 > (double)Interval.Minimum)
					{
						Interval.Minimum = aansluitingKozijn.y + 40;
					}
					if (buitenkantBinnenblad != null)
					{
						Interval.Maximum = buitenkantBinnenblad.y - 25;
					}
					break;
				}
			}
			DhGePunt referentievlakKozijn = dhInvoegPunt.GeefPunt(InvoegPuntType.ReferentievlakKozijn);
			// With lead, DeVries keeps the minimum at least 45 beyond the frame placement, and
			// every other style keeps it at least 30 beyond the frame reference plane.
			if (this.Intermediair.MetLood)
			{
				if (this.mKozijnStijlType != DhKozijnStijlInvoegTypeEnum.StijlDeVries)
				{
					if ((double)Interval.Minimum < referentievlakKozijn.y + 30)
					{
						Interval.Minimum = referentievlakKozijn.y + 30;
					}
				}
				else if ((double)Interval.Minimum < plaatsingKozijn.y + 45)
				{
					Interval.Minimum = plaatsingKozijn.y + 45;
				}
			}
			// The minimum is the fallback answer, and the point at the inner-leaf distance
			// replaces it when the interval accepts that value. Continuing the example without
			// lead, BuitenkantBinnenblad y=120 with distance 60 gives 60, which lies between 35
			// and 78.
			num = (double)Interval.Minimum;
			double afstandVoorkantSpouwlatBuitenkantBinnenblad = this.Intermediair.AfstandVoorkantSpouwlatBuitenkantBinnenblad;
			if (!double.IsNaN(afstandVoorkantSpouwlatBuitenkantBinnenblad) && buitenkantBinnenblad != null)
			{
				double y = buitenkantBinnenblad.y - afstandVoorkantSpouwlatBuitenkantBinnenblad;
				if (Interval.VoldoetWaarde(y, eItemWaardeType.DhDouble))
				{
					num = y;
				}
			}
			// Everything is returned relative to ReferentievlakKozijn: with it at y=10 the example
			// interval becomes 25 to 68 and the result becomes 50.
			Interval.Minimum = (double)Interval.Minimum - referentievlakKozijn.y;
			if (Interval.Maximum != null)
			{
				Interval.Maximum = (double)Interval.Maximum - referentievlakKozijn.y;
			}
			num = num - referentievlakKozijn.y;
			return num;
		}

		/// <summary>
		/// Half the y span from PlaatsingKozijn to BeginAftimmerlat in this side's own points, an
		/// offset rather than a coordinate: y=10 and y=80 give 35. Both points must be present.
		/// </summary>
		public double GeefMidden()
		{
			DhGePunt beginAftimmerlat = this.mInvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat);
			DhGePunt plaatsingKozijn = this.mInvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
			return (beginAftimmerlat.y - plaatsingKozijn.y) / 2;
		}

		/// <summary>
		/// Goes through the Oplossing and Marge properties, so a linked side's values apply; any
		/// other solution type gives 0.
		/// </summary>
		public double GeefGatMarge()
		{
			if (this.Oplossing == DhInvoegKant.OplossingsType.AlleenGat)
			{
				return this.Marge;
			}
			return 0;
		}

		public virtual List<DhInvoegStatus> GeefGeschikteIntermediairs(DhInvoeging Invoeging)
		{
			return new List<DhInvoegStatus>();
		}

		public virtual DhInvoegPunten BepaalBasisOplossingsPunten(DhInvoeging Invoeging)
		{
			return this.BepaalBasisPunten(Invoeging);
		}

		public virtual DhInvoegPunten BepaalOplossingsPunten(DhInvoeging Invoeging)
		{
			return this.BepaalBasisPunten(Invoeging);
		}

		/// <summary>
		/// Also sets the constructor's initial state and serves as the base reset used by
		/// MaakStandaardOplossing.
		/// </summary>
		public void MaakAlleenGatOplossing()
		{
			this.mOplossing = DhInvoegKant.OplossingsType.AlleenGat;
			this.mMarge = 0;
		}

		public virtual void VerwerkOplossing(DhInvoeging Invoeging)
		{
		}

		/// <summary>
		/// The base ignores the interval and returns the given distance unchanged after falling
		/// back to a gap-only solution.
		/// </summary>
		public virtual double MaakStandaardOplossing(DhInvoeging Invoeging, ref DhBereikInterval IntervalVoorkantSpouwlatTotReferentieVlakKozijn, double AfstandVoorkantSpouwlatTotReferentieVlakKozijn)
		{
			this.MaakAlleenGatOplossing();
			return AfstandVoorkantSpouwlatTotReferentieVlakKozijn;
		}

		public virtual bool IsValideOplossing(DhInvoeging Invoeging, double AfstandVoorkantSpouwlatTotReferentieVlakKozijn)
		{
			return true;
		}

		/// <summary>
		/// Merges into the existing point set instead of replacing it, so the object returned by
		/// InvoegPunten stays the same.
		/// </summary>
		public void ZetInvoegPunten(DhInvoegPunten Punten)
		{
			this.mInvoegPunten.NeemOver(Punten);
		}

		/// <summary>
		/// Must run before BepaalBasisPunten, which copies LokaalStelsel from this point set.
		/// </summary>
		public void ZetBasisVlak(DhGeBasisVlakPlat BasisVlak, DhGeSegment _ExtrusieSegment)
		{
			this.mInvoegPunten.LokaalStelsel = BasisVlak;
			this.mExtrusieSegment = _ExtrusieSegment;
		}

		public virtual void LeesKant(DhInstantie Aansluiting)
		{
		}

		public virtual void VoegGeometrieToe(DhGeGeometrie Container, DhInvoeging Invoeging, DhInvoegPunten OplossingsPunten)
		{
		}

		public enum OplossingsType
		{
			AlleenGat,
			Bestaand,
			Aangepast
		}
	}
}
