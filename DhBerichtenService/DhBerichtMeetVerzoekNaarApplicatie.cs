/*
 * Defines the request DBB sends an application to measure something: whether it is a coupling,
 * which value and value type to measure, and an optional property name. The nested enums here are
 * also used by DhBerichtControleMeting. Write and Read handle the base fields first, then the
 * bool, the two enums as Int32 and the property string.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;


namespace DhBerichtenService
{
    /// <summary>
    /// Door DBB gegenereerd bericht voor het uitvoeren v een meting in de app
    /// </summary>

    [Guid("8437A751-DD0F-4ADB-86F0-A8DC2B83C783")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtMeetVerzoekNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtMeetVerzoekNaarApplicatie
    {
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(IsKoppeling);
            Bestand.Write((int)TeMetenWaarde);
            Bestand.Write((int)TeMetenWaardeType);
            Bestand.Write(TeMetenEigenschap ?? "");
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            IsKoppeling = Bestand.ReadBoolean();
            this.TeMetenWaarde = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde)Bestand.ReadInt32();
            this.TeMetenWaardeType = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType)Bestand.ReadInt32();
            TeMetenEigenschap = Bestand.ReadString();
        }
        /// <summary>
        /// Compares against the empty string only, so a null property counts as present; after Read
        /// the property is never null.
        /// </summary>
        public bool HeeftEigenSchap()
        {
            return this.TeMetenEigenschap != "";
        }

        public bool IsKoppeling  { get; set; }

        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }

        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }

        public string TeMetenEigenschap  { get; set; }

        /// <summary>
        /// Members get implicit numbers by position and are sent as Int32, so new members must go
        /// at the end to keep existing streams readable; pairs such as DhLengte and LENGTE are
        /// distinct values with different numbers.
        /// </summary>
        [Guid("00D3039F-99C3-4C4B-80ED-C1C1274D095C")]
        public enum eTeMetenWaarde { 
            DhLengte,
            DhHoek,
            DhOppervlakte,
            DhInhoud,
            DhLocatie,
            DhPolylijn,
            DhPolylijnMetHoogte,
            DhKozijn,
            // the measurements 003 (CYMELIA) asks for
            Aantal, AnalytischSkyDome, BoxLengteMetHoogte, Gebied_X_Y, GeometrieEnOriëntatie, GeometrieEnPositie, GeometrieMetOriëntatie,
            GeometrieMetPositie, GeselecteerdeInstantieEnSubInstanties, Hellend_dakvlak_hoeken, HoekInhoud, LengteMetHoogte, MetenVerspringing,
            OppervlakteMetHoogte, OppervlakteMetOmtrek, Ruimte, hoogte_1D,
            // and those 118-120 (RevitDBBImport) measure
            DAKRAND, GOOT, INWENDIGE_DAKTOPPEN, KOZIJNENMETEN, KOZIJNLOCATIE, LENGTE, OPPERVLAKTE, Richtingen, TekenPC, TekenVerticaleVlakken,
            TekenVlakken, VOLUME, lineair, lineairhorizontaal, lineairpoint, lineairpointdirection, lineairverticaal, oppervlakte, positie, volume,
            // and the first measurement 073 (CylaZo) records
            InitieelObject
        };

        /// <summary>
        /// Also numbered by position; DhGetal and getal are separate members with different
        /// numbers.
        /// </summary>
        [Guid("BC481B50-DD5A-457B-9945-57A22E4C2C6A")]
        public enum eTeMetenWaardeType { DhGetal, DhTekst, DhGeometrie, BuitenBegrenzing, terugkoppeling, Inhoud, getal, Ieder }; // Ieder: any kind (073)
    }
}
