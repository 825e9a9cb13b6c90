/*
 * Placement order for a CAD application: adds placement settings, an optional geometric content
 * and named bitmaps to the application placement fields. Write sends the base fields, the scalars
 * in a fixed order, the content behind a presence flag, then each bitmap as name, length and
 * bytes. Read mirrors that, then writes each received bitmap to a file in the temporary directory
 * and repoints matching Bitmap parameters in the content's display definitions to that file.
 * BitmapNaam and BitmapData are parallel lists: index i of one belongs to index i of the other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;
using DorviNo;
using LorsaLin;
using DhGeometrie;

namespace DhBerichtenService
{
    [Guid("8D69E235-A023-4E5B-95F3-DF4CF0898D9F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarCAD : DhBerichtPlaatsingNaarApplicatie, IDhBerichtPlaatsingNaarCAD
    {
        /// <summary>
        /// Sent as its position number, so the member order is part of the stream format.
        /// </summary>
        [Guid("EA140824-5301-41E0-A809-47B7EDF0C941")]
        public enum eBouwStatus {
            DhNormaal,
            DhRenovatie,
            DhSloop,
            DhBestaand,
            DhGebruiker,
            Tijdelijkevoorzieningen,
            Informatie, // Javaprogramma houdt dit bij omschrijving bij
        };
        public int Aspect                                       { get; set; }
        public eBouwStatus Bouwstatus                           { get; set; }
        public bool Forceer                                     { get; set; }
        public bool AfdekRoutineDraaienInCAD                    { get; set; }
        public int GebruikerSmaak                               { get; set; }
        public Guid GrondstofId                                 { get; set; }
        public string IFCKlasse                                 { get; set; }
        public bool Importeer3DModel                            { get; set; }
        public bool ImporteerMaatlijn                           { get; set; }
        public bool ImporteerTekst                              { get; set; }
        public DhGeInhoud Inhoud                                { get; set; }
        /// <summary>
        /// Exposes the same Inhoud object typed as its base class.
        /// </summary>
        public DhBasisObject InhoudAlsBasisObject
        {
            get { return Inhoud; }
        }
        public bool IsVrijTekenen                               { get; set; }
        public int ModelIndex                                   { get; set; }
        public bool PlaatsDirect                                { get; set; }
        public string PlaatsingsLaag                            { get; set; }
        public int Schaal                                       { get; set; }
        public double Plaatsingspunt                            { get; set; }
        public bool PlaatsAlsWuid                                 { get; set; }
        public List<string> BitmapNaam                          { get; set; }
        public List<byte[]> BitmapData                          { get; set; }

        /// <summary>
        /// Both bitmap lists start empty here, which Read relies on because it appends to them
        /// instead of replacing them.
        /// </summary>
        public DhBerichtPlaatsingNaarCAD()
        {
            Inhoud = new DhGeInhoud();
            GrondstofId = System.Guid.Empty;
            AfdekRoutineDraaienInCAD = false;
            this.PlaatsAlsWuid = false;
            BitmapNaam = new List<string>();

            BitmapData = new List<byte[]>();
        }
        /// <summary>
        /// De inhoud vq het bericht bijwerken
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(Aspect);
            Bestand.Write((int)Bouwstatus);
            Bestand.Write(Forceer);
            Bestand.Write(GebruikerSmaak);
            // A Guid converts to exactly 16 bytes, which is why Read takes 16 bytes with no length
            // prefix.
            Bestand.Write(GrondstofId.ToByteArray());
            Bestand.Write(IFCKlasse ?? "");
            Bestand.Write(Importeer3DModel);
            Bestand.Write(ImporteerMaatlijn);
            Bestand.Write(ImporteerTekst);
            // The flag comes first so Read knows whether content bytes follow; with the flag false
            // Read keeps the constructor's empty DhGeInhoud.
            Bestand.Write(Inhoud != null);
            if (Inhoud != null)
                ((DhBasisObject)Inhoud).Write(Bestand);
            Bestand.Write(IsVrijTekenen);
            Bestand.Write(ModelIndex);
            Bestand.Write(PlaatsDirect);
            Bestand.Write(PlaatsingsLaag ?? "");
            Bestand.Write(Schaal);
            // Plaatsingspunt is a double, written as 8 bytes and read back with ReadDouble.
            Bestand.Write(Plaatsingspunt);
            Bestand.Write(this.AfdekRoutineDraaienInCAD);
            Bestand.Write(this.PlaatsAlsWuid);
            Bestand.Write(BitmapNaam.Count);
            // Loops over BitmapNaam and indexes BitmapData with the same i, so BitmapData needs at
            // least as many entries as BitmapNaam; each name is written without a null fallback.
            for (int i = 0; i < BitmapNaam.Count; i++)
            {
                Bestand.Write(BitmapNaam[i]);
                Bestand.Write(BitmapData[i].Length);
                Bestand.Write(BitmapData[i]);
            }
        }

        /// <summary>
        /// De inhoud lezen
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            DhBericht.LogTrace("DHBERICHTENSERVICE_DHBERICHTPLAATSINGNAARCAD_READ",
              DhDbLogSeverity.TraceBerichten, "base class gelezen");

            Aspect = Bestand.ReadInt32();
            Bouwstatus = (eBouwStatus)Bestand.ReadInt32();
            Forceer = Bestand.ReadBoolean();
            GebruikerSmaak = Bestand.ReadInt32();
            GrondstofId = new Guid(Bestand.ReadBytes(16));
            IFCKlasse = Bestand.ReadString();
            Importeer3DModel = Bestand.ReadBoolean();
            ImporteerMaatlijn = Bestand.ReadBoolean();
            ImporteerTekst = Bestand.ReadBoolean();
            if (Bestand.ReadBoolean())
            {
                Inhoud = new DhGeInhoud();
                ((DhBasisObject)Inhoud).Read(Bestand);
            }
            IsVrijTekenen = Bestand.ReadBoolean();
            ModelIndex = Bestand.ReadInt32();
            PlaatsDirect = Bestand.ReadBoolean();
            PlaatsingsLaag = Bestand.ReadString();
            Schaal = Bestand.ReadInt32();
            Plaatsingspunt = Bestand.ReadDouble();
            this.AfdekRoutineDraaienInCAD = Bestand.ReadBoolean();
            this.PlaatsAlsWuid = Bestand.ReadBoolean();
            Int32 countBitmap = Bestand.ReadInt32();

            for (int i = 0; i < countBitmap; i++)
            {
                BitmapNaam.Add(Bestand.ReadString());
                Int32 DataLength = Bestand.ReadInt32();
                BitmapData.Add(Bestand.ReadBytes(DataLength));
            }

            // Collects, for each bitmap actually written to disk, the name as received and the
            // full path of its temporary file.
            List<BitmapMapping> bitMapping = new List<BitmapMapping>();
            //create a mapping between the readed Bitmap Name and the Data, and write the data as a file in 
            //the temp directory
            for (int i = 0; i < countBitmap; i++)
            {
                string oldName = BitmapNaam[i];
                string tempPad = System.IO.Path.GetTempPath();
                // The received name is combined with the temp path as is, so it may contain
                // folders or '..' segments.
                string tempfileName = System.IO.Path.Combine(tempPad, oldName);
                 try
                 {
                     string volledigTempPad = System.IO.Path.GetFullPath(tempPad);
                     tempfileName = System.IO.Path.GetFullPath(tempfileName);
                     // Both paths are made absolute and the file is kept only if it lies strictly
                     // inside the temp folder; e.g. with temp C:\Temp\ the name ..\a.bmp resolves
                     // to C:\a.bmp and is skipped, and an empty name resolves to the folder itself
                     // and is skipped too.
                     if (tempfileName.Length <= volledigTempPad.Length ||
                         !tempfileName.StartsWith(volledigTempPad, StringComparison.OrdinalIgnoreCase))
                         continue;
                     // An existing file of the same name is replaced, so a later bitmap with the
                     // same name overwrites an earlier one on disk.
                     if (System.IO.File.Exists(tempfileName))
                         System.IO.File.Delete(tempfileName);
                     // Any exception while resolving or writing leaves that bitmap out of the
                     // mapping, so parameters naming it keep their old value.
                     System.IO.File.WriteAllBytes(tempfileName, BitmapData[i]);
                     bitMapping.Add(new BitmapMapping() { oldBmpName = oldName, filePath = tempfileName});
                 }
                 catch (Exception)
                 { 
                 }
           }
            // The whole mapping pass runs once per received bitmap; with no bitmaps it does not
            // run at all, and without geometry in the content it changes nothing.
            for (int j = 0; j < countBitmap; j++)
            {

                if (Inhoud != null && Inhoud.Container != null && Inhoud.Container.BevatGeometrie)
                {
                    foreach (DhGeDefinitie T in Inhoud.Container.AfbeeldDefinities)
                    {
                        DhGeParameter Param = null;
                        if (T is DhGeAfbeeldstijlDefinitie)
                        {
                            Param = (T as DhGeAfbeeldstijlDefinitie).Parameters["Bitmap"];
                        }
                        else if (T is DhGeTekenStijl)
                        {
                            DhGeTekenStijl ts = (T as DhGeTekenStijl);
                            // A failed lookup on a drawing style raises DhException, which is
                            // caught so that style is simply skipped.
                            try
                            {
                                Param = ts.GeefParameters()["Bitmap"];
                            }
                            catch(DhException)
                            { 
                            }
                        }

                        if (Param != null && Param.Waarde != null)
                        {
                            string bmp = Param.Waarde.ToString();
                            if (!string.IsNullOrEmpty(bmp))
                            {
                                if (!bmp.ToLower().Contains("data\\") || bmp.ToLower().Contains("appdata\\"))
                                {
                                    //The bitmap is not in the data folder of the application
                                    bmp = System.IO.Path.GetFileName(Param.Waarde.ToString());
                                    if (!string.IsNullOrEmpty(bmp))
                                    {
                                        // Matching is on the bare file name and is case-sensitive;
                                        // the first mapping with that name wins.
                                        foreach (BitmapMapping map in bitMapping)
                                        {
                                            if (map.oldBmpName == bmp)
                                            {
                                                try
                                                {
                                                    Param.Waarde = map.filePath;
                                                    break;
                                                }
                                                catch (Exception)
                                                { 
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Pairs a received bitmap name with the full path of the temp file written for it.
        /// </summary>
        internal class BitmapMapping
        {
            public string oldBmpName;
            public string newBmpName;
            public string filePath;
        }
    }
}
