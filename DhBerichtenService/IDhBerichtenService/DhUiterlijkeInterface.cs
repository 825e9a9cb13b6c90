/*
 * Declares the COM contract for exchanging messages with DBB. IDhBerichtenService registers and
 * unregisters windows, starts DBB or checks whether it is running, turns an incoming pointer into
 * a message, and creates outgoing message and payload objects. The other interfaces describe one
 * message kind or payload type each. Every interface carries a fixed Guid. Message interfaces
 * redeclare the inherited IDhBericht members with new, because COM exposes only the members
 * declared on the interface itself. Generic lists and dictionaries are hidden from COM. Where
 * count, indexed-get or add methods are declared beside them, COM clients use those instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhGeometrie;

namespace IDhBerichtenService
{
    /// <summary>
    /// The Guid fixes the interface identity that COM clients bind to. Changing it, or reordering
    /// members, breaks early-bound clients built against the existing layout.
    /// </summary>
    [Guid("50C60A31-7415-4949-AAD0-7B6281AC01AD")]
    public interface IDhBerichtenService
    {
        /// <summary>
        /// Returns whether DBB is running. StartDBB is the member for starting it when it is not.
        /// </summary>
        bool DraaitDBB();
        /// <summary>
        /// Turns a native pointer into a DhBericht. The pointer is a raw IntPtr, so the caller must
        /// keep the memory behind it valid for the whole call.
        /// </summary>
        DhBericht LeesDitBericht(IntPtr copydataStruct);

        /// <summary>
        /// Registers the window handle with DBB together with an integer identifying the caller.
        /// The two methods below take the same arguments and add a project name, then also a
        /// version string for the CAD package.
        /// </summary>
        bool MeldJeAanBijDBB(IntPtr windowHandle, int wieBenIk);

        bool MeldJeAanBijDBBEnProject(IntPtr windowHandle, int wieBenIk, string Project);

        bool MeldJeAanBijDBBEnProjectEnVersieCad(IntPtr windowHandle, int wieBenIk, string Project, string VersieCadPakket);

        /// <summary>
        /// Unregisters by window handle alone, so it must get the same handle that was passed when
        /// registering.
        /// </summary>
        bool MeldJeAfBijDBB(IntPtr windowHandle);

        /// <summary>
        /// These New methods let COM clients get concrete message objects without calling .NET
        /// constructors. Each returns a class type, not one of the interfaces declared in this
        /// file.
        /// </summary>
        DhBerichtAfbeeldstijlVerzoekNaarDBB NewDhBerichtAfbeeldstijlVerzoekNaarDBB();

        DhBerichtModelNaarDBB NewDhBerichtModelNaarDBB();

        DhBerichtMeetResultaatNaarDBB NewDhBerichtDBBMeetResultaatNaarDBB();

        DhBerichtZoekOpdrachtSolradexNaarDBB NewDhBerichtZoekOpdrachtSolradexNaarDBB();

        DhBerichtZoekOpdrachtNaarDBB NewDhBerichtZoekOpdrachtNaarDBB();

        DhBerichtMeetVerzoekNaarCAD NewDhBerichtMeetVerzoekNaarCAD();

        DhBerichtBestandVerzoekNaarDBB NewDhBerichtBestandVerzoekNaarDBB();

        DhBerichtEigenschapVerzoekNaarDBB NewDhBerichtEigenschapVerzoekNaarDBB();

        DhBerichtWijzigWuidVerzoekNaarDBB NewDhBerichtWijzigWuidVerzoekNaarDBB();

        DhBerichtWuidInformatieVerzoekNaarDBB NewDhBerichtWuidInformatieVerzoekNaarDBB();

        /// <summary>
        /// Builds a measured value from a numeric form, a string form and a base object in one
        /// call. NewDhMeetwaardeLeeg below takes no arguments.
        /// </summary>
        DhMeetwaarde NewDhMeetwaarde(double gemetenWaardeAlsDouble, string gemetenWaardeAlsString,
                                     DhBasisObject inhoudAlsBasisObject);

        DhMeetwaarde NewDhMeetwaardeLeeg();

        DhEigenschap NewDhEigenschap(string EigenschapNaam);
        /// <summary>
        /// The value type and the value are both passed as text, so the type is named by a string
        /// rather than by a .NET type.
        /// </summary>
        DhEigenschap NewDhEigenschapMetWaarde(string EigenschapNaam, string WaardeTypeStr, string WaardeStr);

        /// <summary>
        /// Converts a compact WUID held in a DhByteArray to text. The message interfaces use the
        /// same wrapper type in GeefWUIDAlsByteArray and ZetWUIDAlsByteArray.
        /// </summary>
        string WuidCompactNaarString(DhByteArray invoer);

        DhModelObjectSpecifiek NewDhModelObjectSpecifiek();

        DhModelObjectAbstract NewDhModelObjectAbstract();
        bool StartDBB();
        /// <summary>
        /// COM has no overloading, so type library export gives this second StartDBB overload a
        /// decorated name. Late-bound clients must call it by that name.
        /// </summary>
        bool StartDBB(string CommandLineArgs);
    }

    /// <summary>
    /// Combines the placement and DBB-to-application interfaces. The IDhBericht members are
    /// redeclared with new so they appear in this interface's own COM layout.
    /// </summary>
    [Guid("687AB361-272A-4053-A872-8807811128DB")]
    public interface IDhBerichtPlaatsingNaarWoordpoort : IDhBerichtPlaatsingNaarApplicatie, IDhBerichtDBBNaarApplicatie
    {
        #region IDhBericht Members


        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtPlaatsingNaarWoordPoort Members

        /// <summary>
        /// Inhoud is a plain string here, whereas IDhBerichtPlaatsingNaarRevit declares Inhoud as
        /// DhGeInhoud.
        /// </summary>
        string Inhoud { get; set; }

        #endregion
    }


    /// <summary>
    /// Carries a list of per-WUID information back to an application, with error text in
    /// Foutmelding.
    /// </summary>
    [Guid("854772F1-C6C8-4E07-A007-92F004C5396D")]
    public interface IDhBerichtWuidInformatieNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        #region IDhBericht Members


        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtWuidInformatieNaarApplicatie Members

        /// <summary>
        /// Generic List types cannot be exposed to COM. COM clients read the entries through
        /// AantalWuidsMetInformatie and GeefWuidInformatie instead.
        /// </summary>
        [ComVisible(false)]
        List<DhWuidInformatie> WuidsMetInformatie { get; set; }

        string Foutmelding { get; set; }

        int AantalWuidsMetInformatie();

        /// <summary>
        /// Pair this with AantalWuidsMetInformatie to iterate from COM. It returns the concrete
        /// DhWuidInformatie, while the request interface's GeefWuidInformatie returns
        /// IDhWuidInformatie.
        /// </summary>
        DhWuidInformatie GeefWuidInformatie(int n);

        #endregion
    }

    /// <summary>
    /// Exposes the WUID three ways: as a byte[] property, as a string property, and through the
    /// DhByteArray get and set methods.
    /// </summary>
    [Guid("E4CC3F93-B861-443A-BF04-584962839378")]
    public interface IDhBerichtWuidNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtWuidNaarApplicatie Members

        DhByteArray GeefWUIDAlsByteArray();

        byte[] WUID { get; set; }

        string WUIDAlsString { get; set; }

        void ZetWUIDAlsByteArray(DhByteArray waarde);

        #endregion
    }

    /// <summary>
    /// Search order sent to DBB. Terms and sub-object GUIDs are collected item by item through the
    /// add methods, and the search history travels in three forms like the WUID.
    /// </summary>
    [Guid("95B78E76-C41B-4578-93A9-31AA8085AEA8")]
    public interface IDhBerichtZoekOpdrachtNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        bool ZoekOpdrachtViaNlSfb { get; set; }

        /// <summary>
        /// There is no setter here, so COM clients add terms only through VoegZoektermToe. The Solradex
        /// variant redeclares the list with a setter.
        /// </summary>
        [ComVisible(false)]
        List<string> Zoektermen { get; }

        bool ZoektermAlleenTonen { get; set; }

        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();


        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtZoekOpdrachtNaarDBB Members

        int AantalDeelObjectGuids();

        int AantalZoektermen();

        string DeelObjectGuidAlsString(int index);

        /// <summary>
        /// DhBasisGuidLijst is not a generic type, so this list stays visible to COM, unlike
        /// Zoektermen.
        /// </summary>
        DhBasisGuidLijst DeelObjectGuids { get; set; }


        new DhByteArray GeefWUIDAlsByteArray();


        DhByteArray GeefZoekgeschiedenisAlsByteArray();


        /// <summary>
        /// Takes the GUID as a string, so COM clients need no System.Guid marshalling.
        /// DeelObjectGuidAlsString returns it in the same form.
        /// </summary>
        void VoegDeelObjectGuidToe(string ObjectGuid);

        void VoegZoektermToe(string zoekterm);


        new byte[] WUID { get; set; }


        new string WUIDAlsString { get; set; }


        new void ZetWUIDAlsByteArray(DhByteArray waarde);


        /// <summary>
        /// Zoekgeschiedenis can be set through this method, through the byte[] property, or through
        /// the string property below.
        /// </summary>
        void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);


        byte[] Zoekgeschiedenis { get; set; }


        string ZoekgeschiedenisAlsString { get; set; }


        /// <summary>
        /// Pair this with AantalZoektermen to read terms from COM, since the Zoektermen list itself
        /// is hidden.
        /// </summary>
        string Zoekterm(int index);

        #endregion
    }

    /// <summary>
    /// Redeclares every member of the base search interface with new, for the same COM layout
    /// reason, and adds VrijTekenenIndex.
    /// </summary>
    [Guid("47B8DEC3-0AC7-4AED-B629-31E2AE61C7AF")]
    public interface IDhBerichtZoekOpdrachtSolradexNaarDBB : IDhBerichtZoekOpdrachtNaarDBB
    {
        /// <summary>
        /// This index applies only to the Solradex search order and has no counterpart in the base
        /// search interface.
        /// </summary>
        int VrijTekenenIndex { get; set; }

        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtZoekOpdrachtNaarDBB Members

        new int AantalDeelObjectGuids();

        new int AantalZoektermen();

        new string DeelObjectGuidAlsString(int index);

        new DhBasisGuidLijst DeelObjectGuids { get; set; }

        new DhByteArray GeefWUIDAlsByteArray();

        new DhByteArray GeefZoekgeschiedenisAlsByteArray();

        new void VoegDeelObjectGuidToe(string ObjectGuid);

        new void VoegZoektermToe(string zoekterm);

        new byte[] WUID { get; set; }

        new string WUIDAlsString { get; set; }

        new void ZetWUIDAlsByteArray(DhByteArray waarde);

        new void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);

        new byte[] Zoekgeschiedenis { get; set; }

        new string ZoekgeschiedenisAlsString { get; set; }

        new bool ZoekOpdrachtViaNlSfb { get; set; }

        new string Zoekterm(int index);

        new bool ZoektermAlleenTonen { get; set; }

        /// <summary>
        /// Because a setter is declared here, implementations must accept the whole list being
        /// replaced, not only extended through VoegZoektermToe.
        /// </summary>
        [ComVisible(false)]
        new List<string> Zoektermen { get; set; }

        #endregion
    }

    /// <summary>
    /// One message type serves both registering and unregistering with DBB.
    /// </summary>
    [Guid("BAC057C1-B71B-4CA8-A16D-76D5E7741FC2")]
    public interface IDhBerichtRegistreerBijDBB : IDhBerichtApplicatieNaarDBB
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtRegistreerBijDBB Members

        /// <summary>
        /// Distinguishes registering from unregistering within this single message type.
        /// </summary>
        bool IsDitAanmelden { get; set; }

        /// <summary>
        /// Carries the registrant as a native handle, matching the window handle passed to the
        /// service's registration methods.
        /// </summary>
        IntPtr Registrant { get; set; }

        #endregion
    }

    /// <summary>
    /// Requests property changes for one WUID. COM clients add the properties through
    /// VoegEigenschapToe, because the list itself is hidden.
    /// </summary>
    [Guid("F7C81C9A-5E23-4A47-9F01-C50E3ED1D10B")]
    public interface IDhBerichtWijzigWuidVerzoekNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }


        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtWijzigWuidVerzoek Members

        new byte[] WUID { get; set; }


        new string WUIDAlsString { get; set; }

        #endregion
        #region IDhBerichtWijzigWuidVerzoekNaarDBB Members

        [ComVisible(false)]
        List<IDhEigenschap> Eigenschappen { get; set; }

        void VoegEigenschapToe(IDhEigenschap Eigenschap);

        new DhByteArray GeefWUIDAlsByteArray();

        new void ZetWUIDAlsByteArray(DhByteArray waarde);

        #endregion
    }

    /// <summary>
    /// Asks DBB for information on WUIDs. Unlike the other message interfaces, its WUID members and
    /// list accessors are declared without new.
    /// </summary>
    [Guid("6F651137-566F-4D0C-AA80-E859827C3541")]
    public interface IDhBerichtWuidInformatieVerzoekNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion

        byte[] WUID { get; set; }
        string WUIDAlsString { get; set; }

        [ComVisible(false)]
        List<IDhWuidInformatie> WuidsMetInformatie { get; set; }

        Int64 Timestamp { get; set; }
        Int64 Checksum { get; set; }

        /// <summary>
        /// Adds an entry to the hidden WuidsMetInformatie list. AantalWuidsMetInformatie and
        /// GeefWuidInformatie read it back from COM.
        /// </summary>
        void VoegWuidInformatieToe(IDhWuidInformatie WuidInformatie);
        int AantalWuidsMetInformatie();
        IDhWuidInformatie GeefWuidInformatie(int n);
        DhByteArray GeefWUIDAlsByteArray();
        void ZetWUIDAlsByteArray(DhByteArray waarde);
    }

    /// <summary>
    /// Order to start a module in DBB. Its only own member is hidden from COM.
    /// </summary>
    [Guid("A9E2F648-C1F5-4D87-9CE3-BC530EA11D7E")]
    public interface IDhBerichtStartKozijnModuleOpdrachtNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtStartKozijnModuleOpdrachtNaarDBB Members

        /// <summary>
        /// Sjabloon is a string but is marked not COM-visible, so COM clients cannot read or set
        /// the template through this interface.
        /// </summary>
        [ComVisible(false)]
        string Sjabloon { get; set; }

        #endregion
    }

    /// <summary>
    /// A named property value with a unit and a type name.
    /// </summary>
    [Guid("19164360-112F-4883-98C8-1FEB78FCEFD4")]
    public interface IDhEigenschap
    {
        #region IDhEigenschap Members


        string Naam { get; set; }

        /// <summary>
        /// Typed as object, which COM sees as a VARIANT. WaardeAlsString below is read-only, so a
        /// value is set through Waarde or through NewDhEigenschapMetWaarde.
        /// </summary>
        Object Waarde { get; set; }

        string Eenheid { get; set; }

        string Waardetype { get; set; }

        string WaardeAlsString { get; }

        #endregion
    }

    /// <summary>
    /// Information for one WUID: its identifier, an error text and a list of properties that COM
    /// reaches through the count, get and add methods.
    /// </summary>
    [Guid("38376749-3F9C-45B3-B6A4-4EE4F6B7AEED")]
    public interface IDhWuidInformatie
    {
        byte[] WUID { get; set; }
        string WUIDAlsString { get; set; }
        string Foutmelding { get; set; }

        [ComVisible(false)]
        List<IDhEigenschap> Eigenschappen { get; set; }

        void VoegEigenschapToe(IDhEigenschap Eigenschap);
        int AantalEigenschappen();
        IDhEigenschap GeefEigenschap(int n);
        DhByteArray GeefWUIDAlsByteArray();
        void ZetWUIDAlsByteArray(DhByteArray waarde);
    }

    /// <summary>
    /// Reports a result back to an application as the single Succes flag.
    /// </summary>
    [Guid("C1692EBC-D427-43BA-BFA8-63CBAB1C5B4D")]
    public interface IDhBerichtResultaatNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        #region IDhBericht Members

        new ePostAdres Afzender { get; set; }

        new ePostAdres Ontvanger { get; set; }

        new Guid SessieID { get; set; }

        new bool Verstuur();

        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        #endregion
        #region IDhBerichtResultaatNaarApplicatie Members

        bool Succes { get; set; }
        #endregion
    }

    /// <summary>
    /// A measured value held as both a double and a string, with an optional base object, the kind
    /// of value measured, and related PAIDs.
    /// </summary>
    [Guid("D31A3B82-7CA7-45A9-84C5-296A3BCFA84A")]
    public interface IDhMeetwaarde
    {
        double GemetenWaardeAlsDouble { get; set; }

        string GemetenWaardeAlsString { get; set; }

        DhBasisObject InhoudAlsBasisObject { get; set; }

        /// <summary>
        /// Uses an enum nested in DhBerichtMeetVerzoekNaarApplicatie.
        /// </summary>
        DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        [ComVisible(false)]
        List<string> PAIDs { get; set; }

        int AantalPAIDs();

        string GeefPAID(int n);

        void VoegPAIDToe(string paidWaarde);

        /// <summary>
        /// WUID is a string here, unlike the byte[] WUID of the message interfaces.
        /// </summary>
        string WUID { get; set; }
    }

    /// <summary>
    /// Model object with a number, string properties and a list of integers set through
    /// VoegToeHoortBij.
    /// </summary>
    [Guid("5F1E2CB9-C358-4103-9679-4B8F403F8F69")]
    public interface IDhModelObject
    {
        int Nummer { get; set; }
        [ComVisible(false)]
        Dictionary<string, string> Eigenschappen { get; set; }
        [ComVisible(false)]
        List<int> HoortBij { get; set; }

        void VoegToeEigenschapen(string naam, string waarde);

        void VoegToeHoortBij(int i);


        /// <summary>
        /// A binary stream carries no field markers, so Read must consume fields in exactly the
        /// order Write emits them.
        /// </summary>
        void Read(BinaryReader Bestand);

        void Write(BinaryWriter Bestand);
    }

    [Guid("3708D1F4-21E0-4812-BF43-06177A6B7E7E")]
    public interface IDhModelObjectAbstract
    {
        string Beschrijving { get; set; }
    }

    [Guid("51A58568-83BD-4B0A-8D89-09B6E285C675")]
    public interface IDhModelObjectSpecifiek
    {
        /// <summary>
        /// Dictionary types are hidden from COM. Entries are added through VoegToeDeelObject, keyed
        /// by string.
        /// </summary>
        [ComVisible(false)]
        Dictionary<string, string> DeelObjecten { get; set; }

        string BouwObjectType { get; set; }

        /// <summary>
        /// Values are IDhModelObject items, added by name through VoegToeOpbouwItem.
        /// </summary>
        [ComVisible(false)]
        Dictionary<string, IDhModelObject> OpbouwItems { get; set; }

        void VoegToeDeelObject(string doType, string doNaam);

        void VoegToeOpbouwItem(string naam, IDhModelObject item);
    }

    /// <summary>
    /// Inherits three interfaces and redeclares their members with new, adding the BIM data, a
    /// placement action and material fields.
    /// </summary>
    [Guid("9A51D8DA-792C-4BF3-B0DE-F85DBF10E2F2")]
    public interface IDhBerichtPlaatsingNaarRevit : IDhBerichtPlaatsingNaarCAD, IDhBerichtPlaatsingNaarApplicatie,
                                                    IDhBerichtDBBNaarApplicatie
    {
        // Properties
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }

        // Methoden
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
        new DhByteArray GeefWUIDAlsByteArray();
        new DhByteArray GeefZoekgeschiedenisAlsByteArray();

        new string Omschrijving { get; set; }
        new byte[] WUID { get; set; }
        new string WUIDAlsString { get; set; }
        new void ZetWUIDAlsByteArray(DhByteArray waarde);
        new void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);
        new byte[] Zoekgeschiedenis { get; set; }
        new string ZoekgeschiedenisAlsString { get; set; }

        new int Aspect { get; set; }
        new DhBerichtPlaatsingNaarCAD.eBouwStatus Bouwstatus { get; set; }
        new bool Forceer { get; set; }
        new int GebruikerSmaak { get; set; }
        new Guid GrondstofId { get; set; }
        new string IFCKlasse { get; set; }
        new string RevitCategory { get; set; }
        new bool Importeer3DModel { get; set; }
        new bool ImporteerMaatlijn { get; set; }
        new bool ImporteerTekst { get; set; }
        /// <summary>
        /// Inhoud is DhGeInhoud here, and InhoudAlsBasisObject below is read-only.
        /// </summary>
        new DhGeInhoud Inhoud { get; set; }
        new DhBasisObject InhoudAlsBasisObject { get; }
        new bool IsVrijTekenen { get; set; }
        new int ModelIndex { get; set; }
        new string PlaatsingsLaag { get; set; }
        new int Schaal { get; set; }

        /// <summary>
        /// BIMData follows the same three-way pattern as the WUID: a byte[] property, a string
        /// property, and the DhByteArray get and set methods.
        /// </summary>
        byte[] BIMData { get; set; }
        string BIMDataAlsString { get; set; }
        DhByteArray GeefBIMDataAlsByteArray();

        /// <summary>
        /// Uses an enum nested in the DhBerichtPlaatsingNaarRevit class.
        /// </summary>
        DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie PlaatsingsActie { get; set; }
        void ZetBIMDataAlsByteArray(DhByteArray waarde);

        string GrondstofMaterialClass { get; set; }
        bool VulMateriaalOverride { get; set; }
        bool Conversie2DUitDhg { get; set; }
        string Merk { get; set; }
        string KeyNote { get; set; }
        string RevitSysteemParamModelStr { get; set; }
    }
}
