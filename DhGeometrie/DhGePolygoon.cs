using System;
using System.Runtime.InteropServices;
using IDhGeometrie;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrie
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("6398A415-6053-4048-B75D-BF864916BFBC")]
	public class DhGePolygoon : DhGePolylijn, IDhGePolygoon
	{
		private const string mKlasseNaam = "DhGeometrie.DhGePolygoon";
		
		/// <summary>
		/// BepaalVerband returns combinations of these flags; test them with a mask.
		/// </summary>
		[Flags]
		internal enum PolygoonVerbanden
		{
			Overlappend = 1, // bevat in het algemeen snijpunten
			Ingesloten = 2,  // deze polygoon is volledig binnen een andere
			Omvattend = 4,   // deze polygoon bevat een andere
			Aansluitend = 8, // deze polygoon deelt een omtreklijn met een andere
			Rakend = 16,     // deze polygoon raakt een andere polygoon in een punt
			Samenvallend = 32 // twee polygonen zijn gelijk
		}
		
		/// <summary>
		/// Constructor van een DhGePolygoon
		/// </summary>
		public DhGePolygoon()
		{
		}
		public DhGePolygoon(DhGePolygoon Object)
			: base(Object)
		{
		}
		public DhGePolygoon(DhGePolylijn Object)
			: base(Object)
		{
		}
		public DhGePolygoon(DhGePunt Start, DhGePunt Eind)
			: base(Start, Eind)
		{
		}
		public DhGePolygoon(DhGePunt Start, DhGePunt Eind, bool IsZichtbaar)
			: base(Start, Eind, IsZichtbaar)
		{
		}
		public DhGePolygoon(DhGePunten Punten)
			: base(Punten)
		{
		}
		/// <summary>
		/// Only this constructor closes the outline; the others keep their input as given.
		/// </summary>
		public DhGePolygoon(IEnumerable<DhGePunt> Punten) : base(Punten)
		{
			if (!IsGesloten())
				Sluit();
		}
		public DhGePolygoon(DhGeSegment Segment)
			: base(Segment)
		{
		}
		public DhGePolygoon(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal)
			: base(MiddelPunt, Straal, Normaal)
		{
		}
		public DhGePolygoon(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal, bool IsZichtbaar)
			: base(MiddelPunt, Straal, Normaal, IsZichtbaar)
		{
		}
		public DhGePolygoon(DhGePunten _Punten, List<int> _Indices)
			: base(_Punten, _Indices)
		{
		}
		
		public override string TypeNaam 
		{ 
			get { return "Polygoon"; }
		}
		
		public override object Copy()
		{
			return new DhGePolygoon(this);
		}
		
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versie = 1; 
			Bestand.Write(Versie);
			base.Write(Bestand);
		}
		
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Only version 1 is read. Write puts the version before the polyline data, and both
			// must keep that order.
			int Versie = Bestand.ReadInt32();
			if ((Versie < 1) || (Versie > 1))
				throw new LorsaLin.DhException("Versienummer bij lezen van DhGePolygoon onjuist");
			if (Versie >= 1)
				base.Read(Bestand);
		}
		
		public override void Dump()
		{
			Console.Write("Object: "); Console.WriteLine("DhGePolygoon");
			base.Dump();
		}
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement Element = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(Element, 1);
			base.XmlWrite(Element);
		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlNode parentNode = Node.ParentNode;
			// Under a DhGePolylijn parent the node holds polyline data without a version wrapper.
			// Otherwise it is the wrapper from XmlWrite, with the polyline as first child.
			if (parentNode != null && parentNode.InnerXml.StartsWith("<DhGeometrie.DhGePolylijn"))
			{
				base.XmlRead(Node);
			}
			else
			{
				System.Xml.XmlElement Element = LorsaLin.DhXml.XmlGetElement(Node);
				int Versie = LorsaLin.DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
				if (Versie >= 1)
					base.XmlRead(Element.ChildNodes[0]);
			}
		}
		#region functionaliteit

		/// <summary>
		/// Cuts this closed polygon with Vlak. Closed pieces become polygons directly. Open pieces
		/// are treated as ending on the cut and are joined pairwise along it.
		/// </summary>
		public DhGePolygonen KapAf(DhGeBasisVlakPlat Vlak)
		{
			Sluit();
			//kap de polygoon af volgens het vlak.
			DhGePolygonen res = new DhGePolygonen();
			
			DhGePolylijnen pl = base.KapAf(Vlak);
			
			//corrigeer de omtreklijnen voor min en plus 
			int plCount = pl.Count;
			// Walking backwards keeps the remaining indices valid while closed pieces are removed.
			if (plCount > 0)
				for(int i = plCount - 1; i >= 0; i--)
				{
					DhGePolylijn npl = pl[i];
					// hoewel de onderstaande optie al eerder (in de base method)
					//gecheckt wordt, kan de volgorde nu ineens anders zijn...
					if (npl.IsGesloten())
					{
						DhGePolygoon poly = new DhGePolygoon(npl);
						res.Add(poly);
						pl.RemoveAt(i);
					}
				}
			
			//nu maken we van die polylijnen polygonen
			plCount = pl.Count;
			if (plCount > 0)
			{
				// The chord of the first open piece serves as the direction along the cut. Starts
				// and ends are ranked by their projection on it, measured from P1. Keys are
				// gathered in pl's original order.
				DhGeRichting Dir = new DhGeRichting(pl[0].GeefStartPunt(), pl[0].GeefEindPunt());
				DhGePunt P1 = pl[0].GeefStartPunt();
				List<double> dStart = new List<double>(plCount);
				List<double> dEnd = new List<double>(plCount);
				DhGeRichting RStart = null;
				DhGeRichting REnd = null;
				//bepaal de volgorde van de segmenten.
				for(int j=0; j < plCount; j++)
				{
					RStart = new DhGeRichting(P1, pl[j].GeefStartPunt());
					dStart.Add(Dir.InProduct(RStart));
					REnd = new DhGeRichting(P1, pl[j].GeefEindPunt());
					dEnd.Add(Dir.InProduct(REnd));
				}
				// startList is pl itself and is sorted in place. endList holds the same pieces,
				// sorted by end position.
				DhGePolylijnen startList = pl;
				DhGePolylijnen endList = new DhGePolylijnen();
				endList.AddRange(pl);
				//sorteer ze.
				startList.Sort(dStart);
				endList.Sort(dEnd);
				//kijk of we nog in de goede volgorde zitten...
				RStart = new DhGeRichting(P1, startList[0].GeefStartPunt());
				REnd = new DhGeRichting(P1, endList[0].GeefEindPunt());
				// Both orders are reversed when the leading start lies before the leading end
				// along Dir, so each end is bridged towards the following start.
				if (Dir.InProduct(RStart) < Dir.InProduct(REnd))
				{
					//omdraaien
					startList.Reverse();
					endList.Reverse();
				}
				DhGePolylijn pol = null;
				for(int k=0; k < plCount; k++)
				{
					if (pol == null) pol = new DhGePolylijn(endList[k]);
					// The end of a piece is bridged by a line along the cut to the k-th start. The
					// ring closes when that start is its own.
					pol.AddLijn(endList[k].GeefEindPunt(), startList[k].GeefStartPunt());
					if (pol.IsGesloten())
					{
						DhGePolygoon poly = new DhGePolygoon(pol);
						// Bridges may cross the pieces, so a closed ring is split into simple
						// polygons.
						DhGePolygonen polys = poly.SplitsZelfSnijdend();
						res.AddRange(polys);
						pol = null;
					} else
					{
						pol.Add(startList[k]);
					}
				}
			}
			return res;
		}
		
		
		/// <summary>
		/// Projecteert de huidige polygoon op het vlak en geeft het naar het startlevel geprojecteerde object weer.
		/// De Richting parameter kan worden gebruikt voor het sturen van de projectiewijze (parallel op normaal
		/// van het basisvlak, volgens het sterktestappunt; conus projectie, van het basisvlak naar het sterktestappunt
		/// en cilinder projectie, parallel aan de gegeven richting
		/// </summary>
		/// <param name="Vlak">Vlak waarop te projecteren</param>
		/// <returns></returns>
		public DhGePolygoon Projecteer(DhGeBasisVlakPlat Vlak)
		{
			return new DhGePolygoon(base.Projecteer(Vlak));
		}

		public DhGePolygoon Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting){
			return new DhGePolygoon(base.Projecteer(Vlak, Richting));
		}
		
		/// <summary>
		/// ForceerBinnenBuiten skips the on-plane test, so a point off the plane is judged by its
		/// local x and y.
		/// </summary>
		public bool PuntIn(DhGePunt Punt, bool ForceerBinnenBuiten = false)
		{
			// Sluit closes this polygon itself, not a copy; every query here that starts with
			// Sluit can change the outline.
			Sluit();
			//geeft aan of een punt ergens in de polygoon ligt...
			DhGeBasisVlakPlat vlak = GeefBasisVlak();
			if (vlak == null)
				return false;
			
			//eerst controleren of dit punt in het basisvlak ligt, scheelt veel rekenwerk
			if (!ForceerBinnenBuiten && !vlak.PuntOp(Punt))
				return false;
			
			//vervolgens de polygoon verdelen in voldoende lijnstukken. 
			//dan wordt het rekenwerk wel zwaar
			DhGePunten punten = SplitsInLijnen(100, DhGePunt.PuntTolerantie);
			
			//vervolgens omrekenen naar het basisvlak
			DhGeTransformatie trans = vlak.NaarLokaal;
			punten = trans * punten;
			// The point and the samples go to the plane's local frame, so the test uses x and y
			// only.
			DhGePunt ps = trans * Punt;
			
			//nu gaan we met behulp van een algoritme bepalen of het punt in de polygoon ligt.
			//hierbij worden de totale verschuiving van de x-as bijgehouden en alle diagnoses opgeteld.
			//indien dit aantal een veelvoud van 2*pi is, dan ligt het punt binnen de polygoon,
			//als dit aantal gelijk is aan nul, dan ligt het punt buiten.
			
			double x2 = 1; //cos(Theta)
			// The start is angle 0 (cos 1, sin 0), so only the summed turning decides the result.
			double y2 = 0; //sin(Theta)
			//eerst de eerste richting bepalen; deze alvast in de 'tegenwoordige tijd' plaatsen...
			//als we het linker lid op 0 initialiseren, kunnen we in de for-loop volstaan met het rechterlid te gebruiken...
			
			DhGeRichting Richting = new DhGeRichting(ps, punten[0]);
			Richting.Normaliseer();
			
			// Winding test in half angles. For each sampled edge, the turn of the direction seen
			// from ps is halved through the bisector, and (x2, y2) holds cos and sin of the summed
			// half angles, rotated by complex multiplication so no atan is needed. One circuit
			// around ps sums to pi and leaves x2 at -1. Outside, the sum is 0 and x2 ends at 1.
			// With whole angles both would end at 1. Only an odd winding number counts as inside:
			// a point circled twice ends at 2*pi and gives false.
			for(int i=1; i<=punten.Count; i++)
			{
				DhGeRichting Richting2;//zorg dat het laatste punt het eerste is!
				if (i==punten.Count)
					Richting2 = new DhGeRichting(ps, punten[0]);
				else
					Richting2 = new DhGeRichting(ps, punten[i]);
				Richting2.Normaliseer();
				//Bereken de verschuiving van deze hoek en tel deze op bij de totale
				//verschuiving. Omdat de |cos(theta1-theta2)| = |cos(theta1)cos(theta2) + sin(theta1)sin(theta2)| geldt,
				//kunnen we met cos'en en sin'en volstaan.
				
				//halve hoek via de bissectrice
				DhGeRichting RichMed = Richting + Richting2;
				RichMed.Normaliseer();
				
				//cosinus
				double CosTheta = Richting.InProduct(RichMed);
				//sinus
				double SinTheta = Richting.x * RichMed.y - Richting.y * RichMed.x;
				
				//uitrekenen van level = level2 * level1
				double nx2 = x2 * CosTheta - y2*SinTheta;
				y2 = x2 * SinTheta + y2 * CosTheta;
				x2 = nx2;
				
				//en deze richting wordt de oude richting (deze wordt later gebruikt in de formule)
				Richting = Richting2;
			}
			//de totale verdraaiing omrekenen en kijken of dit, binnen marge, met een
			//oneven veelvoud van pi (halve hoeken) overeenkomt...
			if (x2 > -1+DhGeRichting.HoekTolerantie)
				return false;
			return true;
		}
		
		/// <summary>
		/// Plane through the first point with the averaged normal, turned so its z is not clearly
		/// negative; the drawing direction therefore cannot flip it. Null when BerekenNormaal gives
		/// none; callers here then return 0, false or null.
		/// </summary>
		public DhGeBasisVlakPlat GeefBasisVlak()
		{
			// hiertoe berekenen we het gemiddelde basisvlak, aangezien we niet
			//kunnen vaststellen of een polygoon wellicht een onregelmatige
			//omtreklijn heeft.
			DhGeRichting normaal = PolylijnPunten.BerekenNormaal();
			if (normaal == null)
				return null;
			if (normaal.z < -DhGeRichting.HoekTolerantie)
				normaal = -normaal;
			return new DhGeBasisVlakPlat(normaal, this.PolylijnPunten[0]);
		}
		
		/// <summary>
		/// Signed area in the local frame of GeefBasisVlak, with a circular segment correction per
		/// arc. The absolute value is returned, so drawing direction does not matter. It is 0
		/// without a base plane.
		/// </summary>
		public double Oppervlakte()
		{
			Sluit();
			//hierbij lopen we een polygoon stapsgewijs af en tellen we alle driehoekjes op
			//tot het eerste punt. Dat aantal is dan gelijk aan het gewenste oppervlak
			
			DhGeBasisVlakPlat vlak = GeefBasisVlak();
			if (vlak == null)
				return 0;
			// Ellipse segments are replaced in this polygon itself by ten straight pieces, so the
			// area is that of the approximation.
			for(int i=0; i < this.Count; i++)
			{
				//als we een ellipssegment hebben hier een polylijn van maken!
				if (this[i] is DhGeEllipsSegment)
				{
					Vervang(i, i, new DhGePolylijn(this[i].SplitsInLijnen(10, 0)));
				}
			}
			DhGePolygoon lokaal = ((DhGeBasisVlak)vlak).TransformeerNaarLokaal(this);
			double opp = 0;
			
			for(int i=0; i < this.Count; i++)
			{
				DhGeSegment seg = lokaal[i];

				//het uitprodukt van twee 2D vectoren (vectoren dus in het x-y vlak)
				//is gelijk aan 2 maal de oppervlakte van de driehoek die door deze twee
				//vectoren wordt gevormd. Dit is snel te zien vanuit begrip van de matrix-determinant.
				
				//daarnaast nemen we alle opbollingen van segmenten mee...
				double SecondCross = (UitProduct2D(seg.BeginPunt, seg.GeefTussenPunt()) + UitProduct2D(seg.GeefTussenPunt(), seg.EindPunt));
				// Each chord adds half the 2D cross product of its end points: the signed triangle
				// with the local origin.
				double FirstCross = UitProduct2D(seg.BeginPunt, seg.EindPunt);
				opp += FirstCross / 2;
				
				//bij een booglijnstuk moet het oppervlak van het cirkelsegment nog worden gecorrigeerd...
				if (seg is DhGeBoogSegment)
				{
					DhGeBoogSegment bseg = seg as DhGeBoogSegment;
					//bepaal het kwadraat van de straallengte
					double straal = bseg.BeginPunt.Afstand2(bseg.MiddelPunt);
					double koorde = bseg.BeginPunt.Afstand(bseg.EindPunt);
					//bepaal de omvattendheid, positief indien kromming hetzelfde is als de tekenrichting...
					double hoekverschil = bseg.EindHoek - bseg.BeginHoek;
					// Comparing the cross product via the midpoint with the chord's own cross
					// product shows on which side the arc bulges. This gives the sign of the
					// correction for this segment.
					int tekenrichtingVanSegment = SecondCross.CompareTo(FirstCross);
					// The angle wraps into [0, 2*pi), so an arc from 350 to 10 degrees counts 20
					// degrees.
					if (hoekverschil < 0) hoekverschil += (2 * System.Math.PI);
					
					//De formule is eenvoudig: oppv. = 0.5 * hoek * r*r -/+ 0.5 * koorde * h
					//daarbij is h = sqrt(r*r - koorde*koorde/4), de uitwerking van stelling van Pythagoras.
					double Optelling = hoekverschil * straal / 2;
					// Quarter arc with r = 1: Optelling = (pi/2)/2 = 0.785, koorde = 1.414, radMin
					// = 1 - 0.5 = 0.5, Aftrekking = 0.707 * 0.707 = 0.5, segment area 0.285. For a
					// half circle radMin is 0 and pi/2 remains.
					double Aftrekking = 0;
					// radMin is h squared. It can drop just below zero from rounding when the
					// chord equals the diameter, and the triangle term then stays 0.
					double radMin = straal - koorde * koorde / 4;
					//Onderstaande levert altijd een positief getal op
					if (radMin >= 0)
						Aftrekking = (koorde / 2) * Math.Sqrt(radMin);
					// hoekverschil.CompareTo(pi) subtracts the triangle for arcs shorter than a
					// half circle and adds it for longer ones.
					opp += tekenrichtingVanSegment * (Optelling + hoekverschil.CompareTo(System.Math.PI) * Aftrekking);
				}
			}
			return System.Math.Abs(opp);
		}
		
		
		private double UitProduct2D(DhGePunt punt1, DhGePunt punt2)
		{
			//kruisproduct in 2D, voor oppervlakteberekening...
			return punt1.x * punt2.y - punt2.x * punt1.y;
		}
		
		/// <summary>
		/// +1 for counter-clockwise and -1 for clockwise, in the frame of GeefBasisVlak, whose
		/// normal never points down. 0 without a plane or without area. Arcs are sampled in ten
		/// pieces.
		/// </summary>
		public int Tekenrichting()
		{
			Sluit();
			//geeft de tekenrichting van de punten aan
			//wijzerzin = -1
			//tegenwijzerzin = +1...
			
			//hiervoor wordt het teken van de oppervlakteberekening gebruikt
			
			DhGeBasisVlakPlat vlak = GeefBasisVlak();
			if (vlak == null)
				return 0;
			DhGePunten puntenPolev = SplitsInLijnen(10, 0);
			DhGePunten punten = vlak.NaarLokaal * puntenPolev;
			

			//tekenrichting is het teken van opp2
			DhGePunt opp1 = punten.Last;
			double opp2 = 0;
			for(int i=0; i < punten.Count; i++)
			{
				//Kruisproduct
				double Determinant = opp1.x * punten[i].y - punten[i].x * opp1.y;
				
				//en tellen...
				opp2 += Determinant;
				opp1 = punten[i];
			}
			return System.Math.Sign(opp2);
		}
		/// <summary>
		/// Centroid C = sum((p_i + p_prev) * cross_i) / (6A) in the local plane, mapped back to
		/// global. For the unit square (0,0),(1,0),(1,1),(0,1) the crosses are 0, 0, 1, 1, so 2A =
		/// 2, the sum is (3,3) and C is (0.5,0.5). The sign of A cancels the sign of the sum, so
		/// either drawing direction works. Null when there is no plane or no area.
		/// </summary>
		public DhGePunt GeefZwaartePunt()
		{
			Sluit();
			//geeft het zwaartepunt van een polygoon...
			DhGeBasisVlakPlat vlak = GeefBasisVlak();
			if (vlak == null) return null;
			
			DhGePunten puntenPolev = SplitsInLijnen(10, 0);
			DhGePunten punten = vlak.NaarLokaal * puntenPolev;
			

			//teller zwaartepuntsafstand
			DhGePunt opp1 = punten.Last;
			DhGePunt zwaartePuntAfstand = new DhGePunt();
			double opp2 = 0;
			for(int i=0; i < punten.Count; i++)
			{
				//Kruisproduct
				double Determinant = opp1.x * punten[i].y - punten[i].x * opp1.y;
				
				//en tellen...
				opp2 += Determinant;
				zwaartePuntAfstand += Determinant * (punten[i] + opp1);
				opp1 = punten[i];
			}
			//zonder oppervlak is er geen zwaartepunt
			if (System.Math.Abs(opp2) < DhGeRichting.HoekTolerantie)
				return null;
			opp2 *= 0.5;
			double opTyfus = 1/(6 * opp2);
			return vlak.NaarGlobaal * (opTyfus * zwaartePuntAfstand);
		}
		
		
		/// <summary>
		/// Geeft aan de hand van ligging van segment t.o.v. deze polygoon aan of het
		/// segment 0 = geheel op de rand ligt, 1 = buiten de polygoon ligt,
		/// -1 = binnen de polygoon ligt. Wordt een segment deels buiten de polygoon geplaatst,
		/// dan wordt geheel buitenzijde (voor verankering!) genomen.
		/// </summary>
		/// <param name="Segment"></param>
		/// <param name="ForceerBinnenBuiten"></param>
		/// <returns></returns>
		public int BepaalLigging(DhGeSegment Segment, bool ForceerBinnenBuiten = false)
		{
			//kijk eerst of het beginpunt op de polygoon ligt, kan veel rekenwerk schelen...
			DhGePunt Punt = Segment.BeginPunt;
			// The decision rests on one point: the begin point if it is off the boundary, else the
			// end point, else the midpoint. All three on the boundary gives 0, unless
			// ForceerBinnenBuiten asks PuntIn to classify the midpoint.
			if (this.PuntOp(Punt) >= 0)
			{
				//kijk nu ook naar het eindpunt, kan nog meer rekenwerk schelen...
				Punt = Segment.EindPunt;
				if (this.PuntOp(Punt) >= 0)
				{
					//als dat het geval is, kun je alle verdere diagnoses
					//achterwege laten en kijken of het tussenpunt ergens ligt...
					Punt = Segment.GeefTussenPunt();
					if (this.PuntOp(Punt) >= 0)
					{
						//In het geval dat we ForceerBinnenBuiten niet toepassen,
						//ligt het segment op de rand.
						if (!ForceerBinnenBuiten)
							return 0;
						
					}
				}
			}
			//als een segment deels aan de buitenzijde en deels aan de binnenzijde ligt,
			//laten we het in de buitenzijdeliggingen vallen, aangezien dit
			//noodzakelijk is voor verankeringen
			if(PuntIn(Punt, ForceerBinnenBuiten))
				return -1;
			return 1;
		}
		
		/// <summary>
		/// Geeft aan of deze polygoon binnen de andere polygoon ligt.
		/// </summary>
		/// <param name="Andere"></param>
		/// <returns></returns>
		public bool LigtBinnen(DhGePolygoon Andere)
		{
			ArrayList Binnen = new ArrayList();
			ArrayList Buiten = new ArrayList();
			ArrayList Twijfel = new ArrayList();
			DeelOpNaarLigging(Andere, Binnen, Buiten, Twijfel);
			// Segments on Andere's boundary still count as inside, and a polygon without segments
			// always lies inside.
			return (Buiten.Count == 0);
		}

		/// <summary>
		/// Geeft de doorsnede van deze polygoon en de Andere.
		/// </summary>
		/// <param name="Andere"></param>
		/// <returns></returns>
		public DhGePolygonen GeefDoorsnede(DhGePolygoon Andere)
		{
			ArrayList DezeBinnen = new ArrayList();
			ArrayList DezeBuiten = new ArrayList();
			ArrayList DezeTwijfel = new ArrayList();
			DeelOpNaarLigging(Andere, DezeBinnen, DezeBuiten, DezeTwijfel);
			ArrayList AndereBinnen = new ArrayList();
			ArrayList AndereBuiten = new ArrayList();
			ArrayList AndereTwijfel = new ArrayList();
			Andere.DeelOpNaarLigging(this, AndereBinnen, AndereBuiten, AndereTwijfel);
			
			CorrigeerTwijfelLiggingSegmenten(Andere, DezeBinnen, DezeBuiten, DezeTwijfel, AndereBinnen, AndereBuiten, AndereTwijfel);
			return BreiAanElkaar(Andere, DezeBinnen, AndereBinnen, DezeTwijfel);
		}
			
		/// <summary>
		/// Geeft het verschil polygoon van deze min de Andere
		/// </summary>
		/// <param name="Andere"></param>
		/// <param name="Gaten"></param>
		public DhGePolygonen GeefVerschil(DhGePolygoon Andere, DhGePolygonen Gaten)
		{
			ArrayList DezeBinnen = new ArrayList();
			ArrayList DezeBuiten = new ArrayList();
			ArrayList DezeTwijfel = new ArrayList();
			DeelOpNaarLigging(Andere, DezeBinnen, DezeBuiten, DezeTwijfel);
			ArrayList AndereBinnen = new ArrayList();
			ArrayList AndereBuiten = new ArrayList();
			ArrayList AndereTwijfel = new ArrayList();
			Andere.DeelOpNaarLigging(this, AndereBinnen, AndereBuiten, AndereTwijfel);
			
			// When every segment of this polygon is still doubtful after correction, the whole
			// outline lies on Andere's boundary and the result is empty.
			CorrigeerTwijfelLiggingSegmenten(Andere, DezeBinnen, DezeBuiten, DezeTwijfel, AndereBinnen, AndereBuiten, AndereTwijfel);

			//nu kan de aandacht verschuiven naar het gedeelte dat niet in de andere overeenkomt
			//dit is het deel dat we willen hebben, GeefVerschil.
			if (DezeBuiten.Count == 0 && DezeBinnen.Count == 0)
			{
				//all inside, so nothing is to bet got here...
				return new DhGePolygonen();
			}
			//dat gedeelte is van deze grafiek degene die buiten ligt in combinatie met de Andere binnenstuk.
			DhGePolygonen pls = BreiAanElkaar(Andere, DezeBuiten, AndereBinnen, DezeTwijfel);
			
			//Als de andere polygoon geheel binnen deze ligt en er twee polygonen in het resultaat zitten,
			//dan is de tweede een gat
			if (DezeBinnen.Count == 0 && AndereBuiten.Count == 0 && AndereTwijfel.Count == 0)
			{
				// Holes arise only when Andere lies strictly inside this polygon. The first ring
				// is traced from this polygon's segments, so pls[0] is the outline and pls[1] the
				// ring from Andere's, handed over as a hole.
				if (pls.Count == 2)
				{
					Gaten.Add(pls[1]);
					pls.RemoveAt(1);
				}
			}
			return pls;
		}
		
		/// <summary>
		/// Deze geeft de vereniging van deze polygoon en Andere
		/// </summary>
		/// <param name="Andere"></param>
		/// <returns></returns>
		public DhGePolygonen GeefVereniging(DhGePolygoon Andere, DhGePolygonen Gaten)
		{
			ArrayList DezeBinnen = new ArrayList();
			ArrayList DezeBuiten = new ArrayList();
			ArrayList DezeTwijfel = new ArrayList();
			DeelOpNaarLigging(Andere, DezeBinnen, DezeBuiten, DezeTwijfel);
			ArrayList AndereBinnen = new ArrayList();
			ArrayList AndereBuiten = new ArrayList();
			ArrayList AndereTwijfel = new ArrayList();
			Andere.DeelOpNaarLigging(this, AndereBinnen, AndereBuiten, AndereTwijfel);
			
			//corrigeert op ligging van twijfel, zo worden nodeloze lussen oid voorkomen...
			CorrigeerTwijfelLiggingSegmenten(Andere, DezeBinnen, DezeBuiten, DezeTwijfel, AndereBinnen, AndereBuiten, AndereTwijfel);
			
			DhGePolygonen res = BreiAanElkaar(Andere, DezeBuiten, AndereBuiten, DezeTwijfel);
			//hier dus gaten in deze
			if (res.Count >= 2)
			{
				int index = -1;
				// Looks for the outer ring: the first result containing res[0], or failing that
				// res[0] itself when it contains res[1]. Only containment involving res[0] or
				// res[1] is tested. If none is found, all results are returned as separate
				// polygons.
				for(int i=1; i < res.Count && index==-1; i++)
				{
					if (res[0].LigtBinnen(res[i]))
						index = i;
				}
				//hmm, in het geval van twee polygonen met precies dezelfde vorm, ontstaat nu een lussituatie;
				if (index == -1 && res[1].LigtBinnen(res[0]))
				{
					index = 0;
				}
				if (index >= 0)
				{
					for(int i=0; i < res.Count; i++)
					{
						if (i != index)
							Gaten.Add(res[i]);
					}
					int ocount = res.Count;
					// With four results and index 2, the first removal leaves [r2, r3] and the
					// second removes ocount - index - 1 = 1, leaving [r2].
					res.RemoveRange(0, index);
					res.RemoveRange(1, ocount - index - 1);
				}
			}
			return res;
		}
		
		
		public DhGeOppervlakken MaakExtrusie(DhGeTransformatie Trans, DhGeLijnSegment Pad, DhGeRichting XRichting) 
		{
			//Maak van deze polygoon een extrusieopervlak
			Sluit();
			DhGeOppervlakken oppi = new DhGeOppervlakken();
			for(int i=0; i < Count; i++)
			{
				DhGeSegment Segment = this[i];
				Segment.Transformeer(Trans);
				DhGeOppervlak OpVlak = Segment.MaakExtrusie(Pad, XRichting) ;
				OpVlak.Buitenkant.ZetZichtbaarheid(Segment.IsZichtbaar);
				oppi.Add(OpVlak);
			}
			return oppi;
		}
		/// <summary>
		/// Geparametriseerde waarde van de polygoon afhankelijk van de parametermotor gebruiken....
		/// </summary>
		/// <param name="Motor"></param>
		/// <returns></returns>
		public DhGePolygoon Parametriseer(DhGeParameterMotor Motor)
		{
			return new DhGePolygoon(base.Parametriseer(Motor));
		}
		
		
		/// <summary>
		/// Geparametriseerde waarde van de polygoon afhankelijk van de parametermotor gebruiken....
		/// </summary>
		/// <param name="Motor"></param>
		/// <returns></returns>
		public DhGePolygoon Parametriseer(DhGeObleroParameterMotor Motor)
		{
			return new DhGePolygoon(base.Parametriseer(Motor));
		}
		public DhGePolylijnen GeefDoorsnedeVanRand(DhGePolygoon Ander)
		{
			DhGePolylijnen dl = new DhGePolylijnen();
			for(int i = 0; i < Ander.Count; i++)
			{
				DhGeSegment seg = Ander[i];
				if (this.BepaalLigging(seg) == 0)
				{
					dl.Add(new DhGePolylijn(seg));
				}
			}
			if (dl.Count > 0)
			{
				// When every segment of Ander lies on this boundary, Ander is returned whole as
				// one copy instead of joined pieces.
				if (dl.Count == Ander.Count)
				{
					dl.Clear();
					dl.Add((DhGePolylijn) Ander.Copy());
				} else
				{
					dl.PlakAanElkaar();
				}
			}

			return dl;
		}

		public DhGePolylijnen GeefVerschilVanRand(DhGePolylijn Ander)
		{
			DhGePolylijnen dl = new DhGePolylijnen();
			for(int i = 0; i < Ander.Count; i++)
			{
				DhGeSegment seg = Ander[i];
				int li = this.BepaalLigging(seg);
				if (li != 0)
				{
					dl.Add(new DhGePolylijn(seg));
				}
			}
			if (dl.Count > 0)
			{
				if (dl.Count == Ander.Count)
				{
					dl.Clear();
					dl.Add((DhGePolylijn) Ander.Copy());
				} else
				{
					dl.PlakAanElkaar();
				}
			}
			return dl;
		}
		
		
		
		/// <summary>
		/// Combines the flags from how this polygon's segments lie relative to Andere. Throws when
		/// this polygon has no segments.
		/// </summary>
		internal PolygoonVerbanden BepaalVerband(DhGePolygoon Andere)
		{
			ArrayList Binnen = new ArrayList();
			ArrayList Buiten = new ArrayList();
			ArrayList Twijfel = new ArrayList();
			DeelOpNaarLigging(Andere, Binnen, Buiten, Twijfel);
			int len1 = Binnen.Count;
			int len2 = Buiten.Count;
			int len3 = Twijfel.Count;
			PolygoonVerbanden res = 0;
			if (len1 == 0)
			{
				//polygoon1 ligt niet binnen polygoon 2
				if (len2 == 0)
				{
					//polylijn ligt geheel rakend
					if (len3 == 0)
						//onmogelijk
						throw new LorsaLin.DhException("Onmogelijk verband tussen polygonen");
					else if (len3 == Twijfel.Count){
						//volledig overlappend = samenvallend
						res = PolygoonVerbanden.Overlappend | PolygoonVerbanden.Aansluitend | PolygoonVerbanden.Samenvallend;
					}
				} else if (len3 == 0)
				{
					//ligt alleen buiten
					//kijk even of we soms op de Andere kunnen snijden...
					var Snij = this.Snij((DhGePolylijn)Andere);
					// Lying only outside with common points counts as touching. If Andere's
					// start point is also inside, this polygon encloses Andere.
					if (Snij.Count > 0)
						res = PolygoonVerbanden.Rakend;
					if (this.PuntIn(Andere.GeefStartPunt()))
						res = res | PolygoonVerbanden.Overlappend | PolygoonVerbanden.Omvattend;
				} else
				{
					//Deze ligt buiten of op de rand van de Andere, enige mogelijkheden dus omvattend en / of overlappend
					Andere.DeelOpNaarLigging(this, Binnen, Buiten, Twijfel);
					if (Binnen.Count == 0)
						res = PolygoonVerbanden.Aansluitend;
					else
						res = PolygoonVerbanden.Overlappend | PolygoonVerbanden.Omvattend | PolygoonVerbanden.Aansluitend;
				}
			} else if (len2 == 0)
			{
				//Deze polygoon ligt geheel binnen de andere!
				if (len3 == 0)
				{
					//als ie alleen binnen ligt, kijk dan, snijdt ie de andere?
					var Snij = this.Snij((DhGePolylijn)Andere);
					if (Snij.Count > 0)
						res = PolygoonVerbanden.Rakend;
					//in ieder geval overlappend en ingesloten...
					res = res |  PolygoonVerbanden.Overlappend | PolygoonVerbanden.Ingesloten;
				} else
				{
					//anders alleen overlappend, ingesloten en aansluitend...
					res = PolygoonVerbanden.Overlappend | PolygoonVerbanden.Ingesloten | PolygoonVerbanden.Aansluitend;
				}
			} else if (len3 == 0)
			{
				res = PolygoonVerbanden.Overlappend;
			} else
			{
				res = PolygoonVerbanden.Overlappend | PolygoonVerbanden.Aansluitend;
			}
			return res;
		}
		
		public bool OverlaptMet(DhGePolygoon Andere)
		{
			return (BepaalVerband(Andere) & PolygoonVerbanden.Overlappend) == PolygoonVerbanden.Overlappend;
		}

		public bool IsIngeslotenDoor(DhGePolygoon Andere, bool MagOmtrekDelenOfRaken)
		{
			PolygoonVerbanden Verband = BepaalVerband(Andere);
			bool res = (Verband & PolygoonVerbanden.Ingesloten) == PolygoonVerbanden.Ingesloten;
			// A shared edge or a touching point also disqualifies here.
			if (!MagOmtrekDelenOfRaken)
			{
				bool Omtrek = (Verband & PolygoonVerbanden.Aansluitend) == PolygoonVerbanden.Aansluitend;
				bool Rakend = (Verband & PolygoonVerbanden.Rakend) == PolygoonVerbanden.Rakend;
				if (Omtrek || Rakend)
					res = false;
			}
			return res;
		}
		
		public bool SluitIn(DhGePolygoon Andere, bool MagOmtrekDelenOfRaken)
		{
			PolygoonVerbanden Verband = BepaalVerband(Andere);
			bool res = (Verband & PolygoonVerbanden.Omvattend) == PolygoonVerbanden.Omvattend;
			if (!MagOmtrekDelenOfRaken)
			{
				bool Omtrek = (Verband & PolygoonVerbanden.Aansluitend) == PolygoonVerbanden.Aansluitend;
				bool Rakend = (Verband & PolygoonVerbanden.Rakend) == PolygoonVerbanden.Rakend;
				if (Omtrek || Rakend)
					res = false;
			}
			return res;
		}

		public bool DeeltOmtrekMet(DhGePolygoon Andere)
		{
			return (BepaalVerband(Andere) & PolygoonVerbanden.Aansluitend) == PolygoonVerbanden.Aansluitend;
		}
		

		public bool ValtSamenMet(DhGePolygoon Andere)
		{
			return (BepaalVerband(Andere) & PolygoonVerbanden.Samenvallend) == PolygoonVerbanden.Samenvallend;
		}
		
		/// <summary>
		/// Splits the outline into simple loops. It is cleaned and cut at its own crossings,
		/// segments occurring an even number of times are dropped, and loops are traced from the
		/// rest, each present in both directions.
		/// </summary>
		public DhGePolygonen SplitsZelfSnijdend()
		{
			DhGePolygoon opgeschoondePoly = Opgeschoond(this);
			opgeschoondePoly.Sluit();
			var origCopy = new DhGePolygoon(opgeschoondePoly);
			opgeschoondePoly.SnijEnSplits(origCopy);
			// Segments that coincide in either direction are grouped. A pair, such as a spike out
			// and back, vanishes; a group of three leaves one.
			var overbleveneSegmenten = GroupByCompare<DhGeSegment>((a, b) => VallenSamen(a, b), opgeschoondePoly.AsEnumerable())
				.Where(group => group.Count % 2 == 1)
				.Select(group => group.First())
				.ToList();
			//just add the negative of the closed segments to the list
			overbleveneSegmenten = overbleveneSegmenten
				.Concat(overbleveneSegmenten
				.Select(seg => { var copy = seg.Copy() as DhGeSegment; copy.DraaiOm(); return copy; })
				.ToList()).ToList();
			List<DhGePolylijn> nieuwePolylijnen = new List<DhGePolylijn>();
			DhGePolygonen nieuwePolygonen = new DhGePolygonen();
			List<DhGeSegment> segments = overbleveneSegmenten.ToList();
			// Only the start list shrinks; overbleveneSegmenten stays the full candidate pool for
			// every loop.
			while (segments.Any())
			{
				nieuwePolylijnen = new[] { new DhGePolylijn(segments.First()) }.ToList();
				// Branches grow breadth first. A candidate must start at the branch end, must not
				// be the reverse of the last segment, and must not end at an end point already on
				// the branch. Candidates are ranked by counter-clockwise angle from the reversed
				// incoming direction, and only the first and last of that ranking are kept.
				while (!nieuwePolylijnen.Any(poly => poly.IsGesloten()))
				{
					var copyNieuwePolylijnen = nieuwePolylijnen.Select(poly => poly.Copy());
					nieuwePolylijnen = nieuwePolylijnen.SelectMany(polylijn => {
						var segs = overbleveneSegmenten
							.Where(s => s.BeginPunt.Equals(polylijn.GeefEindPunt())
									&& !VallenSamen(s, polylijn[polylijn.Count - 1]) && !polylijn.AsEnumerable().Any(seg => s.EindPunt.Equals(seg.EindPunt)))
							.OrderBy(seg => HoekCCW(-polylijn[polylijn.Count - 1].GeefEindRichting(), seg.GeefStartRichting())).ToList();
						if (!segs.Any())
						{
							return new List<DhGePolylijn>();
						}
						else
						{
							// Take(segs.Count) keeps a single branch when there is only one
							// candidate, instead of the same segment twice.
							return new[] { segs.First(), segs.Last() }.Take(segs.Count).Select(segment =>
							{
								var newPoly = new DhGePolylijn(polylijn);
								newPoly.Add(segment);
								return newPoly;
							});
						}
					}).ToList();

					//als de oude lijst gelijk is aan de nieuwe lijst (en we het nog niet gesloten hebben), dan gebeurt er niks meer
					if (nieuwePolylijnen.SequenceEqual(copyNieuwePolylijnen))
					{
						return nieuwePolygonen;
					}
				}

				// The first closed branch becomes a polygon; the other branches of this round are
				// discarded.
				var geslotenSegmenten = nieuwePolylijnen.Where(lijn => lijn.IsGesloten()).First();
				nieuwePolygonen.Add(new DhGePolygoon(geslotenSegmenten));

				// Its segments leave the start list in both directions, so their reversed copies
				// do not start the same loop again.
				segments = segments.Where(s => !geslotenSegmenten.AsEnumerable().Any(h => h.BeginPunt.Equals(s.BeginPunt) && h.EindPunt.Equals(s.EindPunt) || h.BeginPunt.Equals(s.EindPunt) && h.EindPunt.Equals(s.BeginPunt))).ToList();
			}
			return nieuwePolygonen;
		}

		/// <summary>
		/// Cuts the outline at its own crossings and chains the pieces into loops by matching begin
		/// to end points. Only counter-clockwise loops with area above tolerance are kept.
		/// </summary>
		public DhGePolygonen VerwijderNegatieveDelen()
		{
			DhGePolygoon latestDoorsnede = new DhGePolygoon(this);
			DhGePolygoon eigenKopie = new DhGePolygoon(this);
			latestDoorsnede.SnijEnSplits(eigenKopie);
			List<DhGeSegment> segmenten = latestDoorsnede.Segmenten;
			DhGePolygonen opgedeeldePolygonen = new DhGePolygonen();
			while (segmenten.Count > 0)
			{
				DhGePolygoon detectievePolygoon = new DhGePolygoon();
				DhGeSegment eerste = segmenten[0];
				DhGePunt beginpunt = eerste.BeginPunt;
				detectievePolygoon.Add(eerste);
				segmenten.RemoveAt(0);
				DhGePunt eindpunt = eerste.EindPunt;
				while (!eindpunt.Equals(beginpunt))
				{
					int index = -1;
					// Searching from the back takes the latest candidate when several start at
					// this point.
					int j = segmenten.Count - 1;
					while (j >= 0 && index == -1)
					{
						if (segmenten[j].BeginPunt.Equals(eerste.EindPunt))
							index = j;
						else
							j--;
					}
					eerste = segmenten[index];
					detectievePolygoon.Add(eerste);
					segmenten.RemoveAt(index);
					eindpunt = eerste.EindPunt;
				}
				opgedeeldePolygonen.Add(detectievePolygoon);
			}
			for (int f = opgedeeldePolygonen.Count - 1; f >= 0; f--)
			{
				if (opgedeeldePolygonen[f].Tekenrichting() <= 0 || opgedeeldePolygonen[f].Oppervlakte() < DhGeRichting.HoekTolerantie)
					opgedeeldePolygonen.RemoveAt(f);
			}
			return opgedeeldePolygonen;
		}

		/// <summary>
		/// After splitting at self-crossings, neighbouring segments that are equal or reversed (a
		/// spike out and back) are removed in pairs, including the last-and-first pair. Nothing
		/// happens when splitting added no segments.
		/// </summary>
		public void VerwijderSamenvallendeDelen()
		{
			int Aantal = Count;
			SnijEnSplits(Copy() as DhGePolygoon);
			if (Count > Aantal)
			{
				for(int i=0; i < Count; i++)
				{
					int j = i+1;
					if (j == Count) j = 0;
					if (this.Segmenten[i].IsGelijkOfOmgedraaid(this.Segmenten[j]))
					{
						// The higher index goes first, so the lower one still points at the right
						// segment.
						if (i < j)
						{
							Remove(j);
							Remove(i);
						} else
						{
							Remove(i);
							Remove(j);
						}
						// i-- makes the next pass check slot i again, which now holds the
						// following segment.
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Deelt de segmenten van deze polygoon in naar hun ligging t.o.v. de andere polygoon;
		/// de indices komen in Binnen, Buiten of Twijfel (op de rand).
		/// </summary>
		/// <param name="Andere"></param>
		/// <param name="Binnen"></param>
		/// <param name="Buiten"></param>
		/// <param name="Twijfel"></param>
		public void DeelOpNaarLigging(DhGePolygoon Andere, ArrayList Binnen, ArrayList Buiten, ArrayList Twijfel)
		{
			// Indices are appended in ascending order, which VoegOpdelingToe needs to recognise
			// runs. The lists are not cleared first.
			for(int i=0; i < Count; i++)
			{
				DhGeSegment seg = this[i];
				switch (Andere.BepaalLigging(seg, false))
				{
					case -1 : {Binnen.Add(i); break;}
					case  0 : {Twijfel.Add(i); break;}
					case +1 : {Buiten.Add(i); break;}
					default :
						throw new LorsaLin.DhException("Onjuist liggingsnummer");
				}
			}
		}

		/// <summary>
		/// Geeft het deel van de omtrek tussen VanLengte en TotLengte in de gegeven richting.
		/// </summary>
		/// <param name="Richting"></param>
		/// <param name="VanLengte"></param>
		/// <param name="TotLengte"></param>
		/// <returns></returns>

		public DhGePolylijn Fragmenteer(int Richting, double VanLengte, double TotLengte)
		{
			//werk op een kopie
			DhGePolylijn res = Copy() as DhGePolylijn;
			// Lengths are measured along the outline from its start. +1 walks forward; any other
			// value walks backward and reverses the result. A range past the start point is taken
			// as [Van, L] followed by [0, Tot]. With L = 10, Van = 8, Tot = 2 that is 8..10 then
			// 0..2, length 4. Backwards with Van = 2 and Tot = 8 the result runs from 2 down
			// through the start to 8.
			if (Richting == +1)
			{
				//herschik de segmenten zodanig dat ze beginnen op VanLengte...
				if (VanLengte < TotLengte)
				{
					res.Fragmenteer(VanLengte, TotLengte);
				} else
				{
					//over het startpunt heen
					double L = Lengte();
					DhGePolylijn res2 = Copy() as DhGePolylijn;
					res.Fragmenteer(VanLengte, L);
					// The second part is skipped when its length is within tolerance of zero.
					if (TotLengte > DhGePunt.PuntTolerantie)
					{
						res2.Fragmenteer(0, TotLengte);
						res.Add(res2);
					}
				}
			} else
			{
				//bepaal eerst waar je uitkomt...
				if (TotLengte < VanLengte)
				{
					res.Fragmenteer(TotLengte, VanLengte);
				} else
				{
					double L = Lengte();
					DhGePolylijn res2 = Copy() as DhGePolylijn;
					res.Fragmenteer(TotLengte, L);
					if (VanLengte > DhGePunt.PuntTolerantie)
					{
						res2.Fragmenteer(0, VanLengte);
						res.Add(res2);
					}
				}
				//draaiom!
				res.DraaiOm();
			}
			return res;
		}
		
		public DhGeBoundingBox InscribingBox()
		{
			//vindt de grootste InscribingBox die in deze polygoon past...
			//de inscribingbox wordt berekend door alle punten van een raster
			//in een lijst op te nemen; deze lijst wordt in een allocation-table gezet
			//waarmee naar rechthoeken gezocht wordt...
			List<double> xList, yList;
			CreateXYGrid(out xList, out yList);
			List<List<int>> Locations = new List<List<int>>(xList.Count);
			for (int i = 0; i < xList.Count; i++)
			{
				var allocationList = new List<int>(yList.Count);
				Locations.Add(allocationList);
				for (int j = 0; j < yList.Count; j++)
				{
					DhGePunt pt = new DhGePunt(xList[i], yList[j], 0);
					int Allocation;

					// Grid points are taken at z = 0, and points on the boundary count as inside.
					if (this.PuntOp(pt) >= 0)
					{
						//als je exact op de rand ligt, dan is het ook goed: Categorie (0)
						Allocation = 0;
					}
					else if (this.PuntIn(pt))
					{
						//Indien je in de polygoon ligt, dan ben je categorie (-1)
						Allocation = -1;
					}
					else
					{
						//Indien je buiten valt, dan ben je categorie (+1)
						Allocation = +1;
					}

					Locations[i].Add(Allocation);
				}
			}
			//defineer nu de evaluatielengtes
			int XCount = (xList.Count - 1);
			int YCount = (yList.Count - 1);
			// Starts from the whole grid and shrinks the longer side step by step until a
			// rectangle without outside points fits. It then grows along the longer side, y on a
			// tie, as far as possible. Fewer than two grid values in either direction gives the
			// empty box.
			while (XCount > 0 && YCount > 0)
			{
				int XStart, YStart;
				int XStartM, YStartM;
				if (HasRectangleOfSize(Locations, XCount, YCount, xList.Count, yList.Count, out XStart, out YStart))
				{
					if (XCount > YCount)
					{

						//vergroot in x-richting
						int XCountP = XCount + 1;
						int YCountP = YCount;

						bool Instant = true;
						while (XCountP < xList.Count && Instant)
						{
							Instant = HasRectangleOfSize(Locations, XCountP, YCountP, xList.Count, yList.Count, out XStartM, out YStartM);
							if (Instant)
							{
								XStart = XStartM;
								YStart = YStartM;
								XCount = XCountP;
								YCount = YCountP;
							}
							XCountP = XCountP + 1;
						}
					} else
					{
						//vergroot in y-richting
						int XCountP = XCount, YCountP = YCount + 1;
						bool Instant = true;
						while (YCountP < yList.Count && Instant)
						{
							Instant = HasRectangleOfSize(Locations, XCountP, YCountP, xList.Count, yList.Count, out XStartM, out YStartM);
							if (Instant)
							{
								XStart = XStartM;
								YStart = YStartM;
								XCount = XCountP;
								YCount = YCountP;
							}
							YCountP++;
						}
					}
					// Only grid points are tested, not the edges between them.
					return new DhGeBoundingBox(xList[XStart], xList[XStart + XCount], yList[YStart], yList[YStart + YCount], 0, 0);
				} else{
					//verklein de grootste lengte
					if (XCount > YCount)
						XCount--;
					else
						YCount--;
				}
			}
			//niets gevonden, lever een lege box
			return new DhGeBoundingBox();
		}
		public override bool Opschonen()
		{
			//verwijder samenvallende delen
			if (base.Opschonen())
				VerwijderSamenvallendeDelen();
			return Count > 0;
		}

		public DhGePolygoon Simplified()
		{
			var Return = Copy() as DhGePolygoon;
			Return.Sluit();
			// False means nothing is left, and the empty copy is returned.
			if (Return.Opschonen() == false)
				return Return;
			if (Return.Count > 2)
			{
				//houd bij of de eerste en laatste segment van hetzelfde soort zijn
				var types = Return.GeefSegmentTypes();
				if (types[0] == types[Return.Count - 1])
				{
					//als ze hetzelfde zijn, begin dan bij het tweede segment
					//en kijk of je na opschonen een kleinere polygoon hebt...
					var second = Return.ChangeStartingPoint(1);
					second.Opschonen();
					if (second.Count < Return.Count)
					{
						Return = second;
					}
				}
			}
			Return.VerwijderSamenvallendeDelen();
			return Return;
		}

		public DhGePolygoon ChangeStartingPoint(int segmentIndex)
		{
			//check of index goed is...
			if (segmentIndex < 0)
				throw new LorsaLin.DhException("Segment index is out of range.");
			var copy = Copy() as DhGePolygoon;
			copy.Sluit();
			// Checked after Sluit, so a closing segment it adds is a valid index.
			if (segmentIndex > copy.Count - 1)
				throw new LorsaLin.DhException("Segment index is out of range.");
			//als het de eerste is, verander dan niets...
			if (segmentIndex == 0)
				return copy;
			var punt = copy[segmentIndex].BeginPunt;
			//begin de polygoon bij het gegeven segment en voeg de rest eraan toe
			var Return = new DhGePolygoon(copy.Splits(punt));
			Return.Add(copy);

			return Return;
		}

		public DhGePolygoon ChangeStartingPoint(DhGePunt newStartingPoint)
		{
			//check if the given point is actually on the polygon!
			var copy = Copy() as DhGePolygoon;
			copy.Sluit();
			// PuntOp gives -1 off the outline and 0 or more on it.
			if (copy.PuntOp(newStartingPoint) == -1)
				throw new LorsaLin.DhException("Intended new starting point is not on the polygon.");
			var Return = new DhGePolygoon(copy.Splits(newStartingPoint));
			Return.Add(copy);
			return Return;
		}

		public bool IsSelfIntersecting(bool clean)
		{
			// Only outlines in the z = 0 plane are accepted.
			if (PolylijnPunten.Any(pt => Math.Abs(pt.z) > DhGePunt.PuntTolerantie))
			{
				throw new InvalidOperationException("The polygon needs to be two-dimensional.");
			}

			var Return = new DhGePolygoon(this);
			Return.Sluit();

			if (clean)
			{
				Return.OpschonenBoogSegmenten();
				for (var i = Return.Count - 1; i >= 0; i--)
				{
					if (Return[i].Lengte() < DhGePunt.PuntTolerantie)
					{
						Return.Remove(i);
					}
				}
			}

			if (Return.Count == 0) return false;

			//check what segments are making this polygon
			var groupCount = Return.Count;
			// Every pair is tested. Neighbours, including last and first, share a vertex that is
			// removed from their common points. Any point left, including an overlap on a shared
			// carrier, means the outline crosses or touches itself.
			for (var i = 0; i < groupCount - 1; i++)
			{
				var segmentOne = Return[i];
				for (var j = i + 1; j < groupCount; j++)
				{
					var segmentTwo = Return[j];
					DhGePunten points;
					//check whether the two segments lie on the same carrier
					//this is a check whether two segments lie on a straight line with eachother
					var onSameCarrier = segmentOne.ZelfdeDrager(segmentTwo, out points);
					//if they don't, see if we can find a point they intersect on!
					if (!onSameCarrier) points = segmentOne.Snij(segmentTwo);
					//If the two segments are adjacent to eachother (or the first and the final)
					//their intersection count will be 1, but they don't have to be regarded as intersecting
					//each being the same point! So remove the point.
					if (j == i + 1 || (i == 0 && j == groupCount - 1))
					{
						var pt = j == i + 1 ? segmentOne.EindPunt : segmentOne.BeginPunt;
						//adjacent segments must intersect at their common vertex,
						//so otherwise assume some sort of error (e.g. inaccurate rounding)
						if (!points.Contains(pt))
							throw new Exception("Adjacent polygon segments seem to not intersect at their common vertex.");
						points.Remove(pt);
					}
					//if they intersect eachother in another place than a common vertex...
					//return true!
					if (points.Count > 0) return true;
				}
			}
			return false;
		}

		public DhGePolygoon AsClockwise()
		{
			var Return = new DhGePolygoon(this);
			// Tekenrichting 0 also triggers DraaiOm. The sense is judged in the frame of
			// GeefBasisVlak.
			if (Return.Tekenrichting() != -1) Return.DraaiOm();
			return Return;
		}

		public DhGePolygoon AsCounterClockwise()
		{
			var Return = new DhGePolygoon(this);
			if (Return.Tekenrichting() != 1) Return.DraaiOm();
			return Return;
		}

		private static DhGePolygoon Opgeschoond(DhGePolygoon poly)
		{
			var Return = poly.Copy() as DhGePolygoon;
			Return.Opschonen();
			// If the first and last segments are straight and continue in one direction, the start
			// point lies mid-edge. They are merged into one segment from the last's begin to the
			// first's end.
			if (Return[0] is DhGeLijnSegment &&
				Return[Return.Count - 1] is DhGeLijnSegment &&
				Return[Return.Count - 1].GeefEindRichting().Genormaliseerd().Equals(Return[0].GeefStartRichting().Genormaliseerd()))
			{
				Return[0] = new DhGeLijnSegment(Return[Return.Count - 1].BeginPunt, Return[0].EindPunt);
				Return.RemoveLast();
			}
			return Return;
		}

		/// <summary>
		/// Counter-clockwise angle from v1 to v2 in [0, 2*pi), in x and y only. (1,0) to (0,1)
		/// gives pi/2; (1,0) to (0,-1) gives 3*pi/2.
		/// </summary>
		private static double HoekCCW(DhGeRichting v1, DhGeRichting v2)
		{
			double hoek = Math.Atan2((v1.x * v2.y - v1.y * v2.x), (v1.x * v2.x + v1.y * v2.y));
			if (hoek < 0) { hoek += Math.PI * 2; }
			return hoek;
		}

		private static bool VallenSamen(DhGeSegment segment1, DhGeSegment segment2)
		{
			//om samen te vallen moeten ze beide hetzelfde beginpunt/eindpunt hebben in dezelfde richting of andersom t.o.v. elkaar
			//controleer eerst het tussenpunt, zodat bogen en lijnen met dezelfde eindpunten verschillen!
			return segment1.GeefTussenPunt().Equals(segment2.GeefTussenPunt())
				&& ((segment1.BeginPunt.Equals(segment2.BeginPunt)
				&& segment1.EindPunt.Equals(segment2.EindPunt))
				|| (segment1.BeginPunt.Equals(segment2.EindPunt))
				&& segment1.EindPunt.Equals(segment2.BeginPunt));
		}

		/// <summary>
		/// Each item is compared only with the first member of each group, so predicate should be
		/// symmetric and transitive. Groups keep the order of first appearance.
		/// </summary>
		private static List<List<T>> GroupByCompare<T>(Func<T, T, bool> predicate, IEnumerable<T> items)
		{
			List<List<T>> returnList = new List<List<T>>();

			foreach (T item in items)
			{
				var match = returnList.FirstOrDefault(group => predicate(item, group.First()));

				if (match == null)
					returnList.Add(
						new[] { item }.ToList());
				else
					match.Add(item);
			}

			return returnList;
		}
		
		/// <summary>
		/// Doubtful segments of this polygon with an equal or reversed partner among Andere's
		/// doubtful ones stay doubtful, as a shared edge. The others get a forced midpoint test and
		/// move to inside or outside. Andere's unpaired doubtful segments are then resolved against
		/// this polygon. Anything still at 0 stays doubtful.
		/// </summary>
		private void CorrigeerTwijfelLiggingSegmenten(DhGePolygoon Andere, ArrayList DezeBinnen, ArrayList DezeBuiten, ArrayList DezeTwijfel, ArrayList AndereBinnen, ArrayList AndereBuiten, ArrayList AndereTwijfel)
		{
			//maak de arrays waarin wordt bijgehouden welk AndereTwijfelsegment is verwerkt
			List<bool> AndereTwijfelVerwerkt = new List<bool>(AndereTwijfel.Count);
			for(int i=0; i < AndereTwijfel.Count; i++)
				AndereTwijfelVerwerkt.Add(false);
			
			//controleer eerst alle twijfelsegmenten op de anderetwijfels
			//en tel ze bij de juiste lijsten...
			for(int i=0; i < DezeTwijfel.Count; i++)
			{
				int SegmentIndex = (int) DezeTwijfel[i];
				int AndereIndex = ZoekTwijfelSegment(SegmentIndex, AndereTwijfel, Andere);
				if (AndereIndex < 0)
				{
					//segment wordt door Andere niet op de grens geplaatst
					int Ligging = Andere.BepaalLigging(this[SegmentIndex], true);
					if (Ligging < 0)
					{
						//ligt binnen
						DezeTwijfel.RemoveAt(i);
						i--;
						DezeBinnen.Add(SegmentIndex);
					} else if (Ligging > 0)
					{
						//ligt buiten
						DezeTwijfel.RemoveAt(i);
						i--;
						DezeBuiten.Add(SegmentIndex);
					}//endif
				} else
				{
					AndereTwijfelVerwerkt[AndereIndex] = true;
				}//endif
			}
			//nu nog alle overige Andere twijfelliggingen bepalen
			for(int i=0; i < AndereTwijfel.Count; i++)
			{
				if (!AndereTwijfelVerwerkt[i])
				{
					int Andereindex = (int) AndereTwijfel[i];
					int Ligging = BepaalLigging(Andere[Andereindex], true);
					if (Ligging < 0)
					{
						//verplaats!
						AndereTwijfel.RemoveAt(i);
						// Kept in step with AndereTwijfel, so each flag still belongs to its
						// entry.
						AndereTwijfelVerwerkt.RemoveAt(i);
						i--;
						AndereBinnen.Add(Andereindex);
					} else if (Ligging > 0)
					{
						//ligt buiten
						AndereTwijfel.RemoveAt(i);
						AndereTwijfelVerwerkt.RemoveAt(i);
						i--;
						AndereBuiten.Add(Andereindex);
					}
				}
			}
		}
		
		
		private int ZoekTwijfelSegment(int SegmentIndex, ArrayList AndereTwijfel, DhGePolygoon Andere)
		{
			//zoekt op de AndereTwijfelsegment of het bestaat en geeft dan de index weer.
			DhGeSegment Seg1 = this[SegmentIndex];
			for(int i = 0; i < AndereTwijfel.Count; i++)
			{
				DhGeSegment Seg = Andere[(int) AndereTwijfel[i]];
				if (Seg1.IsGelijkOfOmgedraaid(Seg))
					return i;
			}
			return -1;
		}
		
		/// <summary>
		/// Traces closed rings from three index lists: DezeSegmenten and TwijfelSegmenten into this
		/// polygon, AndereSegmenten into Andere. Every index used leaves its list, so the outer
		/// loop ends once all three are empty. A trace that finds no connection before closing is
		/// dropped together with its used segments.
		/// </summary>
		private DhGePolygonen BreiAanElkaar(DhGePolygoon Andere, ArrayList DezeSegmenten, ArrayList AndereSegmenten, ArrayList TwijfelSegmenten)
		{
			//voegt de segmenten samen tot polygonen
			DhGePolygonen bPolygonen = new DhGePolygonen();
			while ((DezeSegmenten.Count > 0) || (AndereSegmenten.Count > 0) || (TwijfelSegmenten.Count > 0))
			{
				DhGePolygoon bPolygoon = new DhGePolygoon();

				DhGePunt bStartPunt = null, bLaatstePunt = null;
				//neem in ieder geval het eerste deelsegment mee, inclusief de aansluitende segmenten!
				if (DezeSegmenten.Count > 0)
				{
					// A ring starts with this polygon's segments while any are left.
					bStartPunt = this[(int) DezeSegmenten[0]].BeginPunt;
					bLaatstePunt = bPolygoon.VoegOpdelingToe(this, DezeSegmenten, 0, false);
				} else if (AndereSegmenten.Count > 0)
				{
					bStartPunt = Andere[(int)AndereSegmenten[0]].BeginPunt;
					bLaatstePunt = bPolygoon.VoegOpdelingToe(Andere, AndereSegmenten, 0, false);
				} else
				{
					//geef de twijfelsegmenten het voordeel van de twijfel...
					DhGeSegment Seg = this[(int)TwijfelSegmenten[0]];
					bStartPunt = Seg.BeginPunt;
					bLaatstePunt = Seg.EindPunt;
					bPolygoon.Add(Seg);
					TwijfelSegmenten.RemoveAt(0);
				}

				bool Klaar = true;
				//ga nu opzoek naar de rest, deze moet aangesloten worden vanuit het laatste punt!
				while (!bStartPunt.Equals(bLaatstePunt)&& Klaar)
				{
					//kijk eerst op welk punt we beland zijn, en kijk of we hier een gesloten
					//polygoon uit kunnen snijden. De informatie is in ieder geval
					//af te leiden uit het begin van elk segment...
					int Index = bPolygoon.IsSegmentStartPunt(bLaatstePunt);
					// Reaching the start of a segment already in the ring closes an inner loop. It
					// is split off and tracing continues with the rest.
					if (Index >= 0)
					{
						//het gesloten deel wordt afgesplitst en als aparte polygoon bewaard
						DhGePolygoon oPoly = new DhGePolygoon(bPolygoon.Splits(Index));

						//alleen toevoegen als er een echt vlak ontstaat
						//(op z'n minst een driehoek, of twee segmenten waarvan een boog)
						if ((oPoly.Count >= 3) || ((oPoly.Count == 2) && !((oPoly[0] is DhGeLijnSegment) && (oPoly[1] is DhGeLijnSegment)))) 
						{
							// An area needs three segments, or two with at least one curved. Two
							// straight ones are a line walked there and back.
							bPolygonen.Add(oPoly);
						}
					}

					bool Omgekeerd = false;
					int Index2 = -1;
					// Connections are sought in this order: this polygon, Andere, then the
					// doubtful segments.
					Klaar = ZoekAansluiting(DezeSegmenten, bLaatstePunt, ref Index2, ref Omgekeerd);

					if (Klaar)
					{
						//indien gevonden, neem dan van die polygoon het overige segment over..
						bLaatstePunt = bPolygoon.VoegOpdelingToe(this, DezeSegmenten, Index2, Omgekeerd);
					}

					if (!Klaar)
					{
						//voer dezelfde bewerking uit op de andere polygoon
						int Index3 = -1;
						Klaar = Andere.ZoekAansluiting(AndereSegmenten, bLaatstePunt, ref Index3, ref Omgekeerd);
						
						if (Klaar)
						{
							//indien gevonden, neem dan van die polygoon het overige segment over..
							bLaatstePunt = bPolygoon.VoegOpdelingToe(Andere, AndereSegmenten, Index3, Omgekeerd);
						}
					}

					//als vorige bewerkingen falen, controleer dan de twijfelsegmenten
					if(!Klaar)
					{
						int Index3 = -1;
						Klaar = ZoekAansluiting(TwijfelSegmenten, bLaatstePunt, ref Index3, ref Omgekeerd);

						if(Klaar)
						{
							DhGeSegment nsg = (DhGeSegment) this[(int) TwijfelSegmenten[Index3]];
							if (Omgekeerd) nsg.DraaiOm();
							bPolygoon.Add(nsg);
							bLaatstePunt = nsg.EindPunt;
							TwijfelSegmenten.RemoveAt(Index3);
						}
					}
				}

				if (Klaar)
				{
					//voeg de polygoon toe indien we Klaar zijn...
					//Indien de polygoon geen vlak vormt, dan deze niet toevoegen....
					if ((bPolygoon.Count >= 3) || ((bPolygoon.Count == 2) && !((bPolygoon[0] is DhGeLijnSegment) && (bPolygoon[1] is DhGeLijnSegment)))) 
					{
						bPolygonen.Add(bPolygoon);
					}
				}
			}

			foreach (DhGePolygoon bPolygoon in bPolygonen)
			{
				int nOrg = bPolygoon.Count;
				bPolygoon.VerwijderSamenvallendeDelen();
				if (nOrg != bPolygoon.Count)
					bPolygoon.Opschonen();
			}
			
			return bPolygonen;
		}
		
		/// <summary>
		/// Appends a run of segments whose indices follow each other in SegmentIndexen, from
		/// StartIndex. Forwards it continues while the next entry is index+1. Reversed it walks
		/// back while the previous entry is index-1, flipping each segment. For example, [3,4,5,9]
		/// from entry 0 forwards adds 3, 4 and 5, then stops because 9 is not 6. It also stops when
		/// the end meets a segment start already in this ring. Returns the last end point.
		/// </summary>
		private DhGePunt VoegOpdelingToe(DhGePolygoon Andere, ArrayList SegmentIndexen, int StartIndex, bool Omgekeerd)
		{
			//voegt de opeenvolgende segmenten vanaf StartIndex toe aan deze polygoon
			
			DhGePunt res = null;
			
			bool Verder = true;
			int Index = -1;
			int i=StartIndex;
			while (Verder)
			{
				Index = (int) SegmentIndexen[i];
				DhGeSegment seg = Andere[Index];
				if (Omgekeerd)
				{
					seg.DraaiOm();
					//check of het vorige segment aansluit
					if (i-1 < 0)
						Verder = false;
					else if ((int) SegmentIndexen[i-1] != Index-1)
						Verder = false;
				} else
				{
					if (i+1 == SegmentIndexen.Count) Verder = false;
					else if ((int) SegmentIndexen[i+1] != Index+1) Verder = false;
				}
				
				//voeg toe, haal hem uit de lijst en werk de index bij...
				this.Add(seg);
				SegmentIndexen.RemoveAt(i);
				// Removing entry i shifts later entries down. In reverse, the next entry to read
				// is i-1.
				if (Omgekeerd) i--;
				//nieuw eindpunt 
				res = seg.EindPunt;
				//komen we op een startpunt uit? dan niet verder gaan
				if(this.IsSegmentStartPunt(res) >= 0)
					Verder = false;
			}
			return res;
		}
		
		/// <summary>
		/// Takes the first entry in list order whose begin or end equals Punt. Index and Omgekeerd
		/// stay unchanged when none matches.
		/// </summary>
		private bool ZoekAansluiting(ArrayList SegmentIndexen, DhGePunt Punt, ref int Index, ref bool Omgekeerd)
		{
			//vindt de aansluiting in eigen richting of omgekeerd...
			//Omgekeerd is kortom het segment eindigt op het punt...
			int i=0;
			bool Gevonden = false;
			while (i < SegmentIndexen.Count && !Gevonden)
			{
				DhGeSegment seg = this[(int)SegmentIndexen[i]];
				if (seg.BeginPunt.Equals(Punt)) 
				{
					Gevonden = true;
					Index = i;
					Omgekeerd = false;
				} else if (seg.EindPunt.Equals(Punt))
				{
					//het segment eindigt in Punt, dus moet worden omgedraaid om dit met elkaar te verbinden.
					Gevonden = true;
					Index = i;
					Omgekeerd = true;
				}
				i++;
			}//endwhile
			return Gevonden;
		}
		/// <summary>
		/// Zoekt in het raster van InscribingBox naar een rechthoek van de gegeven grootte
		/// </summary>
		/// <param name="Locations">Pas toe met XCount en YCount</param>
		/// <param name="XCount">Aantal rasterstappen in x-richting</param>
		/// <param name="YCount">Aantal rasterstappen in y-richting</param>
		/// <param name="XMax">Aantal rasterwaarden in x-richting</param>
		/// <param name="YMax">Aantal rasterwaarden in y-richting</param>
		/// <param name="XStart">Startindex in de xList (uitgang)</param>
		/// <param name="YStart">Startindex in de yList (uitgang)</param>
		/// <returns>Of er een rechthoek van deze grootte bestaat zonder punten buiten de polygoon</returns>
		private static bool HasRectangleOfSize(List<List<int>> Locations, int XCount, int YCount, int XMax, int YMax, out int XStart, out int YStart)
		{
			// XStart stays below XMax - XCount, so XStart + XCount is still a valid index. With 5
			// x-values and XCount 4 only XStart 0 is tried.
			for (XStart = 0; XStart < XMax - XCount; XStart++)
			{
				for (YStart = 0; YStart < YMax - YCount; YStart++)
				{
					if (IsRectangleOfSize(Locations, XStart, YStart, XCount, YCount)) return true;
				}
			}
			XStart = 0;
			YStart = 0;
			return false;
		}

		private static bool IsRectangleOfSize(List<List<int>> Locations, int XStart, int YStart, int XCount, int YCount)
		{
			// XCount steps span XCount + 1 grid points, hence the inclusive bound.
			for (var i = XStart; i < XStart + XCount + 1; i++)
			{
				for (var j = YStart; j < YStart + YCount + 1; j++)
				{
					if (Locations[i][j] == 1)
						return false;
				}
			}
			return true;
		}
		///<summary>
		/// Deze controle is voldoende voor bouwkundige controle of dit vlak een rechthoek is!
		/// </summary>
		/// <returns></returns>
		public bool IsRechthoek()
		{
			this.Sluit();
			if (this.Count != 4 || this.BevatBoogSegmenten()) return false;
			
			DhGeLijnSegment n0 = this[0] as DhGeLijnSegment;
			DhGeLijnSegment n1 = this[1] as DhGeLijnSegment;
			// Four straight segments with both opposite pairs parallel form a parallelogram; one
			// right angle then makes all four right.
			if (!(n0.IsParallel(this[2]) && n1.IsParallel(this[3])))
				return false;
			
			return DhGeRichting.IsLoodrecht(n0.GeefStartRichting(), n1.GeefStartRichting());
		}
		#endregion
	}
}
