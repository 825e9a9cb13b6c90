/*
 * Collects formula-driven point transformations, lets their formula variables be set, evaluates
 * every formula once, and then moves points and circular-arc end points with the results. There
 * are five kinds of transformation: stretch, scale, rotation, radius and rounding. The motor has a
 * setup phase and an apply phase. The Initialiseer* methods and ZetWaardeVoorVariabele work only
 * before Evalueer succeeds. RekPunt and RekSegment change geometry only after it succeeds.
 * Variables with the same name in different formulas share one upper-case dictionary key, so one
 * assigned value fills all of them. Optional buffer and rounding sessions, opened by the Start*
 * methods and closed by the Einde* methods, hold per-run point mappings and corner roundings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

using LorsaLin;
using DhEval;

namespace DhGeometrie
{
	/// <summary>
	/// mIsGeEvalueerd divides the object's life into its two phases. The transformation list, the
	/// variable index and the error list are shared by every public call.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhGeParameterMotor : DhGeObject
	{
		/// <summary>
		/// Direction indices are stored as RichtingIndex and used to index one coordinate of a
		/// DhGePunt.
		/// </summary>
		private const int X_RICHTING = 0;
		private const int Y_RICHTING = 1;
		private const int Z_RICHTING = 2;
		/// <summary>
		/// Serves as a tolerance on coordinates, on squared distances from Afstand2, and squared
		/// again (1e-12) for squared lengths.
		/// </summary>
		private const double EPSILON = 1.0E-6;
		/// <summary>
		/// Only a successful Evalueer sets this, and nothing in this class clears it, so a motor is
		/// evaluated at most once.
		/// </summary>
		private bool mIsGeEvalueerd;
		/// <summary>
		/// mBufferVan and mBufferNaar are parallel lists, so the point at index i in mBufferVan
		/// maps to the point at index i in mBufferNaar. A null mBufferVan means no buffering
		/// session is open.
		/// </summary>
		private DhGePunten mBufferVan;
		private DhGePunten mBufferNaar;
		/// <summary>
		/// Left null by the constructor, so AfrondenBezig is false until StartAfronden is called.
		/// </summary>
		private DhGeAfrondingen mAfrondingen;
		/// <summary>
		/// This class only stores the flag and exposes it; it defaults to true.
		/// </summary>
		private bool mPolylijnenOpschonen;
		/// <summary>
		/// Each Heeft* flag turns true once a transformation of its kind has parsed and been added.
		/// Rejected formulas leave the flag untouched.
		/// </summary>
		private bool mHeeftRekpunten;
		private bool mHeeftSchaalpunten;
		private bool mHeeftRotatiepunten;
		private bool mHeeftStraalpunten;
		private bool mHeeftAfrondingspunten;
		/// <summary>
		/// Transformations are kept in the order they were added, and every transforming loop walks
		/// the list from the end to the start.
		/// </summary>
		private readonly List<DhGeParameterTransformatie> mPrmTransLijst;
		/// <summary>
		/// Keys are the upper-cased variable names. Each list holds every variable instance with
		/// that name across all formulas.
		/// </summary>
		private readonly Dictionary<string, List<DhBasisVariabele>> mVariabelen;
		/// <summary>
		/// Collects messages from rejected formulas, missing variable values and failed
		/// evaluations. Messages are never removed, so repeated Evalueer attempts add to the list.
		/// </summary>
		private readonly List<string> mFouten;

		public DhGeParameterMotor()
		{
			mIsGeEvalueerd = false;
			mBufferVan = null;
			mBufferNaar = null;
			mPolylijnenOpschonen = true;
			mHeeftRekpunten = false;
			mHeeftSchaalpunten = false;
			mHeeftRotatiepunten = false;
			mHeeftStraalpunten = false;
			mHeeftAfrondingspunten = false;
			mPrmTransLijst = new List<DhGeParameterTransformatie>();
			mVariabelen = new Dictionary<string, List<DhBasisVariabele>>();
			mFouten = new List<string>();
		}

		public override string TypeNaam
		{
			get { return "Parameter motor"; }
		}

		public bool PolylijnenOpschonen
		{
			get { return mPolylijnenOpschonen; }
			set { mPolylijnenOpschonen = value; }
		}

		public bool HeeftRekpunten
		{
			get { return mHeeftRekpunten; }
		}
		public bool HeeftSchaalpunten
		{
			get { return mHeeftSchaalpunten; }
		}
		public bool HeefRotatiepunten
		{
			get { return mHeeftRotatiepunten; }
		}
		public bool HeeftStraalpunten
		{
			get { return mHeeftStraalpunten; }
		}
		public bool HeeftAfrondingspunten
		{
			get { return mHeeftAfrondingspunten; }
		}
		/// <summary>
		/// True until at least one transformation has been accepted. Calls that were refused or
		/// failed do not count.
		/// </summary>
		public bool IsLeeg
		{
			get
			{
				return !(mHeeftRekpunten || mHeeftSchaalpunten || mHeeftRotatiepunten || mHeeftStraalpunten || mHeeftAfrondingspunten);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeParameterMotor");

			Console.Write("Geëvalueerd: ");
			Console.WriteLine(mIsGeEvalueerd);
			base.Dump();
		}

		/// <summary>
		/// Every Initialiseer* method refuses with false once the motor has been evaluated.
		/// Otherwise it passes its axis index and formula to the matching Voeg*Toe method, whose
		/// boolean result it returns.
		/// </summary>
		public bool InitaliseerParamPuntX(DhGePunt punt, string formuleX, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegRekpuntToe(X_RICHTING, punt, formuleX, bereik);
		}

		public bool InitaliseerParamPuntY(DhGePunt punt, string formuleY, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegRekpuntToe(Y_RICHTING, punt, formuleY, bereik);
		}

		public bool InitaliseerParamPuntZ(DhGePunt punt, string formuleZ, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegRekpuntToe(Z_RICHTING, punt, formuleZ, bereik);
		}

		/// <summary>
		/// Registers a radius transformation; TransformeerCirkelboog later matches its position
		/// against an arc centre.
		/// </summary>
		public bool InitaliseerParamPuntBoog(DhGePunt punt, string formule, DhGeRichting normaal)
		{
			if (mIsGeEvalueerd) return false;

			return VoegStraalpuntToe(punt, formule, normaal);
		}

		/// <summary>
		/// Registers a rotation. The corners ll and ur span the box in which points must lie to be
		/// rotated.
		/// </summary>
		public bool InitaliseerParamPuntHoek(DhGePunt punt, string formule, DhGePunt ll, DhGePunt ur, DhGeRichting normaal)
		{
			if (mIsGeEvalueerd) return false;

			return VoegRotatiepuntToe(punt, formule, new DhGeBoundingBox(ll, ur), normaal);
		}

		public bool InitaliseerParamPuntAfronding(DhGePunt punt, string formule, DhGeRichting normaal)
		{
			if (mIsGeEvalueerd) return false;

			return VoegAfrondingspuntToe(punt, formule, normaal);
		}

		public bool InitaliseerSchaalPuntX(DhGePunt punt, string formuleX, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegSchaalpuntToe(X_RICHTING, punt, formuleX, bereik);
		}

		public bool InitaliseerSchaalPuntY(DhGePunt punt, string formuleY, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegSchaalpuntToe(Y_RICHTING, punt, formuleY, bereik);
		}

		public bool InitaliseerSchaalPuntZ(DhGePunt punt, string formuleZ, double bereik)
		{
			if (mIsGeEvalueerd) return false;

			return VoegSchaalpuntToe(Z_RICHTING, punt, formuleZ, bereik);
		}

		/// <summary>
		/// Names are matched case-insensitively. A name that no formula uses is ignored and still
		/// gives true.
		/// </summary>
		public bool ZetWaardeVoorVariabele(string naam, double waarde)
		{
			if (mIsGeEvalueerd) return false;

			return VulFormuleVariabeleIn(naam, waarde);
		}

		/// <summary>
		/// A failed attempt leaves the motor unevaluated, so missing values can be set and Evalueer
		/// called again. Once it has succeeded, later calls return false.
		/// </summary>
		public bool Evalueer()
		{
			if (mIsGeEvalueerd) return false;

			bool isKlaar = PrepareerMotor();
			if (isKlaar)
			{
				mIsGeEvalueerd = true;
			}
			return isKlaar;
		}

		/// <summary>
		/// Before evaluation this returns an unchanged new point. After evaluation it applies
		/// scale, stretch and rotation transformations.
		/// </summary>
		public DhGePunt RekPunt(DhGePunt inPunt)
		{
			if (!mIsGeEvalueerd) return new DhGePunt(inPunt);

			return TransformeerPunt(inPunt, false);
		}

		/// <summary>
		/// Moves only the arc end points, using a radius transformation centred on cen. It returns
		/// false, with unchanged copies, when the motor is unevaluated or no radius point applies.
		/// </summary>
		public bool RekSegment(DhGePunt sPoint, DhGePunt ePoint, DhGePunt cen, out DhGePunt newStart, out DhGePunt newEnd)
		{
			if (!mIsGeEvalueerd)
			{
				newStart = new DhGePunt(sPoint);
				newEnd = new DhGePunt(ePoint);
				return false;
			}
			return TransformeerCirkelboog(sPoint, ePoint, cen, out newStart, out newEnd);
		}

		/// <summary>
		/// Gives one message per line, or an empty string when no errors were recorded.
		/// </summary>
		public string GeefFoutmelding()
		{
			return String.Join(Environment.NewLine, mFouten);
		}

		/// <summary>
		/// Starting again discards any pairs recorded so far.
		/// </summary>
		public void StartBufferen()
		{
			mBufferVan = new DhGePunten();
			mBufferNaar = new DhGePunten();
		}
		public void EindeBufferen()
		{
			mBufferVan = null;
			mBufferNaar = null;
		}
		public bool BufferenBezig()
		{
			return mBufferVan != null;
		}
		/// <summary>
		/// mBufferVan is dereferenced directly, so call this only between StartBufferen and
		/// EindeBufferen. Returns the mapped point, or null when PuntVan is not found.
		/// </summary>
		public DhGePunt IndexOfBuffer(DhGePunt PuntVan)
		{
			int index = mBufferVan.IndexOf(PuntVan);
			if (index < 0) return null;

			return mBufferNaar[index];
		}
		/// <summary>
		/// Stores the result of Copy() on both points at the same index, which keeps the two lists
		/// aligned for IndexOfBuffer.
		/// </summary>
		public void AddBuffer(DhGePunt PuntVan, DhGePunt PuntNaar)
		{
			mBufferVan.Add((DhGePunt)PuntVan.Copy());
			mBufferNaar.Add((DhGePunt)PuntNaar.Copy());
		}

		public void StartAfronden()
		{
			mAfrondingen = new DhGeAfrondingen();
		}
		public void EindeAfronden()
		{
			mAfrondingen = null;
		}
		public bool AfrondenBezig()
		{
			return mAfrondingen != null;
		}
		/// <summary>
		/// Like IndexOfBuffer, this needs an open session because mAfrondingen is used without a
		/// null check.
		/// </summary>
		public DhGeAfronding IndexOfAfronding(DhGePunt Punt)
		{
			int index = mAfrondingen.IndexOf(Punt);
			if (index < 0) return null;
			return mAfrondingen[index];
		}
		public void AddAfronding(DhGeAfronding Afronding)
		{
			mAfrondingen.Add(Afronding);
		}
		/// <summary>
		/// Rounds the corner where Segment1 ends and Segment2 starts. A corner is rounded only when
		/// their directions are not parallel, judged by the squared length of their UitProduct
		/// against HoekTolerantie2. MaakAfrondingsruimte then trims both segments and supplies a
		/// centre, and the arc runs from the new end of Segment1 to the new start of Segment2 with
		/// the product as its normal. An invalid arc returns null at once. When no arc is made
		/// during a rounding session, Segment1 is passed to OnderzoekSegment instead.
		/// </summary>
		public DhGeBoogSegment RondAf(DhGeLijnSegment Segment1, DhGeLijnSegment Segment2)
		{
			DhGeBoogSegment afrondenBoog = null;
			DhGeRichting richting1 = Segment1.GeefEindRichting();
			richting1.Normaliseer();
			DhGeRichting richting2 = Segment2.GeefStartRichting();
			richting2.Normaliseer();
			DhGeRichting product = richting1.UitProduct(richting2);
			if (product.Lengte2() > DhGeRichting.HoekTolerantie2)
			{
				// This copy must be taken before MaakAfrondingsruimte overwrites
				// Segment1.EindPunt, because the recorded rounding is looked up by the original
				// corner point.
				DhGePunt orgEind = new DhGePunt(Segment1.EindPunt);
				DhGePunt center;
				if (MaakAfrondingsruimte(Segment1, Segment2, out center))
				{
					afrondenBoog = new DhGeBoogSegment(Segment1.EindPunt, Segment2.BeginPunt, center, product);
					if (DhGeBoogSegment.IsValide(afrondenBoog.BeginPunt, afrondenBoog.TussenPunt, afrondenBoog.EindPunt))
					{
						if (AfrondenBezig())
						{
							DhGeAfronding modelAfronding = IndexOfAfronding(orgEind);
							if (modelAfronding != null) modelAfronding.Boog = afrondenBoog;
						}
					}
					else
					{ // Fout
						return null;
					}
				}
			}
			if ((afrondenBoog == null) && (this.AfrondenBezig()))
			{
				mAfrondingen.OnderzoekSegment(Segment1);
			}
			return afrondenBoog;
		}
		/// <summary>
		/// Replaces each recorded rounding point with its transformed position from RekPunt, so the
		/// stored corners are in the transformed coordinates afterwards. Needs an open rounding
		/// session.
		/// </summary>
		public void ParametriseerAfrondingen()
		{
			for (int i = 0; i < mAfrondingen.Count; i++)
			{
				DhGePunt rekpunt = this.RekPunt(mAfrondingen[i].Punt);
				mAfrondingen[i].Punt = rekpunt;
			}
		}
		/// <summary>
		/// Retries only the roundings that have no arc yet but do have a second candidate line and
		/// a connected rounding. RondAf may still return null here, which leaves Boog empty.
		/// </summary>
		public void VerwerkAfrondingen()
		{
			for (int i = 0; i < mAfrondingen.Count; i++)
			{
				DhGeAfronding afronding = mAfrondingen[i];
				if ((afronding.Boog == null) &&
					(afronding.KandidaatLijn2 != null) &&
					(afronding.VerbondenMet != null))
				{
					afronding.Boog = RondAf(afronding.KandidaatLijn1, afronding.KandidaatLijn2);
				}
			}
		}
		/// <summary>
		/// For each rounding whose own arc, connected rounding, connected arc and related surface
		/// all exist, this builds a curved face bounded by a closed polygon. The polygon is the
		/// rounding arc, a line to the nearer end of the connected arc, that arc, and a closing
		/// edge. A face whose surface has a DhGe2DElement parent becomes a new element in the
		/// returned collection. Any other face goes straight into the grandparent polyvlak.
		/// </summary>
		public DhGeElementen MaakAfrondVlakken()
		{
			DhGeElementen toeTeVoegenElementen = new DhGeElementen();
			for (int i = 0; i < mAfrondingen.Count; i++)
			{
				DhGeAfronding afronding = mAfrondingen[i];

				if ((afronding.Boog != null) &&
					(afronding.VerbondenMet != null) &&
					(afronding.VerbondenMet.Boog != null) &&
					(afronding.VerwantOppervlak != null))
				{
					DhGeOppervlak toeTeVoegenVlak = new DhGeOppervlak();
					DhGeBasisVlakGekromd vlakKnik = new DhGeBasisVlakGekromd(afronding.Boog);
					toeTeVoegenVlak.BasisVlak = vlakKnik;
					DhGePolygoon rondPolygoon = new DhGePolygoon(afronding.Boog);

					DhGeBoogSegment afrondingVolgendeBoog = afronding.VerbondenMet.Boog;
					// Afstand2 gives squared distances. For example, if this arc ends at (0,0,0)
					// and the next arc runs from (3,0,0) to (1,0,0), the two values are 9 and 1.
					// The line then goes to (1,0,0), and the next arc is reversed so the polygon
					// continues from that end.
					double orgAfstand = afronding.Boog.EindPunt.Afstand2(afrondingVolgendeBoog.BeginPunt);
					double nwAfstand = afronding.Boog.EindPunt.Afstand2(afrondingVolgendeBoog.EindPunt);

					if (orgAfstand < nwAfstand)
					{ // van eindpunt Afronden naar beginpunt volgend Segment
						rondPolygoon.AddLijn(afrondingVolgendeBoog.BeginPunt);
					}
					else
					{ // Bij voorkeur gesloten polygoon van eindpunt Afronden naar eindpunt volgend segment
						rondPolygoon.AddLijn(afrondingVolgendeBoog.EindPunt);
						afrondingVolgendeBoog.DraaiOm();
					}
					rondPolygoon.Add(afrondingVolgendeBoog);
					rondPolygoon.Sluit();
					// The outline is stored in the local coordinates of the curved base face built
					// from the arc.
					toeTeVoegenVlak.Buitenkant = vlakKnik.TransformeerNaarLokaal(rondPolygoon);
					if (afronding.VerwantOppervlak.Parent is DhGe2DElement)
					{
						DhGe2DElement huidigeElement = afronding.VerwantOppervlak.Parent as DhGe2DElement;
						DhGe2DElement nieuwElement = new DhGe2DElement(huidigeElement, huidigeElement.AfbeeldInfo);
						nieuwElement.Oppervlak = toeTeVoegenVlak;
						toeTeVoegenElementen.Add(nieuwElement);
					}
					else
					{	// Gewoon toevoegen aan polyvlak
						(afronding.VerwantOppervlak.Parent.Parent as DhGePolyvlak).Add(toeTeVoegenVlak);
					}
					// Boog van de afronding wegnemen, zodat er voor deze echte toegevoegde boog geen eigen toevoegelement wordt gemaakt.
					afronding.VerbondenMet.Boog = null;
				}
			}
			return toeTeVoegenElementen;
		}

		#region Metoden met DhGePunt parameters

		/// <summary>
		/// Blank formulas are rejected without adding a message. The transformation constructor
		/// parses the formula and IsOK reports the parse status. On success the transformation is
		/// added, its variables are indexed and the kind flag is set; on failure the parser message
		/// is recorded. The other four Voeg*Toe methods follow the same steps.
		/// </summary>
		private bool VoegRekpuntToe(int RichtingIndex, DhGePunt RekpuntPositie, string Formule, double Bereik)
		{
			if (String.IsNullOrWhiteSpace(Formule)) return false;

			DhGeParameterTransformatie eenTransformatie = new DhGeParameterRekTransformatie(RekpuntPositie, RichtingIndex, Formule, Bereik);
			if (eenTransformatie.IsOK)
			{
				mPrmTransLijst.Add(eenTransformatie);
				VerzamelVariabelen(eenTransformatie.FormuleVariabelen);
				mHeeftRekpunten = true;
				return true;
			}
			else
			{
				mFouten.Add(eenTransformatie.GeefMelding());
				return false;
			}
		}

		private bool VoegSchaalpuntToe(int RichtingIndex, DhGePunt SchaalpuntPositie, string Formule, double Bereik)
		{
			if (String.IsNullOrWhiteSpace(Formule)) return false;

			DhGeParameterTransformatie eenTransformatie = new DhGeParameterSchaalTransformatie(SchaalpuntPositie, RichtingIndex, Formule, Bereik);
			if (eenTransformatie.IsOK)
			{
				mPrmTransLijst.Add(eenTransformatie);
				VerzamelVariabelen(eenTransformatie.FormuleVariabelen);
				mHeeftSchaalpunten = true;
				return true;
			}
			else
			{
				mFouten.Add(eenTransformatie.GeefMelding());
				return false;
			}
		}

		private bool VoegRotatiepuntToe(DhGePunt RotatiepuntPositie, string Formule, DhGeBoundingBox Bereik, DhGeRichting As)
		{
			if (String.IsNullOrWhiteSpace(Formule)) return false;

			DhGeParameterTransformatie eenTransformatie = new DhGeParameterRotatieTransformatie(RotatiepuntPositie, Formule, Bereik, As);
			if (eenTransformatie.IsOK)
			{
				mPrmTransLijst.Add(eenTransformatie);
				VerzamelVariabelen(eenTransformatie.FormuleVariabelen);
				mHeeftRotatiepunten = true;
				return true;
			}
			else
			{
				mFouten.Add(eenTransformatie.GeefMelding());
				return false;
			}
		}

		private bool VoegStraalpuntToe(DhGePunt StraalpuntPositie, string Formule, DhGeRichting Normaal)
		{
			if (String.IsNullOrWhiteSpace(Formule)) return false;

			DhGeParameterTransformatie eenTransformatie = new DhGeParameterStraalTransformatie(StraalpuntPositie, Formule, Normaal);
			if (eenTransformatie.IsOK)
			{
				mPrmTransLijst.Add(eenTransformatie);
				VerzamelVariabelen(eenTransformatie.FormuleVariabelen);
				mHeeftStraalpunten = true;
				return true;
			}
			else
			{
				mFouten.Add(eenTransformatie.GeefMelding());
				return false;
			}
		}

		private bool VoegAfrondingspuntToe(DhGePunt AfrondingspuntPositie, string Formule, DhGeRichting Normaal)
		{
			if (String.IsNullOrWhiteSpace(Formule)) return false;

			DhGeParameterTransformatie eenTransformatie = new DhGeParameterAfrondingTransformatie(AfrondingspuntPositie, Formule, Normaal);
			if (eenTransformatie.IsOK)
			{
				mPrmTransLijst.Add(eenTransformatie);
				VerzamelVariabelen(eenTransformatie.FormuleVariabelen);
				mHeeftAfrondingspunten = true;
				return true;
			}
			else
			{
				mFouten.Add(eenTransformatie.GeefMelding());
				return false;
			}
		}

		/// <summary>
		/// Sets the value, value type and changed status on every instance of the variable
		/// together. PrepareerMotor relies on this when it checks only the first instance.
		/// </summary>
		private bool VulFormuleVariabeleIn(string Naam, double Waarde)
		{
			string upName = Naam.ToUpperInvariant();
			List<DhBasisVariabele> correspondingVariables;
			if (mVariabelen.TryGetValue(upName, out correspondingVariables))
			{
				correspondingVariables.ForEach(eenVar =>
				{
					eenVar.Waarde = Waarde;
					eenVar.WaardeType = eItemWaardeType.DhDouble;
					eenVar.WijzigStatus = eWijzigStatus.DhGewijzigd;
				});
			}
			return true;
		}

		/// <summary>
		/// Works in three passes. First, every indexed variable must have a value. Second, every
		/// formula is evaluated, and all failures are collected before returning. Third, the
		/// positions of rotation, radius and rounding transformations are moved through the
		/// evaluated transformations. Their x, y and z are overwritten in place, so later calls see
		/// the moved pivots and centres. Rotation positions go through TransformeerPunt with
		/// AlleenTransleren true, which skips rotations. Radius and rounding positions also receive
		/// rotations.
		/// </summary>
		private bool PrepareerMotor()
		{
			bool hasProbleem = false;
			foreach (List<DhBasisVariabele> correspondingVariables in mVariabelen.Values)
			{
				// Index 0 always exists, because VerzamelVariabelen creates a list only when it
				// adds an instance to it.
				DhBasisVariabele eenVariabele = correspondingVariables[0];
				if (eenVariabele.Waarde == null)
				{
					hasProbleem = true;
					mFouten.Add("Variabele zonder waarde: " + eenVariabele.Naam);
				}
			}
			if (hasProbleem) return false;

			foreach (DhGeParameterTransformatie eenTransformatie in mPrmTransLijst)
			{
				if (!eenTransformatie.Bereken())
				{
					hasProbleem = true;
					mFouten.Add("Berekening van formule '" + eenTransformatie.Formule + "' faalt: " + eenTransformatie.GeefMelding());
				}
			}
			if (hasProbleem) return false;

			// Voor rotaties en stralen wordt nu explict de positie van het rotatiepunt of middelpunt gevuld
			foreach (DhGeParameterTransformatie eenTransformatie in mPrmTransLijst)
			{
				if ((eenTransformatie is DhGeParameterRotatieTransformatie) ||
					(eenTransformatie is DhGeParameterStraalTransformatie) ||
					(eenTransformatie is DhGeParameterAfrondingTransformatie))
				{
					bool roteerAlles = (eenTransformatie is DhGeParameterRotatieTransformatie);
					DhGePunt nieuwPositie = TransformeerPunt(eenTransformatie.Positie, roteerAlles);
					eenTransformatie.Positie.x = nieuwPositie.x;
					eenTransformatie.Positie.y = nieuwPositie.y;
					eenTransformatie.Positie.z = nieuwPositie.z;
				}
			}
			return true;
		}

		/// <summary>
		/// Groups variable instances by upper-case name. For example, formulas "a*2" and "A+1" put
		/// two instances under the key "A", and one ZetWaardeVoorVariabele call then fills both.
		/// </summary>
		private void VerzamelVariabelen(DhBasisVariabelen Vars)
		{
			foreach (DhBasisVariabele eenVar in Vars)
			{
				string upName = eenVar.Naam.ToUpperInvariant();
				List<DhBasisVariabele> vars;
				if (!mVariabelen.TryGetValue(upName, out vars))
				{
					vars = new List<DhBasisVariabele>();
					mVariabelen.Add(upName, vars);
				}
				vars.Add(eenVar);
			}
		}

		/// <summary>
		/// First applies scale and stretch along single axes, then rotations unless
		/// AlleenTransleren is set. Each pass walks the list backwards. Range and box tests use the
		/// original TeVerplaatsen coordinates, while changes accumulate in the copy. A shift from
		/// one transformation therefore never changes which ranges the point falls in for the next
		/// one.
		/// </summary>
		private DhGePunt TransformeerPunt(DhGePunt TeVerplaatsen, bool AlleenTransleren)
		{
			DhGePunt nwTeVerplaatsenPunt = new DhGePunt(TeVerplaatsen);
			// Eerst op de transformaties met schaal informatie toepassen
			for (int i = mPrmTransLijst.Count - 1; i >= 0; i--) // Let op: Omgekeerde volgorde werken
			{
				DhGeParameterTransformatie eenTransformatie = mPrmTransLijst[i];

				DhGeParameterSchaalTransformatie schaalTransformatie = eenTransformatie as DhGeParameterSchaalTransformatie;
				if (schaalTransformatie != null)
				{
					double huidigWaarde = TeVerplaatsen[schaalTransformatie.RichtingIndex];
					double schaalpuntPositie = schaalTransformatie.Positie[schaalTransformatie.RichtingIndex];
					// The scaled interval starts at the scale position p and has signed length
					// Bereik b. When p is non-zero and p*(p+b) < 0, the interval straddles zero.
					// Scaling then starts from zero with length p for points on p's side, or
					// length p+b for points on the other side. Points at zero are skipped.
					double schaalVanLocatie = schaalpuntPositie;
					double schaalLengte = schaalTransformatie.Bereik;
					bool laatDoortrekkenLocatieZien =
						(schaalpuntPositie * (schaalpuntPositie + schaalTransformatie.Bereik)) < 0; // Locatie variabel
					if ((Math.Abs(schaalpuntPositie) > EPSILON) &&
						laatDoortrekkenLocatieZien)
					{
						if (Math.Abs(huidigWaarde) < EPSILON)
						{
							continue;
						}
						else
						{
							if ((huidigWaarde * schaalpuntPositie) > 0)
							{
								schaalVanLocatie = 0;
								schaalLengte = schaalpuntPositie;
							}
							else
							{
								schaalVanLocatie = 0;
								schaalLengte = schaalpuntPositie + schaalTransformatie.Bereik;
							}
						}
					}

					// Inside the interval, the distance from its start is multiplied by the
					// factor; beyond it, the point shifts by length*(factor-1). With p=0, b=100
					// and factor 1.5, 40 becomes 60 and 150 becomes 200. Negative lengths mirror
					// this with <= tests. With p=-20 and b=50, the value 10 scales from 0 over
					// length 30.
					if (Math.Abs(schaalLengte) >= EPSILON)
					{
						if ((schaalLengte > 0) &&
							(huidigWaarde > schaalVanLocatie))
						{
							double schaalNieuweVeranderteWaarde = schaalTransformatie.FormuleUitkomst;

							if (huidigWaarde < (schaalVanLocatie + schaalLengte))
							{
								nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] = schaalVanLocatie + ((nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] - schaalVanLocatie) * schaalNieuweVeranderteWaarde);
							}
							else
							{
								nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] += schaalLengte * (schaalNieuweVeranderteWaarde - 1.0);
							}
						}
						else if ((schaalLengte < 0) &&
							(huidigWaarde <= schaalVanLocatie))
						{
							double schaalNieuweVeranderteWaarde = schaalTransformatie.FormuleUitkomst;

							if (huidigWaarde > (schaalVanLocatie + schaalLengte))
							{
								nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] = schaalVanLocatie + ((nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] - schaalVanLocatie) * schaalNieuweVeranderteWaarde);
							}
							else
							{
								nwTeVerplaatsenPunt[schaalTransformatie.RichtingIndex] += schaalLengte * (schaalNieuweVeranderteWaarde - 1.0);
							}
						}
					}
				}
				else
				{
					DhGeParameterRekTransformatie rekTransformatie = eenTransformatie as DhGeParameterRekTransformatie;
					if (rekTransformatie != null)
					{
						double huidigWaarde = TeVerplaatsen[rekTransformatie.RichtingIndex];
						double referentiepuntPositie = rekTransformatie.Positie[rekTransformatie.RichtingIndex];
						// For a reference r >= 0, the range is (r, r+b] with its bounds sorted, or
						// (r, infinity) when b is 0. Points in the range get FormuleUitkomst u
						// added when b >= 0, or subtracted when b < 0. With r=10, b=5 and u=2, the
						// value 12 becomes 14, while 10 itself is outside the range.
						if (referentiepuntPositie >= 0)
						{ // Bepaal range van positieve waarden
							double vanPositie = referentiepuntPositie;
							double totPositie = Math.Abs(rekTransformatie.Bereik) > 0 ? (referentiepuntPositie + rekTransformatie.Bereik) : Double.PositiveInfinity;
							if (vanPositie > totPositie)
							{ // Hier altijd van klein naar groot
								double swap = vanPositie;
								vanPositie = totPositie;
								totPositie = swap;
							}
							if ((huidigWaarde > vanPositie) && (huidigWaarde <= totPositie))
							{
								if (rekTransformatie.Bereik >= 0)
								{
									nwTeVerplaatsenPunt[rekTransformatie.RichtingIndex] += rekTransformatie.FormuleUitkomst;
								}
								else
								{
									nwTeVerplaatsenPunt[rekTransformatie.RichtingIndex] -= rekTransformatie.FormuleUitkomst;
								}
							}
						}
						else
						{ // Bepaal range van negatieve waarden
							// For a negative reference, the range is between r and r-b with both
							// ends inclusive, or (-infinity, r] when b is 0, and the sign rule is
							// reversed. With r=-10, b=5 and u=2, the value -12 becomes -14.
							double vanPositie = referentiepuntPositie;
							double totPositie = (Math.Abs(rekTransformatie.Bereik) > 0) ? referentiepuntPositie - rekTransformatie.Bereik : Double.NegativeInfinity;
							if (vanPositie < totPositie)
							{ // Hier altijd van groot naar klein
								double swap = vanPositie;
								vanPositie = totPositie;
								totPositie = swap;
							}
							if ((huidigWaarde <= vanPositie) && (huidigWaarde >= totPositie))
							{
								if (rekTransformatie.Bereik >= 0)
								{
									nwTeVerplaatsenPunt[rekTransformatie.RichtingIndex] -= rekTransformatie.FormuleUitkomst;
								}
								else
								{
									nwTeVerplaatsenPunt[rekTransformatie.RichtingIndex] += rekTransformatie.FormuleUitkomst;
								}
							}
						}
					}
				}
			}
			if (AlleenTransleren)
			{
				return nwTeVerplaatsenPunt;
			}
			// Daarna op de rotatie informatie
			for (int i = mPrmTransLijst.Count - 1; i >= 0; i--) // Let op: Omgekeerde volgorde werken
			{
				DhGeParameterTransformatie eenTransformatie = mPrmTransLijst[i];

				DhGeParameterRotatieTransformatie roteerTransformatie = eenTransformatie as DhGeParameterRotatieTransformatie;
				if (roteerTransformatie != null)
				{
					// A point must lie inside the rotation box, widened by EPSILON on every side,
					// measured at its original position.
					bool heeftToepassing =
						(((TeVerplaatsen.x + EPSILON) > roteerTransformatie.Bereik.XMin) &&
						((TeVerplaatsen.x - EPSILON) < roteerTransformatie.Bereik.XMax) &&
						((TeVerplaatsen.y + EPSILON) > roteerTransformatie.Bereik.YMin) &&
						((TeVerplaatsen.y - EPSILON) < roteerTransformatie.Bereik.YMax) &&
						((TeVerplaatsen.z + EPSILON) > roteerTransformatie.Bereik.ZMin) &&
						((TeVerplaatsen.z - EPSILON) < roteerTransformatie.Bereik.ZMax));
					if (heeftToepassing)
					{
						DhGePunt draaiPunt = roteerTransformatie.Positie;
						// FormuleUitkomst is in degrees; for example 90 becomes PI/2 radians about
						// the axis through the updated pivot.
						double hoekDraai = (roteerTransformatie.FormuleUitkomst) * Math.PI / 180.0;
						DhGeTransformatie transformatie = new DhGeTransformatie();
						transformatie.Roteer(roteerTransformatie.As, hoekDraai, draaiPunt);
						transformatie.Transformeer(nwTeVerplaatsenPunt);
					}
				}
			}
			return nwTeVerplaatsenPunt;
		}

		/// <summary>
		/// Uses the first radius transformation, counted from the end of the list, whose position
		/// lies within squared distance EPSILON of Middelpunt. Both end points are scaled about
		/// that centre by FormuleUitkomst. Any early false return leaves the outputs as copies of
		/// the inputs.
		/// </summary>
		private bool TransformeerCirkelboog(DhGePunt Beginpunt, DhGePunt Eindpunt, DhGePunt Middelpunt, out DhGePunt VerplaatstBeginpunt, out DhGePunt VerplaatstEindpunt)
		{
			VerplaatstBeginpunt = new DhGePunt(Beginpunt);
			VerplaatstEindpunt = new DhGePunt(Eindpunt);
			if (!mHeeftStraalpunten) return false;
			// Eerst op de transformaties met radius informatie toepassen
			for (int i = mPrmTransLijst.Count - 1; i >= 0; i--) // Let op: Omgekeerde volgorde werken
			{
				DhGeParameterTransformatie eenTransformatie = mPrmTransLijst[i];

				DhGeParameterStraalTransformatie eenStraalTransformatie = eenTransformatie as DhGeParameterStraalTransformatie;
				if (eenStraalTransformatie != null)
				{
					DhGePunt cnPos = eenStraalTransformatie.Positie;
					if (cnPos.Afstand2(Middelpunt) < EPSILON)
					{
						double fmUitkomst = eenStraalTransformatie.FormuleUitkomst;
						DhGePunt VerplBegin = cnPos + ((Beginpunt - cnPos) * fmUitkomst);
						DhGePunt VerplEind = cnPos + ((Eindpunt - cnPos) * fmUitkomst);
						{
							DhGeRichting Richting1 = new DhGeRichting(Beginpunt, VerplBegin);
							DhGeRichting Richting2 = new DhGeRichting(Beginpunt, VerplEind);
							// When the two displacement directions from Beginpunt are parallel,
							// both scaled points are shifted back by Richting1 and no tangent
							// construction is done.
							if (Richting1.IsParallel(Richting2))
							{
								VerplaatstBeginpunt = VerplBegin - Richting1;
								VerplaatstEindpunt = VerplEind - Richting1;
								return true;
							}
						}
						// Each tangent line runs through an end point along the UitProduct of its
						// radius direction with the normal, and the original tangents meet in
						// BaseMiddelpunt. The same construction on the scaled points gives a
						// second meeting point. Both scaled points are then translated so that
						// this second point lands on BaseMiddelpunt.
						DhGeRichting BeginOmtreksRichting = DhGeRichting.UitProduct(new DhGeRichting(Middelpunt, Beginpunt), eenStraalTransformatie.Normaal);
						DhGeLijnSegment BeginMogelijkeVerplaatsingsRichting = new DhGeLijnSegment(Beginpunt, BeginOmtreksRichting);
						DhGeRichting EindOmtreksRichting = DhGeRichting.UitProduct(new DhGeRichting(Middelpunt, Eindpunt), eenStraalTransformatie.Normaal);
						DhGeLijnSegment EindMogelijkeVerplaatsingsRichting = new DhGeLijnSegment(Eindpunt, EindOmtreksRichting);
						DhGePunten Snijpunten = BeginMogelijkeVerplaatsingsRichting.SnijOneindig(EindMogelijkeVerplaatsingsRichting);
						if (Snijpunten.Count != 1) return false;
						DhGePunt BaseMiddelpunt = Snijpunten[0];
						BeginOmtreksRichting = DhGeRichting.UitProduct(new DhGeRichting(Middelpunt, VerplBegin), eenStraalTransformatie.Normaal);
						DhGeLijnSegment VerplBeginMogelijkeVerplaatsingsRichting = new DhGeLijnSegment(VerplBegin, BeginOmtreksRichting);
						EindOmtreksRichting = DhGeRichting.UitProduct(new DhGeRichting(Middelpunt, VerplEind), eenStraalTransformatie.Normaal);
						DhGeLijnSegment VerplEindMogelijkeVerplaatsingsRichting = new DhGeLijnSegment(VerplEind, EindOmtreksRichting);
						Snijpunten = VerplBeginMogelijkeVerplaatsingsRichting.SnijOneindig(VerplEindMogelijkeVerplaatsingsRichting);
						if (Snijpunten.Count != 1) return false;
						DhGeRichting VerplaatsingsRichting = new DhGeRichting(Snijpunten[0], BaseMiddelpunt);
						VerplaatstBeginpunt = VerplBegin + VerplaatsingsRichting;
						VerplaatstEindpunt = VerplEind + VerplaatsingsRichting;
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Needs an evaluated motor with rounding points. It looks for a rounding transformation at
		/// the corner, meaning within EPSILON of Lijnstuk1.EindPunt, whose normal is parallel to
		/// the corner's plane normal. The centre lies where a copy of Lijnstuk1, offset by the
		/// formula radius, meets a line from the corner along d2-d1. Both segments are trimmed to
		/// the foot points of the centre. If UitProduct is the cross product and the corner is at
		/// the origin, +x into +y with radius 2, the centre is (-2,2,0) and the segments now end
		/// and start at (-2,0,0) and (0,2,0).
		/// </summary>
		private bool MaakAfrondingsruimte(DhGeLijnSegment Lijnstuk1, DhGeLijnSegment Lijnstuk2, out DhGePunt Middelpunt)
		{
			Middelpunt = null;
			// Verplaats het einde van Lijnstuk1 en begin van Lijnstuk2 met de gespecfifieerde afrondingsruimte
			if (!mIsGeEvalueerd) return false;
			if (!mHeeftAfrondingspunten) return false;

			DhGeRichting orgVergelijk1 = Lijnstuk1.GeefEindRichting();
			DhGeRichting orgVergelijk2 = Lijnstuk2.GeefEindRichting();
			DhGeRichting gemeenschappelijk = DhGeRichting.UitProduct(orgVergelijk1, orgVergelijk2);
			// Nearly parallel end directions give no usable plane, so no room is made for a
			// rounding.
			if (gemeenschappelijk.Lengte2() < (EPSILON * EPSILON))
			{
				return false;
			}
			else
			{ // Compenseer voor afrondingsruimtepositie in nieuw coördinaat systeem.
				gemeenschappelijk.Normaliseer();
				for (int i = mPrmTransLijst.Count - 1; i >= 0; i--) // Let op: Omgekeerde volgorde werken
				{
					DhGeParameterTransformatie eenTransformatie = mPrmTransLijst[i];
					DhGeParameterAfrondingTransformatie afrondingsTransformatie = eenTransformatie as DhGeParameterAfrondingTransformatie;
					if (afrondingsTransformatie != null)
					{ // Controleer: De afrondingspositie moet op het gemeenschappelijke segment zijn.
						if ((afrondingsTransformatie.Positie.Afstand2(Lijnstuk1.EindPunt) <= (EPSILON * EPSILON))
						&& ((DhGeRichting.UitProduct(afrondingsTransformatie.Normaal, gemeenschappelijk).Lengte2() <= 0.0001)))
						{
							double formuleUitkomst = afrondingsTransformatie.FormuleUitkomst;

							orgVergelijk1.Normaliseer();
							orgVergelijk2.Normaliseer();
							DhGeRichting VergelijkOfset = orgVergelijk2 - orgVergelijk1;

							DhGeLijnSegment vergelijkSegment = new DhGeLijnSegment(Lijnstuk1.EindPunt, Lijnstuk1.EindPunt + VergelijkOfset);

							DhGeRichting AfrondingRichting = DhGeRichting.UitProduct(gemeenschappelijk, orgVergelijk1);
							AfrondingRichting = AfrondingRichting * formuleUitkomst;
							DhGeLijnSegment OfsetSegment = new DhGeLijnSegment(Lijnstuk1.BeginPunt + AfrondingRichting, Lijnstuk1.EindPunt + AfrondingRichting);
							DhGePunten mogelijkMiddelpunt = OfsetSegment.SnijOneindig(vergelijkSegment);
							// A missing or ambiguous intersection means there is no centre, and
							// the segments are left untouched.
							if (mogelijkMiddelpunt.Count != 1) return false;
							Middelpunt = mogelijkMiddelpunt[0];

							DhGePunt nwOrgPunt1 = Middelpunt - AfrondingRichting;

							AfrondingRichting = DhGeRichting.UitProduct(gemeenschappelijk, orgVergelijk2);
							AfrondingRichting = AfrondingRichting * formuleUitkomst;

							DhGePunt nwOrgPunt2 = Middelpunt - AfrondingRichting;
							Lijnstuk1.EindPunt = nwOrgPunt1;
							Lijnstuk2.BeginPunt = nwOrgPunt2;
							return true;
						}
					}
				}
			}
			return false;
		}

		#region Onderliggende klassen

		/// <summary>
		/// Base for all transformation kinds. It builds its own DhGePunt from the given position,
		/// so PrepareerMotor can move that object without touching the caller's point. The formula
		/// is rewritten and then parsed at construction. IsOK gives the parse status until Bereken
		/// overwrites it. FormuleUitkomst stays NaN until Bereken succeeds.
		/// </summary>
		private abstract class DhGeParameterTransformatie
		{
			private readonly DhGePunt mPositie;
			private readonly string mFormule;
			private readonly DhEvaluatie mFormuleEval = new DhEvaluatie();
			private double mFormuleUitkomst = double.NaN;

			/// <summary>
			/// Results larger than 1e10 in magnitude are treated as unusable.
			/// </summary>
			private const double GROOT = 1e+10;

			protected DhGeParameterTransformatie(DhGePunt Positie, string Formule)
			{
				mPositie = new DhGePunt(Positie);
				mFormule = Formule;
				mFormule = CorrigeerFormule(mFormule);
				mFormuleEval.Parse(mFormule);
			}

			public DhGePunt Positie
			{
				get { return mPositie; }
			}
			public string Formule
			{
				get { return mFormule; }
			}
			public DhBasisVariabelen FormuleVariabelen
			{
				get { return mFormuleEval.Variabelen; }
			}
			public double FormuleUitkomst
			{
				get { return mFormuleUitkomst; }
			}
			public bool IsOK
			{
				get { return mFormuleEval.Resultaat.Resultaat; }
			}

			/// <summary>
			/// Accepts only a Double or Int32 result that is finite and no larger than 1e10 in
			/// magnitude. For example, Int32 3 is stored as 3.0. Any other result marks the
			/// evaluation as failed and sets a message that GeefMelding returns.
			/// </summary>
			public bool Bereken()
			{
				object result = mFormuleEval.Execute();
				if (mFormuleEval.Resultaat.Resultaat)
				{
					if (result is Double || result is Int32)
					{
						double numericResult = Convert.ToDouble(result);
						if (double.IsNaN(numericResult) || double.IsInfinity(numericResult) || Math.Abs(numericResult) > GROOT)
						{
							mFormuleEval.Resultaat.Resultaat = false;
							mFormuleEval.Resultaat.Melding = String.Format("Onbruikbare numerieke uitkomst '{0}'.", numericResult);
						}
						else
						{
							mFormuleUitkomst = numericResult;
						}
					}
					else
					{
						mFormuleEval.Resultaat.Resultaat = false;
						mFormuleEval.Resultaat.Melding = String.Format("Non-numerieke uitkomst '{0}'.", result);
					}
				}
				return mFormuleEval.Resultaat.Resultaat;
			}

			public string GeefMelding()
			{
				return mFormuleEval.Resultaat.Melding;
			}

			/// <summary>
			/// Rewrites FLOOR( to INT( regardless of case, so "floor(x/2)" becomes "INT(x/2)", and
			/// then rewrites IIF calls.
			/// </summary>
			private static string CorrigeerFormule(string Formule)
			{
				string nwFormule = Formule;

				// Vertaal "FLOOR(" naar "INT(" (engelse floor naar Nederlandse integer)
				const string TE_VERVANGEN = @"FLOOR\(";
				const string VERVANGT_MET = @"INT(";
				System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(
					TE_VERVANGEN, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				nwFormule = rgx.Replace(nwFormule, VERVANGT_MET);

				// Vertaal nu alle IIF(test, waar, onwaar) naar ALS(test, waar, TRUE, onwaar)
				// Let op rekening met geneste iif statements houden
				nwFormule = CorrigeerFormuleIIF(nwFormule);

				return nwFormule;
			}

			private static string CorrigeerFormuleIIF(string Formule)
			{
				if (Formule.IndexOf("IIF", StringComparison.OrdinalIgnoreCase) == -1)
				{
					return Formule;
				}

				Dictionary<string, string> TableIIF = new Dictionary<string, string>();
				string CodeChar = "@";

				// The balancing groups open and -open accept only argument text with matched
				// parentheses, so the match ends at the IIF call's own closing bracket.
				// IgnorePatternWhitespace makes the spaces inside the pattern insignificant.
				string PatternIIF = @"IIF\((?<args>(?:[^()]|(?<open> \( )|(?<-open> \) ))+(?(open)(?!)))\)";
				// Matches exactly three arguments that contain no commas. A call whose arguments
				// contain more commas does not match, so it is stored unchanged.
				string SignatureIIF = @"^IIF\(([^,]+),([^,]+),([^,]+)\)$";
				string SignatureALS = "ALS($1,$2,TRUE,$3)";

				// The delegate is declared before it is assigned so that the lambda can call
				// itself on nested argument text.
				Func<string, string> CreateIIFTable = null;
				CreateIIFTable = new Func<string, string>((string FormulaPart) =>
				{
					while (FormulaPart.IndexOf("IIF", StringComparison.OrdinalIgnoreCase) != -1)
					{
						Match match = Regex.Match(FormulaPart, PatternIIF, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
						if (match.Success)
						{
							string currentMatch = match.Captures[0].Value;
							string regexGroup = match.Groups["args"].Value;
							if (regexGroup.IndexOf("IIF", StringComparison.OrdinalIgnoreCase) != -1)
							{
								string replacement = CreateIIFTable(regexGroup);
								currentMatch = currentMatch.Replace(regexGroup, replacement);
								FormulaPart = FormulaPart.Replace(regexGroup, replacement);
							}

							string substitution = Regex.Replace(currentMatch, SignatureIIF, SignatureALS, RegexOptions.IgnoreCase);
							string code = $"{CodeChar}{TableIIF.Count}{CodeChar}";
							TableIIF.Add(code, substitution);

							FormulaPart = FormulaPart.Replace(currentMatch, code);
						}
						else
						{
							break;
						}
					}
					return FormulaPart;
				});

				string result = CreateIIFTable(Formule);

				// Wijzig de coderingen
				while (result.Contains(CodeChar))
				{
					int start = result.IndexOf(CodeChar);
					int end = result.IndexOf(CodeChar, start + 1);

					string found = result.Substring(start, end - start + 1);
					result = result.Replace(found, TableIIF[found]);
				}
				return result;
			}
		}

		/// <summary>
		/// Stretches one axis. Bereik is signed, and its sign chooses both the range side and
		/// whether FormuleUitkomst is added or subtracted.
		/// </summary>
		[DebuggerDisplay("Rek: {Formule}, Positie: {Positie}, Richting: {RichtingIndex}, Bereik: {Bereik}")]
		private class DhGeParameterRekTransformatie : DhGeParameterTransformatie
		{
			private readonly int mRichtingIndex;
			private readonly double mBereik;

			public DhGeParameterRekTransformatie(DhGePunt Positie, int RichtingIndex, string Formule, double Bereik)
				: base(Positie, Formule)
			{
				mRichtingIndex = RichtingIndex;
				mBereik = Bereik;
			}

			public int RichtingIndex
			{
				get { return mRichtingIndex; }
			}
			public double Bereik
			{
				get { return mBereik; }
			}
		}

		/// <summary>
		/// Rotates points inside Bereik about axis As through Positie, by FormuleUitkomst degrees.
		/// </summary>
		[DebuggerDisplay("Rotatie: {Formule}, Positie: {Positie}, Bereik: van {Bereik.LinksOnderVoor} tot {Bereik.RechtsBovenAchter}")]
		private class DhGeParameterRotatieTransformatie : DhGeParameterTransformatie
		{
			private readonly DhGeBoundingBox mBereik;
			private readonly DhGeRichting mAs;

			public DhGeParameterRotatieTransformatie(DhGePunt Positie, string Formule, DhGeBoundingBox Bereik, DhGeRichting As)
				: base(Positie, Formule)
			{
				mBereik = Bereik;
				mAs = As;
			}

			public DhGeBoundingBox Bereik
			{
				get { return mBereik; }
			}
			public DhGeRichting As
			{
				get { return mAs; }
			}
		}

		/// <summary>
		/// Scales one axis over the signed interval that starts at the position coordinate and
		/// spans Bereik.
		/// </summary>
		[DebuggerDisplay("Schaal: {Formule}, Positie: {Positie}, Richting: {RichtingIndex}, Bereik: {Bereik}")]
		private class DhGeParameterSchaalTransformatie : DhGeParameterTransformatie
		{
			private readonly int mRichtingIndex;
			private readonly double mBereik;

			public DhGeParameterSchaalTransformatie(DhGePunt Positie, int RichtingIndex, string Formule, double Bereik)
				: base(Positie, Formule)
			{
				mRichtingIndex = RichtingIndex;
				mBereik = Bereik;
			}

			public int RichtingIndex
			{
				get { return mRichtingIndex; }
			}
			public double Bereik
			{
				get { return mBereik; }
			}
		}

		/// <summary>
		/// Scales arcs centred on Positie. Normaal gives the tangent directions used to re-place
		/// the scaled arc.
		/// </summary>
		[DebuggerDisplay("Straal: {Formule}, Positie: {Positie}")]
		private class DhGeParameterStraalTransformatie : DhGeParameterTransformatie
		{
			private readonly DhGeRichting mNormaal;

			public DhGeParameterStraalTransformatie(DhGePunt Positie, string Formule, DhGeRichting Normaal)
				: base(Positie, Formule)
			{
				mNormaal = Normaal;
			}

			public DhGeRichting Normaal
			{
				get { return mNormaal; }
			}
		}

		/// <summary>
		/// Rounds the corner at Positie with radius FormuleUitkomst. Normaal must be parallel to
		/// the plane of the two segments for MaakAfrondingsruimte to use it.
		/// </summary>
		[DebuggerDisplay("Afronding: {Formule}, Positie: {Positie}")]
		private class DhGeParameterAfrondingTransformatie : DhGeParameterTransformatie
		{
			private readonly DhGeRichting mNormaal;

			public DhGeParameterAfrondingTransformatie(DhGePunt Positie, string Formule, DhGeRichting Normaal)
				: base(Positie, Formule)
			{
				mNormaal = Normaal;
			}

			public DhGeRichting Normaal
			{
				get { return mNormaal; }
			}
		}

		#endregion
	}
}
