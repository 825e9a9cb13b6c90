/*
 * Placement message to Revit that extends the CAD placement with Revit fields. Write appends these
 * fields after the base fields, and Read takes them back in exactly the same order, so any field
 * added to one must be added at the same place in the other. The BIM data is held as a byte array
 * that its setters keep non-null. It can be read as bytes, as a UTF-8 string or as a DhByteArray.
 * RfaData and GrondstofData are not written, so they never cross the stream.
 */
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBerichtenService;
using DhDocument;
using DhObject;

namespace DhBerichtenService
{
    /// <summary>
    /// Placement order for Revit: the CAD placement plus the Revit category, the BIM data (XML as
    /// bytes), the placement action and the material settings, written after all the CAD fields.
    /// </summary>
    [Guid("7891014C-147B-49AF-B5E0-2E98DF13977D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarRevit : DhBerichtPlaatsingNaarCAD, IDhBerichtPlaatsingNaarRevit
    {
        /// <summary>
        /// Sent as Int32. Members without an explicit value count on from the member before them,
        /// so Undefined is 0, DefaultPlaatsingActie 1 and ePlaatsingsActieAlsStructurelFamily 15.
        /// Inserting a member earlier in the list shifts every later number and changes what stored
        /// or sent values mean.
        /// </summary>
        [Guid("515C6551-8260-4EA4-A698-06391B84100C")]
        public enum eRevitPlaatsingsActie
        {
            Undefined,
            DefaultPlaatsingActie,
            ExtrusieGeom,
            PlacingReveals,
            DivisionLine,
            BeamPlacing,
            KozijnSparingFactory,
            RAM_RuimtePlaatsing,
            Geselecteerd,
            ExtrusieGeom2Ddh,
            ePlaatsingsActieAlsSysFamily,
            ePlaatsingsActieAlsSymbool,
            ePlaatsingsActieAlsAnnotatie,
            ePlaatsingsActieAlsDetailLijn,
            ePlaatsingsActieAlsStaalwerk,
            ePlaatsingsActieAlsStructurelFamily,
            // the names 118-120 use
            eSystemFamily = ePlaatsingsActieAlsSysFamily, Ligger = BeamPlacing,
            AlleenFamilieGeometrie, AlleenFamilieMaken, Detail, Doorn, Extension, GenerieksKozijnPlaatsing, GenerieksMeubilairEnInrichting,
            GenerieksPlaatsing, KiesOntwerpInSession, MaakConstructieLaag, Maken, NieuwPlaatsen, PaalAlsVliesgevelpaal, PlaatsElement,
            PlaatsableOpbouwen, PlaatsingsActieFamily, PlaatsingsActieStructureals, PlaatsingsActieWanden, Staaf, Tekenen, UitSchildVasttekenen,
            UitSchildVasttekenenDichteVloerOfDak, UitSchildVasttekenenZonderHost, VasttekenenZonderHostDichteVloerOfDak, Veranderen,
            WandEnPaneelKozijnen, ZetNaam, eDetailComponent, eFamilyUitCatalogus, ePlacementOptional, eSpatialSpace, eSpatialZone,
            eStructBeamSystem, eStructColumn, eStructPointLoad, new_placement, plaats
        };

        /// <summary>
        /// This enum has no members, so the property defaults to 0. Read casts whatever Int32 it
        /// finds.
        /// </summary>
        public enum eRevitNaamgevingSubcategory { };

        /// <summary>
        /// The array starts empty so that Write always has a length to write.
        /// </summary>
        private byte[] mBIMData = new byte[0];

        public string RevitCategory { get; set; }
        public eRevitPlaatsingsActie PlaatsingsActie { get; set; }
        public string GrondstofMaterialClass { get; set; }
        public bool VulMateriaalOverride { get; set; }
        public bool Conversie2DUitDhg { get; set; }
        public string Merk { get; set; }
        public string KeyNote { get; set; }
        public string RevitSysteemParamModelStr { get; set; }
        public int CoarseSchaal { get; set; }
        public int MediumSchaal { get; set; }
        public int FineSchaal { get; set; }
        public bool Is2DConversieGewenst { get; set; }
        public bool FamilyRenameUtility { get; set; }
        public bool SuppressLoadIntoProjectWarning { get; set; }
        public bool FamilyParametersReadOnly { get; set; }
        public eRevitNaamgevingSubcategory NaamgevingSubcategory { get; set; }
        public string Soort { get; set; }
        public string RfaBestandsnaam { get; set; }
        public byte[] OpbouwData { get; set; }
        /// <summary>
        /// The family document and the raw material go along in memory only; across programs the
        /// family travels by RfaBestandsnaam.
        /// </summary>
        public DhRfaDocument RfaData { get; set; }
        public DhDeelObject GrondstofData { get; set; }

        public DhBerichtPlaatsingNaarRevit()
        {
            // Every Revit placement is addressed to DhRevit from the start.
            Ontvanger = ePostAdres.DhRevit;
        }

        /// <summary>
        /// Null strings are written as "" because BinaryWriter.Write(string) throws on null. After
        /// a round trip, those properties therefore read as "" and not as null.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(RevitCategory ?? "");
            // Byte blocks are an Int32 length followed by the raw bytes. For example, 3 bytes of
            // BIM data take 4 bytes for the length 3 and then the 3 bytes, and Read uses ReadInt32
            // and then ReadBytes(3).
            Bestand.Write(mBIMData.Length);
            Bestand.Write(mBIMData);
            Bestand.Write((int)PlaatsingsActie);
            Bestand.Write(GrondstofMaterialClass ?? "");
            Bestand.Write(VulMateriaalOverride);
            Bestand.Write(Conversie2DUitDhg);
            Bestand.Write(Merk ?? "");
            Bestand.Write(KeyNote ?? "");
            Bestand.Write(RevitSysteemParamModelStr ?? "");
            Bestand.Write(CoarseSchaal);
            Bestand.Write(MediumSchaal);
            Bestand.Write(FineSchaal);
            Bestand.Write(Is2DConversieGewenst);
            Bestand.Write(FamilyRenameUtility);
            Bestand.Write(SuppressLoadIntoProjectWarning);
            Bestand.Write(FamilyParametersReadOnly);
            Bestand.Write((int)NaamgevingSubcategory);
            Bestand.Write(Soort ?? "");
            Bestand.Write(RfaBestandsnaam ?? "");
            // A null OpbouwData is written as length 0 with no bytes, so Read gives an empty array
            // in its place.
            Bestand.Write(OpbouwData?.Length ?? 0);
            Bestand.Write(OpbouwData ?? new byte[0]);
        }

        /// <summary>
        /// Reads the base first, then every Revit field in the order Write wrote them.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            RevitCategory = Bestand.ReadString();
            mBIMData = Bestand.ReadBytes(Bestand.ReadInt32());
            PlaatsingsActie = (eRevitPlaatsingsActie)Bestand.ReadInt32();
            GrondstofMaterialClass = Bestand.ReadString();
            VulMateriaalOverride = Bestand.ReadBoolean();
            Conversie2DUitDhg = Bestand.ReadBoolean();
            Merk = Bestand.ReadString();
            KeyNote = Bestand.ReadString();
            RevitSysteemParamModelStr = Bestand.ReadString();
            CoarseSchaal = Bestand.ReadInt32();
            MediumSchaal = Bestand.ReadInt32();
            FineSchaal = Bestand.ReadInt32();
            Is2DConversieGewenst = Bestand.ReadBoolean();
            FamilyRenameUtility = Bestand.ReadBoolean();
            SuppressLoadIntoProjectWarning = Bestand.ReadBoolean();
            FamilyParametersReadOnly = Bestand.ReadBoolean();
            NaamgevingSubcategory = (eRevitNaamgevingSubcategory)Bestand.ReadInt32();
            Soort = Bestand.ReadString();
            RfaBestandsnaam = Bestand.ReadString();
            OpbouwData = Bestand.ReadBytes(Bestand.ReadInt32());
        }

        public byte[] BIMData
        {
            get { return mBIMData; }
            // Null becomes an empty array, which keeps Write and the string and DhByteArray
            // accessors working.
            set { mBIMData = value ?? new byte[0]; }
        }

        /// <summary>
        /// The BIM data is XML, kept as UTF-8.
        /// </summary>
        public string BIMDataAlsString
        {
            // The bytes are decoded as UTF-8, which matches the encoding the setter uses.
            get { return System.Text.Encoding.UTF8.GetString(mBIMData); }
            set { mBIMData = value == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(value); }
        }

        /// <summary>
        /// Builds a new DhByteArray from the current bytes each time it is called.
        /// </summary>
        public DhByteArray GeefBIMDataAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mBIMData);
            return ret;
        }

        public DhByteArray GeefOpbouwDataAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            // Null OpbouwData yields an empty DhByteArray.
            ret.AddRange(OpbouwData ?? new byte[0]);
            return ret;
        }

        public void ZetBIMDataAlsByteArray(DhByteArray waarde)
        {
            // The array is rebuilt at the size of the given DhByteArray and then filled byte by
            // byte.
            mBIMData = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
            {
                mBIMData[i] = waarde[i];
            }
        }
    }
}
