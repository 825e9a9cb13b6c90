using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie {
	/// <summary>
	/// Een begrensd oppervlak met gaten, beschreven op een plat of gekromd basisvlak.
	/// </summary>
	[GuidAttribute("C3257A2D-8AEF-42B5-8205-B3E07BE10E45")]
	[ClassInterfaceAttribute(ClassInterfaceType.None)]
	[DebuggerDisplayAttribute("Oppervlak met bounding box: {BoundingBox.BoomViewerInfo}")]
	public class DhGeOppervlak: DhGeObject, IDhGeometrie.IDhGeOppervlak{
		#region Ruimtes
		private const string mKlasseNaam="DhGeometrie.DhGeOppervlak";

		private DhGeBasisVlak mBasis;
		private DhGePolygoon mBuitenkant;
		private DhGePolygonen mGaten;
		private DhGeMultilijnen mMultilijnen;	// De momenteel ingestelde arcering

		#endregion
		#region Constructoren
		/// <summary>
		/// Geeft een DhGeOppervlak zonder grenzen in het platte XY-vlak.
		/// </summary>
		public DhGeOppervlak(){
			mBasis=new DhGeBasisVlakPlat();
			mBuitenkant=new DhGePolygoon();
			mGaten=new DhGePolygonen();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een kopie van het megegeven <c>DhGeOppervlak</c>.
		/// </summary>
		/// <param name="Object">Te kopiëren DhGeOppervlak</param>
		public DhGeOppervlak(DhGeOppervlak Object):base(Object){
			mBasis=(DhGeBasisVlak)Object.mBasis.Copy();
			mBuitenkant=(DhGePolygoon)Object.mBuitenkant.Copy();
			mGaten=(DhGePolygonen)Object.mGaten.Copy();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			if (Object.mMultilijnen==null){
				mMultilijnen=null;
			}else{
				mMultilijnen=(DhGeMultilijnen)Object.mMultilijnen.Copy();
			}//if
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een onbegrensd oppervlak volgens het megegeven basisvlak.
		/// </summary>
		/// <param name="Basis">Het basisvlak</param>
		public DhGeOppervlak(DhGeBasisVlak Basis){
			mBasis=Basis;
			mBuitenkant=new DhGePolygoon();
			mGaten=new DhGePolygonen();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een oppervlak volgens het megegeven basisvlak waarvan de buitenkant de megegeven polygoon.
		/// </summary>
		/// <param name="Basis">Het basisvlak</param>
		public DhGeOppervlak(DhGeBasisVlak Basis, DhGePolygoon Polygoon){
			mBasis=Basis;
			mBuitenkant=Polygoon;
			mGaten=new DhGePolygonen();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een oppervlak op het afbeeldingsvlak van de megegeven polygoon.
		/// </summary>
		/// <param name="Polygoon">De randen van het te construeren oppervlak</param>
		public DhGeOppervlak(DhGePolylijn Polylijn):this(Polylijn as DhGePolygoon ?? new DhGePolygoon(Polylijn)){}
		public DhGeOppervlak(DhGePolygoon Polygoon){
			mBasis=Polygoon.GeefBasisVlak();
			mBuitenkant=mBasis.TransformeerNaarLokaal(Polygoon);
			mGaten=new DhGePolygonen();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een oppervlak op het afbeeldingsvlak van de megegeven polygoon.
		/// </summary>
		/// <param name="Polygoon">De randen van het te construeren oppervlak</param>
		/// <param name="Normaal">De normaal van het basisvlak, wordt gebruikt bij platte basisvlakken</param>
		public DhGeOppervlak(DhGePolygoon Polygoon,DhGeRichting Normaal){
			mBasis=Polygoon.GeefBasisVlak();
			// Only works when the polygon yields a flat base plane. If its normal is not already
			// within the angle tolerance of the requested normal, the normal is flipped, so the
			// surface faces the way the caller asked.
			if ((mBasis as DhGeBasisVlakPlat).Normaal.InProduct(Normaal)<1d-DhGeRichting.HoekTolerantie){
				(mBasis as DhGeBasisVlakPlat).Normaal*=-1;
			}//if
			// The boundary is made local only after any flip, so the local coordinates belong to
			// the final orientation of the base plane.
			mBuitenkant=mBasis.TransformeerNaarLokaal(Polygoon);
			mGaten=new DhGePolygonen();
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		/// <summary>
		/// Construeert een oppervlak op het afbeeldingsvlak van de megegeven polygoon.
		/// </summary>
		/// <param name="Polygoon">De randen van het te construeren oppervlak</param>
		/// <param name="Gaten">De randen van de gaten in het te construeren oppervlak</param>
		public DhGeOppervlak(DhGePolygoon Polygoon,DhGePolygonen Gaten){
			mBasis=Polygoon.GeefBasisVlak();
			mBuitenkant=mBasis.TransformeerNaarLokaal(Polygoon);
			mGaten=mBasis.TransformeerNaarLokaal(Gaten);
			mBuitenkant.Parent=this;
			mGaten.Parent=this;
			mMultilijnen=null;
		}//DhGeOppervlak
		#endregion
		#region Properties
		/// <summary>
		/// De naam van het object als de gebruiker dit te zien krijgt. Is niet localizable, ToString moet de system-taal teruggeven.
		/// </summary>
		public override string TypeNaam{
			get{
				return "Oppervlak";
			}
		}//TypeNaam
		/// <summary>
		/// Geeft aan of de buitenkant van het oppervlak wel/niet leeg is.
		/// </summary>
		public bool Empty{
			get{
				if (mBuitenkant.Count==0){
					return true;
				}else{
					return false;
				}
			}
		}//Empty
		/// <summary>
		/// De kleinste globale rechthoek waarbinnen het oppervlak ligt.
		/// </summary>
		public DhGeBoundingBox BoundingBox{
			get{
				return mBasis.BepaalBoundingBox(mBuitenkant);
			}
		}//BoundingBox
		/// <summary>
		/// De polygoon die de lokale buitenrand beschrijft. Let op: geen kopie, dus polygoon kan veranderd worden!
		/// </summary>
		public DhGePolygoon Buitenkant{
			get{
				return mBuitenkant;
			}
			set{
				mBuitenkant=value;
				mBuitenkant.Parent=this;
				ClearCurrency();
			}
		}//Buitenkant
		/// <summary>
		/// De polygoon die de lokale buitenrand beschrijft, getransformeerd naar globale coordinaten.
		/// </summary>
		public DhGePolygoon GlobaleBuitenkant{
			get{
				return mBasis.TransformeerNaarGlobaal(mBuitenkant);
			}
		}//GlobalBuitenkant
		/// <summary>
		/// De polygonen met de randen van de gaten in het oppervlak. Let op: geen kopie, dus polygonen kunnen veranderd worden!
		/// </summary>
		public DhGePolygonen Gaten{
			get{
				return mGaten;
			}
			set{
				mGaten=value;
				mGaten.Parent=this;
				ClearCurrency();
			}
		}//Gaten
		/// <summary>
		/// Het basisvlak waarin de grenzen van het vlak worden beschreven. Let op: geen kopie, dus basisvlak zelf kan niet veranderd worden, wel de referentie!
		/// </summary>
		public DhGeBasisVlak BasisVlak{
			get{
				return mBasis;
			}
			set{
				mBasis=value;
			}
		}//BasisVlak
		/// <summary>
		/// Geeft true indien het oppervlak in het afbeeldingsvlak ligt.
		/// </summary>
		public bool IsPlat{
			get{
				return mBasis.IsPlat;
			}
		}//IsPlat
		#endregion
		#region Interface
		/// <summary>
		/// Geef een exacte kopie van dit object.
		/// </summary>
		/// <returns>De kopie</returns>
		public override object Copy(){
			return new DhGeOppervlak(this);
		}//Copy
		/// <summary>
		/// Controleer of het megegeven object bit-voor-bit hetzelfde is als dit object. Zo niet, voeg dan meldingen toe aan Verschillen en geef false.
		/// </summary>
		/// <param name="GeometrieObject">Er wordt getest of dit object hetzelfde is als dit object</param>
		/// <param name="Verschillen">Verschillen wordt aangevuld bij ongelijk, met daarbij de locatie van het verschil</param>
		/// <returns>True als de twee objecten bit-voor-bit hetzelfde zijn</returns>
		public override bool GeometrieEquals(DhGeObject GeometrieObject,DhResultaten Verschillen){
			DhGeOppervlak Ander;
			if (!(GeometrieObject is DhGeOppervlak)){
				return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
			}
			Ander=(GeometrieObject as DhGeOppervlak);
			if (!mBasis.GeometrieEquals(Ander.mBasis,Verschillen)){
				if (!DoVerschilGevondenFunctie(new DhResultaat("Basisvlak", this), Verschillen)){
					return false;
				};//if
			};//if
			if (!mBuitenkant.GeometrieEquals(Ander.mBuitenkant,Verschillen)){
				if (!DoVerschilGevondenFunctie(new DhResultaat("Buitenkant", this), Verschillen)){
					return false;
				};//if
			};//if
			if (!mGaten.GeometrieEquals(Ander.mGaten,Verschillen)){
				if (!DoVerschilGevondenFunctie(new DhResultaat("Gaten", this), Verschillen)){
					return false;
				};//if
			};//if
			return true;
		}//GeometrieEquals
		/// <summary>
		/// Schrijf het geheugenobject naar een ongeformatteerd bestand.
		/// </summary>
		/// <param name="Bestand">Het bestand waarheen geschreven moet worden</param>
		public override void Write(System.IO.BinaryWriter Bestand){
			//Schrijf het versienummer
			int Versie=5;
			// This version number must stay in step with the upper bound that Read accepts. Read
			// rejects anything above 5.
			Bestand.Write(Versie);
			//Schrijf het type van het basisvlak
			Bestand.Write(mBasis.GetType().FullName);
			//Schrijf het basisvlak
			mBasis.Write(Bestand);
			//Schrijf de buitenkant
			mBuitenkant.Write(Bestand);
			//Schrijf de gaten
			mGaten.Write(Bestand);
		}//Write
		/// <summary>
		/// Lees het geheugenobject vanaf een ongeformatteerd bestand.
		/// </summary>
		/// <param name="Bestand">Het bestand vanwaar gelezen moet worden</param>
		public override void Read(System.IO.BinaryReader Bestand){
			//Lees het versienummer
			int Versie=Bestand.ReadInt32();
			// Versions 1 to 5 are accepted. Every version stores the base plane, the outer
			// boundary and the holes. Versions 1 to 4 also carry style data after them, each in
			// its own layout, which is handled below.
			if ((Versie<1)||(Versie>5)){
				throw new DhException("Versienummer bij lezen van DhGeOppervlak onjuist");
			};//if
			// This is always true once the range check has passed. It holds the part that every
			// version shares: the base-plane type name, the base plane itself, the outer boundary
			// and the holes.
			if (Versie>=1){
				//Lees het type van het basisvlak
				string BasisType=Bestand.ReadString();
				//Lees het basisvlak
				mBasis=(DhGeBasisVlak)CreateInstance(BasisType);
				mBasis.Read(Bestand);
				//Lees de buitenkant
				mBuitenkant.Read(Bestand);
				//Lees de gaten
				mGaten.Read(Bestand);
				//Geef de polygonen een parent
				mBuitenkant.Parent=this;
				// Parent is set again because Read may have replaced the contents of these
				// polygons.
				mGaten.Parent=this;
			}//if
			// Version 1 and versions 2 and 3 build a face style here. It is only used further on,
			// to find or create a drawing style for files of version 3 or lower.
			DhGeVlakStijl Sft=new DhGeVlakStijl();
			if (Versie==1){
				//Lees de VlakStijl
				string VlakKlasse=Bestand.ReadString();
				// In version 1 a hatching list is stored under this class name. Any other name is
				// treated as a scalable face style and created by reflection.
				if (VlakKlasse=="DhGeVlakArceringen"){
					int Ver=Bestand.ReadInt32();
					if ((Ver<1)||(Ver>1)){
						throw new DhException("Versienummer bij lezen van DhGeOppervlak onjuist");
					}//if
					int Aantal=Bestand.ReadInt32();
					for (int i=0;i<Aantal;i++){
						DhGeVlakArcering Arc=new DhGeVlakArcering();
						Arc.Read(Bestand);
						Sft.Add(Arc);
					}//for
					// The colour index is read only so the stream moves past it. Its value is not
					// used.
					int KleurIndex=Bestand.ReadInt32();
				}else{
					DhGeSchaalVlakStijl SVlakStijl=(DhGeSchaalVlakStijl)CreateInstance(VlakKlasse);
					SVlakStijl.Read(Bestand);
					Sft.Add(SVlakStijl);
				}//if
			}else if ((Versie==2)||(Versie==3)){
				//Lees de stijl
				Sft.Read(Bestand);
			}//if
			// Version 2 also stores a line style. It is read and then thrown away so the stream
			// stays aligned.
			if (Versie==2){
				//Lees de lijnstijl
				DhGeLijnStijl Krm=new DhGeLijnStijl();
				Krm.Read(Bestand);
			}//if
			// Version 4 stores the style object id and the display info directly. Versions 3 and
			// lower derive a drawing style from the face style read above. Version 5 stores
			// neither.
			if (Versie==4){
				DhGeReadHelp.LaatsteObjectId=new Guid(Bestand.ReadBytes(16));
				DhGeReadHelp.LaatsteAfbeeldInfo.Read(Bestand);
			}else if (Versie<=3){
				DhGeReadHelp.LaatsteAfbeeldInfo=new DhGeAfbeeldInfo();
				Guid SId=DhGeReadHelp.LaatsteObjectId;
				// DhGeReadHelp.LaatsteObjectId still holds whatever id was set before this object
				// was read. If a definition exists under that id, the file already used drawing
				// styles.
				DhGeTekenStijl Definitie=DhGeReadHelp.Definities[SId] as DhGeTekenStijl;
				DhGeTekenStijl TSft=null;
				if (Definitie==null){
					//Dit bestand is oud: maak een nieuwe tekenstijl
					TSft=DhGeReadHelp.Definities.ZoekVlakStijlen(Sft);
					if (TSft==null){
						TSft=new DhGeTekenStijl();
						TSft.VlakStijl=Sft;
						DhGeReadHelp.Definities.Add(TSft);
					}//if
				}else{
					//Dit is een nieuw bestand met een tekenstijl: zoek naar de juiste tekenstijl
					TSft=DhGeReadHelp.Definities.ZoekTekenStijl(Definitie.LijnStijl,Sft);
					if (TSft==null){
						//Maak een nieuwe tekenstijl op basis van het object
						TSft=new DhGeTekenStijl();
						TSft.VlakStijl=Sft;
						// The line style comes from the earlier definition, and the face style
						// comes from this object.
						TSft.LijnStijl=new DhGeLijnStijl(Definitie.LijnStijl);
						DhGeReadHelp.Definities.Add(TSft);
					}//if
				}//if
				// The id of the chosen style is passed on through DhGeReadHelp, so that code
				// reading after this can link to it.
				DhGeReadHelp.LaatsteObjectId=TSft.ObjectId;
			}//if
		}//Read
		/// <summary>
		/// Schrijft het het DhGeOppervlak naar een gecomprimeerd gebinair bestand.
		/// Bij het lezen moet handmatig informatie in de lege velden van het er in te lezen object worden ingevuld, vandaar Compact!
		/// </summary>
		/// <param name="Bestand">Het bestand waarheen geschreven moet worden</param>
		public void WriteCompact(System.IO.BinaryWriter Bestand){
			//Schrijf het type van het basisvlak (geoptimaliseerd want maar een paar types)
			if (mBasis is DhGeBasisVlakPlat){
				// The compact format supports only a flat base plane, and marks it with type byte
				// 1. ReadCompact throws on any other byte, so both sides must change together.
				byte Type=1;
				Bestand.Write(Type);
				//Schrijf het basisvlak
				(mBasis as DhGeBasisVlakPlat).WriteCompact(Bestand);
			}else{
				throw new DhException("Basisvlak is niet plat in WriteCompact");
			}//if
			//Schrijf de buitenkant
			mBuitenkant.WriteCompact(Bestand);
			//Schrijf de gaten
			mGaten.WriteCompact(Bestand);
		}//WriteCompact
		/// <summary>
		/// Leest het DhGeOppervlak uit een gecomprimeerd gebinair bestand.
		/// </summary>
		/// <param name="Bestand">Het bestand vanwaar gelezen moet worden</param>
		public void ReadCompact(System.IO.BinaryReader Bestand){
			//Lees het type van het basisvlak, geoptimaliseerd want maar een paar types
			byte Type=Bestand.ReadByte();
			if (Type!=1){
				throw new DhException("Basisvlak is niet plat in ReadCompact");
			}//if
			// The base plane and the boundaries are made new here, so that nothing from the
			// previous state of this object is kept.
			mBasis=new DhGeBasisVlakPlat();
			(mBasis as DhGeBasisVlakPlat).ReadCompact(Bestand);
			//Lees de buitenkant
			mBuitenkant=new DhGePolygoon();
			mBuitenkant.ReadCompact(Bestand);
			//Lees de gaten
			mGaten=new DhGePolygonen();
			mGaten.ReadCompact(Bestand);
		}//ReadCompact
		/// <summary>
		/// Roep de methode <c>ClearCurrency</c> aan om oude, verouderde afgeleide lijnstukken te verwijderen.
		/// </summary>
		public override void ClearCurrency(){
			//Arceringen:
			mMultilijnen=null;
			//Doorgeven:
			base.ClearCurrency();
		}//ClearCurrency
		/// <summary>
		/// Schrijft alle informatie over dit object naar de standaard uitvoerstroom.
		/// Alleen bedoeld voor interne debugdoeleinden, niet voor de eindgebruiker.
		/// </summary>
		public override void Dump(){
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhGeOppervlak");
			System.Console.Write("Basis vlak: ");
			mBasis.Dump();
			System.Console.Write("Buitenkant: ");
			mBuitenkant.Dump();
			System.Console.Write("Gaten: ");
			mGaten.Dump();
			System.Console.Write("Multilijnen: ");
			if (mMultilijnen==null){
				System.Console.WriteLine("Geen");
			}else{
				mMultilijnen.Dump();
			}//if
			base.Dump();
		}//Dump
		/// <summary>
		/// Maak dit oppervlak leeg en zet de valuta op onwaarachtig.
		/// </summary>
		private void Clear(){
			mBuitenkant.Clear();
			mGaten.Clear();
			ClearCurrency();
		}//Clear
		/// <summary>
		/// Geeft een geformateerde tekenreeks met een aantal belangrijke properties van dit object, bedoeld als hulp bij debuggen.
		/// </summary>
		public override string BoomViewerInfo{
			get{
				System.Text.StringBuilder MS=new System.Text.StringBuilder();
				MS.Append("Basisvlak: ");
				MS.Append(mBasis.BoomViewerInfo);
				MS.AppendLine();
				MS.Append("Buitenkant: ");
				MS.Append(mBuitenkant.BoomViewerInfo);
				MS.AppendLine();
				MS.Append("Gaten: ");
				MS.Append(mGaten.BoomViewerInfo);
				return MS.ToString();
			}
		}//BoomViewerInfo
		#endregion
		#region Bewerkingen
		/// <summary>
		/// Past de bewerking toe op dit object.
		/// </summary>
		/// <remarks>
		/// Dit object verandert.
		/// </remarks>
		/// <param name="Trans">De toe te passen bewerking</param>
		public void Transformeer(DhGeTransformatie Trans){
			//Verdeel voor zo ver mogelijk de vergroting/verkleining van de bewerking over het basisvlak
			double ResX=1;
			double ResY=1;
			// The base plane takes as much of the scaling as it can. ResX and ResY come back
			// holding the part it could not absorb, with 1 meaning none is left.
			mBasis.Transformeer(Trans,ref ResX, ref ResY);
			//Als er iets over is, ook op dit object
			if (Math.Abs(ResX-1)>DhGeRichting.HoekTolerantie || Math.Abs(ResY-1)>DhGeRichting.HoekTolerantie){
				// The leftover scale is applied to the local boundaries. For example, if the base
				// plane absorbed nothing of a factor-2 scale in X, then ResX is 2 and every local
				// x value doubles.
				DhGeTransformatie T=new DhGeTransformatie();
				T.SchaalX(ResX);
				T.SchaalY(ResY);
				mBuitenkant.Transformeer(T);
				mGaten.Transformeer(T);
			}//if
		}//Transformeer
		/// <summary>
		/// Past de handforen toe op de assen en oorsprong van het basisvlak.
		/// </summary>
		/// <remarks>
		/// Alleen mogelijk bij een plat basisvlak.
		/// </remarks>
		/// <param name="NieuweXAs">Nieuwe X-as</param>
		/// <param name="NieuweOorsprong">Nieuwe oorsprong</param>
		public void TransformeerBasis(DhGeRichting NieuweXAs, DhGePunt NieuweOorsprong){
			// Only flat base planes have an axis and an origin that can be set.
			if (mBasis as DhGeBasisVlakPlat==null){
				throw new DhException("Basisvlak kan alleen veranderd worden bij platte vlakken");
			}//if
			// The old local-to-global matrix must be captured before the axes and origin change.
			// Trans then maps old local coordinates to global ones and then to new local ones, so
			// the boundaries keep their global position.
			DhGeTransformatie Trans=new DhGeTransformatie((mBasis as DhGeBasisVlakPlat).NaarGlobaal);
			(mBasis as DhGeBasisVlakPlat).XAs=NieuweXAs;
			(mBasis as DhGeBasisVlakPlat).Oorsprong=NieuweOorsprong;
			Trans*=(mBasis as DhGeBasisVlakPlat).NaarLokaal;
			mBuitenkant.Transformeer(Trans);
			mGaten.Transformeer(Trans);
		}//TransformeerBasis
		/// <summary>
		/// Controleert hoe het oppervlak zich verhoudt tot de gegeven boundingbox: wel/niet overlappend.
		/// </summary>
		/// <param name="Box">De te onderzoeken boundingbox</param>
		/// <returns>True als de box het oppervlak overlapt, false als de box het oppervlak niet/minder goed overlapt</returns>
		public bool OverlaptBox(DhGeBoundingBox Box){
			// This is a quick test first. If the first boundary point lies in the box, the surface
			// overlaps it.
			DhGePunt EerstePunt=mBasis.TransformeerNaarGlobaal(mBuitenkant.GeefStartPunt());
			//Het eerste punt van het ScherpOppervlak in de box: overlap
			if (Box.PuntIn(EerstePunt)){
				return true;
			}//if
			DhGeOppervlakken BoxOppervlakken=Box.GeefOppervlakken();
			//Snijpunten met de grenzen van de box: overlap
			for (int i=0;i<BoxOppervlakken.Count;i++){
				// Any intersection with one of the box faces also counts as overlap.
				if (Snij(BoxOppervlakken[i]).Count>0){
					return true;
				}//if
			}//for
			//Er zijn geen snijpunten, dit wordt nu gecontroleerd op overlap: het ScherpOppervlak in de box (zelfs als ze geen rand gemeenschappelijk hebben)
			for (int i=0;i<BoxOppervlakken.Count;i++){
				// With no intersections, the surface can still lie flat inside a box face. This is
				// only checked for a face that lies in the same plane as this surface.
				if (mBasis.Equals(BoxOppervlakken[i].mBasis)){
					DhGeTransformatie T=BoxOppervlakken[i].mBasis.BepaalTransformatie(mBasis);
					// The work is done on a copy, re-expressed in the local coordinates of the box
					// face, so this object is left unchanged.
					DhGeOppervlak Clone=new DhGeOppervlak(this);
					Clone.mBasis=(DhGeBasisVlak)BoxOppervlakken[i].mBasis.Copy();
					Clone.mBuitenkant.Transformeer(T);
					Clone.mGaten.Transformeer(T);
					Clone.SnijEnSplitsGrenzen(BoxOppervlakken[i]);
					DhGePolygonen Doorsnede=Clone.mBuitenkant.GeefDoorsnede(BoxOppervlakken[i].Buitenkant);
					if (Doorsnede.Count>0){
						// Holes are subtracted as well. A surface whose only contact with the face
						// is through its holes does not overlap.
						Doorsnede.OntleedGaten(Clone.mGaten);
						if (Doorsnede.Count>0){
							return true;
						}//if
					}//if
				}//if
			}//for
			return false;
		}//OverlaptBox
		/// <summary>
		/// Zoek de vereniging van dit object en de megegeven.
		/// </summary>
		/// <remarks>
		/// Dit object verandert niet.
		/// </remarks>
		/// <param name="Ander">Het oppervlak waarmee deze geometrische vereniging moet worden gezocht</param>
		/// <returns>De vereniging van de twee oppervlakken</returns>
		public DhGeOppervlakken GeefVereniging(DhGeOppervlak Ander){
			DhGeOppervlakken Nieuwe=new DhGeOppervlakken();
			// With different base planes no union is attempted, and both inputs are returned.
			// BepaalVereniging reads a count of 2 as "not merged".
			if (!mBasis.Equals(Ander.mBasis)){
				//Als verschillende basisvlakken: door lastig, misschien wel overlap, dus geef maar de twee oppervlakken terug
				Nieuwe.Add(Ander);
				Nieuwe.Add(this);
				return Nieuwe;
			}//if
			// The other boundaries are copied and brought into this local frame, so Ander is not
			// changed.
			DhGeTransformatie Trans=mBasis.BepaalTransformatie(Ander.mBasis);
			DhGePolygoon AnderBuitenkant=(Ander.Buitenkant.Copy() as DhGePolygoon);
			AnderBuitenkant.Transformeer(Trans);
			DhGePolygonen AnderGaten=(Ander.Gaten.Copy() as DhGePolygonen);
			AnderGaten.Transformeer(Trans);
			//Controleer ingeslotenheid: indien één ingesloten in andere, maar niet in gat, dan geef groter
			if (IsIngesloten(mBuitenkant,AnderBuitenkant)){
				//Anderbuitenkant valt in deze buitenkant
				for (int i=0;i<mGaten.Count;i++){
					// If the other outline lies wholly inside one of this surface's holes, the two
					// are disjoint, so both are returned unchanged.
					if (IsIngesloten(Gaten[i],AnderBuitenkant)){
						//Anderbuitenkant ligt in gat in deze buitenkant: probleem
						Nieuwe.Add(Ander);
						Nieuwe.Add(this);
						return Nieuwe;
					}//if
				}//for
			}else if (IsIngesloten(AnderBuitenkant,mBuitenkant)){
				for (int i=0;i<AnderGaten.Count;i++){
					if (IsIngesloten(AnderGaten[i],mBuitenkant)){
						//Deze buitenkant ligt in gat in anderbuitenkant: probleem
						Nieuwe.Add(Ander);
						Nieuwe.Add(this);
						return Nieuwe;
					}//if
				}//for
			}//if
			//Vereniging van de buitenkanten
			DhGePolygonen DubbeleLijnen=new DhGePolygonen();
			DhGePolygonen Verenigd=mBuitenkant.GeefVereniging(AnderBuitenkant,DubbeleLijnen);
			// Two results from the polygon union mean the outlines have no common point, so no
			// merge takes place.
			if (Verenigd.Count==2){
				//Geen gemeenschappelijk punt. Dit object is groter.
				Nieuwe.Add(Ander);
				Nieuwe.Add(this);
				return Nieuwe;
			}//if
			DhGePolygonen Overig=new DhGePolygonen();
			DhGePolygonen Overlap=new DhGePolygonen();
			// Edges shared by both outlines are collected together with the hole pieces, and all
			// of these become holes of the result.
			Overlap.AddRange(DubbeleLijnen);
			//Verenigen gaten: Voor alle gaten in andere buitenvormen: doorsnede met gaten in andere gatenvormen
			for (int i=0;i<AnderGaten.Count;i++){
				// A hole of the other surface stays a hole only where this outline does not cover
				// it, and the same rule applies the other way round below.
				DhGePolygonen GatenPart=AnderGaten[i].GeefVerschil(mBuitenkant,Overig);
				Overlap.AddRange(GatenPart);
			}//for
			//Verenigen gaten: Voor elk gat in buitenvormen uit elk gat in andere buitenvormen
			for (int i=0;i<mGaten.Count;i++){
				DhGePolygonen GatenPart=mGaten[i].GeefVerschil(AnderBuitenkant,Overig);
				Overlap.AddRange(GatenPart);
			}//for
			//Verenigen gaten: Voor elk gat in beide vormen
			for (int i=0;i<mGaten.Count;i++){
				for (int j=0;j<AnderGaten.Count;j++){
					// Where holes of both surfaces overlap, that area is a hole in the union.
					DhGePolygonen GatenPart=mGaten[i].GeefDoorsnede(AnderGaten[j]);
					Overlap.AddRange(GatenPart);
				}//for
			}//for
			//En alles terug in oppervlakken
			foreach (DhGePolygoon ResPol in Verenigd){
				DhGeOppervlak ResOpp=new DhGeOppervlak(mBasis,ResPol);
				// PlaatsGaten removes every hole it places, so each hole goes to only one result
				// outline.
				ResOpp.PlaatsGaten(Overlap);
				Nieuwe.Add(ResOpp);
			}//for
			return Nieuwe;
		}//GeefVereniging
		/// <summary>
		/// Zoek het verschil tussen dit object en het megegeven.
		/// </summary>
		/// <remarks>
		/// Dit object verandert niet.
		/// </remarks>
		/// <param name="AfTeTrekken">Het oppervlak waarmee deze geometrische verschil moet worden gezocht</param>
		/// <returns>Het verschil tussen de twee oppervlakken</returns>
		public DhGeOppervlakken GeefVerschil(DhGeOppervlak AfTeTrekken){
			DhGeOppervlakken Nieuwe=new DhGeOppervlakken();
			// With different base planes nothing is subtracted, and a copy of this surface is
			// returned.
			if (!mBasis.Equals(AfTeTrekken.mBasis)){
				//Als verschillende basisvlakken: dan is het verschil gelijk aan dit object
				Nieuwe.Add(new DhGeOppervlak(this));
				return Nieuwe;
			}//if
			DhGeTransformatie Trans=mBasis.BepaalTransformatie(AfTeTrekken.mBasis);
			// The subtrahend is cloned onto this base plane, so the argument is not changed.
			DhGeOppervlak AndereClone=new DhGeOppervlak(AfTeTrekken);
			AndereClone.mBasis=(DhGeBasisVlak)mBasis.Copy();
			AndereClone.mBuitenkant.Transformeer(Trans);
			AndereClone.mGaten.Transformeer(Trans);
			// Where holes of the subtrahend lie inside this outline, those parts are not removed.
			// They are added back after the outline difference.
			DhGePolygonen DoorsnedeGaten=AndereClone.mGaten.GeefDoorsnede(mBuitenkant);
			for (int i=DoorsnedeGaten.Count-1;i>=0;i--){
				// Slivers whose area is below the tolerance are dropped. This loop and the ones
				// below go backwards so RemoveAt does not skip entries.
				if (DoorsnedeGaten[i].Oppervlakte()<DhGeRichting.HoekTolerantie){
					// Als van het gat niets overblijft, schiet het gat weg
					DoorsnedeGaten.RemoveAt(i);
				}//if
			}//for
			DhGePolygonen Overig=new DhGePolygonen();
			DhGePolygonen VerschilPolygonen=mBuitenkant.GeefVerschil(
				AndereClone.mBuitenkant,Overig);
			VerschilPolygonen=
				VerschilPolygonen.GeefVereniging(DoorsnedeGaten,Overig);
			DhGePolygonen Gaten=new DhGePolygonen(mGaten);
			VerschilPolygonen.OntleedGaten(Gaten);
			for (int i=VerschilPolygonen.Count-1;i>=0;i--){
				// Als van de buitenkant niets overblijft, schiet de buitenkant weg (dit komt voor als er door elkaar geknipt wordt)
				if (VerschilPolygonen[i].Oppervlakte()<DhGeRichting.HoekTolerantie){
					VerschilPolygonen.RemoveAt(i);
				}//if
			}//for
			// A hole that is identical to a leftover polygon from the difference would otherwise
			// be placed twice.
			for (int i=Gaten.Count-1;i>=0;i--){
				// De kans is groot dat er cfm snijlijnen bestaan tussen het gat en de buitenkant...
				DhGePolygoon Polygoon=Gaten[i];
				for (int j=0;j<Overig.Count;j++){
					if (Polygoon.PolylijnPunten.Equals(Overig[j].PolylijnPunten)){
						Gaten.RemoveAt(i);
						break;
					}//if
				}//for
			}//fori
			for (int i=0;i<VerschilPolygonen.Count;i++){
				DhGeOppervlak ResOpp=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy());
				ResOpp.Buitenkant=VerschilPolygonen[i];
				ResOpp.PlaatsGaten(Gaten);
				// Own holes are placed first, then the leftover enclosed pieces. Each call removes
				// what it places.
				ResOpp.PlaatsGaten(Overig);
				Nieuwe.Add(ResOpp);
			}//for
			return Nieuwe;
		}//GeefVerschil
		/// <summary>
		/// Zoek de doorsnede van dit object en de megegeven.
		/// </summary>
		/// <remarks>
		/// Dit object verandert niet.
		/// </remarks>
		/// <param name="AnderOppervlak">Het oppervlak waarmee deze geometrische doorsnede moet worden gezocht</param>
		/// <returns>De doorsnede van de twee oppervlakken</returns>
		public DhGeOppervlakken GeefDoorsnede(DhGeOppervlak AnderOppervlak){
			// Ontleed changes both of its operands, so it is run on clones to keep both inputs
			// unchanged.
			DhGeOppervlak OppervlakClone=new DhGeOppervlak(this);
			DhGeOppervlak AnderClone=new DhGeOppervlak(AnderOppervlak);
			DhGeOppervlakken Overlap=new DhGeOppervlakken();
			DhGeOppervlakken DezeNieuwe=new DhGeOppervlakken();
			DhGeOppervlakken AndereNieuwe=new DhGeOppervlakken();
			OppervlakClone.Ontleed(AnderClone,Overlap,DezeNieuwe,AndereNieuwe);
			return Overlap;
		}//GeefDoorsnede
		///<Summary>Verzaag dit oppervlak met de megegeven polylijn.</Summary>
		///<Returns>De resulterende oppervlakken na het verzagen</Returns>
		public DhGeOppervlakken Verzaag(DhGePolylijn ZagendePolylijn){
			DhGeOppervlakken Resultaat=new DhGeOppervlakken();
			// A closed saw line acts as a region. The result is this surface minus the region,
			// followed by the overlap of the two.
			if (ZagendePolylijn.IsGesloten()){
				DhGeOppervlak Clone=new DhGeOppervlak(new DhGePolygoon(ZagendePolylijn));
				DhGeOppervlakken Helpster=new DhGeOppervlakken();
				Helpster.Add(Clone);
				Resultaat.AddRange(BepaalVerschil(this,Helpster));
				Helpster.Clear();
				Helpster.Add(Clone);
				Helpster.Add(this);
				Resultaat.AddRange(BepaalDoorsnede(Helpster));
				return Resultaat;
			}//if
			DhGePolygoon DezePolygoon=BasisVlak.TransformeerNaarGlobaal(Buitenkant);
			DhGePolylijn Zaag=(DhGePolylijn)ZagendePolylijn.Copy();
			DhGePunten Snijpunten=DezePolygoon.Snij(Zaag);
			// Geen snijpunten: hele oppervlak terug
			if (Snijpunten.Count<=1){
				Resultaat.Add(this);
				return Resultaat;
			}//if
			// The crossings are sorted by their distance along the saw, so that splitting from the
			// last one backwards always cuts the part of Zaag that is still left.
			BepaalVolgorde(Zaag,ref Snijpunten);
			// Maak stukken van de zaag met behulp van de snijpunten.
			DhGePolylijnen ZaagStukken=new DhGePolylijnen();
			for (int i=Snijpunten.Count-1;i>=0;i--){
				DhGePolylijn ZaagStuk=Zaag.Splits(Snijpunten[i]);
				if (ZaagStuk==null){
					continue;
				}//if
				ZaagStukken.Add(ZaagStuk);
			}//for
			// What is left of Zaag after all the splits is its first piece.
			ZaagStukken.Add(Zaag);
			int n=ZaagStukken.Count;
			//Verwijder de stukken buiten het oppervlak, voeg van elk ander stuk ook de omgedraaide versie toe
			for (int i=n-1;i>=0;i--){
				DhGePolylijn ZaagStuk=ZaagStukken[i];
				DhGePunt MiddelPunt=ZaagStuk.GeefPunt(0.5*ZaagStuk.Lengte());
				// A piece counts as outside only if its midpoint is neither inside nor on the
				// boundary.
				if (!DezePolygoon.PuntIn(MiddelPunt,false)&&(DezePolygoon.PuntOp(MiddelPunt)<0)){
					ZaagStukken.RemoveAt(i);
					continue;
				}//if
				ZaagStuk=(DhGePolylijn)ZaagStuk.Copy();
				// Each inner piece is also added reversed, because one cut bounds the regions on
				// both of its sides.
				ZaagStuk.DraaiOm();
				ZaagStukken.Add(ZaagStuk);
			}//for
			if (ZaagStukken.Count==0){
				return new DhGeOppervlakken(){Copy() as DhGeOppervlak};
			}//if
			DhGePolylijn Begin=DezePolygoon;
			// The boundary is rotated so that it starts at the first crossing.
			DhGePolylijn Eerste=Begin.Splits(Snijpunten[0]);
			if (Eerste==null){
				Resultaat.Add(this);
				return Resultaat;
			}//if
			Eerste.Add(Begin);
			Begin=Eerste;
			//Sorteer de stukken op hun plaats op de rand
			BepaalVolgorde(Begin,ref ZaagStukken);
			ZaagStukken.Add(ZaagStukken[0]);
			ZaagStukken.RemoveAt(0);
			Stack OmzettenStack=new Stack();
			DhGeOppervlakken GebiedenOpKnipMes=new DhGeOppervlakken();
			n=ZaagStukken.Count;
			//Maak van de stukken polygonen en polygonen van oppervlakken
			for (int i=0;i<n;i++){
				// Als het eerste stuk van het nieuwe gebied het begin van het gesplitste stuk is
				DhGePolylijn Temp=Begin.Splits(ZaagStukken[0].GeefStartPunt())??Begin;
				if (Begin.GeefEindPunt().Equals(ZaagStukken[0].GeefStartPunt())){
					Begin.Add(ZaagStukken[0]);
				}else if (Begin.GeefStartPunt().Equals(ZaagStukken[0].GeefEindPunt())){
					Begin.Insert(0,ZaagStukken[0]);
				}else{
					continue;
				}//if
				ZaagStukken.RemoveAt(0);
				// A closed chain with an area above the point tolerance is one finished region.
				if (Begin.IsGesloten()&&(new DhGePolygoon(Begin).Oppervlakte()>DhGePunt.PuntTolerantie)){
					// Als het gebied is gesloten is er een samenvoegbaar gebied gevonden
					// Het gebied wordt opgeslagen, evenals zijn omgezette voorganger als die er is
					GebiedenOpKnipMes.Add(new DhGeOppervlak(new DhGePolygoon(Begin)));
					// An open chain pushed earlier is continued with the rest of the boundary that
					// remains after the region that has just closed.
					if (OmzettenStack.Count>0){
						DhGePolylijn Verlanger=(DhGePolylijn)OmzettenStack.Pop();
						if (!Verlanger.IsGesloten()){
							Verlanger.Add(Temp);
							Temp=Verlanger;
						}//if
					}//if
				}else{
					// Anders wordt het oude gebied omgezet en teruggelegd om evt. verlengd te worden
					OmzettenStack.Push(Begin);
				}//if
				Begin=Temp;
			}//for
			DhGePolygonen GlobaleGaten=BasisVlak.TransformeerNaarGlobaal(Gaten);
			DhGeOppervlakken MeerdereGebieden=new DhGeOppervlakken();
			// Holes are handled afterwards, by subtracting them in global coordinates from each
			// region. A fresh copy is used for each region, because BepaalVerschil adds to the
			// list it receives.
			for (int i=0;i<GlobaleGaten.Count;i++){
				MeerdereGebieden.Add(new DhGeOppervlak(GlobaleGaten[i]));
			}//for
			for (int i=0;i<GebiedenOpKnipMes.Count;i++){
				DhGeOppervlakken KopieMeerdereGebieden=(DhGeOppervlakken)MeerdereGebieden.Copy();
				Resultaat.AddRange(BepaalVerschil(GebiedenOpKnipMes[i],KopieMeerdereGebieden));
			}//for
			return Resultaat;
		}//Verzaag
		///<Summary>Sorteert een lijst punten op plaats op drager</Summary>
		private void BepaalVolgorde(DhGePolylijn Drager, ref DhGePunten Punten){
			// Both overloads sort by distance along Drager. For polylines the start point is used.
			List<double> Lengtes=new List<double>();
			for (int i=0;i<Punten.Count;i++){
				Lengtes.Add(Drager.Lengte(Punten[i]));
			}//for
			Punten.Sort(Lengtes);
		}//BepaalVolgorde
		///<Summary>Sorteert een lijst polylijnen op startpunt op drager</Summary>
		private void BepaalVolgorde(DhGePolylijn Drager, ref DhGePolylijnen Lijnstukken){
			List<double> Lengtes=new List<double>();
			for (int i=0;i<Lijnstukken.Count;i++){
				Lengtes.Add(Drager.Lengte(Lijnstukken[i].GeefStartPunt()));
			}//for
			Lijnstukken.Sort(Lengtes);
		}//BepaalVolgorde
		/// <summary>
		/// Ontleedt dit oppervlak en het oppervlak in de operand in andere oppervlakken die resulteren bij een bewerking.
		/// (vereniging, verschil en doorsnede).
		/// Let op: dit object wordt dus aangepast!
		/// </summary>
		/// <param name="AnderOppervlak">Het oppervlak waarvan de doorsnede gezocht moet worden</param>
		/// <param name="Overlap">De doorsnede van dit oppervlak en het andere oppervlak</param>
		/// <param name="DezeNieuwe">Nieuwe oppervlakken die uit dit oppervlak resulteren</param>
		/// <param name="AndereNieuwe">Nieuwe oppervlakken die uit het andere oppervlak resulteren</param>
		public void Ontleed(DhGeOppervlak AnderOppervlak, DhGeOppervlakken Overlap, DhGeOppervlakken DezeNieuwe, DhGeOppervlakken AndereNieuwe){
			// Nothing happens with different base planes, and the output lists stay empty.
			if (!mBasis.Equals(AnderOppervlak.mBasis)){
				return;
			}//if
			DhGeTransformatie Trans=mBasis.BepaalTransformatie(AnderOppervlak.mBasis);
			// Both the base plane and the boundaries of AnderOppervlak are replaced here, so the
			// caller's object changes, as stated above.
			AnderOppervlak.mBasis=(DhGeBasisVlak)mBasis.Copy();
			AnderOppervlak.mBuitenkant.Transformeer(Trans);
			AnderOppervlak.mGaten.Transformeer(Trans);
			//Snij de polygonen: na de bewerking zijn de vlakken consistent wat betreft elkaars grenzen
			SnijEnSplitsGrenzen(AnderOppervlak);
			DhGePolygonen DoorsnedeBuitenkant=mBuitenkant.GeefDoorsnede(AnderOppervlak.mBuitenkant);
			DhGePolygonen Vereniging1=new DhGePolygonen();
			DhGePolygonen Verschil1=mBuitenkant.GeefVerschil(AnderOppervlak.mBuitenkant,Vereniging1);
			DhGePolygonen Vereniging2=new DhGePolygonen();
			DhGePolygonen Verschil2=AnderOppervlak.mBuitenkant.GeefVerschil(mBuitenkant,Vereniging2);
			DhGePolygonen VereningingGemeenschap=new DhGePolygonen();
			DhGePolygonen AlleGaten=Gaten.GeefVereniging(AnderOppervlak.Gaten,VereningingGemeenschap);
			DhGePolygonen GatenBinnenAnder=AnderOppervlak.mGaten.GeefDoorsnede(mBuitenkant);
			// Holes of one surface that lie inside the other become pieces that stay with that
			// one, since the overlap lies only outside those holes.
			Verschil1.AddRange(GatenBinnenAnder);
			DhGePolygonen GatenBinnenDeze=mGaten.GeefDoorsnede(AnderOppervlak.mBuitenkant);
			Verschil2.AddRange(GatenBinnenDeze);
			// The overlap pieces lose the area of every hole of both surfaces.
			DoorsnedeBuitenkant.OntleedGaten(AlleGaten);
			// Gat1=De gemeenschappelijke gaten plus de eigen gaten
			DhGePolygonen Gat1=(DhGePolygonen)mGaten.Copy();
			// The shared edge pieces from the differences are merged into each side's own holes.
			Gat1=Gat1.GeefVereniging(Vereniging1,VereningingGemeenschap);
			Verschil1.OntleedGaten(Gat1);
			// Gat2=De gemeenschappelijke gaten plus de ander-eigen gaten
			DhGePolygonen Gat2=(DhGePolygonen)AnderOppervlak.mGaten.Copy();
			Gat2=Gat2.GeefVereniging(Vereniging2,VereningingGemeenschap);
			Verschil2.OntleedGaten(Gat2);
			// Voeg de doorsnedevakken toe
			for (int i=0;i<DoorsnedeBuitenkant.Count;i++){
				DhGeOppervlak DoorsnedeOppervlak=new DhGeOppervlak(
					(DhGeBasisVlak)mBasis.Copy(),DoorsnedeBuitenkant[i]);
				Overlap.Add(DoorsnedeOppervlak);
			}//for
			// Dit oppervlak: Wijs de eerste toe, de rest komt in nieuwe vlakken
			// Zijn er geen vlakken meer, maak dit vlak dan leeg
			if (Verschil1.Count==0){
				// If nothing of this surface is left, it becomes empty instead of being removed,
				// because the caller holds the reference.
				Clear();
			}else{
				// This surface keeps the first piece, and any further pieces are returned as new
				// surfaces. Holes are cleared first and then placed again below.
				Buitenkant=Verschil1[0];
				Gaten.Clear();
				for (int i=1;i<Verschil1.Count;i++){
					DhGeOppervlak Nieuw=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy(),Verschil1[i]);
					DezeNieuwe.Add(Nieuw);
				}//for
			}//if
			// Ander oppervlak: Wijs de eerste toe, de rest komt in nieuwe vlakken
			// Zijn er geen vlakken meer, maak dit vlak dan leeg
			if (Verschil2.Count==0){
				AnderOppervlak.Clear();
			}else{
				AnderOppervlak.Buitenkant=Verschil2[0];
				AnderOppervlak.Gaten.Clear();
				for (int i=1;i<Verschil2.Count;i++){
					DhGeOppervlak Nieuw=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy(),Verschil2[i]);
					AndereNieuwe.Add(Nieuw);
				}//for
			}//if
			PlaatsGaten(Gat1);
			AnderOppervlak.PlaatsGaten(Gat2);
			// De overig gaten; deze moeten op de twee oppervlakken liggen, en dus op allebei toegewezen worden
			for (int i=0;i<Overlap.Count;i++){
				// Each PlaatsGaten call takes the holes it uses out of the list, so a hole ends up
				// in only one surface.
				Overlap[i].PlaatsGaten(AlleGaten);
			}//for
			for (int i=0;i<DezeNieuwe.Count;i++){
				DezeNieuwe[i].PlaatsGaten(Gat1);
			}//for
			for (int i=0;i<AndereNieuwe.Count;i++){
				AndereNieuwe[i].PlaatsGaten(Gat2);
			}//for
		}//Ontleed
		/// <summary>
		/// Splits dit vlak in (platte) vlakken.
		/// </summary>
		/// <param name="Max">Maximaal aantal vlakken dat wordt teruggegeven</param>
		/// <param name="Precisie">Hoe precies de weergave van het vlak moet zijn</param>
		/// <returns>De vlakken waarin dit vlak is gesplits</returns>
		public DhGeOppervlakken SplitsInVlakken(int Max, double Precisie){
			return mBasis.SplitsInVlakken(Max,Precisie,mBuitenkant,mGaten);
		}//SplitsInVlakken
		///<Summary>Geef een lijst met vlakke platte gezichtpunten op dit oppervlak, gekeken vanaf de megegeven richting</Summary>
		public DhGeOppervlakken SplitsInVlakken(DhGeRichting KijkRichting){
			DhGeOppervlakken Clones=new DhGeOppervlakken();
			// A flat surface needs no splitting and is returned as a single copy.
			if (mBasis.IsPlat){
				Clones.Add((DhGeOppervlak)Copy());
			}else{
				DhGeBasisVlakPlat Doorsnede=null;
				// Only the first segment of the base line decides the cutting plane.
				DhGeSegment Basis=(mBasis as DhGeBasisVlakGekromd).BasisLijn[0];
				if (Basis is DhGeBoogSegment){
					DhGeBoogSegment Boog=(DhGeBoogSegment)Basis;
					DhGeBasisVlakPlat planeOfBoog=Boog.GeefBasisVlak();
					DhGeBasisVlakPlat kijkVlak=new DhGeBasisVlakPlat(KijkRichting,new DhGePunt(0,0,0));
					// Viewed along the arc normal, the whole arc is visible at once, so a plain
					// copy is returned.
					if (DhGeRichting.IsParallel(planeOfBoog.Normaal,KijkRichting)){
						Clones.Add((DhGeOppervlak)Copy());
						return Clones;
					}//if
					DhGeLijnSegment doorsnedeLijn=planeOfBoog.SnijOneindig(kijkVlak);
					if (doorsnedeLijn==null){
						throw new DhException("Snijlijn kon niet bepaald worden");
					}//if
					// The cutting plane contains the extrusion direction and the line where the
					// arc plane meets the view plane. Its normal is turned to point against the
					// view direction.
					DhGeRichting NormaalRichting=DhGeRichting.UitProduct(doorsnedeLijn.GeefStartRichting(),(mBasis as DhGeBasisVlakGekromd).Richting);
					if (DhGeRichting.InProduct(NormaalRichting,KijkRichting)>0){
						NormaalRichting=-NormaalRichting;
					}//if
					// The plane passes through the arc centre, which splits the surface into a
					// front part and a back part.
					Doorsnede=new DhGeBasisVlakPlat(NormaalRichting,Boog.MiddelPunt);
				}else if (Basis is DhGeEllipsSegment){
					DhGeEllipsSegment Ellips=(DhGeEllipsSegment)Basis;
					DhGeBasisVlakPlat planeOfEllips=Ellips.GeefBasisVlak();
					if (DhGeRichting.IsParallel(planeOfEllips.Normaal,KijkRichting)){
						Clones.Add((DhGeOppervlak)Copy());
						return Clones;
					}//if
					DhGeBasisVlakPlat kijkVlak=new DhGeBasisVlakPlat(
						DhGeRichting.UitProduct(KijkRichting,(mBasis as DhGeBasisVlakGekromd).Richting),Basis.BeginPunt);
					DhGeLijnSegment doorsnedeLijn=planeOfEllips.SnijOneindig(kijkVlak);
					DhGeRichting HulpRichting=planeOfEllips.NaarLokaal*doorsnedeLijn.GeefStartRichting();
					double HoekA=0;
					// When the local y component is within the tolerance, a parameter of π/2 is
					// used directly instead of the atan2 formula.
					if (Math.Abs(HulpRichting.y)<DhGeRichting.HoekTolerantie){
						HoekA=Math.PI/2;
					}else{
						HoekA=Math.Atan2(-Ellips.MinRadius*HulpRichting.x,Ellips.MaxRadius*HulpRichting.y);
					}//if
					DhGePunt BeginVan=Ellips.GeefPuntOpT(HoekA);
					// The two points half a turn apart on the ellipse fix the line that the
					// cutting plane runs through.
					DhGePunt EindVan=Ellips.GeefPuntOpT(HoekA+Math.PI);
					BeginVan=planeOfEllips.NaarGlobaal*BeginVan;
					EindVan=planeOfEllips.NaarGlobaal*EindVan;
					DhGeRichting NormaalRichting=DhGeRichting.UitProduct(new DhGeRichting(BeginVan,EindVan),(mBasis as DhGeBasisVlakGekromd).Richting);
					if (DhGeRichting.InProduct(NormaalRichting,KijkRichting)>0){
						NormaalRichting=-NormaalRichting;
					}//if
					Doorsnede=new DhGeBasisVlakPlat(NormaalRichting,BeginVan);
				}else{
					throw new DhException("Onverwacht basissegmenttype");
				}//if
				Clones.AddRange(KapAf(Doorsnede));
				// Flipping the normal keeps the other half. The two KapAf calls together return
				// both sides.
				Doorsnede.Normaal=-Doorsnede.Normaal;
				Clones.AddRange(KapAf(Doorsnede));
			}//if
			return Clones;
		}//SplitsInVlakken
		///<Summary>Geeft (en maakt) de arceringslijnen van dit oppervlak</Summary>
		public DhGeMultilijnen GeefArceringen(int Schaal, DhGeDefinities Definities, Guid StijlObjectId){
			// Hatching is cached in mMultilijnen. It is rebuilt when it is missing or was made for
			// another scale, and ClearCurrency drops it.
			if (mMultilijnen==null){
				MaakArceringen(Schaal,Definities,StijlObjectId);
			}else if (mMultilijnen.Schaal!=Schaal){
				MaakArceringen(Schaal,Definities,StijlObjectId);
			}//if
			return mMultilijnen;
		}//GeefArceringen
		/// <summary>
		/// Kapt dit oppervlak vloeiend af nadat het oppervlak is ontleed volgens het basisvlak en de kap.
		/// </summary>
		/// <remarks>
		/// Dit object verandert NIET!
		/// </remarks>
		/// <param name="Vlak">De kap</param>
		/// <returns>De delen van dit oppervlak aan de goede kant van de kap</returns>
		public DhGeOppervlakken KapAf(DhGeBasisVlakPlat Vlak){
			DhGeOppervlakken Resultaat=new DhGeOppervlakken();
			if (mBasis.IsPlat){
				DhGeBasisVlakPlat BasisVlak=(DhGeBasisVlakPlat)mBasis;
				// The cap plane is copied and expressed in local coordinates, so the caller's
				// plane is not changed. The dummy factors only satisfy the signature.
				DhGeBasisVlakPlat RechtvlakPlat=new DhGeBasisVlakPlat(Vlak);
				double dummy=1,dummie=1;
				RechtvlakPlat.Transformeer(BasisVlak.NaarLokaal,ref dummy,ref dummie);
				DhGePolygonen RechtBuitenkant=mBuitenkant.KapAf(RechtvlakPlat);
				DhGePolygonen RechtGaten=mGaten.KapAf(RechtvlakPlat);
				// Holes are cut against the outline before being assigned, so that holes crossing
				// the cap edge end up as parts of the outline.
				RechtBuitenkant.SnijEnSplits(RechtGaten);
				RechtBuitenkant.OntleedGaten(RechtGaten);
				for (int i=0;i<RechtBuitenkant.Count;i++){
					DhGeOppervlak Kopie=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy());
					Kopie.Buitenkant=RechtBuitenkant[i];
					Kopie.PlaatsGaten(RechtGaten);
					Resultaat.Add(Kopie);
				}//for
			}else{
				//Het basisvlak is niet plat
				DhGePolylijnen SnijElementen=mBasis.Snij(Vlak);
				// If the plane does not cut the curved base, the whole surface is kept only when a
				// point of it lies on the negative side of the normal.
				if (SnijElementen.Count==0){
					DhGePunt TestPunt=mBasis.TransformeerNaarGlobaal(mBuitenkant.GeefStartPunt());
					if (Vlak.PuntInNormaalRichting(TestPunt)==-1){
						Resultaat.Add(new DhGeOppervlak(this));
					}//if
				}else{
					bool Boogvormig=false;
					if (SnijElementen.Count>1){
						Boogvormig=true;
					}//if
					// Several section lines, or one straight one, are handled as cuts across the
					// base line. Each cut is reduced to a point on the base line.
					if ((SnijElementen.Count==1)&&(SnijElementen[0][0] is DhGeLijnSegment)){
						Boogvormig=true;
					}//if
					if (Boogvormig){
						DhGePolylijn Basis=(mBasis as DhGeBasisVlakGekromd).BasisLijn;
						DhGePunten SnijPunten=new DhGePunten();
						for (int i=0;i<SnijElementen.Count;i++){
							SnijPunten.Add(Basis.Projecteer(SnijElementen[i].GeefStartPunt()));
						}//for
						Basis.SorteerPunten(SnijPunten);
						// The sign of the base-line direction against the cap normal at the first
						// cut decides which side is kept.
						double Vlakwaarde=Basis.GeefRichting(SnijPunten[0]).InProduct(Vlak.Normaal);
						if (Vlakwaarde<0){
							//De zijde van het kapvlak met negatieve normaalrichting heeft de mindere basisvlaklengte, dus daar moeten wij aan zijn
							DhGePolygonen Buitenkant=new DhGePolygonen(1);
							Buitenkant.Add(mBuitenkant);
							DhGePolygonen Gaten=new DhGePolygonen(mGaten);
							//We gaan van links naar rechts
							for (int i=0;i<SnijPunten.Count;i++){
								// The sides alternate with each cut: for cut 0 the normal is -Z
								// and for cut 1 it is +Z. The cuts are applied one after another
								// to the same outline.
								DhGeBasisVlakPlat Aftrekker=new DhGeBasisVlakPlat(DhGeRichting.YAs(),-1*Math.Pow(-1,i)*DhGeRichting.ZAs(),mBasis.TransformeerNaarLokaal(SnijPunten[i]));
								Buitenkant=Buitenkant.KapAf(Aftrekker);
								Gaten=Gaten.KapAf(Aftrekker);
							}//foreach
							Buitenkant.SnijEnSplits(Gaten);
							Buitenkant.OntleedGaten(Gaten);
							for (int i=0;i<Buitenkant.Count;i++){
								DhGeOppervlak Kopie=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy());
								Kopie.Buitenkant=Buitenkant[i];
								Kopie.PlaatsGaten(Gaten);
								Resultaat.Add(Kopie);
							}//for
						}else if (Vlakwaarde>0){
							for (int i=0;i<SnijPunten.Count;i++){
								DhGePolygonen Buitenkant=new DhGePolygonen(1);
								Buitenkant.Add(mBuitenkant);
								DhGePolygonen Gaten=new DhGePolygonen(mGaten);
								// Here each cut is applied separately to a fresh copy, with the
								// opposite alternation from the branch above.
								DhGeBasisVlakPlat Aftrekker=new DhGeBasisVlakPlat(DhGeRichting.YAs(),Math.Pow(-1,i)*DhGeRichting.ZAs(),mBasis.TransformeerNaarLokaal(SnijPunten[i]));
								Buitenkant=Buitenkant.KapAf(Aftrekker);
								Gaten=Gaten.KapAf(Aftrekker);
								Buitenkant.SnijEnSplits(Gaten);
								Buitenkant.OntleedGaten(Gaten);
								for (int j=0;j<Buitenkant.Count;j++){
									DhGeOppervlak Kopie=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy());
									Kopie.Buitenkant=Buitenkant[j];
									Kopie.PlaatsGaten(Gaten);
									Resultaat.Add(Kopie);
								}//for
							}//for
						}else{
							//Raak-raak snijding!!!
							DhGePunt TestPunt=Basis.GeefStartPunt();
							// A start point lying on the plane gives 0, so the end point is tested
							// instead.
							if (Vlak.PuntInNormaalRichting(TestPunt)==0){
								TestPunt=Basis.GeefEindPunt();
								Vlak.PuntInNormaalRichting(TestPunt);
							}//if
							if (Vlak.PuntInNormaalRichting(TestPunt)==-1){
								Resultaat.Add(new DhGeOppervlak(this));
							}//if
							// Anderzijds geen oppervlak teruggeven
						}//if
					}else{
						DhGePolylijn SnijElement=mBasis.TransformeerNaarLokaal(SnijElementen[0]);
						DhGeBoundingBox Meetkader=this.mBuitenkant.BoundingBox;
						Meetkader.Verenig(SnijElement.BoundingBox);
						// A single curved section line is closed into a region that reaches 10
						// units beyond the combined bounding box, on the side given by the sign of
						// the extrusion direction against the cap normal.
						double Teken=Math.Sign((mBasis as DhGeBasisVlakGekromd).Richting.InProduct(Vlak.Normaal));
						double Ypos=0;
						if (Teken>0){
							Ypos=Meetkader.YMax+10;
						}else if (Teken<0){
							Ypos=Meetkader.YMin-10;
						}else{
							throw new DhException("Onverwachte situatie");
						}//if
						// The closing corners are added in an order that stops the closing edges
						// from crossing the section line.
						if (SnijElement.GeefEindPunt().x>Meetkader.Midden.x){
							SnijElement.AddLijn(new DhGePunt(Meetkader.XMax+10,Ypos,0));
							SnijElement.AddLijn(new DhGePunt(Meetkader.XMin-10,Ypos,0));
						}else{
							SnijElement.AddLijn(new DhGePunt(Meetkader.XMin-10,Ypos,0));
							SnijElement.AddLijn(new DhGePunt(Meetkader.XMax+10,Ypos,0));
						}//if
						SnijElement.Sluit();
						DhGePolygoon Kaparea=new DhGePolygoon(SnijElement);
						DhGePolygoon Buitenkant=new DhGePolygoon(mBuitenkant);
						Kaparea.SnijEnSplits(Buitenkant);
						DhGePolygonen Gaten=new DhGePolygonen(mGaten);
						Kaparea.SnijEnSplits(Gaten);
						DhGePolygonen Verenigd=new DhGePolygonen();
						// The region is subtracted from the outline and from the holes, which
						// leaves the part on the kept side.
						DhGePolygonen Buitenkantecht=Buitenkant.GeefVerschil(Kaparea,Verenigd);
						DhGePolygonen Gatenecht=Gaten.GeefVerschil(Kaparea,Verenigd);
						Buitenkantecht.SnijEnSplits(Gatenecht);
						Buitenkantecht.OntleedGaten(Gatenecht);
						for (int i=0;i<Buitenkantecht.Count;i++){
							DhGeOppervlak Kopie=new DhGeOppervlak((DhGeBasisVlak)mBasis.Copy());
							Kopie.Buitenkant=Buitenkantecht[i];
							Kopie.PlaatsGaten(Gatenecht);
							Resultaat.Add(Kopie);
						}//for
					}//if
				}//if
			}//if
			return Resultaat;
		}//KapAf
		/// <summary>
		/// Geef de projectie van dit oppervlak op het megegeven vlak.
		/// </summary>
		/// <remarks>
		/// Dit object verandert niet!
		/// </remarks>
		/// <param name="Vlak">Het vlak waarop wordt geprojecteerd</param>
		/// <returns>De projectie</returns>
		public DhGeObject Projecteer(DhGeBasisVlakPlat Vlak){
			DhGeObject Resultaat=null;
			if (mBasis.IsPlat){
				// A flat surface perpendicular to the projection plane projects to a line segment,
				// which runs between the outermost projected boundary points.
				if (DhGeRichting.IsLoodrecht((mBasis as DhGeBasisVlakPlat).Normaal,Vlak.Normaal)){
					// Als het bronoppervlak loodrecht is op het projectievlak, wordt het oppervlak een lijn
					DhGePolylijn Grenslijn=(DhGePolylijn)mBasis.TransformeerNaarGlobaal(mBuitenkant);
					DhGePolylijn Lijnen=Grenslijn.Projecteer(Vlak);
					DhGePunten Punten=new DhGePunten();
					for (int i=0;i<Lijnen.Count;i++){
						Punten.Add(Lijnen[i].BeginPunt);
					}//for
					Punten.Add(Lijnen[Lijnen.Count-1].EindPunt);
					// The points are sorted along the first projected segment, so the first and
					// the last are the ends.
					Lijnen[0].SorteerPunten(Punten);
					Resultaat=new DhGePolylijn(Punten[0],Punten[Punten.Count-1]);
				}else{
					DhGePolygoon Projectie=mBasis.TransformeerNaarGlobaal(mBuitenkant).Projecteer(Vlak);
					DhGePolygonen Gaten=mBasis.TransformeerNaarGlobaal(mGaten).Projecteer(Vlak);
					Resultaat=new DhGeOppervlak(new DhGeBasisVlakPlat(Vlak),Vlak.TransformeerNaarLokaal(Projectie));
					(Resultaat as DhGeOppervlak).PlaatsGaten(Vlak.TransformeerNaarLokaal(Gaten));
				}//if
			}else if (DhGeRichting.IsParallel((mBasis as DhGeBasisVlakGekromd).Richting,Vlak.Normaal)){
				// Als de normaalrichting van het te projecteren vlak gelijk is aan de richting van het basisvlak , wordt de projectie een lijn
				DhGePolylijn Grenslijn=(DhGePolylijn)mBasis.TransformeerNaarGlobaal(mBuitenkant);
				DhGePolylijn Lijnen=Grenslijn.Projecteer(Vlak);
				DhGePolylijn Basis=(mBasis as DhGeBasisVlakGekromd).BasisLijn;
				DhGePolylijn BasisLijnen=Basis.Projecteer(Vlak);
				DhGePunten Punten=new DhGePunten();
				for (int i=0;i<Lijnen.Count;i++){
					Punten.Add(Lijnen[i].BeginPunt);
				}//for
				Punten.Add(Lijnen[Lijnen.Count-1].EindPunt);
				BasisLijnen[0].SorteerPunten(Punten);
				DhGeSegment Start=BasisLijnen[0].Splits(Punten[0]);
				// If the split gives no start part, the whole first segment is trimmed from its
				// start.
				if (Start==null){
					Start=BasisLijnen[0];
				}//if
				Start.Splits(Punten[Punten.Count-1]);
				Resultaat=new DhGePolylijn(Start);
			}else{
				DhGePolygoon Projectie=mBasis.TransformeerNaarGlobaal(mBuitenkant).Projecteer(Vlak);
				DhGePolygonen Gaten=mBasis.TransformeerNaarGlobaal(mGaten).Projecteer(Vlak);
				Resultaat=new DhGeOppervlak(new DhGeBasisVlakPlat(Vlak),Vlak.TransformeerNaarLokaal(Projectie));
				(Resultaat as DhGeOppervlak).PlaatsGaten(Vlak.TransformeerNaarLokaal(Gaten));
			}//if
			return Resultaat;
		}//Projecteer
		/// <summary>
		/// Geef de projectie van dit oppervlak op het megegeven vlak met de megegeven richting.
		/// Als het vlak oneindig ver weg is, wordt hierdoor een evenwijdige projectie mogelijk gemaakt.
		/// </summary>
		/// <remarks>
		/// Dit object verandert niet!
		/// </remarks>
		/// <param name="Vlak">Het vlak waarop wordt geprojecteerd</param>
		/// <param name="Richting">De richting van de projectie</param>
		/// <returns>De projectie</returns>
		public DhGeObject Projecteer(DhGeBasisVlakPlat Vlak,DhGeRichting Richting){
			DhGeObject Resultaat=null;
			if (mBasis.IsPlat){
				// This is the same case analysis as the overload above, but with the projection
				// direction in place of the plane normal.
				if (DhGeRichting.IsLoodrecht((mBasis as DhGeBasisVlakPlat).Normaal,Richting)){
					// Als de projectierichting loodrecht is op het projectievlak, wordt het oppervlak een lijn
					DhGePolylijn Grenslijn=(DhGePolylijn)mBasis.TransformeerNaarGlobaal(mBuitenkant);
					DhGePolylijn Lijnen=Grenslijn.Projecteer(Vlak,Richting);
					DhGePunten Punten=new DhGePunten();
					for (int i=0;i<Lijnen.Count;i++){
						Punten.Add(Lijnen[i].BeginPunt);
					}//for
					Punten.Add(Lijnen[Lijnen.Count-1].EindPunt);
					Lijnen[0].SorteerPunten(Punten);
					Resultaat=new DhGePolylijn(Punten[0],Punten[Punten.Count-1]);
				}else{
					DhGePolygoon Projectie=mBasis.TransformeerNaarGlobaal(mBuitenkant).Projecteer(Vlak,Richting);
					DhGePolygonen Gaten=mBasis.TransformeerNaarGlobaal(mGaten).Projecteer(Vlak,Richting);
					Resultaat=new DhGeOppervlak(new DhGeBasisVlakPlat(Vlak),Vlak.TransformeerNaarLokaal(Projectie));
					(Resultaat as DhGeOppervlak).PlaatsGaten(Vlak.TransformeerNaarLokaal(Gaten));
				}//if
			}else if (DhGeRichting.IsParallel((mBasis as DhGeBasisVlakGekromd).Richting,Richting)){
				// Als de projectierichting dezelfde is als de richting van het basisvlak , wordt de projectie een lijn
				DhGePolylijn Grenslijn=(DhGePolylijn)mBasis.TransformeerNaarGlobaal(mBuitenkant);
				DhGePolylijn Lijnen=Grenslijn.Projecteer(Vlak,Richting);
				DhGePolylijn Basis=(mBasis as DhGeBasisVlakGekromd).BasisLijn;
				DhGePolylijn BasisLijnen=Basis.Projecteer(Vlak,Richting);
				DhGePunten Punten=new DhGePunten();
				for (int i=0;i<Lijnen.Count;i++){
					Punten.Add(Lijnen[i].BeginPunt);
				}//foreach
				Punten.Add(Lijnen[Lijnen.Count-1].EindPunt);
				BasisLijnen[0].SorteerPunten(Punten);
				DhGeSegment Start=BasisLijnen[0].Splits(Punten[0]);
				if (Start==null){
					Start=BasisLijnen[0];
				}//if
				Start.Splits(Punten[Punten.Count-1]);
				Resultaat=new DhGePolylijn(Start);
			}else{
				DhGePolygoon Projectie=mBasis.TransformeerNaarGlobaal(mBuitenkant).Projecteer(Vlak,Richting);
				DhGePolygonen Gaten=mBasis.TransformeerNaarGlobaal(mGaten).Projecteer(Vlak,Richting);
				Resultaat=new DhGeOppervlak(new DhGeBasisVlakPlat(Vlak),Vlak.TransformeerNaarLokaal(Projectie));
				(Resultaat as DhGeOppervlak).PlaatsGaten(Vlak.TransformeerNaarLokaal(Gaten));
			}//if
			return Resultaat;
		}//Projecteer
		/// <summary>
		/// Kijk voor elke kandidaat-gat of het binnen dit oppervlak ligt. Zo ja, plaats hem in dit oppervlak en verwijder hem uit de lijst.
		/// </summary>
		/// <param name="KandidaatGaten">De lijst met kandidaatgaten</param>
		/// <remarks>De momenteel in dit oppervlak aanwezige gaten blijven ook aanwezig, evenals de kandidaatgaten die buiten dit oppervlak liggen!</remarks>
		public void PlaatsGaten(DhGePolygonen KandidaatGaten){
			int i=0;
			// The index only moves on when nothing was removed, because RemoveAt shifts the
			// following entries down.
			while (i<KandidaatGaten.Count){
				if (KandidaatGaten[i].LigtBinnen(mBuitenkant)){
					mGaten.Add(KandidaatGaten[i]);
					KandidaatGaten.RemoveAt(i);
				}else{
					i+=1;
				}//if
			}//while
		}//PlaatsGaten
		/// <summary>
		/// Geeft een parametrische versie van dit oppervlak.
		/// </summary>
		public DhGeOppervlak Parametriseer(DhGeParameterMotor Motor){
			DhGeOppervlak Resultaat=new DhGeOppervlak();
			DhGeBoundingBox BoundingBox=mBuitenkant.BoundingBox;
			DhGePolygoon GlobaleBuitenkant=mBasis.TransformeerNaarGlobaal(mBuitenkant);
			DhGePolygonen GlobaleGaten=mBasis.TransformeerNaarGlobaal(mGaten);
			// The bounding box of the local outline is passed on, so the parametric base plane can
			// cover the whole surface.
			DhGeBasisVlak ParamBasis=mBasis.Parametriseer(Motor,BoundingBox);
			Resultaat.BasisVlak=ParamBasis;
			DhGePolygoon ParamBuitenkant=GlobaleBuitenkant.Parametriseer(Motor);
			// The parametrised boundaries are taken back into the local frame of the new base
			// plane, not the old one.
			DhGePolygoon LokaleBuitenkant=ParamBasis.TransformeerNaarLokaal(ParamBuitenkant);
			Resultaat.Buitenkant=LokaleBuitenkant;
			DhGePolygonen ParamGaten=GlobaleGaten.Parametriseer(Motor);
			DhGePolygonen LokaleGaten=ParamBasis.TransformeerNaarLokaal(ParamGaten);
			Resultaat.Gaten=LokaleGaten;
			return Resultaat;
		}//Parametriseer
		///<Summary>Geeft een parametrische versie van dit oppervlak.</Summary>
		public DhGeOppervlak Parametriseer(DhGeObleroParameterMotor Motor){
			DhGeOppervlak Resultaat=new DhGeOppervlak();
			DhGeBoundingBox BoundingBox=mBuitenkant.BoundingBox;
			DhGePolygoon GlobaleBuitenkant=mBasis.TransformeerNaarGlobaal(mBuitenkant);
			DhGePolygonen GlobaleGaten=mBasis.TransformeerNaarGlobaal(mGaten);
			DhGeBasisVlak ParamBasis=mBasis.Parametriseer(Motor,BoundingBox);
			Resultaat.BasisVlak=ParamBasis;
			DhGePolygoon ParamBuitenkant=GlobaleBuitenkant.Parametriseer(Motor);
			DhGePolygoon LokaleBuitenkant=ParamBasis.TransformeerNaarLokaal(ParamBuitenkant);
			Resultaat.Buitenkant=LokaleBuitenkant;
			DhGePolygonen ParamGaten=GlobaleGaten.Parametriseer(Motor);
			DhGePolygonen LokaleGaten=ParamBasis.TransformeerNaarLokaal(ParamGaten);
			Resultaat.Gaten=LokaleGaten;
			return Resultaat;
		}//Parametriseer
		/// <summary>
		/// Verwijdert lijnstukken met lengte 0 uit dit oppervlak en geeft false terug als het oppervlak niet meer oppervlak is.
		/// </summary>
		/// <returns>True als dit vlak oppervlak heeft na het schonen, anders false: het oppervlak is verdwenen</returns>
		public bool Opschonen(){
			for (int i=mGaten.Count-1;i>=0;i--){
				mGaten[i].Opschonen();
				// After cleanup, a hole with fewer than three segments is removed, unless it has
				// two curved segments that can still enclose an area.
				if (mGaten[i].Count<3){
					if (mGaten[i].Count==2){
						DhGeSegment Lijn1=mGaten[i][0];
						DhGeSegment Lijn2=mGaten[i][1];
						if (!IsValideOppervlak(Lijn1,Lijn2)){
							mGaten.RemoveAt(i);
						}//if
					}else{
						mGaten.RemoveAt(i);
					}//if
				}//if
			}//for
			if (!mBuitenkant.Opschonen()){
				return false;
			}//if
			// An outline with two segments survives only under the same rule that applies to
			// holes.
			if (mBuitenkant.Count==2){
				DhGeSegment Lijn1=mBuitenkant[0];
				DhGeSegment Lijn2=mBuitenkant[1];
				return IsValideOppervlak(Lijn1,Lijn2);
			}//if
			return true;
		}//Opschonen
		/// <summary>
		/// Verschuift hoekpunten van de buitenkant en de gaten naar het eindpunt van hun afrondingsboog uit de motor.
		/// </summary>
		public void VerwerkAfrondingen(DhGeParameterMotor Motor){
			DhGePolygoon GlobaleBuitenkant=mBasis.TransformeerNaarGlobaal(mBuitenkant);
			bool GewijzigdOpp=false;
			// For each corner with a rounding, the corner is moved to the end of the rounding arc
			// that lies on this surface. If both ends lie on it, the corner stays.
			for (int i=0;i<GlobaleBuitenkant.PolylijnPunten.Count;i++){
				DhGeAfronding Afr=Motor.IndexOfAfronding(GlobaleBuitenkant.PolylijnPunten[i]);
				if (Afr!=null && Afr.Boog!=null){
					DhGePunt panBuiten=null;
					bool BeginIn=mBasis.PuntOp(Afr.Boog.BeginPunt);
					bool EindIn=mBasis.PuntOp(Afr.Boog.EindPunt);
					if (!(BeginIn && EindIn)){
						if (BeginIn){
							panBuiten=(DhGePunt)Afr.Boog.BeginPunt;
						}else if (EindIn){
							panBuiten=(DhGePunt)Afr.Boog.EindPunt;
						}else{
							throw new DhException("Afrondingsboog ligt buiten oppervlak");
						}//if
					}//if
					if (panBuiten!=null){
						//Verschuif dit punt naar hoek van boog
						GlobaleBuitenkant.PolylijnPunten[i]=panBuiten;
						if (Afr.VerwantOppervlak==null){
							Afr.VerwantOppervlak=this;
						}//if
						GewijzigdOpp=true;
					}//if
				}//if
			}//for
			if (GewijzigdOpp){
				// The outline is converted back to local only when a corner moved, which keeps
				// rounding errors out of unchanged outlines.
				mBuitenkant=mBasis.TransformeerNaarLokaal(GlobaleBuitenkant);
			}//if
			DhGePolygonen GlobaleGaten=mBasis.TransformeerNaarGlobaal(mGaten);
			for (int i=0;i<GlobaleGaten.Count;i++){
				GewijzigdOpp=false;
				for (int j=0;j<GlobaleGaten[i].PolylijnPunten.Count;j++){
					DhGeAfronding Afr=Motor.IndexOfAfronding(GlobaleGaten[i].PolylijnPunten[j]);
					if (Afr!=null && Afr.Boog!=null){
						DhGePunt panGat=null;
						bool BeginIn=mBasis.PuntOp(Afr.Boog.BeginPunt);
						bool EindIn=mBasis.PuntOp(Afr.Boog.EindPunt);
						if (!(BeginIn && EindIn)){
							if (BeginIn){
								panGat=(DhGePunt)Afr.Boog.BeginPunt;
							}else if (EindIn){
								panGat=(DhGePunt)Afr.Boog.EindPunt;
							}else{
								throw new DhException("Afrondingsboog ligt buiten oppervlak");
							}//if
						}//if
						if (panGat!=null){
							//Verschuif dit punt naar hoek van boog
							GlobaleGaten[i].PolylijnPunten[j]=panGat;
							if (Afr.VerwantOppervlak==null){
								Afr.VerwantOppervlak=this;
							}//if
							GewijzigdOpp=true;
						}//if
					}//if
				}//for
				if (GewijzigdOpp){
					mGaten[i]=mBasis.TransformeerNaarLokaal(GlobaleGaten[i]);
				}//if
			}//for
		}//VerwerkAfrondingen
		///<Summary>Geef de snijpunten van dit vlak met de megegeven polylijn</Summary>
		public DhGePunten Snij(DhGePolylijn Polylijn){
			// The candidates are intersections with the unbounded base plane. Those outside the
			// outline or inside a hole are dropped.
			DhGePunten Voorlopig=Polylijn.Snij(mBasis);
			int i=0;
			// The index only moves on when nothing was removed.
			while (i<Voorlopig.Count){
				if (!PuntOp(Voorlopig[i])){
					Voorlopig.RemoveAt(i);
				}else{
					i+=1;
				}//if
			}//while
			return Voorlopig;
		}//Snij
		///<Summary>Geef de snijlijnen van dit vlak met het megegeven basisvlak</Summary>
		public DhGePolylijnen Snij(DhGeBasisVlak BasisVlak){
			DhGePolylijnen Snijlijnen=new DhGePolylijnen();
			DhGePolylijnen Doorsneden=mBasis.Snij(BasisVlak);
			for (int i=0;i<Doorsneden.Count;i++){
				if (Doorsneden[i].Count==1){
					//Mogelijke speciale lijn
					DhGeSegment Seg=Doorsneden[i][0];
					if (Seg is DhGeLijnSegment){
						DhGeLijnSegment Lijn=(DhGeLijnSegment)Seg;
						// A straight section line exactly 100 long is treated as the construction
						// line of a plane intersection. It is replaced by the stretch of it
						// between the outermost crossings with the outline.
						if (Math.Abs(Lijn.Lengte()-100)<DhGePunt.PuntTolerantie){
							//De vlakconstructie: 100 lang
							DhGePunten Snijpunten=GlobaleBuitenkant.SnijOneindig(Lijn);
							// With fewer than two crossings the line does not run across the
							// surface, and is emptied.
							if (Snijpunten.Count<2){
								Doorsneden[i].Clear();
							}else{
								double Vroeg=Lijn.Lengte(Snijpunten[0]);
								int VroegIndex=0;
								double Laat=Vroeg;
								int LaatIndex=0;
								for (int j=1;j<Snijpunten.Count;j++){
									double Lengte=Lijn.Lengte(Snijpunten[j]);
									if (Lengte>Laat){
										Laat=Lengte;
										VroegIndex=j;
									}//if
									if (Lengte<Vroeg){
										Vroeg=Lengte;
										LaatIndex=j;
									}//if
								}//for
								if (LaatIndex==VroegIndex){
									Doorsneden[i].Clear();
								}else{
									Doorsneden[i]=new DhGePolylijn(Snijpunten[LaatIndex],Snijpunten[VroegIndex]);
								}//if
							}//if
						}//if
					}//if
				}//if
				if (Doorsneden[i].Count>0){
					// The section line is clipped to the outline and with the holes left out.
					// Copies of the boundaries are split, so this object is not changed.
					DhGePolylijn PolylijnLokaal=mBasis.TransformeerNaarLokaal(Doorsneden[i]);
					DhGePolygoon BuitenkantClone=new DhGePolygoon(mBuitenkant);
					PolylijnLokaal.SnijEnSplits(BuitenkantClone);
					DhGePolygonen GatenClone=new DhGePolygonen(mGaten);
					PolylijnLokaal.SnijEnSplits(GatenClone);
					DhGePolylijnen Object=PolylijnLokaal.GeefDoorsnede(BuitenkantClone).GeefVerschil(GatenClone);
					Snijlijnen.AddRange(mBasis.TransformeerNaarGlobaal(Object));
				}//if
			}//for
			return Snijlijnen;
		}//Snij
		/// <summary>
		/// Geef de snijlijnen van dit oppervlak met het megegeven oppervlak.
		/// </summary>
		/// <remarks>
		/// Dit object verandert NIET!
		/// </remarks>
		/// <param name="Ander">Het organisch, NIET PLAT oppervlak waarmee moet worden gesneden</param>
		/// <returns>De snijlijnen</returns>
		public DhGePolylijnen Snij(DhGeOppervlak Ander){
			DhGePolylijnen Snijlijnen=new DhGePolylijnen();
			DhGePolylijnen Doorsneden=Snij(Ander.mBasis);
			for (int i=0;i<Doorsneden.Count;i++){
				// Each section line is clipped to the boundaries of the other surface, in that
				// surface's local frame.
				DhGePolylijn PolylijnAander=Ander.mBasis.TransformeerNaarLokaal(Doorsneden[i]);
				DhGePolygoon BuitenkantClone=new DhGePolygoon(Ander.mBuitenkant);
				PolylijnAander.SnijEnSplits(BuitenkantClone);
				DhGePolygonen GatenClone=new DhGePolygonen(Ander.mGaten);
				PolylijnAander.SnijEnSplits(GatenClone);
				DhGePolylijnen Object=PolylijnAander.GeefDoorsnede(BuitenkantClone).GeefVerschil(GatenClone);
				DhGePolylijnen Object2=Ander.mBasis.TransformeerNaarGlobaal(Object);
				Snijlijnen.AddRange(Object2);
			}//for
			return Snijlijnen;
		}//Snij
		/// <summary>
		/// Snij dit oppervlak met het megegeven oppervlak en splits elk van beide met behulp van de verkregen snijpunten.
		/// </summary>
		/// <remarks>
		/// Dit object verandert!
		/// </remarks>
		/// <param name="AnderOppervlak">Het organisch, NIET PLAT oppervlak waarmee moet worden gesneden en gesplits</param>
		public void SnijEnSplits(DhGeOppervlak AnderOppervlak){
			// When both surfaces share a base plane, the other surface is moved into this frame
			// just for the splitting, and then moved back. Its shape is not changed, only its
			// vertices.
			if (BasisVlak.Equals(AnderOppervlak.BasisVlak)){
				//Snel: EN op eigen basisvlak
				DhGeTransformatie TNaarLokaal=BasisVlak.BepaalTransformatie(AnderOppervlak.BasisVlak);
				DhGeTransformatie TNaarAnder=TNaarLokaal.Inverteer();
				AnderOppervlak.Buitenkant.Transformeer(TNaarLokaal);
				AnderOppervlak.Gaten.Transformeer(TNaarLokaal);
				//Snij de oppervlakken
				SnijEnSplitsGrenzen(AnderOppervlak);
				//Terug naar oorspronkelijke coordinaten
				AnderOppervlak.Buitenkant.Transformeer(TNaarAnder);
				AnderOppervlak.Gaten.Transformeer(TNaarAnder);
			}else{
				//Ze zijn niet op elkaars basisvlakken
				//Zoek eerst alle snijpunten
				DhGePolylijnen Snijpunten=Snij(AnderOppervlak);
				//Splits vervolgens grenzen
				for (int j=0;j<Snijpunten.Count;j++){
					DhGePolylijnen PolPunt=BasisVlak.TransformeerNaarLokaal(Snijpunten);
					PolPunt.SnijEnSplits(Buitenkant);
					PolPunt.SnijEnSplits(Gaten);
					DhGePolylijnen PolAnder=AnderOppervlak.BasisVlak.TransformeerNaarLokaal(Snijpunten);
					PolAnder.SnijEnSplits(AnderOppervlak.Buitenkant);
					PolAnder.SnijEnSplits(AnderOppervlak.Gaten);
				}//for
			}//if
		}//SnijEnSplits
		/// <summary>
		/// Snij dit oppervlak met de megegeven polylijn en splits dit oppervlak met behulp van de verkregen snijpunten.
		/// </summary>
		/// <param name="Polylijn">De lijn waarmee moet worden gesneden en gesplits</param>
		public void SnijEnSplits(DhGePolylijn Polylijn){
			if (!(mBasis is DhGeBasisVlakPlat)){
				throw new DhException("Snijen en splitsen van gekromde oppervlakken kan niet");
			}//if
			// Snijpunten met poylijn worden bepaald door poyylijn in vlak te projecteren
			DhGeBasisVlakPlat DitVlak=mBasis as DhGeBasisVlakPlat;
			// The caller's polyline is transformed in place and restored at the end. If an
			// exception is thrown in between, it stays in local coordinates.
			Polylijn.Transformeer(DitVlak.NaarLokaal);
			mBuitenkant.SnijEnSplits(Polylijn);
			mGaten.SnijEnSplits(Polylijn);
			Polylijn.Transformeer(DitVlak.NaarGlobaal);
		}//SnijEnSplits
		/// <summary>
		/// Snij de grenzen van dit oppervlak met de megegeven polylijn.
		/// </summary>
		/// <param name="Polylijn">De lijn waarmee moet worden gesneden</param>
		/// <returns>De snijpunten</returns>
		public DhGePunten SnijGrenzen(DhGePolylijn Polylijn){
			DhGePolylijn PolylijnClone=mBasis.TransformeerNaarLokaal(Polylijn);
			DhGePunten SnijPunten=mBuitenkant.Snij(PolylijnClone);
			DhGePunten SnijGaten=mGaten.Snij(PolylijnClone);
			SnijPunten.AddRange(SnijGaten);
			return mBasis.TransformeerNaarGlobaal(SnijPunten);
		}//SnijGrenzen
		/// <summary>
		/// Geeft aan of het megegeven punt binnen of op dit oppervlak ligt.
		/// </summary>
		/// <param name="Punt">Het te testen punt met globale coordinaten</param>
		/// <returns>True als het punt op dit oppervlak ligt</returns>
		public bool PuntOp(DhGePunt Punt){
			DhGePunt LokaalPunt=mBasis.TransformeerNaarLokaal(Punt);
			// A point off the plane by more than the point tolerance is never on the surface.
			if (Math.Abs(LokaalPunt.z)>DhGePunt.PuntTolerantie){
				return false;
			}//if
			//Op de grens: op
			if (mBuitenkant.PuntOp(LokaalPunt)>=0){
				return true;
			}//if
			//Binnen in de grens, hij moet dan nog niet in een gat liggen
			if (mBuitenkant.PuntIn(LokaalPunt,false)){
				for (int i=0;i<mGaten.Count;i++){
					if (mGaten[i].PuntIn(LokaalPunt,false)){
						return false;
					}//if
				}//for
				return true;
			}else{
				return false;
			}//if
		}//PuntOp
		/// <summary>
		/// De oppervlakte van dit oppervlak, indien het oppervlak plat (of vlak) is.
		/// </summary>
		public double Oppervlakte(){
			if (mBasis as DhGeBasisVlakPlat!=null){
				double Opp=mBuitenkant.Oppervlakte();
				for (int i=0;i<mGaten.Count;i++){
					Opp-=mGaten[i].Oppervlakte();
				}//for
				return Opp;
			}else{
				// Curved surfaces report an area of 0.
				return 0;
			}//if
		}//Oppervlakte
		#endregion
		#region Xml-functies
		/// <summary>
		/// Schrijft dit object naar een XML-bestand.
		/// </summary>
		/// <param name="ParentNode">De node van het object waarin dit child wordt genest</param>
		public override void XmlWrite(System.Xml.XmlNode ParentNode){
			System.Xml.XmlElement Element=DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			// Version 2 writes only the base plane, the outer boundary and the holes. XmlRead
			// accepts version 1 as well.
			DhXml.XmlWriteVersion(Element,2);
			System.Xml.XmlElement Child;
			Child=DhXml.XmlCreateElement(Element,"Basis");
			mBasis.XmlWrite(Child);
			Child=DhXml.XmlCreateElement(Element,"Buitenkant");
			mBuitenkant.XmlWrite(Child);
			Child=DhXml.XmlCreateElement(Element,"Gaten");
			mGaten.XmlWrite(Child);
		}//XmlWrite
		/// <summary>
		/// Leest dit object vanuit een XML-bestand
		/// </summary>
		/// <param name="Node">De node waarin dit element is</param>
		public override void XmlRead(System.Xml.XmlNode Node){
			System.Xml.XmlElement Element=DhXml.XmlGetElement(Node);
			int Versie=DhXml.XmlReadVersion(Element,2,mKlasseNaam);
			if (Versie>=1){
				System.Xml.XmlElement Child;
				Child=DhXml.XmlGetElement(Element,"Basis",mKlasseNaam);
				string BasisVlakType=DhXml.XmlGetClassName(Child.FirstChild);
				// The base plane is created from the class name stored on its child element.
				mBasis=DhRegistratie.Maak(BasisVlakType) as DhGeBasisVlak;
				mBasis.XmlRead(Child.FirstChild);
				Child=DhXml.XmlGetElement(Element,"Buitenkant",mKlasseNaam);
				mBuitenkant=new DhGePolygoon();
				mBuitenkant.XmlRead(Child.FirstChild);
				Child=DhXml.XmlGetElement(Element,"Gaten",mKlasseNaam);
				mGaten=new DhGePolygonen();
				mGaten.XmlRead(Child.FirstChild);
			}//if
			// Version 1 also stored display info and a style id. Both are read only for
			// compatibility, and their values are dropped.
			if (Versie==1){
				System.Xml.XmlElement Child;
				Child=DhXml.XmlGetElement(Element,"AfbeeldInfo",mKlasseNaam);
				DhGeAfbeeldInfo AfbeeldInfo=new DhGeAfbeeldInfo();
				AfbeeldInfo.XmlRead(Child.FirstChild);
				if (DhXml.XmlExistsAttribute(Element,"StijlObjectId")){
					DhXml.XmlReadGuid(Element,"StijlObjectId",mKlasseNaam);
				}//if
			}//if
		}//XmlRead
		#endregion
		#region Platte oppervlak-functies
		///<Summary>Kantel dit oppervlak om de laatste rand van de buitenkant volgens de megegeven hellingsinformatie</Summary>
		public DhGeOppervlakken VerwerkHellingInfo(DhGeHellingInfo HellingInfo){
			DhGeOppervlakken Oppervlakken=new DhGeOppervlakken();
			if (HellingInfo.HellingPerSegment){
				throw new DhException("Helling per segment wordt nog niet ondersteund!");
			}//if
			// The tilt axis is the last edge of the outline, running from its end point to its
			// start point. The origin of the helper plane is that end point.
			DhGePunt EindPunt=mBasis.TransformeerNaarGlobaal((DhGePunt)mBuitenkant.Last.EindPunt);
			DhGePunt BeginPunt=mBasis.TransformeerNaarGlobaal((DhGePunt)mBuitenkant.Last.BeginPunt);
			DhGeRichting XRichting=new DhGeRichting(EindPunt,BeginPunt);
			DhGePolygoon Contour=mBasis.TransformeerNaarGlobaal((DhGePolygoon)mBuitenkant);
			// The helper Y axis is the surface normal at the axis crossed with the axis, so local
			// y measures the distance from the tilt edge.
			DhGeRichting YRichting=(mBasis.GeefNormaal(EindPunt)).UitProduct(XRichting);
			DhGeBasisVlakPlat HulpVlak=new DhGeBasisVlakPlat(XRichting,YRichting,EindPunt);
			Contour=(HulpVlak.TransformeerNaarLokaal(Contour) as DhGePolygoon);
			DhGePolygonen gaten=mBasis.TransformeerNaarGlobaal(mGaten);
			gaten=(HulpVlak.TransformeerNaarLokaal(gaten) as DhGePolygonen);
			double HellingWaarde=0;
			switch(HellingInfo.HellingType){
				case HellingInfoType.WaardeIsHoek:
					// The slope is the change in z per unit of y. For example, 45 degrees gives
					// -tan(45°) = -1.
					HellingWaarde=-Math.Tan(HellingInfo.HellingWaarde*Math.PI/180);
					break;
				case HellingInfoType.WaardeIsHoogte:
					DhGeBoundingBox meetkader=Contour.BoundingBox;
					// A height is spread over the y extent that lies farthest from the axis. For
					// example, with YMin 0, YMax 4 and a height of 2, the slope is 0.5.
					if (Math.Abs(meetkader.YMin)<=Math.Abs(meetkader.YMax)){
						HellingWaarde=HellingInfo.HellingWaarde/meetkader.YMax;
					}else{
						HellingWaarde=HellingInfo.HellingWaarde/meetkader.YMin;
					}//if
					break;
				case HellingInfoType.HoogteIsVariabel:
					throw new DhException("Hellingshoogte mag niet variabel zijn in VerwerkHellingInfo");
			}//switch
			DhGePunt rx=new DhGePunt(1,0,0);
			// This matrix adds slope times y to z and leaves x and y as they are.
			DhGePunt ry=new DhGePunt(0,1,HellingWaarde);
			DhGePunt rz=new DhGePunt(0,0,0);
			DhGePunt ro=new DhGePunt(0,0,0);
			DhGeTransformatie Kanteling=new DhGeTransformatie(rx,ry,rz,ro);
			Contour.Transformeer(Kanteling);
			gaten.Transformeer(Kanteling);
			Contour=(HulpVlak.TransformeerNaarGlobaal(Contour) as DhGePolygoon);
			gaten=(HulpVlak.TransformeerNaarGlobaal(gaten) as DhGePolygonen);
			DhGeRichting NieuweYAs=DhGeRichting.YAs();
			// The new plane uses the tilted Y axis, so the boundaries become flat again in its
			// local coordinates.
			Kanteling.Transformeer(NieuweYAs);
			NieuweYAs=new DhGeRichting(HulpVlak.TransformeerNaarGlobaal((DhGePunt)NieuweYAs));
			DhGeBasisVlakPlat HellingVlak=new DhGeBasisVlakPlat(XRichting,NieuweYAs,EindPunt);
			DhGeOppervlak Resultaat=new DhGeOppervlak(HellingVlak);
			Resultaat.Buitenkant=(HellingVlak.TransformeerNaarLokaal(Contour) as DhGePolygoon);
			Resultaat.Gaten=(HellingVlak.TransformeerNaarLokaal(gaten) as DhGePolygonen);
			Oppervlakken.Add(Resultaat);
			return Oppervlakken;
		}//VerwerkHellingInfo
		/// <summary>
		/// Geeft de delen van dit oppervlak terug die overblijven nadat alle stroken smaller dan de megegeven breedte langs de randen zijn weggesneden.
		/// </summary>
		/// <param name="MinimaleBreedte">De minimaal toegestane breedte</param>
		/// <returns>Een kopie van dit oppervlak waaruit alle segmenten met te geringe breedte zijn weggesneden (kan leeg zijn)</returns>
		public DhGeOppervlakken AlleenMetMinimaleBreedte(double MinimaleBreedte){
			DhGeOppervlakken res=new DhGeOppervlakken();
			res.Add(this.Copy() as DhGeOppervlak);
			// Strips are laid on the inner side of each edge, and the draw direction decides which
			// side that is.
			int TekenRichting=mBuitenkant.Tekenrichting();
			foreach (DhGeSegment Segment in mBuitenkant.Segmenten){
				foreach (DhGePolygoon AftrekPolygoon in MaakSegmentAftrekPolygonenVoorMinimaleBreedte(Segment,TekenRichting,MinimaleBreedte)){
					DhGeOppervlak AftrekOppervlak=new DhGeOppervlak(mBasis,AftrekPolygoon);
					DhGeOppervlakken Volgende=new DhGeOppervlakken();
					foreach (DhGeOppervlak Deel in res){
						// Each strip is subtracted from every part left so far, so parts can split
						// further with each segment.
						Deel.SnijEnSplits(AftrekOppervlak);
						Volgende.AddRange(Deel.GeefVerschil(AftrekOppervlak));
					}//foreach
					res=Volgende;
				}//foreach
			}//foreach
			foreach (DhGePolygoon Gat in mGaten){
				// Holes run the other way round, so the sign is negated to put the strip in the
				// material and not in the hole.
				TekenRichting=-(Gat.Tekenrichting());
				foreach (DhGeSegment Segment in Gat.Segmenten){
					foreach (DhGePolygoon AftrekPolygoon in MaakSegmentAftrekPolygonenVoorMinimaleBreedte(Segment,TekenRichting,MinimaleBreedte)){
						DhGeOppervlak AftrekOppervlak=new DhGeOppervlak(mBasis,AftrekPolygoon);
						DhGeOppervlakken Volgende=new DhGeOppervlakken();
						foreach (DhGeOppervlak Deel in res){
							Volgende.AddRange(Deel.GeefVerschil(AftrekOppervlak));
						}//foreach
						res=Volgende;
					}//foreach
				}//foreach
			}//foreach
			return res;
		}//AlleenMetMinimaleBreedte
		/// <summary>
		/// Zet de globale coordinaat van het megegeven punt in de polygoon op de megegeven plaats.
		/// </summary>
		/// <param name="PuntIndex">De plaats in de polygoon van het punt</param>
		/// <param name="CoordinaatIndex">De plaats in het punt van de coordinaat</param>
		/// <param name="Coordinaat">De te zetten coordinaat</param>
		public void ZetGlobaleCoordinaat(int PuntIndex, int CoordinaatIndex, double Coordinaat){
			DhGePolygoon gewijzigdePolygoon=null;
			int gewijzigdPuntIndex;
			// PuntIndex counts the outline points first and then each hole in turn. For example,
			// with 5 outline points and a first hole of 4, index 7 is point 2 of that hole.
			if (PuntIndex<mBuitenkant.PolylijnPunten.Count){
				// Het punt zit in de buitenkant
				gewijzigdPuntIndex=PuntIndex;
				gewijzigdePolygoon=mBuitenkant;
			}else{
				// Het punt zit in deze gaten
				gewijzigdPuntIndex=PuntIndex-mBuitenkant.PolylijnPunten.Count;
				for (int i=0;i<mGaten.Count && gewijzigdePolygoon==null;i++){
					if (gewijzigdPuntIndex<mGaten[i].PolylijnPunten.Count){
						gewijzigdePolygoon=mGaten[i];
					}else{
						gewijzigdPuntIndex-=mGaten[i].PolylijnPunten.Count;
					}//if
				}//for
			}//if
			if (gewijzigdePolygoon==null){
				throw new DhException("Illegale punt index in DhGeOppervlak.ZetGlobaleCoordinaat");
			}//if
			DhGePunt globaalPunt=mBasis.TransformeerNaarGlobaal(gewijzigdePolygoon.PolylijnPunten[gewijzigdPuntIndex]);
			// The coordinate is set in global space and converted back, so for a tilted plane the
			// local coordinates can all change.
			globaalPunt[CoordinaatIndex]=Coordinaat;
			DhGePunt lokaalPunt=mBasis.TransformeerNaarLokaal(globaalPunt);
			gewijzigdePolygoon.PolylijnPunten[gewijzigdPuntIndex]=lokaalPunt;
			// Als het eerste punt is aangepast, dan ook het laatste aanpassen (dit is tenslotte hetzelfde punt)
			if (gewijzigdPuntIndex==0){
				gewijzigdePolygoon.PolylijnPunten.Last=lokaalPunt;
			};//if
		}//ZetGlobaleCoordinaat
		/// <summary>
		/// Geef een offset-versie van dit oppervlak.
		/// </summary>
		public DhGeOppervlak MaakOffset(double Afstand){
			// Holes are copied, but the outline is kept in the same local coordinates on the
			// offset base plane.
			return new DhGeOppervlak(mBasis.MaakOffset(Afstand),mBuitenkant.Copy() as DhGePolygoon){mGaten=mGaten.Copy() as DhGePolygonen};
		}//MaakOffset
		///<Summary>Geef aan of het lokale oppervlak het megegeven lokale oppervlak bevat</Summary>
		public bool BevatPolygoon(DhGePolygoon Polygoon){
			DhGeOppervlak DeCopy=Copy() as DhGeOppervlak;
			DhGePolygoon DezePoly=Polygoon.Copy() as DhGePolygoon;
			DeCopy.SnijEnSplits(DezePoly);
			// First the polygon must lie within the outline.
			if (!DezePoly.IsIngeslotenDoor(DeCopy.GlobaleBuitenkant,true)){
				return false;
			}//if
			for (int i=0;i<DeCopy.Gaten.Count;i++){
				DhGePolygoon GatGlob=DeCopy.BasisVlak.TransformeerNaarGlobaal(DeCopy.Gaten[i]);
				ArrayList Bm=new ArrayList();
				ArrayList BmFvan=new ArrayList();
				ArrayList BmFn=new ArrayList();
				GatGlob.DeelOpNaarLigging(DezePoly,Bm,BmFvan,BmFn);
				// If any part of the polygon lies inside a hole, the polygon is not contained.
				if (Bm.Count>0){
					return false;
				}//if
				ArrayList DezeFvan=new ArrayList();
				ArrayList DezeFn=new ArrayList();
				ArrayList DezeBg=new ArrayList();
				DezePoly.DeelOpNaarLigging(GatGlob,DezeFvan,DezeFn,DezeBg);
				if (DezeFvan.Count>0){
					return false;
				}//if
			}//for
			return true;
		}//BevatPolygoon
		///<Summary>Probeer op dit oppervlak een rechthoek van de megegeven afmetingen te plaatsen. Zo ja geef TRUE en de middelpuntk. Zo nee geef FALSE</Summary>
		public bool VindRechthoekPlaats(double Lengte, double Hoogte, out DhGePunt Transpoint){
			Transpoint=new DhGePunt();
			DhGeBoundingBox bd=BoundingBox;
			//Berekening overbodig: eerst snel opsporen
			if ((bd.Lengte<Lengte)|(bd.Hoogte<Hoogte)){
				return false;
			}//if
			Transpoint=new DhGePunt();
			List<double> Xs,Ys;
			CreateXYGrid(out Xs,out Ys);
			// Voeg tussen de Ys (horizontale grenslijnen) de middens toe
			for (int i=Ys.Count-1;i>=1;i--){
				if (Ys[i]-Ys[i-1]>2*DhGePunt.PuntTolerantie){
					Ys.Insert(i,0.5*(Ys[i]+Ys[i-1]));
				}//if
			}//foreach
			DhGeOppervlak Clone=Copy() as DhGeOppervlak;
			List<double> tys=new List<double>();
			List<double> txs=new List<double>();
			double ZWaarde=bd.ZMin;
			foreach (double DeH in Ys){
				// The probe line runs 100 beyond the box on each side, so it crosses the whole
				// surface.
				DhGePolylijn Gleuf=new DhGePolylijn(new DhGePunt(bd.XMin-100,DeH,ZWaarde),new DhGePunt(bd.XMax+100,DeH,ZWaarde));
				Clone.SnijEnSplits(Gleuf);
				DhGePolylijn GLokaal=mBasis.TransformeerNaarLokaal(Gleuf);
				for (int i=0;i<Gleuf.Segmenten.Count;i++){
					DhGeSegment LSeg=GLokaal[i];
					DhGeSegment Seg=Gleuf[i];
					if (Seg.Lengte()<Lengte)continue;
					// Segments whose location is not inside the surface are skipped.
					if (BepaalLigging(LSeg)>0)continue;
					DhGePunt Ts=Seg.GeefTussenPunt();
					DhGePunten pj=new DhGePunten(){new DhGePunt (Ts.x-Lengte/2,Ts.y-Hoogte/2,ZWaarde),new DhGePunt (Ts.x+Lengte/2,Ts.y-Hoogte/2,ZWaarde),new DhGePunt (Ts.x+Lengte/2,Ts.y+Hoogte/2,ZWaarde),new DhGePunt (Ts.x-Lengte/2,Ts.y+Hoogte/2,ZWaarde)};
					DhGePolygoon Fin=new DhGePolygoon(pj);
					Fin.Sluit();
					if (BevatPolygoon(Fin)){
						txs.Add(Ts.x);
						tys.Add(DeH);
					}//if
				}//next beginpunt
			}//next deh
			if (txs.Count==0){
				return false;
			}//if
			int qq=0;
			// Of the fitting positions, the one closest in y to the middle of the box is chosen.
			for (int eli=1;eli<txs.Count;eli++){
				if (Math.Abs(tys[qq]-bd.Midden.y)>Math.Abs(tys[eli]-bd.Midden.y))qq=eli;
			}//next eli
			Transpoint=new DhGePunt(txs[qq],tys[qq],0);
			return true;
		}//VindRechthoekPlaats
		///<Summary>Geef aan waar het megegeven segment ligt ten opzichte van dit vlak.</Summary>
		public int BepaalLigging(DhGeSegment Segment, bool ForceerBinnenBuiten=false){
			int Buit=mBuitenkant.BepaalLigging(Segment,ForceerBinnenBuiten);
			// The outline result is returned when it is 0 or above. A negative result means inside
			// the outline, and the holes are then checked, with their signs negated.
			if (Buit>=0){
				return Buit;
			}//if
			foreach (DhGePolygoon gat in mGaten){
				int gt=gat.BepaalLigging(Segment,ForceerBinnenBuiten);
				if (gt<=0){
					return -gt;
				}//if
			}//next gaten
			return -1;
		}//BepaalLigging
		/// <summary>
		/// Deel dit oppervlak op in de delen die binnen en buiten het snijvlak liggen.
		/// </summary>
		/// <param name="cuttingSurface">Het snijvlak</param>
		/// <returns>De lijst met beide delen van het oppervlak</returns>
		public IEnumerable<DhGeOppervlak> Divide(DhGeOppervlak cuttingSurface) {
			var (insideSurfaces, outsideSurfaces) = Split(cuttingSurface);
			return insideSurfaces.Concat(outsideSurfaces).ToList();
		}//Divide
		/// <summary>
		/// Geef de overlappende delen van dit oppervlak en het snijvlak terug.
		/// </summary>
		/// <param name="cuttingSurface">Het snijvlak</param>
		/// <returns>De lijst met de overlappende vlakdelen</returns>
		public IEnumerable<DhGeOppervlak> Overlap(DhGeOppervlak cuttingSurface) {
			var (overlap, _) = Split(cuttingSurface);
			return overlap;
		}//Overlap
		/// <summary>
		/// Geef de delen van dit oppervlak die binnen en buiten het snijvlak liggen in een tuple terug.
		/// </summary>
		/// <param name="cuttingSurface">Het snijvlak</param>
		/// <returns>De tuple waarin de delen van het oppervlak staan</returns>
		public (IEnumerable<DhGeOppervlak> InsideSurfaces, IEnumerable<DhGeOppervlak> OutsideSurfaces) Split(DhGeOppervlak cuttingSurface) {
			// Both surfaces are assumed to have flat base planes. Different planes give two empty
			// results.
			DhGeBasisVlakPlat ownPlane = BasisVlak as DhGeBasisVlakPlat;
			var cuttingPlane = cuttingSurface.BasisVlak as DhGeBasisVlakPlat;
			if (!ownPlane.Equals(cuttingPlane)) {
				return (new List<DhGeOppervlak>(),
						new List<DhGeOppervlak>());
			}//if

			var cuttingSurfaceProjected = cuttingSurface.Projecteer(ownPlane) as DhGeOppervlak;
			// The cutting surface is split at this surface's boundaries, so that the intersection
			// and the difference line up.
			cuttingSurfaceProjected.SnijEnSplits(this);

			// Parts with an area at or below the point tolerance are dropped. When there is no
			// overlap, the difference is not computed either.
			var overlap = GeefDoorsnede(cuttingSurfaceProjected).Where(surface => surface.Oppervlakte() > DhGePunt.PuntTolerantie).ToList();
			if (!overlap.Any()) {
				return (new List<DhGeOppervlak>(),
						new List<DhGeOppervlak>());
			}//if

			var difference = GeefVerschil(cuttingSurfaceProjected).Where(surface => surface.Oppervlakte() > DhGePunt.PuntTolerantie).ToList();

			return (overlap.ToList(), difference.ToList());
		}//Split
		///<Summary>Snij de grenzen van dit oppervlak en het andere oppervlak met elkaar en splits ze op de snijpunten</Summary>
		private void SnijEnSplitsGrenzen(DhGeOppervlak Andere){
			// Both outlines and holes are split at each other's crossings. Afterwards, the shared
			// vertices let the polygon operations match edges.
			mBuitenkant.SnijEnSplits((DhGePolylijn)Andere.mBuitenkant);
			Andere.mGaten.SnijEnSplits((DhGePolylijn)mBuitenkant);
			mGaten.SnijEnSplits((DhGePolylijn)Andere.mBuitenkant);
			mGaten.SnijEnSplits(Andere.mGaten);
		}//SnijEnSplitsGrenzen
		///<Summary>Maak de arceringen op dit oppervlak</Summary>
		private void MaakArceringen(int Schaal, DhGeDefinities Definities, Guid StijlObjectId){
			DhGeTekenStijl St=Definities[StijlObjectId] as DhGeTekenStijl;
			if (St==null||St.VlakStijl==null){
				mMultilijnen=null;
			}else{
				// The scale is stored on the result, so that GeefArceringen can tell when it needs
				// rebuilding.
				mMultilijnen=St.VlakStijl.MaakArceringen(Schaal,mBasis,mBuitenkant,mGaten);
				mMultilijnen.Schaal=Schaal;
			}//if
		}//MaakArceringen
		/// <summary>
		/// Geeft true als de megegevens segmenten samen alsnog een oppervlak kan opleveren.
		/// </summary>
		/// <param name="Segment1">Het eerste segment</param>
		/// <param name="Segment2">Het tweede segment</param>
		/// <returns>True als het twee-segmenten-oppervlak levensvatbaar is</returns>
		private bool IsValideOppervlak(DhGeSegment Segment1,DhGeSegment Segment2){
			// Two straight segments can only run back and forth over the same line, so they
			// enclose no area.
			if (Segment1 is DhGeLijnSegment && Segment2 is DhGeLijnSegment){
				//Voor lijnsegmenten is geen nieuw segment te bepalen
				return false;
			}//if
			if (Segment1 is DhGeBoogSegment && Segment2 is DhGeBoogSegment){
				//Voor boogsegmenten alleen geldig als ze dezelfde normaalrichting hebben
				DhGeBoogSegment Boog1=Segment1 as DhGeBoogSegment;
				DhGeBoogSegment Boog2=Segment2 as DhGeBoogSegment;
				return Boog1.Normaal.Equals(Boog2.Normaal);
			}//if
			if (Segment1 is DhGeEllipsSegment && Segment2 is DhGeEllipsSegment){
				//Voor ellipssegmenten alleen geldig als ze dezelfde normaalrichting hebben
				DhGeEllipsSegment Ellips1=Segment1 as DhGeEllipsSegment;
				DhGeEllipsSegment Ellips2=Segment2 as DhGeEllipsSegment;
				return Ellips1.Normaal.Equals(Ellips2.Normaal);
			}//if
			return true;
		}//IsValideOppervlak

		///<Summary>Maak een lijst polygonen tegen het megegeven polylijnsegment aan,
		///te gebruiken voor het definieren van een minimale afstand</Summary>
		private DhGePolygonen MaakSegmentAftrekPolygonenVoorMinimaleBreedte(DhGeSegment Segment, int TekenRichting, double MinimaleBreedte){
			DhGePolygonen resultaat=new DhGePolygonen();
			DhGeRichting SegmentRichting=new DhGeRichting (Segment.BeginPunt,Segment.EindPunt);
			// The strip side is perpendicular to the segment in the XY plane, with its sign given
			// by TekenRichting.
			DhGeRichting Loodrecht=((double)TekenRichting) * DhGeRichting.ZAs().UitProduct(SegmentRichting);
			Loodrecht.Normaliseer();
			DhGeTransformatie Verschuiving=new DhGeTransformatie();
			Verschuiving.Verplaats(Loodrecht*MinimaleBreedte);
			// The strip is the segment, a side line, the segment shifted and reversed, and a
			// closing side line.
			DhGePolygoon P1=new DhGePolygoon(Segment);
			P1.AddLijn(Segment.EindPunt+(Loodrecht*MinimaleBreedte));
			DhGeSegment S2= Segment.Copy() as DhGeSegment;
			S2.Transformeer(Verschuiving);
			S2.DraaiOm();
			P1.Add(S2);
			P1.AddLijn(Segment.BeginPunt);
			P1=mBasis.TransformeerNaarGlobaal(P1);
			DhGeOppervlak O1=new DhGeOppervlak(P1);
			DhGeOppervlak O=this.Copy() as DhGeOppervlak;
			O.SnijEnSplits(O1);
			// The part of the strip that lies outside the surface shows where the surface is
			// narrower than MinimaleBreedte.
			DhGeOppervlakken res1=O1.GeefVerschil(O);
			if (res1.Count>0){
				DhGeTransformatie NaarSegment=new DhGeTransformatie();
				// Moving and rotating the segment onto the X axis turns each outside part into an
				// x interval along the segment.
				NaarSegment.Verplaats(-Segment.BeginPunt);
				NaarSegment.RoteerZ(-SegmentRichting.HoekX());
				res1.Transformeer(NaarSegment);
				DhBereik Bereik=new DhBereik();
				foreach (DhGeOppervlak Deel in res1){
					DhGeBoundingBox bd=Deel.BoundingBox;
					// Parts with no length along the segment are ignored. The rest are merged, so
					// overlapping intervals give one strip.
					if (bd.XMax>bd.XMin){
						DhBereikInterval DeelInterval=new DhBereikInterval(bd.XMin,bd.XMax);
						Bereik.Verenig(DeelInterval);
					}//if
				}//foreach
				foreach (DhBereikInterval Interval in Bereik){
					double min=(double)Interval.Minimum;
					double max=(double)Interval.Maximum;
					DhGePolygoon DeelPolygoon=new DhGePolygoon();
					DhGeSegment DeelSegment=Segment.Copy() as DhGeSegment;
					// A strip is built only over the covered interval, so wide parts of the edge
					// are kept.
					DeelSegment.Fragmenteer(min,max);
					DeelPolygoon.Add(DeelSegment);
					DeelPolygoon.AddLijn(DeelSegment.EindPunt+(Loodrecht*MinimaleBreedte));
					DhGeSegment S3=DeelSegment.Copy() as DhGeSegment;
					S3.Transformeer(Verschuiving);
					S3.DraaiOm();
					DeelPolygoon.Add(S3);
					DeelPolygoon.AddLijn(DeelSegment.BeginPunt);
					resultaat.Add(DeelPolygoon);
				}//foreach
			}//if
			return resultaat;
		}//MaakSegmentAftrekPolygonenVoorMinimaleBreedte

		///<Summary>Bepaalt de gesorteerde X- en Y-coordinaten van de globale grenzen van dit oppervlak</Summary>
		private void CreateXYGrid(out List<double> Xs, out List<double> Ys){
			// The grid holds the sorted global x and y values of every vertex, with values closer
			// than the point tolerance merged.
			GlobaleBuitenkant.CreateXYGrid(out Xs,out Ys);
			foreach (DhGePolygoon polygoon in mGaten){
				List<double> Xlocals;
				List<double> Ylocals;
				mBasis.TransformeerNaarGlobaal(polygoon).CreateXYGrid(out Xlocals,out Ylocals);
				Xs=MergeSortedLists(Xs,Xlocals);
				Ys=MergeSortedLists(Ys,Ylocals);
			}//foreach
		}//CreateXYGrid

		///<Summary>Geeft een lijst met alle waarden van gegeven lijsten met voldoende afstand tussen de waarden</Summary>
		private List<double> MergeSortedLists(List<double> Coords1, List<double> Coords2){
			List<double> result=new List<double>();
			int i=0;
			int j=0;
			while (i<Coords1.Count && j<Coords2.Count){
				// This is a standard merge of two sorted lists. A value within the point tolerance
				// of the last one added is skipped. For example, [0,1] and [1.0000001,2] give 0, 1
				// and 2.
				if (Coords1[i]<Coords2[j]){
					if (result.Count==0||
						Math.Abs(result[result.Count-1] - Coords1[i])>=DhGePunt.PuntTolerantie){
						result.Add(Coords1[i]);
					}//if
					i+=1;
				}else{
					if (result.Count==0||
						Math.Abs(result[result.Count-1] - Coords2[j])>=DhGePunt.PuntTolerantie){
						result.Add(Coords2[j]);
					}//if
					j+=1;
				}//if
			}//while
			// Voeg de overgebleven getallen van de niet uitgeputte lijst toe aan de result lijst
			if (i>=Coords1.Count){
				if (result.Count==0 ||
					Math.Abs(result[result.Count-1] - Coords2[j])>=DhGePunt.PuntTolerantie){
					result.Add(Coords2[j]);
				}//if
				j+=1;
				result.AddRange(Coords2.GetRange(j,Coords2.Count-j));
			}else if (j>=Coords2.Count){
				if (result.Count==0||
					Math.Abs(result[result.Count-1] - Coords1[i])>=DhGePunt.PuntTolerantie){
					result.Add(Coords1[i]);
				}//if
				i+=1;
				result.AddRange(Coords1.GetRange(i,Coords1.Count-i));
			}//if
			return result;
		}//MergeSortedLists
		#endregion
		#region Statische functies
		/// <summary>
		/// Zet de megegeven lijst met oppervlakken om in een lijst met oppervlakken die geen gemeenschappelijk gebied hebben.
		/// </summary>
		/// <param name="TeVerenigenOppervlakken">De oppervlakken die moeten worden omgezet in oppervlakken zonder overlap</param>
		/// <returns>De nieuwe lijst met oppervlakken zonder overlap</returns>
		public static DhGeOppervlakken BepaalVereniging(DhGeOppervlakken TeVerenigenOppervlakken){
			DhGeOppervlakken KlaarOppervlakken=new DhGeOppervlakken();
			// Bepaal eerst alle mogelijk gemeenschappelijke contouren van de oppervlakken
			for (int i=0;i<TeVerenigenOppervlakken.Count;i++){
				for (int j=i+1;j<TeVerenigenOppervlakken.Count;j++){
					// All pairs are split at their crossings first, so that later unions see
					// shared vertices.
					TeVerenigenOppervlakken[i].SnijEnSplits(TeVerenigenOppervlakken[j]);
				}//for
			}//for
			// Ga dan stap voor stap na de vereniging na van alle oppervlakken
			while (TeVerenigenOppervlakken.Count>0){
				// The last surface is merged with each earlier one that it touches. A count of 2
				// means no merge and 1 means merged.
				DhGeOppervlak nieuwOppervlak=TeVerenigenOppervlakken.Last;
				bool changed=false;
				for (int i=TeVerenigenOppervlakken.Count-2;i>=0;i--){
					DhGeOppervlakken vereniging=nieuwOppervlak.GeefVereniging(TeVerenigenOppervlakken[i]);
					switch(vereniging.Count){
						case 2:
							// Geen vereniging mogelijk, ga de volgende vergelijken
							break;
						case 1:
							// Wel vereniging mogelijk, verwijder het samengevoegde oppervlak uit de lijst en ga verder met het verenigde oppervlak
							TeVerenigenOppervlakken.RemoveAt(i);
							changed=true;
							nieuwOppervlak=vereniging[0];
							break;
						default:
							throw new DhException("Vereniging van twee oppervlakken heeft geen of meer dan 2 oppervlakken");
					}//case
				}//for
				// A merged surface goes back into the list, because it may now touch surfaces it
				// was tested against earlier. An unchanged surface is finished.
				if (changed){
					TeVerenigenOppervlakken.RemoveLast();
					TeVerenigenOppervlakken.Add(nieuwOppervlak);
				}else{
					TeVerenigenOppervlakken.RemoveLast();
					KlaarOppervlakken.Add(nieuwOppervlak);
				}//if
			}//while
			return KlaarOppervlakken;
		}//BepaalVereniging

		/// <summary>
		/// Zet de megegeven lijst met oppervlakken om in een lijst met oppervlakken die het overlappende deel is van alle megegeven oppervlakken.
		/// </summary>
		/// <param name="TeDoorsnijdenOppervlakken">De oppervlakken die moeten worden doorsneden</param>
		/// <returns>De nieuwe lijst met oppervlakken met overlap</returns>
		public static DhGeOppervlakken BepaalDoorsnede(DhGeOppervlakken TeDoorsnijdenOppervlakken){
			DhGeOppervlakken OverlappendeOppervlakken=new DhGeOppervlakken();
			// The last surface is the reference. Surfaces fully apart from it are left out, and so
			// are their holes.
			DhGeOppervlak LaatsteOppervlak=TeDoorsnijdenOppervlakken.Last;
			DhGePolygoon LaatsteBuitenkant=LaatsteOppervlak.BasisVlak.TransformeerNaarGlobaal(
				LaatsteOppervlak.Buitenkant);
			DhGePolygonen LaatsteGaten=LaatsteOppervlak.BasisVlak.TransformeerNaarGlobaal(
				LaatsteOppervlak.Gaten);
			DhGePolygonen OverlappendeBuitenkanten=new DhGePolygonen();
			OverlappendeBuitenkanten.Add(LaatsteBuitenkant);
			DhGePolygonen OverlappendeGaten=new DhGePolygonen();
			OverlappendeGaten.AddRange(LaatsteGaten);
			// Bepaal de doorsnede
			for (int i=0;i<TeDoorsnijdenOppervlakken.Count-1;i++){
				DhGeOppervlak AndereOppervlak=TeDoorsnijdenOppervlakken[i];
				DhGePolygoon AndereBuitenkant=AndereOppervlak.BasisVlak.TransformeerNaarGlobaal(
					AndereOppervlak.Buitenkant);
				// Alleen verdere doorsnede uitvoeren, als de anderebuitenkant raakt aan de laatstebuitenkant
				if (!IsGescheiden(LaatsteBuitenkant,AndereBuitenkant)){
					OverlappendeBuitenkanten.Add(AndereBuitenkant);
					DhGePolygonen AndereGaten=AndereOppervlak.BasisVlak.TransformeerNaarGlobaal(AndereOppervlak.Gaten);
					for (int j=0;j<AndereGaten.Count;j++){
						if (!IsGescheiden(LaatsteBuitenkant,AndereGaten[j])){
							OverlappendeGaten.Add(AndereGaten[j]);
						}//if
					}//for
				}//if
			}//for
			// Als er geen andere oppervlakken snijden, hoef ie niet meer te ontleden...
			if (OverlappendeBuitenkanten.Count==1){
				return OverlappendeOppervlakken;
			}//if
			DhGePolygonen VoorlopigOverlappend=new DhGePolygonen();
			VoorlopigOverlappend.Add(OverlappendeBuitenkanten[0]);
			// The running overlap is intersected with one outline after another, splitting at the
			// crossings first.
			for (int i=1;i<OverlappendeBuitenkanten.Count;i++){
				DhGePolygoon oppervlak=OverlappendeBuitenkanten[i];
				DhGePolygonen nextStep=new DhGePolygonen();
				for (int j=0;j<VoorlopigOverlappend.Count;j++){
					LaatsteBuitenkant=VoorlopigOverlappend[j];
					LaatsteBuitenkant.SnijEnSplits(oppervlak);
					nextStep.AddRange(LaatsteBuitenkant.GeefDoorsnede(oppervlak));
				}//for
				VoorlopigOverlappend=nextStep;
			}//for
			// Every hole that counts is then subtracted from each overlap piece.
			for (int i=0;i<OverlappendeGaten.Count;i++){
				DhGePolygoon Gat=OverlappendeGaten[i];
				DhGePolygonen nextStep=new DhGePolygonen();
				for (int j=0;j<VoorlopigOverlappend.Count;j++){
					DhGePolygoon Oppervlak=VoorlopigOverlappend[j];
					Gat.SnijEnSplits(Oppervlak);
					DhGePolygonen Dummy=new DhGePolygonen();
					DhGePolygonen Verschil=Oppervlak.GeefVerschil(Gat,Dummy);
					nextStep.AddRange(Verschil);
				}//for
				VoorlopigOverlappend=nextStep;
			}//for
			for (int i=0;i<VoorlopigOverlappend.Count;i++){
				DhGePolygoon ResultBuitenkant=VoorlopigOverlappend[i];
				DhGePolygonen ResultGaten=new DhGePolygonen();
				// Holes lying fully inside a result piece are kept. Holes that cross it were
				// already cut away above and are dropped. Holes apart from it stay in the list for
				// the other pieces.
				for (int j=OverlappendeGaten.Count-1;j>=0;j--){
					DhGePolygoon Gat=OverlappendeGaten[j];
					if (IsIngesloten(ResultBuitenkant,Gat)){
						ResultGaten.Add(Gat);
						OverlappendeGaten.RemoveAt(j);
					}else if (!IsGescheiden(ResultBuitenkant,Gat)){
						// Als er overlap is maar niet insluitend, dan zijn deze twee gemergeed!
						OverlappendeGaten.RemoveAt(j);
					}//if
				}//for
				// Overlapping holes are merged into one, so that the result has no overlapping
				// holes.
				if (ResultGaten.Count>1){
					DhGeOppervlakken gatenSamen=new DhGeOppervlakken();
					for (int j=0;j<ResultGaten.Count;j++){
						gatenSamen.Add(new DhGeOppervlak((DhGeBasisVlak)new DhGeBasisVlakPlat(),ResultGaten[j]));
					}//for
					gatenSamen=BepaalVereniging(gatenSamen);
					ResultGaten.Clear();
					for (int j=0;j<gatenSamen.Count;j++){
						ResultGaten.Add(gatenSamen[j].Buitenkant);
					}//for
				}//if
				DhGeOppervlak ResultOppervlak=new DhGeOppervlak(ResultBuitenkant,ResultGaten);
				OverlappendeOppervlakken.Add(ResultOppervlak);
			}//for
			return OverlappendeOppervlakken;
		}//BepaalDoorsnede
		/// <summary>
		/// Zet de megegeven lijst met oppervlakken om in een lijst met het verschil tussen het vaste object en alle andere objecten.
		/// </summary>
		/// <param name="BasisOppervlak">Het te kappen volume</param>
		/// <param name="KnippendeOppervlakken">De oppervlakken die moeten worden gebruikt om het volume af te kappen</param>
		/// <returns>De nieuwe lijst met oppervlakken die na het knippen resteren</returns>
		public static DhGeOppervlakken BepaalVerschil(DhGeOppervlak BasisOppervlak, DhGeOppervlakken KnippendeOppervlakken){
			DhGeOppervlakken hbRes=new DhGeOppervlakken();
			// De buitenkant van het knipobject is de buitenkant van de basis: deze worden gesplits met de knippende oppervlakken
			DhGePolygoon hbPol=BasisOppervlak.BasisVlak.TransformeerNaarGlobaal(BasisOppervlak.Buitenkant);
			// De gaten van de basis worden als extra knippende oppervlakken toegevoegd, daarna worden alle knippende oppervlakken verenigd
			DhGePolygonen hbHoles=BasisOppervlak.BasisVlak.TransformeerNaarGlobaal(BasisOppervlak.Gaten);
			// The holes of the base are added as cutters to the caller's list, which changes it
			// for the caller.
			for (int EliW=0;EliW<hbHoles.Count;EliW++){
				DhGeOppervlak HelpOppervlak=new DhGeOppervlak(hbHoles[EliW]);
				KnippendeOppervlakken.Add(HelpOppervlak);
			}//for
			// The cutters are merged first, so that overlapping cutters are not subtracted twice.
			KnippendeOppervlakken=BepaalVereniging(KnippendeOppervlakken);

			DhGePolygonen hbKnip=new DhGePolygonen();
			hbKnip.Add(hbPol);
			DhGePolygonen BuitenOverig=new DhGePolygonen();
			//Frontale Knipslag
			for (int i=0;i<KnippendeOppervlakken.Count;i++){
				DhGeOppervlak DezeKnipOp=KnippendeOppervlakken[i];
				DhGePolygoon DezeKnipPol=DezeKnipOp.BasisVlak.TransformeerNaarGlobaal(DezeKnipOp.Buitenkant);
				DhGePolygonen NextStep=new DhGePolygonen();
				for (int j=0;j<hbKnip.Count;j++){
					DhGePolygoon DezeOp=hbKnip[j];
					DezeOp.SnijEnSplits(DezeKnipPol);
					// Each current piece is split at the cutter's outline and the cutter is
					// subtracted. Enclosed leftovers gather in BuitenOverig.
					NextStep.AddRange(DezeOp.GeefVerschil(DezeKnipPol,BuitenOverig));
				}//for
				hbKnip=NextStep;
			}//for
			// Plaats de overgebleven ingesloten polygonen als gaten in de resterende delen
			for (int BbEli=0;BbEli<hbKnip.Count;BbEli++){
				DhGePolygonen hbGaten=new DhGePolygonen();
				for (int Ovr=BuitenOverig.Count-1;Ovr>=0;Ovr--){
					// Leftovers lying wholly inside a piece become its holes.
					if (IsIngesloten(hbKnip[BbEli],BuitenOverig[Ovr])){
						hbGaten.Add(BuitenOverig[Ovr]);
						BuitenOverig.RemoveAt(Ovr);
					}//if
				}//for
				hbRes.Add(new DhGeOppervlak(hbKnip[BbEli],hbGaten));
			}//for
			// Gaten in de knippende oppervlakken leveren weer delen van het basisoppervlak op
			DhGeOppervlakken RekenOppervlakken=new DhGeOppervlakken();
			// A hole in a cutter leaves part of the base uncut. Each hole becomes a region, with
			// any other cutter that lies inside it as a hole of that region.
			for (int Kng=0;Kng<KnippendeOppervlakken.Count;Kng++){
				DhGeOppervlak SmOpp=KnippendeOppervlakken[Kng];
				DhGePolygonen smholes=SmOpp.BasisVlak.TransformeerNaarGlobaal(SmOpp.Gaten);
				for (int smw=0;smw<smholes.Count;smw++){
					DhGePolygoon dezepol=smholes[smw];
					DhGePolygonen gatvlinters=new DhGePolygonen();
					for (int binnbuitn=0;binnbuitn<KnippendeOppervlakken.Count;binnbuitn++){
						if ((Kng!=binnbuitn)&&KnippendeOppervlakken[binnbuitn].GlobaleBuitenkant.LigtBinnen(dezepol))gatvlinters.Add(KnippendeOppervlakken[binnbuitn].GlobaleBuitenkant);
					}//for
					RekenOppervlakken.Add(new DhGeOppervlak(dezepol,gatvlinters));
				}//for
			}//for
			for (int rekja=0;rekja<RekenOppervlakken.Count;rekja++){
				DhGeOppervlakken rekkertje=new DhGeOppervlakken();
				// Each such region is intersected with the full base outline, which gives the
				// pieces kept inside cutter holes.
				rekkertje.Add(new DhGeOppervlak(hbPol));
				rekkertje.Add(RekenOppervlakken[rekja]);
				hbRes.AddRange(BepaalDoorsnede(rekkertje));
			}//for
			return hbRes;
		}//BepaalVerschil

		/// <summary>
		/// Test of de megegevens polygonen elkaar volledig bevatten.
		/// </summary>
		/// <param name="InsluitendePolygoon">De polygoon waarvan wordt gekeken of hij de ander omvat</param>
		/// <param name="IngeslotenPolygoon">De polygoon waarvan wordt gekeken of hij in de ander ligt</param>
		/// <returns>True als de ingesloten polygoon in de andere polygoon ligt en ze elkaar niet snijden</returns>
		public static bool IsIngesloten(DhGePolygoon InsluitendePolygoon, DhGePolygoon IngeslotenPolygoon){
			// Because the two polygons do not cross, testing one point is enough to decide
			// containment.
			if (InsluitendePolygoon.Snij(IngeslotenPolygoon).Count!=0){
				//Snijpunten: sowieso onwaar
				return false;
			} else {
				return InsluitendePolygoon.PuntIn(IngeslotenPolygoon.GeefStartPunt(),false);
			}//if
		}//IsIngesloten

		/// <summary>
		/// True als geen van beide polygonen ingesloten is/elkaar snijden
		/// </summary>
		/// <param name="EenPolygoon">Een polygoon</param>
		/// <param name="AnderePolygoon">Een polygoon</param>
		/// <returns>True als ze geheel van elkaar gescheiden zijn</returns>
		public static bool IsGescheiden(DhGePolygoon EenPolygoon, DhGePolygoon AnderePolygoon){
			// If the polygons cross, or either one's start point lies inside the other, they are
			// not separate.
			if (EenPolygoon.Snij(AnderePolygoon).Count!=0){
				//Snijpunten
				return false;
			}//if
			if (EenPolygoon.PuntIn(AnderePolygoon.GeefStartPunt(),false)){
				//Deze in de andere
				return false;
			}//if
			if (AnderePolygoon.PuntIn(EenPolygoon.GeefStartPunt(),false)){
				//De andere in deze
				return false;
			}//if
			return true;
		}//IsGescheiden
		#endregion
	}//DhGeOppervlak
}//DhGeometrie
