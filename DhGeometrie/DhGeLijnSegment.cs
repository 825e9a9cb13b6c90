using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhGeometrie
{
	/// <summary>
	/// Lijnstuk in de ruimte.
	/// </summary>
	[Guid("1A592275-A420-4951-A16E-CA170E719268")]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("Lijnsegment van ({BeginPunt.x}, {BeginPunt.y}, {BeginPunt.z}) naar ({EindPunt.x}, {EindPunt.y}, {EindPunt.z})")]
	public class DhGeLijnSegment : DhGeSegment, IDhGeometrie.IDhGeLijnSegment
	{
		#region Private attributen
		/// <summary>
		/// This is written as the XML element name and passed to the version check on reading.
		/// </summary>
		private const string mKlasseNaam = "DhGeometrie.DhGeLijnSegment";
		#endregion Private attributen

		#region Constructoren
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DhGeLijnSegment()
		{
		}
		/// <summary>
		/// Copy constructor.
		/// </summary>
		public DhGeLijnSegment(DhGeLijnSegment Object)
			: base(Object)
		{
		}
		/// <summary>
		/// Normale constructor.
		/// </summary>
		/// <param name="Begin">Beginpunt van het segment</param>
		/// <param name="Eind">Eindpunt van het segment</param>
		public DhGeLijnSegment(DhGePunt Begin, DhGePunt Eind)
			: this(Begin, Eind, true)
		{
		}
		/// <summary>
		/// Normale constructor.
		/// </summary>
		/// <param name="Begin">Beginpunt van het segment</param>
		/// <param name="Eind">Eindpunt van het segment</param>
		/// <param name="IsZichtbaar">Forceert dat het segment zichtbaar of onzichtbaar wordt</param>
		public DhGeLijnSegment(DhGePunt Begin, DhGePunt Eind, bool IsZichtbaar)
			: base(Begin, Eind, IsZichtbaar)
		{
		}
		/// <summary>
		/// Normale constructor.
		/// </summary>
		/// <param name="Begin">Beginpunt van het segment</param>
		/// <param name="Richting">Richting van het segment</param>
		public DhGeLijnSegment(DhGePunt Begin, DhGeRichting Richting)
			: this(Begin, Richting, true)
		{
		}
		/// <summary>
		/// Normale constructor.
		/// </summary>
		/// <param name="Begin">Beginpunt van het segment</param>
		/// <param name="Richting">Richting van het segment</param>
		/// <param name="IsZichtbaar">Forceert dat het segment zichtbaar of onzichtbaar wordt</param>
		public DhGeLijnSegment(DhGePunt Begin, DhGeRichting Richting, bool IsZichtbaar)
		{
			mBeginPunt = (DhGePunt)Begin.Copy();
			// The end is the begin plus the direction, so the direction's length becomes the
			// segment length.
			mEindPunt = mBeginPunt + (DhGePunt)Richting;
			mIsZichtbaar = IsZichtbaar;
		}
		/// <summary>
		/// Normale constructor. Beginpunt is de oorsprong
		/// </summary>
		/// <param name="Tot">Eindpunt van het segment</param>
		public DhGeLijnSegment(DhGeRichting Tot)
			: this(Tot, true)
		{
		}
		/// <summary>
		/// Normale constructor. Beginpunt is de oorsprong
		/// </summary>
		/// <param name="Tot">Eindpunt van het segment</param>
		/// <param name="IsZichtbaar">Forceert dat het segment zichtbaar of onzichtbaar wordt</param>
		public DhGeLijnSegment(DhGeRichting Tot, bool IsZichtbaar)
		{
			mBeginPunt = new DhGePunt();
			mEindPunt = new DhGePunt((DhGePunt)Tot);
			mIsZichtbaar = IsZichtbaar;
		}
		#endregion Constructoren

		#region Properties
		/// <summary>
		/// Geeft een korte omschrijving van het type object
		/// </summary>
		public override string TypeNaam { get { return "Lijn"; } }
		#endregion Properties

		#region Methoden
		public override object Copy()
		{
			return new DhGeLijnSegment(this);
		}
            /// <summary>
            /// Dump the inhoud van het object naar het Console-device.
            /// </summary>
            public override void Dump()
          {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGeLijnSegment");
            base.Dump();
          }
		/// <summary>
		/// Geeft een verzameling van punten die het segment exact bepalen
		/// </summary>
		public override DhGePunten GeefBepalendePunten()
		{
			DhGePunten Punten = new DhGePunten();
			// A segment missing either point gives an empty list.
			if (mBeginPunt == null || mEindPunt == null) { return Punten; }
			Punten.Add(mBeginPunt);
			Punten.Add(mEindPunt);
			return Punten;
		}
		/// <summary>
		/// Geeft het middelpunt van het segment
		/// </summary>
		public override DhGePunt GeefTussenPunt()
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			return 0.5 * mBeginPunt + 0.5 * mEindPunt;
		}
		/// <summary>
		/// Berekent de boundingbox rond het segment
		/// </summary>
		public override DhGeBoundingBox BerekenBoundingBox()
		{
			if (mBeginPunt == null || mEindPunt == null) { return new DhGeBoundingBox(); }
			return new DhGeBoundingBox(mBeginPunt, mEindPunt);
		}
		/// <summary>
		/// Bepaalt de richting die het voorwerp in het beginpunt heeft,
		/// gegeven de richting waarin de traverseringswijzer loopt.
		/// </summary>
		public override DhGeRichting GeefStartRichting()
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			return new DhGeRichting(mBeginPunt, mEindPunt);
		}
		/// <summary>
		/// Bepaalt de richting die het voorwerp in het eindpunt heeft,
		/// gegeven de richting waarin de traverseringswijzer loopt.
		/// </summary>
		public override DhGeRichting GeefEindRichting()
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			return new DhGeRichting(mBeginPunt, mEindPunt);
		}
		/// <summary>
		/// Bepaald de richting die het voorwerp in punt Punt heeft,
		/// gegeven de richting waaring de traverseringswijzer loopt.
		/// </summary>
		/// <param name="Punt">Het punt in het voorwerp</param>
		public override DhGeRichting GeefRichting(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			// A line has the same direction everywhere, so Punt is not used. The vector runs from
			// begin to end.
			return new DhGeRichting(mBeginPunt, mEindPunt);
		}
		/// <summary>
		/// Geeft de totale lengte van het voorwerp.
		/// Bij een polylijn is dit de lengte van de polylijn, maar bijvoorbeeld bij een spiraal is dit de lengte tot het eindpunt van de spiraal
		/// </summary>
		public override double Lengte()
		{
			// -1 marks a segment without points.
			if (mBeginPunt == null || mEindPunt == null) { return -1; }
			return mBeginPunt.Afstand(mEindPunt);
		}
		/// <summary>
		/// Geeft de lengte van het (deel van het) object tot de loodrechte projectie van punt Punt op het object.
		/// </summary>
		public override double Lengte(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null) { return -1; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting PuntRichting = new DhGeRichting(mBeginPunt, Punt);
			// This is the signed distance from the begin to the perpendicular foot of Punt. It is
			// negative before the begin and larger than the length past the end. Example: begin
			// (0,0,0), end (4,0,0), Punt (1,3,0) gives 1.
			return Richting.InProduct((DhGePunt)PuntRichting) / Richting.Lengte();
		}
		/// <summary>
		/// Verlengt het voorwerp aan het eindpunt. De tangentrichting die hierbij hoort
		/// blijft hetzelfde.
		/// </summary>
		/// <param name="Verschil">Afstand waarover het object verlengd moet worden</param>
		public override void Verleng(double Verschil)
		{
			// This relies on GeefPunt extrapolating past the end; a negative Verschil shortens the
			// segment instead. Without points, GeefPunt returns null and nothing changes.
			DhGePunt Punt = GeefPunt(Lengte() + Verschil);
			if (Punt != null)
				mEindPunt = Punt;
		}	
		/// <summary>
		/// Berekent het punt op het object op een gegeven lengte
		/// </summary>
		public override DhGePunt GeefPunt(double Lengte)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			// WAARDE is the fraction of the begin-to-end vector. Lengths outside zero to the
			// segment length give points on the extended carrier.
			double WAARDE = Lengte / Richting.Lengte();
			return mBeginPunt + (DhGePunt)(Richting * WAARDE);
		}
		/// <summary>
		/// Berekent of het opgegeven punt op het Object ligt.
		/// </summary>
		public override bool PuntOp(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null) { return false; }
			// Endpoints are accepted straight away, before any arithmetic.
			if (Punt.Equals(mBeginPunt)) { return true; }
			if (Punt.Equals(mEindPunt)) { return true; }

			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting PuntRichting = new DhGeRichting(mBeginPunt, Punt);
			double Lengte = Richting.Lengte(); 
			// WAARDE is a distance along the segment, not a fraction. It is limited to the segment
			// with tolerance, and the foot rebuilt from it must equal Punt, which checks the
			// sideways distance.
			double WAARDE = Richting.InProduct((DhGePunt)PuntRichting) / Lengte;
			if (WAARDE < -DhGePunt.PuntTolerantie) { return false; }
			if (WAARDE > Lengte + DhGePunt.PuntTolerantie) { return false; }
			return (mBeginPunt + (DhGePunt)(WAARDE / Lengte * Richting)).Equals(Punt);
		}
		/// <summary>
		/// Maakt een offset van het segment op een afstand Afstand t.o.v. het segment in het vlak
		/// waarvan Normaal de normaalrichting is. Door het teken mee te geven kan bepaald worden aan welke kant
		/// van het segment de offset moet komen.
		/// </summary>
		public override DhGeSegment MaakOffset(DhGeRichting Normaal, double Afstand)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting LoodRi = Normaal.UitProduct(Richting);
			LoodRi.Normaliseer();
			return new DhGeLijnSegment(mBeginPunt + (DhGePunt)(Afstand * LoodRi), mEindPunt + (DhGePunt)(Afstand * LoodRi), mIsZichtbaar);
		}
		/// <summary>
		/// Bepaalt of het object parallel aan het andere object ligt
		/// </summary>
		public override bool IsParallel(DhGeSegment Segment)
		{
			// Only segments of exactly the same runtime type can be parallel, so subclasses and
			// arcs give false.
			if (Segment.GetType() != GetType()) { return false; }
			if (mBeginPunt == null || mEindPunt == null) { return false; }
			if (Segment.BeginPunt == null || Segment.EindPunt == null) { return false; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting AndereRichting = new DhGeRichting(Segment.BeginPunt, Segment.EindPunt);
			return DhGeRichting.IsParallel(Richting, AndereRichting);
		}
		/// <summary>
		/// Bepaalt of het opgegeven segment gelijk is aan het huidige (eventueel omgedraaid)
		/// </summary>
		public override bool IsGelijkOfOmgedraaid(DhGeSegment Segment)
		{
			if (Segment is DhGeLijnSegment)
			{
				if (BeginPunt.Equals(Segment.BeginPunt) && EindPunt.Equals(Segment.EindPunt))
				{ return true; }
				if (BeginPunt.Equals(Segment.EindPunt) && EindPunt.Equals(Segment.BeginPunt))
				{ return true; }
			}
			return false;
		}
		/// <summary>
		/// Splitst het object in twee delen in het punt punt het geretourneerde object is het afgesplitste object
		/// </summary>
		public override DhGeSegment Splits(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			// Splitting at an endpoint would leave a zero-length piece, so null is returned.
			if (Punt.Equals(mBeginPunt) || Punt.Equals(mEindPunt)) { return null; }
			if (PuntOp(Punt) == false) { return null; }
			// The returned piece runs from Punt to the old end; this segment keeps begin to Punt.
			DhGeLijnSegment Segment = new DhGeLijnSegment(Punt, mEindPunt, mIsZichtbaar);
			mEindPunt = (DhGePunt)Punt.Copy();
			return Segment;
		}
		/// <summary>
		/// Splitst dit object in lijnstukken. Bij de lijn is dit steeds maar één lijn
		/// </summary>
		/// <param name="MaxAantal">Maximum aantal te retouneren lijnstukken</param>
		/// <param name="Precisie">Maximale fout die toegestaan is</param>
		/// <returns>Waarden in Punten die de lijnstukken bepalen</returns>
		public override DhGePunten SplitsInLijnen(int MaxAantal, double Precisie)
		{
			DhGePunten Punten = new DhGePunten(2);
			if (mBeginPunt == null || mEindPunt == null) { return Punten; }
			Punten.Add(mBeginPunt);
			Punten.Add(mEindPunt);
			return Punten;
		}
		/// <summary>
		/// Projecteert een punt op het object
		/// </summary>
		public override DhGePunt Projecteer(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting PuntRichting = new DhGeRichting(mBeginPunt, Punt);
			// The direction is normalised so that the dot product is a distance. The foot is not
			// limited to the segment.
			Richting.Normaliseer();
			double Lengte = Richting.InProduct((DhGePunt)PuntRichting);
			return mBeginPunt + (DhGePunt)(Lengte * Richting);
		}

            /// <summary>
            /// Projecteert het object op een plat vlak.
            /// </summary>
            /// <param name="Vlak">Platte vlak waarop het object geprojecteert moet worden. Dit platte vlak bepaalt dus de richting van de projectie, namelijk loodrecht op het vlak. Het waardvormende vlak, d.w.z. het vlak waarop het object geprojecteert wordt, wordt bepaald door het beginpunt en de twee richtingen van het vlak.
            /// </param>
            public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak)
        {
            // projecteer begin- en eindpunt apart en check op gelijkheid
            DhGePunt BeginPunt2 = Vlak.Projecteer(mBeginPunt);
            DhGePunt EindPunt2 = Vlak.Projecteer(mEindPunt);
            
            DhGePolylijn Polylijn = new DhGePolylijn();

            // A segment square to the plane projects to one point, and the polyline is then left
            // empty.
            if (!BeginPunt2.Equals(EindPunt2)) 
                Polylijn.AddLijn(BeginPunt2, EindPunt2, mIsZichtbaar);
            
            return Polylijn;
        }
            /// <summary>
            /// Projecteert het object op een plat vlak in de opgegeven richting.
            /// </summary>
            /// <param name="Vlak">Platte vlak waarop het object geprojecteert moet worden.
            /// </param>
            /// <param name="Richting">Richting van de projectie</param>
            public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
        {
            // projecteer begin- en eindpunt apart 
            DhGePunt BeginPunt2 = Vlak.Projecteer(mBeginPunt, Richting);
            DhGePunt EindPunt2 = Vlak.Projecteer(mEindPunt, Richting);

            DhGePolylijn Polylijn = new DhGePolylijn();
            // Either projection can come back null. As with a collapsed segment, the polyline then
            // stays empty.
            if (BeginPunt2 != null && EindPunt2 != null && 
                !BeginPunt2.Equals(EindPunt2))
                Polylijn.AddLijn(BeginPunt2, EindPunt2, mIsZichtbaar);
            
            return Polylijn;
        }
		/// <summary>
		/// Verplaatst het object
		/// </summary>
		public override void Transformeer(DhGeTransformatie Trans)
		{
			if (mBeginPunt == null || mEindPunt == null) { return; }
			// Both points are changed in place.
			Trans.Transformeer(mBeginPunt);
			Trans.Transformeer(mEindPunt);
		}
		/// <summary>
		/// Het snijpunt bepalen van de dragers van dit segment en een ander lijnsegment
		/// </summary>
		public override DhGePunten SnijOneindig(DhGeLijnSegment Segment)
		{
			DhGePunten Punten = new DhGePunten();
			if (mBeginPunt == null || mEindPunt == null) { return Punten; }
			if (Segment.mBeginPunt == null || Segment.mEindPunt == null) { return Punten; }
			DhGeRichting Ri = new DhGeRichting(mBeginPunt, mEindPunt);
			DhGeRichting Ri2 = new DhGeRichting(Segment.mBeginPunt, Segment.mEindPunt);
			DhGeRichting Ri3 = Ri.UitProduct(Ri2);
			double RiL = Math.Abs(Ri.x) + Math.Abs(Ri.y) + Math.Abs(Ri.z);
			double Ri2L = Math.Abs(Ri2.x) + Math.Abs(Ri2.y) + Math.Abs(Ri2.z);
			// Near-parallel carriers return an empty list. The squared cross product is compared
			// with the squared tolerance times the sum-of-absolute-components size of each
			// direction, so the threshold grows with the segments' sizes.
			if (Ri3.Lengte2() < DhGeRichting.HoekTolerantie2 * RiL * Ri2L) { return Punten; }
			Ri3.Normaliseer();
			DhGeRichting RiP = new DhGeRichting(mBeginPunt, Segment.mBeginPunt);
			// Ri3 is now the unit common normal, so this dot product is the gap between the two
			// carriers. Skew carriers further apart than the tolerance have no intersection.
			if (Math.Abs(Ri3.InProduct((DhGePunt)RiP)) > DhGeRichting.HoekTolerantie) { return Punten; }
			DhGeRichting Ri4 = Ri3.UitProduct(Ri);
			double Par1 = Ri4.InProduct((DhGePunt)RiP);
			double Par2 = Ri4.InProduct((DhGePunt)Ri2);
			DhGePunt P = Segment.mBeginPunt - (DhGePunt)(Par1 / Par2 * Ri2);
			Punten.Add(P);
			return Punten;
		}
		/// <summary>
		/// De snijpunten bepalen van dit segment en een ander boogsegment
		/// </summary>
		public override DhGePunten SnijOneindig(DhGeBoogSegment Segment)
		{
			return Segment.SnijOneindig(this);
		}
		/// <summary>
		/// De snijpunten bepalen van dit segment en een ellipssegment
		/// </summary>
		public override DhGePunten SnijOneindig(DhGeEllipsSegment Segment)
		{
			return Segment.SnijOneindig(this);
		}
		/// <summary>
		/// Het snijpunt bepalen van dit segment en een plat vlak
		/// </summary>
		public override DhGePunten SnijOneindig(DhGeBasisVlakPlat BasisVlak)
		{
			DhGePunten Punten = new DhGePunten();
			if (mBeginPunt == null || mEindPunt == null) { return Punten; }
			DhGeRichting Richting = new DhGeRichting(mBeginPunt, mEindPunt);
			// Riri is not normalised, so what counts as parallel depends on the lengths of the
			// segment and of the normal.
			double Riri = Richting.InProduct((DhGePunt)BasisVlak.Normaal);
			if (Math.Abs(Riri) < DhGeRichting.HoekTolerantie2) { return Punten; }
			double Par1 = BasisVlak.Normaal.InProduct(BasisVlak.Oorsprong);
			double Par2 = BasisVlak.Normaal.InProduct(mBeginPunt);
			// Par is a fraction of the segment: 0 at the begin, 1 at the end, and outside that
			// range beyond the endpoints. Example: begin (0,0,0), end (0,0,2), normal (0,0,1),
			// plane through (0,0,1). This gives Par 0.5 and the point (0,0,1).
			double Par = (Par1 - Par2) / Riri;
			DhGePunt Punt = mBeginPunt + (DhGePunt)(Par * Richting);
			Punten.Add(Punt);
			return Punten;
		}
		/// <summary>
		/// Snijdt het lijnsegment met een gekromd vlak en geeft de punten terug
		/// </summary>
		public override DhGePunten SnijOneindig(DhGeBasisVlakGekromd BasisVlak)
		{
			DhGePunten GePunten = new DhGePunten();

			// The base line's points must span a plane, or no normal exists.
			DhGeRichting Normaal = BasisVlak.BasisLijn.PolylijnPunten.BerekenNormaal();

			if (Normaal == null) 
				throw new DhException("Basislijn van gekromd vlak vormt geen basisvlak");
			DhGeBasisVlakPlat BasisVlak2 = new DhGeBasisVlakPlat(Normaal, 
				BasisVlak.BasisLijn.PolylijnPunten[0]);

			// Projecting onto the base line's plane turns the problem into an intersection with
			// the base line in that plane.
			DhGePunt p1 = BasisVlak2.Projecteer(mBeginPunt);
			DhGePunt p2 = BasisVlak2.Projecteer(mEindPunt);

			// A segment along the plane normal collapses to a point and gives no intersections.
			if(p1.Equals(p2)) return GePunten;

			DhGeLijnSegment Segment = new DhGeLijnSegment(p1, p2);

			DhGePunten SnijPunten1 = BasisVlak.BasisLijn.SnijOneindig(Segment);

			// The loop walks backwards so RemoveAt cannot shift entries not yet visited. A
			// negative PuntOp result drops the point as not lying on the base line.
			for (int i = SnijPunten1.Count - 1; i >= 0; i--)
				if (BasisVlak.BasisLijn.PuntOp(SnijPunten1[i]) < 0) 
					SnijPunten1.RemoveAt(i);

			for (int i = 0; i < SnijPunten1.Count; i++)
			{
				// Each remaining point is swept along the surface direction. Only the carrier of
				// this helper line matters, since it is intersected with this segment's carrier as
				// an infinite line.
				DhGeLijnSegment LijnSeg = new DhGeLijnSegment(SnijPunten1[i], 
					SnijPunten1[i] + (DhGePunt)(100 * BasisVlak.Richting));
	
				DhGePunten SnijPunten2 = SnijOneindig(LijnSeg);

				GePunten.AddRange(SnijPunten2);
			}
			return GePunten;
		}
		/// <summary>
		/// Draait de stroomrichting om.
		/// </summary>
		public override void DraaiOm()
		{
			if (mBeginPunt == null || mEindPunt == null) { return; }
			DhGePunt P = mBeginPunt;
			mBeginPunt = mEindPunt;
			mEindPunt = P;
		}
		/// <summary>
		/// Maakt een vlak voor deze extrusie
		/// </summary>
		/// <param name="Segment">Lijn waarop de extrusie ontstaat</param>
		/// <param name="XRichting">Extrusierichting</param>
		public override DhGeOppervlak MaakExtrusie(DhGeLijnSegment Segment, DhGeRichting XRichting)
		{
			if (mBeginPunt == null || mEindPunt == null) { return null; }
			DhGeRichting YRichting = new DhGeRichting(Segment.BeginPunt, Segment.EindPunt);
			// The length is taken before normalising because it becomes the outline's height.
			double YLen = YRichting.Lengte();
			YRichting.Normaliseer();
			DhGeRichting ZRichting = YRichting.UitProduct(XRichting);
			// This segment's x and y act as profile coordinates in a frame at Segment.BeginPunt: x
			// runs along XRichting, y along ZRichting (Y cross X). Its z is ignored.
			DhGePunt P1 = (DhGePunt)(mBeginPunt.x * XRichting + mBeginPunt.y * ZRichting) + Segment.BeginPunt;
			DhGePunt P2 = (DhGePunt)(mEindPunt.x * XRichting + mEindPunt.y * ZRichting) + Segment.BeginPunt;
			// Different lines need to be intersected here. Ri4 lies in the common plane, square to
			// this carrier. Par1 is how far the other begin point lies from this carrier, measured
			// along Ri4. Par2 is how much that distance changes per unit of Ri2. Stepping back
			// Par1/Par2 times Ri2 therefore lands on this carrier. Example: for this
			// (0,0,0)-(1,0,0) and other (0,2,0)-(0,3,0), Ri4 is (0,1,0), Par1 is 2 and Par2 is 1,
			// which gives (0,0,0). The point may lie outside both segments.
			DhGeRichting Normaal = new DhGeRichting(P1, P2);
			double XLen = Normaal.Lengte();
			// Normaal holds the in-surface direction from P1 to P2. It is negated so that the
			// outline's negative x side reaches P2.
			DhGeBasisVlakPlat Vlak = new DhGeBasisVlakPlat(-Normaal, YRichting, P1);
			DhGePolygoon Omtrek = new DhGePolygoon();
			// The outline is a rectangle XLen wide (the profile length) and YLen high (the path
			// length), with its corner at the plane origin P1.
			Omtrek.AddLijn(new DhGePunt(), new DhGePunt(-XLen, 0, 0));
			Omtrek.AddLijn(new DhGePunt(-XLen, YLen, 0));
			Omtrek.AddLijn(new DhGePunt(0.0, YLen, 0));
			Omtrek.AddLijn(new DhGePunt());
			return new DhGeOppervlak((DhGeBasisVlak)Vlak, Omtrek);
		}
		/// <summary>
		/// Maakt een vlak voor deze extrusie
		/// </summary>
		/// <param name="Segment">Lijn waarop de extrusie ontstaat</param>
		/// <param name="XRichting">Extrusierichting</param>
		public override DhGeOppervlak MaakExtrusie(DhGeBoogSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("DhGeLijnSegment.MaakExtrusie is nog niet geïmplementeerd");
		}
		/// <summary>
		/// Maakt een vlak voor deze extrusie
		/// </summary>
		/// <param name="Segment">Lijn waarop de extrusie ontstaat</param>
		/// <param name="XRichting">Extrusierichting</param>
		public override DhGeOppervlak MaakExtrusie(DhGeEllipsSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("DhGeLijnSegment.MaakExtrusie is nog niet geïmplementeerd");
		}	
		/// <summary>
		/// Brengt de uiteinden van dit lijnsegment langs de drager naar de randen van een bounding box.
		/// Als het lijnsegment evenwijdig aan een as buiten de box ligt, wordt null geretourneerd
		/// </summary>
		public DhGeLijnSegment BeperkTotBox(DhGeBoundingBox Box)
		{
			// This works on copies, so this segment stays unchanged. On each axis in turn (x, then
			// y, then z), an endpoint is only pushed outward along the carrier to the box face. An
			// endpoint already beyond a face is left where it is.
			DhGePunt BeginPunt = new DhGePunt(mBeginPunt);
			DhGePunt EindPunt = new DhGePunt(mEindPunt);
			if (EindPunt.x-BeginPunt.x > DhGeRichting.HoekTolerantie)
			{
				if (BeginPunt.x > Box.XMin)
				{
					// Example: begin (1,1,0), end (2,2,0), XMin 0, XMax 10. The begin becomes
					// (0,0,0) and then the end becomes (10,10,0).
					BeginPunt.y = BeginPunt.y + (Box.XMin-BeginPunt.x)*(EindPunt.y-BeginPunt.y)/(EindPunt.x-BeginPunt.x);
					BeginPunt.z = BeginPunt.z + (Box.XMin-BeginPunt.x)*(EindPunt.z-BeginPunt.z)/(EindPunt.x-BeginPunt.x);
					// The axis coordinate is assigned last, because the two lines above still need
					// its old value in the denominator.
					BeginPunt.x = Box.XMin;
				}
				if (EindPunt.x < Box.XMax)
				{
					// The end is extrapolated from a begin point that may already have moved. That
					// stays valid because the moved point lies on the same carrier, so the slope
					// ratios are unchanged.
					EindPunt.y = BeginPunt.y + (Box.XMax-BeginPunt.x)*(EindPunt.y-BeginPunt.y)/(EindPunt.x-BeginPunt.x);
					EindPunt.z = BeginPunt.z + (Box.XMax-BeginPunt.x)*(EindPunt.z-BeginPunt.z)/(EindPunt.x-BeginPunt.x);
					EindPunt.x = Box.XMax;
				}
			}
			else if (EindPunt.x-BeginPunt.x < -DhGeRichting.HoekTolerantie)
			{
				// When the coordinate falls, the roles swap: the begin goes to the maximum face
				// and the end to the minimum face.
				if (BeginPunt.x < Box.XMax)
				{
					BeginPunt.y = BeginPunt.y + (Box.XMax-BeginPunt.x)*(EindPunt.y-BeginPunt.y)/(EindPunt.x-BeginPunt.x);
					BeginPunt.z = BeginPunt.z + (Box.XMax-BeginPunt.x)*(EindPunt.z-BeginPunt.z)/(EindPunt.x-BeginPunt.x);
					BeginPunt.x = Box.XMax;
				}
				if (EindPunt.x > Box.XMin)
				{
					EindPunt.y = BeginPunt.y + (Box.XMin-BeginPunt.x)*(EindPunt.y-BeginPunt.y)/(EindPunt.x-BeginPunt.x);
					EindPunt.z = BeginPunt.z + (Box.XMin-BeginPunt.x)*(EindPunt.z-BeginPunt.z)/(EindPunt.x-BeginPunt.x);
					EindPunt.x = Box.XMin;
				}
			}
			else
			{
				// The carrier is (nearly) square to this axis. It can only meet the box if it
				// already lies inside this slab; otherwise null is returned.
				if (BeginPunt.x < Box.XMin-DhGeRichting.HoekTolerantie || BeginPunt.x > Box.XMax+DhGeRichting.HoekTolerantie)
				{ return null; }
			}
			if (EindPunt.y-BeginPunt.y > DhGeRichting.HoekTolerantie)
			{
				if (BeginPunt.y > Box.YMin)
				{
					BeginPunt.x = BeginPunt.x + (Box.YMin-BeginPunt.y)*(EindPunt.x-BeginPunt.x)/(EindPunt.y-BeginPunt.y);
					BeginPunt.z = BeginPunt.z + (Box.YMin-BeginPunt.y)*(EindPunt.z-BeginPunt.z)/(EindPunt.y-BeginPunt.y);
					BeginPunt.y = Box.YMin;
				}
				if (EindPunt.y < Box.YMax)
				{
					EindPunt.x = BeginPunt.x + (Box.YMax-BeginPunt.y)*(EindPunt.x-BeginPunt.x)/(EindPunt.y-BeginPunt.y);
					EindPunt.z = BeginPunt.z + (Box.YMax-BeginPunt.y)*(EindPunt.z-BeginPunt.z)/(EindPunt.y-BeginPunt.y);
					EindPunt.y = Box.YMax;
				}
			}
			else if (EindPunt.y-BeginPunt.y < -DhGeRichting.HoekTolerantie)
			{
				if (BeginPunt.y < Box.YMax)
				{
					BeginPunt.x = BeginPunt.x + (Box.YMax-BeginPunt.y)*(EindPunt.x-BeginPunt.x)/(EindPunt.y-BeginPunt.y);
					BeginPunt.z = BeginPunt.z + (Box.YMax-BeginPunt.y)*(EindPunt.z-BeginPunt.z)/(EindPunt.y-BeginPunt.y);
					BeginPunt.y = Box.YMax;
				}
				if (EindPunt.y > Box.YMin)
				{
					EindPunt.x = BeginPunt.x + (Box.YMin-BeginPunt.y)*(EindPunt.x-BeginPunt.x)/(EindPunt.y-BeginPunt.y);
					EindPunt.z = BeginPunt.z + (Box.YMin-BeginPunt.y)*(EindPunt.z-BeginPunt.z)/(EindPunt.y-BeginPunt.y);
					EindPunt.y = Box.YMin;
				}
			}
			else
			{
				if (BeginPunt.y < Box.YMin-DhGeRichting.HoekTolerantie || BeginPunt.y > Box.YMax+DhGeRichting.HoekTolerantie)
				{ return null; }
			}
			if (EindPunt.z-BeginPunt.z > DhGeRichting.HoekTolerantie)
			{
				if (BeginPunt.z > Box.ZMin)
				{
					BeginPunt.x = BeginPunt.x + (Box.ZMin-BeginPunt.z)*(EindPunt.x-BeginPunt.x)/(EindPunt.z-BeginPunt.z);
					BeginPunt.y = BeginPunt.y + (Box.ZMin-BeginPunt.z)*(EindPunt.y-BeginPunt.y)/(EindPunt.z-BeginPunt.z);
					BeginPunt.z = Box.ZMin;
				}
				if (EindPunt.z < Box.ZMax)
				{
					EindPunt.x = BeginPunt.x + (Box.ZMax-BeginPunt.z)*(EindPunt.x-BeginPunt.x)/(EindPunt.z-BeginPunt.z);
					EindPunt.y = BeginPunt.y + (Box.ZMax-BeginPunt.z)*(EindPunt.y-BeginPunt.y)/(EindPunt.z-BeginPunt.z);
					EindPunt.z = Box.ZMax;
				}
			}
			else if (EindPunt.z-BeginPunt.z < -DhGeRichting.HoekTolerantie)
			{
				if (BeginPunt.z < Box.ZMax)
				{
					BeginPunt.x = BeginPunt.x + (Box.ZMax-BeginPunt.z)*(EindPunt.x-BeginPunt.x)/(EindPunt.z-BeginPunt.z);
					BeginPunt.y = BeginPunt.y + (Box.ZMax-BeginPunt.z)*(EindPunt.y-BeginPunt.y)/(EindPunt.z-BeginPunt.z);
					BeginPunt.z = Box.ZMax;
				}
				if (EindPunt.z > Box.ZMin)
				{
					EindPunt.x = BeginPunt.x + (Box.ZMin-BeginPunt.z)*(EindPunt.x-BeginPunt.x)/(EindPunt.z-BeginPunt.z);
					EindPunt.y = BeginPunt.y + (Box.ZMin-BeginPunt.z)*(EindPunt.y-BeginPunt.y)/(EindPunt.z-BeginPunt.z);
					EindPunt.z = Box.ZMin;
				}
			}
			else
			{
				if (BeginPunt.z < Box.ZMin-DhGeRichting.HoekTolerantie || BeginPunt.z > Box.ZMax+DhGeRichting.HoekTolerantie)
				{ return null; }
			}
			return new DhGeLijnSegment(BeginPunt, EindPunt, mIsZichtbaar);
		}
		/// <summary>
		/// Versmelt twee lijnen met zelfde drager tot één lijn als dit kan, als dit niet kan geeft
		/// null terug
		/// </summary>
		public DhGeLijnSegment Versmelt(DhGeLijnSegment AndereLijn)
		{
			// Segments with different visibility never merge. Identical or reversed segments give
			// a copy with this segment's orientation.
			if (mIsZichtbaar != AndereLijn.mIsZichtbaar) { return null; }
			if (BeginPunt.Equals(AndereLijn.BeginPunt) && EindPunt.Equals(AndereLijn.EindPunt))
			{ return new DhGeLijnSegment(this); }
			if (EindPunt.Equals(AndereLijn.BeginPunt) && BeginPunt.Equals(AndereLijn.EindPunt))
			{ return new DhGeLijnSegment(this); }
			if (ZelfdeDrager(AndereLijn) == false) { return null; }
			// The segments must touch or overlap: an endpoint of either must lie on the other.
			// Meeting end to end counts, because PuntOp accepts endpoints.
			bool GevondenGemeenschap = false;
			if (AndereLijn.PuntOp(mBeginPunt)) { GevondenGemeenschap = true; }
			else if (AndereLijn.PuntOp(mEindPunt)) { GevondenGemeenschap = true; }
			if (PuntOp(AndereLijn.mBeginPunt)) { GevondenGemeenschap = true; }
			else if (PuntOp(AndereLijn.mEindPunt)) { GevondenGemeenschap = true; }
			if (GevondenGemeenschap == false) { return null; }
			// Example: this (0,0,0)-(2,0,0) and other (1,0,0)-(3,0,0). The other's begin falls
			// inside, and its end at Par 3 exceeds 2. The result is (0,0,0)-(3,0,0), and it keeps
			// this segment's direction.
			DhGeLijnSegment Segment = new DhGeLijnSegment(this);
			DhGeRichting Ri = new DhGeRichting(Segment.mBeginPunt, Segment.mEindPunt);
			DhGeRichting RiGij = new DhGeRichting(Segment.mBeginPunt, AndereLijn.mBeginPunt);
			double Len = Ri.Lengte();
			// Par is the distance of the other begin point along this segment, measured from its
			// begin. Below zero it lies before the begin; above Len it lies past the end.
			double Par = Ri.InProduct((DhGePunt)RiGij) / Len;
			if (Par < -DhGeRichting.HoekTolerantie)
			{
				Segment.mBeginPunt = AndereLijn.mBeginPunt;
				// Ri and Len are recomputed because the test for the other end point must use the
				// widened extent.
				Ri = new DhGeRichting(Segment.mBeginPunt, Segment.mEindPunt);
				Len = Ri.Lengte();
			}
			else if (Par > Len + DhGeRichting.HoekTolerantie)
			{
				Segment.mEindPunt = AndereLijn.mBeginPunt;
				Ri = new DhGeRichting(Segment.mBeginPunt, Segment.mEindPunt);
				Len = Ri.Lengte();
			}
			RiGij = new DhGeRichting(Segment.mBeginPunt, AndereLijn.mEindPunt);
			Par = Ri.InProduct((DhGePunt)RiGij) / Len;
			if (Par < -DhGeRichting.HoekTolerantie)
			{ Segment.mBeginPunt = AndereLijn.mEindPunt; }
			else if (Par > Len + DhGeRichting.HoekTolerantie)
			{ Segment.mEindPunt = AndereLijn.mEindPunt; }
			return Segment;
		}

		/// <summary>
		/// Zet het indexe coordinaat van een punt.
		/// </summary>
		/// <param name="PuntIndex">De index is: 0 voor BeginPunt, 1 voor EindPunt.</param>
		/// <param name="CoordinaatIndex">De index is 0 voor x-coordinaat, 1 voor y-coordinaat, 2 voor z-coordinaat etc.</param>
		/// <param name="Coordinaat">Waarde van het coordinaat.</param>
		public override void ZetCoordinaat(int PuntIndex, int CoordinaatIndex, double Coordinaat)
        {
			// Index 0 is the begin and 1 the end; any other index throws.
			switch (PuntIndex)
			{
				case 0:
					mBeginPunt[CoordinaatIndex] = Coordinaat;
					break;
				case 1:
					mEindPunt[CoordinaatIndex] = Coordinaat;
					break;
				default:
					throw new DhException("Een lijnsegment kent maar twee punten");
			}
		}
	

		/// <summary>
		/// Lees de inhoud van het object vanuit XmlNode node.
		/// </summary>
		/// <param name="Node">XML-Node.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XmlElem = DhXml.XmlGetElement(Node);
			DhXml.XmlReadVersion(XmlElem, 1, mKlasseNaam);
			// The base class content is read from the first child, where XmlWrite lets the base
			// write inside this element.
			base.XmlRead(XmlElem.FirstChild);
		}
		/// <summary>
		/// Schrijf de inhoud van het object naar Xml in de Xml-node
		/// ParentNode.
		/// </summary>
		/// <param name="ParentNode">XmlNode waaronder het object weggeschreven moet worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement XmlElem1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(XmlElem1, 1);

			base.XmlWrite(XmlElem1);
		}		
		#endregion Methoden
	}
}
