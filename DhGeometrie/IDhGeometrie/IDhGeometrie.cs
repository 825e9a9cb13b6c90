/*
 * Declares a COM-facing interface through which native C++ modules create and query geometry
 * objects from the DhGeometrie namespace without touching those types' own constructors. Most
 * members are factories named New… that turn plain values or other geometry objects into points,
 * directions, polygons, pyramids, transformations, styles and placements. The rest read or set
 * colours, line types, font flags and tolerances, convert between sections, base planes and names,
 * and write geometry to or read it from XML. The fixed Guid gives the interface its COM identity,
 * so native clients bound to it depend on that value and on the members' order and signatures
 * staying as declared.
 */
using System;
using System.Drawing;                     // Drawing
using System.Runtime.InteropServices;     // Guid
using LorsaLin;                            // eItem..
using DhGeometrie;

namespace IDhGeometrie
{
////////////////////////////////////////////////////////////////////////
// Interface wordt in C++/CLI geimplementeerd en via COM gepubliceerd //
// naar andere (native) c++ modules. Let op:                          //
// Uitvoering van implementatie gebeurt in C++/CLI, niet hier!        //
////////////////////////////////////////////////////////////////////////
    [Guid("0476F9C1-5B75-413C-A00F-9E6AA86D3185")]
	public interface IDhGeometrie
	{
        // Vertrek van de DLL, zou in een constructor gemakkelijker zijn en duidelijker
        void DhDllOpstarten();
        // Afscheid van de DLL, zou in een destructor gemakkelijker zijn en duidelijker
        void DhDllAfsluiten();
        void InitaliseerUnmanagedDll();

		/////////////////////////
		// Constructor methoden
		/////////////////////////

        DhGeometrie.DhGe3DExtrusie New3DExtrusieOppervlak( DhGeometrie.DhGeOppervlak Basis,
                                                           DhGeometrie.DhGePunt BasisPunt,
                                                           DhGeometrie.DhGeLijnSegment Lijn,
                                                           DhGeometrie.DhGeRichting XRichting );
        /// <summary>
        /// Takes the same six arguments, in the same order, as New3DPiramide and
        /// BepaalPiramideDimensie, so one set of points and height info can be passed to each of
        /// them.
        /// </summary>
        DhGeometrie.DhGe2DPiramide New2DPiramide( DhGeometrie.DhGePunt Punt1Onder,
                                                    DhGeometrie.DhGePunt Punt2Onder,
                                                    DhGeometrie.DhGePunt Punt1Boven,
                                                    DhGeometrie.DhGePunt Punt2Boven,
                                                    DhGeometrie.DhGePunt RotatiePunt,
                                                    DhGeometrie.DhGeHoogteInfo Hoogte );

        /// <summary>
        /// Its parameter list matches New2DPiramide exactly; only the returned type differs.
        /// </summary>
        DhGeometrie.DhGe3DPiramide New3DPiramide( DhGeometrie.DhGePunt Punt1Onder,
                                                    DhGeometrie.DhGePunt Punt2Onder,
                                                    DhGeometrie.DhGePunt Punt1Boven,
                                                    DhGeometrie.DhGePunt Punt2Boven,
                                                    DhGeometrie.DhGePunt RotatiePunt,
                                                    DhGeometrie.DhGeHoogteInfo Hoogte );

        DhGeometrie.DhGeLijnSegment NewLijnSegment( DhGeometrie.DhGePunt Begin,
                                                         DhGeometrie.DhGePunt Eind );

        DhGeometrie.DhGe2DElement New2DElement( DhGeometrie.DhGeOppervlak Oppervlak );

        /// <summary>
        /// Has the same parameters as NewPolylijnCirkel; the two differ only in returning a
        /// DhGePolygoon rather than a DhGePolylijn.
        /// </summary>
        DhGeometrie.DhGePolygoon NewPolygoonCirkel( DhGeometrie.DhGePunt MiddelPunt,
                                                    double Straal,
                                                    DhGeometrie.DhGeRichting Normaal );

        DhGeometrie.DhGePolylijn NewPolylijnCirkel( DhGeometrie.DhGePunt MiddelPunt,
                                                    double Straal,
                                                    DhGeometrie.DhGeRichting Normaal );

        DhGeometrie.DhGePolygoon NewPolygoonPunten( DhGeometrie.DhGePunten Punten );

        DhGeometrie.DhGeOppervlak NewOppervlakPolygoon( DhGeometrie.DhGePolygoon Polygoon );

        /// <summary>
        /// Builds a point from three plain doubles, so native callers can create points without
        /// holding any other geometry object first.
        /// </summary>
        DhGeometrie.DhGePunt NewPuntXYZ( double x,
                                            double y,
                                            double z );

        /// <summary>
        /// Takes an existing point rather than coordinates; pair with NewPuntXYZ when the
        /// coordinates are known only as numbers.
        /// </summary>
        DhGeometrie.DhGePunt NewPuntCopy( DhGeometrie.DhGePunt Punt );

        /// <summary>
        /// One bool serves as the single value given to every entry of the scale set.
        /// </summary>
        DhGeometrie.DhGeSchaalSet NewSchaalSetAlleWaarden( bool Waarde );

        DhGeometrie.DhGeMaatElement NewMaatElement( DhGeometrie.DhGePunt Punt,
                                                        DhGeometrie.DhGeRichting Richting,
                                                        DhGeometrie.DhGeRichting Normaal );
        DhGeometrie.DhGeMaatElement NewMaatElementBasisVlak( DhGeometrie.DhGeBasisVlakPlat Basis );

        /// <summary>
        /// Takes no arguments; the three overloads below build a transformation from four points,
        /// from another transformation, or from the product of two.
        /// </summary>
        DhGeometrie.DhGeTransformatie NewTransformatie();

        DhGeometrie.DhGeTransformatie NewTransformatiePunten( DhGeometrie.DhGePunt X,
                                                                  DhGeometrie.DhGePunt Y,
                                                                  DhGeometrie.DhGePunt Z,
                                                                  DhGeometrie.DhGePunt T );

        DhGeometrie.DhGeTransformatie NewTransformatieVanObject( DhGeometrie.DhGeTransformatie Object );

        /// <summary>
        /// Matrix products are not generally commutative, so swapping Trans1 and Trans2 can give a
        /// different transformation.
        /// </summary>
        DhGeometrie.DhGeTransformatie NewTransformatieVermenigvuldig( DhGeometrie.DhGeTransformatie Trans1,
                                                                          DhGeometrie.DhGeTransformatie Trans2 );

        DhGeometrie.DhGeTransformatie TransformatieOntspiegel( DhGeometrie.DhGeTransformatie Trans );

        DhGeometrie.DhGeBasisVlakPlat NewBasisVlakPlat( DhGeometrie.DhGeRichting X,
                                                            DhGeometrie.DhGeRichting Y,
                                                            DhGeometrie.DhGePunt Nul );

        DhGeometrie.DhGeTekenStijl NewTekenStijl();

        DhGeometrie.DhGe2DModel New2DModel();
        DhGeometrie.DhGe3DModel New3DModel();

        /// <summary>
        /// Both this method and VoegTekenStijlToe return nothing and act on the DhGeDefinities
        /// passed in, so the caller keeps that object to see the result.
        /// </summary>
        void VoegTekenStijlToe( DhGeometrie.DhGeDefinities AfbeeldDefinities,
                                    DhGeometrie.DhGeTekenStijl TekenStijl );

        void VoegTekenStijlDefinitieToe( DhGeometrie.DhGeDefinities AfbeeldDefinities,
                                            DhGeometrie.DhGeTekenStijlDefinitie TekenStijlDefinitie );

        /// <summary>
        /// Defines a flat base plane from a normal and one point, where NewBasisVlakPlat takes two
        /// axis directions and an origin.
        /// </summary>
        DhGeometrie.DhGeBasisVlakPlat NewBasisVlakPlatNormaalPunt( DhGeometrie.DhGeRichting Normaal,
                                                                            DhGeometrie.DhGePunt Punt );

        /// <summary>
        /// The text version of NewMaatElement: same point, direction and normal, with the string in
        /// front.
        /// </summary>
        DhGeometrie.DhGeTekstElement NewTekstElement( String tekst,
                                                        DhGeometrie.DhGePunt Punt,
                                                        DhGeometrie.DhGeRichting Richting,
                                                        DhGeometrie.DhGeRichting Normaal );
        DhGeometrie.DhGeTekstElement NewTekstElementBasisVlak( String Tekst,
                                                                DhGeometrie.DhGeBasisVlakPlat BasisVlak );

        ///////////////////////
		// Property gedrag //
		///////////////////////

        double PuntTolerantie { get; set; }
        /// <summary>
        /// Both tolerances are exposed as COM properties, each with a getter and a setter, rather
        /// than as plain methods.
        /// </summary>
        double HoekTolerantie { get; set; }

		////////////////
		// gewone methoden
		////////////////
        double GeefSchaal( int Index );

        DhGeometrie.DhGeRichting XAs();

        DhGeometrie.DhGeRichting NewRichtingXYZ( double x, double y, double z );

        /// <summary>
        /// Derives a direction from two points, with Van as the start and Tot as the end.
        /// </summary>
        DhGeometrie.DhGeRichting NewRichtingVanTot( DhGeometrie.DhGePunt Van,
                                                    DhGeometrie.DhGePunt Tot );

        /// <summary>
        /// Takes two directions; argument order may matter for a product of directions.
        /// </summary>
        DhGeometrie.DhGeRichting NewRichtingUitProduct( DhGeometrie.DhGeRichting P1,
                                                        DhGeometrie.DhGeRichting P2 );

        DhGeometrie.DhGeBoundingBox NewBoundingBoxPunten( DhGeometrie.DhGePunt P1,
                                                                DhGeometrie.DhGePunt P2 );

        /// <summary>
        /// The only colour getter here that also returns a Boolean next to its four byte channels;
        /// each channel is a byte, so its range is 0 to 255.
        /// </summary>
        Boolean GeefMengKleur( DhGeometrie.DhGeVlakTexture VlakTexture,
                                        out byte Rood,
                                        out byte Groen,
                                        out byte Blauw,
                                        out byte Alpha );

        /// <summary>
        /// Set by ZetMassieveKleur with the same four channels in the same order: red, green, blue,
        /// alpha.
        /// </summary>
        void GeefMassieveKleur( DhGeometrie.DhGeVlakMassief VlakMassief,
                                        out byte Rood,
                                        out byte Groen,
                                        out byte Blauw,
                                        out byte Alpha );

        void ZetMassieveKleur( DhGeometrie.DhGeVlakMassief VlakMassief,
                                        byte Rood,
                                        byte Groen,
                                        byte Blauw,
                                        byte Alpha );

        /// <summary>
        /// Turns a colour given as a string into four byte channels, with the LorsaLin value type
        /// telling how that string is to be read.
        /// </summary>
        void GeefRGBVanKleurString( string KleurStr,
                                        LorsaLin.eItemWaardeType WaardeType,
                                        out byte Rood,
                                        out byte Groen,
                                        out byte Blauw,
                                        out byte Alpha );

        /// <summary>
        /// The stamp colour getters return three channels without alpha; transparency has its own
        /// getter, GeefStempel3DTransparantie, which gives an int.
        /// </summary>
        bool GeefStempel3DKleur( DhGeometrie.DhGeGeometrie geom,
                                    DhGeometrie.DhGeElement element,
                                    out byte Rood,
                                    out byte Groen,
                                    out byte Blauw );

        bool GeefStempel3DMengkleur( DhGeometrie.DhGeGeometrie geom,
                                    DhGeometrie.DhGeElement element,
                                    out byte Rood,
                                    out byte Groen,
                                    out byte Blauw );

        bool GeefStempel3DTransparantie( DhGeometrie.DhGeGeometrie geom,
                                        DhGeometrie.DhGeElement element,
                                        out int transparantie );

        bool GeefStempel3DWeerschijnFactor( DhGeometrie.DhGeGeometrie geom,
                                            DhGeometrie.DhGeElement element,
                                            out int weerschijnFactor );

        /// <summary>
        /// Unlike the other stamp getters it has no out parameters and no bool result; the whole
        /// answer is the returned string.
        /// </summary>
        string GeefStempel3DParameterString( DhGeometrie.DhGeGeometrie geom,
                                             DhGeometrie.DhGeElement element );

        /// <summary>
        /// GeefKleur and ZetKleur work on a scale line style; ZetElementKleur colours an element
        /// directly, and the text colour pair further down works on a text style.
        /// </summary>
        void GeefKleur( DhGeometrie.DhGeSchaalLijnStijl LijnStijl,
                                        out byte Rood,
                                        out byte Groen,
                                        out byte Blauw,
                                        out byte Alpha );

        void ZetKleur( DhGeometrie.DhGeSchaalLijnStijl LijnStijl,
                                        byte Rood,
                                        byte Groen,
                                        byte Blauw,
                                        byte Alpha );

        void ZetElementKleur( DhGeometrie.DhGe0DElement Element,
                                        byte Rood,
                                        byte Groen,
                                        byte Blauw,
                                        byte Alpha );

        /// <summary>
        /// Line types cross this interface as plain ints, both when read here and when written
        /// through ZetLijnType.
        /// </summary>
        int GeefLijnType( DhGeometrie.DhGeSchaalLijnStijl SchaalLijnStijl );

        void ZetLijnType( DhGeometrie.DhGeSchaalLijnStijl SchaalLijnStijl,
                                        int ComLijnType );
        void ZetTekstKleur( DhGeometrie.DhGeTekstStijl TekstStijl,
                                        byte Rood,
                                        byte Groen,
                                        byte Blauw,
                                        byte Alpha );

        void GeefTekstKleur( DhGeometrie.DhGeTekstStijl TekstStijl,
                                        out byte Rood,
                                        out byte Groen,
                                        out byte Blauw,
                                        out byte Alpha );

        /// <summary>
        /// Looks up a drawing style by a System.Guid, while the two Zoek methods below take a scale
        /// number and a DhGeVlakStijl object.
        /// </summary>
        DhGeometrie.DhGeTekenStijl GetTekenStijl( DhGeometrie.DhGeDefinities AfbeeldDefinities,
                                                                        Guid ObjectGuid );

        /// <summary>
        /// The third argument is a DhGeVlakStijl object, not a Guid, whatever its name says.
        /// </summary>
        DhGeometrie.DhGeVlakMassief ZoekStijlMassief( DhGeometrie.DhGeDefinities AfbeeldDefinities,
                                                        int Schaal,
                                                        DhGeometrie.DhGeVlakStijl TekenStijlGuid );

        DhGeometrie.DhGeVlakStijl ZoekStijlVlakArceringen( DhGeometrie.DhGeDefinities AfbeeldDefinities,
                                                                    int Schaal,
                                                                    DhGeometrie.DhGeVlakStijl TekenStijlGuid );

        /// <summary>
        /// Takes the same file name and directory arguments as XmlLeesGeometrie, so one pair of
        /// strings can be used both to write and to read.
        /// </summary>
        void XmlSchrijfGeometrie( DhGeometrie.DhGeGeometrie Geometrie,
                                            String GeometrieFileNaam,
                                            String ForceerDirectory );

        DhGeometrie.DhGeGeometrie XmlLeesGeometrie( String GeometrieFileNaam,
                                                                String ForceerDirectory );

        /// <summary>
        /// The string versions take or return the XML text itself, not a file name.
        /// </summary>
        String SchrijfGeometrieNaarXmlString( DhGeometrie.DhGeGeometrie Geo );

        String SchrijfBasisVlakPlatNaarXmlString( DhGeometrie.DhGeBasisVlakPlat BasisVlak );
        /// <summary>
        /// Takes an XML string and returns a geometry object, the reverse in signature of
        /// SchrijfGeometrieNaarXmlString.
        /// </summary>
        DhGeometrie.DhGeGeometrie HaalGeometrieUitXmlString( String DhGeInhoudObject );

        /// <summary>
        /// Use together with GeefParameterPunt: this count for a model bounds the Index passed
        /// there for the same model.
        /// </summary>
        int GeefAantalParameterPunten( DhGeometrie.DhGeElementen Model );

        DhGeometrie.DhGeParameterPunt GeefParameterPunt( DhGeometrie.DhGeElementen Model,
                                                            int Index );

        DhGeometrie.DhGeObjectId ZonderMateriaalId();

        /// <summary>
        /// Converts between a section type and its name in both directions; StringNaarSnede takes
        /// back the strings that SnedeNaarString produces.
        /// </summary>
        String SnedeNaarString( DhGeometrie.SnedeType Snede );

        DhGeometrie.SnedeType StringNaarSnede( String Naam );

        /// <summary>
        /// Returns the general DhGeBasisVlak type, while BasisVlakNaarSnede takes only the flat
        /// DhGeBasisVlakPlat, so the two are not exact inverses in their types.
        /// </summary>
        DhGeometrie.DhGeBasisVlak SnedeNaarBasisVlak( DhGeometrie.SnedeType Snede ); 

        DhGeometrie.SnedeType BasisVlakNaarSnede( DhGeometrie.DhGeBasisVlakPlat Plat );

        /// <summary>
        /// The count bounds the Index for GeefTekstWaardeCode and GeefTekstWaarde, which take the
        /// same placement and index and return the code and the value as separate strings.
        /// </summary>
        int AantalTekstwaardes( DhGeometrie.DhGeModelPlaatsing ModelPlaatsing );

        String GeefTekstWaardeCode( DhGeometrie.DhGeModelPlaatsing ModelPlaatsing,
                                                int Index );

        String GeefTekstWaarde( DhGeometrie.DhGeModelPlaatsing ModelPlaatsing,
                                            int Index );

        /// <summary>
        /// Returns only an int and builds no object; its parameters match both pyramid constructors
        /// one for one.
        /// </summary>
        int BepaalPiramideDimensie ( DhGeometrie.DhGePunt Punt1Onder,
                                            DhGeometrie.DhGePunt Punt2Onder,
                                            DhGeometrie.DhGePunt Punt1Boven,
                                            DhGeometrie.DhGePunt Punt2Boven,
                                            DhGeometrie.DhGePunt RotatiePunt,
                                            DhGeometrie.DhGeHoogteInfo Hoogte);

        /// <summary>
        /// Sets five font flags in one call, but only four getters follow; there is no
        /// IsFontRegular.
        /// </summary>
        void ZetFontType( DhGeometrie.DhGeTekstStijl TekstStijl, Boolean Regular, Boolean Bold, Boolean Italic, Boolean Strikeout, Boolean Underline );
        Boolean IsFontBold( DhGeometrie.DhGeTekstStijl TekstStijl );
        Boolean IsFontItalic( DhGeometrie.DhGeTekstStijl TekstStijl );
        Boolean IsFontStrikeout( DhGeometrie.DhGeTekstStijl TekstStijl );
        Boolean IsFontUnderline( DhGeometrie.DhGeTekstStijl TekstStijl );

        /// <summary>
        /// Sets one flag for a whole DhGeElementen collection, not for a single element.
        /// </summary>
        void ZetIsRechtsDraaiend( DhGeometrie.DhGeElementen Elementen,
                                        Boolean IsRechtsDraaiend );

        /// <summary>
        /// The two placement factories share the same element and display info arguments and differ
        /// only in the kind of placement returned.
        /// </summary>
        DhGeometrie.DhGe2DVlakvormigePlaatsing New2DVlakvormigePlaatsing( DhGeometrie.DhGeElement Element,
                                                                            DhGeometrie.DhGeAfbeeldInfo AfbInfo );

        DhGeometrie.DhGe2DLijnvormigePlaatsing New2DLijnvormigePlaatsing( DhGeometrie.DhGeElement Element,
                                                                            DhGeometrie.DhGeAfbeeldInfo AfbInfo );

        /// <summary>
        /// Takes and returns a DhGeElementen collection, so the caller gets a collection back
        /// instead of a changed argument.
        /// </summary>
        DhGeometrie.DhGeElementen Maak2DPiramidesIndienMogelijk( DhGeometrie.DhGeElementen Elementen );

        string GeefArceerPatroonUitModel3D(DhGeometrie.DhGeGeometrie geom);

        /// <summary>
        /// COM does not allow overloads, so a type library export gives the second NewInvalsHoek a
        /// decorated name, and native callers must use that name.
        /// </summary>
        DhGeometrie.DhGeInvalshoek NewInvalsHoek();

        DhGeometrie.DhGeInvalshoek NewInvalsHoek(DhGeometrie.DhGeBasisVlakPlat snedeVlak);

        /// <summary>
        /// Takes a line-shaped placement and returns a surface-shaped one, using the given geometry
        /// as context.
        /// </summary>
        DhGeometrie.DhGe2DVlakvormigePlaatsing VerdikLijnvormigePlaatsing( DhGeometrie.DhGeGeometrie Geometrie,
                                                                           DhGeometrie.DhGe2DLijnvormigePlaatsing lvp );
    }
}
