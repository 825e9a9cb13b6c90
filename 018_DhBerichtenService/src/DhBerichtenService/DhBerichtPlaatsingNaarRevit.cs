using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBerichtenService;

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
            Geselecteerd
        };

        private byte[] mBIMData = new byte[0];

        public string RevitCategory { get; set; }
        public eRevitPlaatsingsActie PlaatsingsActie { get; set; }
        public string GrondstofMaterialClass { get; set; }
        public bool VulMateriaalOverride { get; set; }
        public bool Conversie2DUitDhg { get; set; }
        public string Merk { get; set; }
        public string KeyNote { get; set; }
        public string RevitSysteemParamModelStr { get; set; }

        public DhBerichtPlaatsingNaarRevit()
        {
            Ontvanger = ePostAdres.DhRevit;
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(RevitCategory ?? "");
            Bestand.Write(mBIMData.Length);
            Bestand.Write(mBIMData);
            Bestand.Write((int)PlaatsingsActie);
            Bestand.Write(GrondstofMaterialClass ?? "");
            Bestand.Write(VulMateriaalOverride);
            Bestand.Write(Conversie2DUitDhg);
            Bestand.Write(Merk ?? "");
            Bestand.Write(KeyNote ?? "");
            Bestand.Write(RevitSysteemParamModelStr ?? "");
        }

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
        }

        public byte[] BIMData
        {
            get { return mBIMData; }
            set { mBIMData = value ?? new byte[0]; }
        }

        /// <summary>
        /// The BIM data is XML, kept as UTF-8.
        /// </summary>
        public string BIMDataAlsString
        {
            get { return System.Text.Encoding.UTF8.GetString(mBIMData); }
            set { mBIMData = value == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(value); }
        }

        public DhByteArray GeefBIMDataAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mBIMData);
            return ret;
        }

        public void ZetBIMDataAlsByteArray(DhByteArray waarde)
        {
            mBIMData = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
            {
                mBIMData[i] = waarde[i];
            }
        }
    }
}
