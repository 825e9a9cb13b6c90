/*
 * Renders a product picture for a building-model instance and writes it, with a text description,
 * into a folder tree under ReferentieFolder. TestDezeInstantie drives the flow: it builds a file
 * name from the instance's parts and picks a source image, which is a 3D render from GeefBitmap3D,
 * a product photo file, or a 2D top-view render from GeefBitmap as a fallback. It then watermarks
 * that image, scales it into a square JPEG and writes a .txt file with the name and image paths.
 * TestDezeInstantie sets the Model property, and GeefBitmap reads it, so GeefBitmap depends on
 * that order. Most failures are logged and swallowed instead of being passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using LorsaLin;
using DorviNo;
using DhDbData;
using DhDocument;
using DhObject;
using FenteNia;
using GalreLin;

using DhGeometrie;

using Dh2DMapper;
using Dh3DMapper;
using BelvoRia;

using CYMELIA.Helpers;

namespace CYMELIA.Helpers
{
    /// <summary>
    /// One instance can process many instances in turn, because the JPEG encoder settings are built
    /// once in the constructor and reused for every save.
    /// </summary>
    public class ProductPlaatjes
    {
        /// <summary>
        /// TestDezeInstantie sets this from the instance being processed, and GeefBitmap passes it
        /// to BepaalAfbeeldDefinities, so it holds the model of the last instance tested.
        /// </summary>
        private DhObject.DhModel Model { get; set; } = null;

        /// <summary>
        /// Root folder for the output; each .jpg and .txt goes into a subfolder chain made from the
        /// first letters of the generated file name.
        /// </summary>
        public string ReferentieFolder { get; set; }

        /// <summary>
        /// When null or empty, the configured base path is used as the first texture search root
        /// for 3D renders; otherwise this folder takes its place.
        /// </summary>
        public string SyvenexFolder { get; set; }

        /// <summary>
        /// When set, JPEGs smaller than 3500 bytes are copied here as well, so suspiciously small
        /// pictures can be collected in one place.
        /// </summary>
        public string LogFolder { get; set; }

        public bool MoetIkOpVariabelControleren { get; set; } = false;

        /// <summary>
        /// Used only by the 3D render; the 2D fallback always renders on white.
        /// </summary>
        public Color AchtergrondKleur { get; set; } = Color.White;

        /// <summary>
        /// Controls only the standard lighting; the two extra lamps in GeefBitmap3D are added
        /// whether this is true or false.
        /// </summary>
        public bool MetLichten { get; set; } = true;

        /// <summary>
        /// When true, a flat slab is added under the 3D model so it appears to stand on a floor.
        /// </summary>
        public bool MetSchaduwOpbodemVlak { get; set; } = true;

        /// <summary>
        /// These four fields are filled once by the constructor and passed to every JPEG Save call.
        /// </summary>
        private System.Drawing.Imaging.Encoder myEncoder;
        private EncoderParameters myEncoderParameters;
        private ImageCodecInfo jpgEncoder;
        private EncoderParameter myEncoderParameter;

        public ProductPlaatjes()
        {
            this.myEncoder = System.Drawing.Imaging.Encoder.Quality;
            this.myEncoderParameters = new EncoderParameters(1);
            this.jpgEncoder = this.GetEncoder(ImageFormat.Jpeg);
            // Quality 95 on the 0–100 JPEG quality scale, as the single encoder parameter.
            this.myEncoderParameter = new EncoderParameter(this.myEncoder, 95L);
            this.myEncoderParameters.Param[0] = this.myEncoderParameter;
        }

        /// <summary>
        /// Returns true for a populariteit below 90 or exactly 93; for example 89 and 93 give true,
        /// while 90 and 95 give false.
        /// </summary>
        public bool JuistePopulariteit(DhObject.DhDbObject DbObject)
        {
            if (DbObject.Populariteit < 90 || DbObject.Populariteit == 93)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false if either bitmap is null; otherwise the two images are PNG-encoded through
        /// one shared stream, and the base64 text of the stream contents is compared after each
        /// save.
        /// </summary>
        private bool ImageCompareString(Bitmap firstImage, Bitmap secondImage)
        {
            if (firstImage == null || secondImage == null)
            {
                return false;
            }
            MemoryStream ms = new MemoryStream();
            firstImage.Save(ms, ImageFormat.Png);
            String firstBitmap = Convert.ToBase64String(ms.ToArray());
            ms.Position = 0;
            secondImage.Save(ms, ImageFormat.Png);
            String secondBitmap = Convert.ToBase64String(ms.ToArray());

            if (firstBitmap.Equals(secondBitmap))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Renders the top-view section of the geometry into a 512×512 bitmap with the 2D mapper.
        /// Rendering exceptions are logged and null is returned.
        /// </summary>
        private Bitmap GeefBitmap(DhGeGeometrie geom)
        {
            Bitmap myBitmap = null;
            try
            {
                if (myBitmap == null)
                {
                    int width = 512;
                    int height = 512;
                    using (Dh2DMapper.Dh2DMapper mapper = new Dh2DMapper.Dh2DMapper(width, height))
                    {
                        DhGe2DModel gmodel2D = null;
                        // The 2D model is a copy, so removing dimensions and text below leaves the
                        // geometry's own section untouched.
                        if (geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht] != null)
                        {
                            gmodel2D = (geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht] as DhGeElementen).GeefAfbeeldModel().Copy() as DhGe2DModel;
                        }
                        else if (geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht] != geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht])
                        {
                            gmodel2D = (geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht] as DhGeElementen).GeefAfbeeldModel().Copy() as DhGe2DModel;
                        }
                        else
                        {
                            gmodel2D = (geom.Snedes[DhGeometrie.SnedeType.BovenAanzicht] as DhGeElementen).GeefAfbeeldModel().Copy() as DhGe2DModel;
                        }
                        if (gmodel2D != null)
                        {
                            // Dimension and text elements are removed so the picture shows only
                            // the drawing itself.
                            gmodel2D.VerwijderMaatElementen(); // haal bemaatwerk weg
                            gmodel2D.VerwijderTekstElementen(); // haal tekstwerk weg
                            var invals = new DhGeInvalshoek();
                            gmodel2D.ZetStijlObjectIdsUitDef(geom, invals);
                            mapper.Model = gmodel2D;
                            invals.GebruikerSmaak = DhGeometrie.GebruikerSmaakType.Technisch;
                            invals.Kijkwijze = DhGeometrie.KijkwijzeType.Aanzicht;
                            // This fills geom.AfbeeldDefinities, which is handed to the mapper on
                            // the next line, so the call must come first; it also uses the Model
                            // property set by TestDezeInstantie.
                            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(gmodel2D, geom, invals, Model);
                            mapper.AfbeeldDefinities = geom.AfbeeldDefinities;
                            mapper.AchtergrondKleur = Color.White; // transparant lukt niet, blijft een probleem bij het water muurtje bijvoorbeeld
                            mapper.Schaal = 0;
                            mapper.ZetZichtStandaard();
                            mapper.ToonModel(out myBitmap);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Newlines in the message are replaced by tabs so each log entry stays on one
                // line.
                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_GEEFBITMAP", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
            }

            return myBitmap;
        }

        /// <summary>
        /// Renders the geometry as a 1024×1024 3D image, mirroring camera and lights when the
        /// instance asks for it. Returns null when there is nothing to draw or when an exception is
        /// logged.
        /// </summary>
        public Bitmap GeefBitmap3D(DhGeGeometrie geom, DhObject.DhInstantie Inst)
        {
            Bitmap myBitmap = null;
            try
            {
                if (myBitmap == null)
                {
                    int width = 1024;
                    int height = 1024;
                    using (Dh3DMapper.Dh3DMapper mapper = new Dh3DMapper.Dh3DMapper(width, height))
                    {
                        DhGe3DModel gmodel3D = null;
                        // A non-empty 3D model is preferred; otherwise the 2.5D model is used as
                        // the source.
                        if(geom.Model3D.Count != 0)
                        {
                            gmodel3D = geom.Model3D.GeefAfbeeldModel() as DhGe3DModel;
                        }
                        else
                        {
                            gmodel3D = geom.Model2D5.GeefAfbeeldModel() as DhGe3DModel;
                        }
                            
                        if (gmodel3D != null && gmodel3D.Count != 0)
                        {
                            gmodel3D.VerwijderMaatElementen(); // haal bemaatwerk weg
                            gmodel3D.VerwijderTekstElementen(); // haal tekstwerk weg
                            var digiPad = "";
                            if (string.IsNullOrEmpty(SyvenexFolder))
                            {
                                digiPad = LorsaLin.DhConfiguratie.GeefDigiHuisPad();
                            }
                            else
                            {
                                digiPad = SyvenexFolder;
                            }
                            // Texture search roots: the chosen base folder, its Data\Texturen
                            // subfolder, and two configured paths. Path.Combine with a single
                            // argument returns that argument unchanged.
                            mapper.Paden = new string[] { Path.Combine(digiPad),
                                                          Path.Combine(digiPad, "Data", "Texturen"),
                                                          LorsaLin.DhConfiguratie.GeefBasisPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis),
                                                          LorsaLin.DhConfiguratie.GeefTexturesPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis) };
                            mapper.AchtergrondKleur = AchtergrondKleur;
                            mapper.Schaal = 0;

                            // One mirror flag is shared by the camera, the lighting and both extra
                            // lamps, so they all agree on the viewing side.
                            bool spiegelKijkpositie = DataExtractor.SpiegelLichtEnKijkrichting(Inst);
                            DataExtractor.ZetStandaardCamera(mapper.Camera, spiegelKijkpositie);
                            if(MetLichten)
                            {
                                DataExtractor.ZetStandaardBelichting(mapper.Belichting, spiegelKijkpositie);
                            }

                            DhGeInvalshoek invals = new DhGeInvalshoek(DimensieType.Dimensie3D);
                            invals.GebruikerSmaak = GebruikerSmaakType.Technisch;
                            // The definitions go into geom.AfbeeldDefinities, the same collection
                            // that the floor style is added to and that is later handed to the
                            // mapper.
                            DataExtractor.BepaalAfbeeldDefinities(gmodel3D, geom, Inst, invals);

                            // Bereken het zicht van het model van de geometrie.
                            // dit is het zicht in de x-y-z ruimte en het midden daarvan.
                            DhGeBoundingBox zang = gmodel3D.GeefBoundingBox(mapper.Schaal);
                            // The box and its centre drive both the floor placement and the camera
                            // zoom below.
                            DhGePunt midden = zang.Midden;

                            //Wit Bodemvlak
                            if (MetSchaduwOpbodemVlak)
                            {
                                double percentage = 10;
                                // The floor size is the largest box dimension times 10; for a box
                                // 2 by 1 by 3 this gives 30, which keeps the slab well beyond the
                                // model's outline.
                                double diepte = Math.Max(zang.Lengte, Math.Max(zang.Hoogte, zang.Diepte)) * percentage;//pas het percentage aan voor verschillende dikte

                                double schaduwFactor = 100; //lengte schaduw op bodemvlak
                                DhGeMassiefElement bodemvlak = new DhGeMassiefElement(new DhGeSchaalSet(true));
                                // The polygon is centred under the model's midpoint at z 0 and
                                // extruded by -100 along the Z axis, giving the slab its
                                // thickness.
                                bodemvlak.Vorm = new DhGeExtrudedPolygon(new DhGePolygoon(new DhGePunt(midden.x, midden.y, 0), diepte, DhGeRichting.ZAs()), -schaduwFactor);

                                DhGeTransformatie transf = new DhGeTransformatie();
                                double hoogte = zang.ZMin;
                                // The slab is moved up to the model's lowest Z, so its top face
                                // lines up with the underside of the model.
                                transf.Verplaats(new DhGePunt(0, 0, hoogte));
                                bodemvlak.Vorm.Transformatie = transf;

                                DhGeTekenStijl BodemStijl = new DhGeTekenStijl();
                                Color kleur = System.Drawing.Color.FromArgb(255, 241, 238, 235);
                                BodemStijl.VlakStijl.Add(new DhGeVlakMassief(kleur, new DhGeSchaalSet(true)));
                                // The floor style is added to the geometry's own definition list,
                                // so each call with this option adds one more style to geom.
                                geom.AfbeeldDefinities.Add(BodemStijl);
                                // The slab finds its colour through this id, which matches the
                                // style just added to the definitions.
                                bodemvlak.StijlObjectId = BodemStijl.ObjectId;
                                gmodel3D.Add(bodemvlak);
                            }
                            //Wit Bodemvlak

                            mapper.Lampen.Add(DataExtractor.MaakHogeLichtenLampVoorGeometrie(zang, spiegelKijkpositie));

                            mapper.Lampen.Add(DataExtractor.MaakInvulLampVoorGeometrie(zang, spiegelKijkpositie));

                            // Assigned after the floor style has been added, so the mapper can
                            // resolve the slab's StijlObjectId.
                            mapper.AfbeeldDefinities = geom.AfbeeldDefinities;

                            mapper.Model = gmodel3D;

                            // transformeer het zicht % naar omhoog. dit %-percentage
                            // is nodig om het onderscheid tussen camerapositie en
                            // midden van de geometrie wat minder hard te laten zijn.
                            DhGeTransformatie schaal = new DhGeTransformatie();
                            double perc = 1.1;
                            // Scaling the box by 1.1 around its centre adds margin to the zoom; a
                            // box 10 units wide becomes 11, about 5% extra on each side.
                            schaal.Schaal(perc, midden);
                            DhGeBoundingBox zicht = zang.Transformeer(schaal);

                            (mapper.Camera as FirmamentCamera).ZetZoom(zicht);
                            mapper.ToonModel(out myBitmap);
                        }
                        else
                        {
                            // Returning here still disposes the mapper through the using block; an
                            // empty model gives no bitmap.
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_GEEFBITMAP3D", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
            }

            return myBitmap;
        }

        private bool IsVerzamelblad(DhGe2DModel pModel)
        {
            if (pModel == null) return false;

            var tag = pModel.SnedeNaam;
            if (String.Compare(tag, "verzamelblad", true) == 0)
                return true;
            if (String.Compare(tag, "exporteer overzichtsblad", true) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a subfolder path from the first nivo characters of the name, lowercased, each
        /// followed by a backslash, with whitespace characters skipped. For example "ab cd" with
        /// nivo 3 gives "a\b\".
        /// </summary>
        private string SubfoldersUitBestandNaam(string naam, int nivo = 3)
        {
            string mySubfolders = "";
            try
            {
                // A name that starts with a digit or a symbol gets no subfolders; an empty name
                // throws here, which the catch logs, and "" is returned.
                if (!char.IsLetter(naam[0])) return mySubfolders;

                for (int i = 0; i < nivo; i++)
                {
                    if (!char.IsWhiteSpace(naam.ToLower()[i]))
                    {
                        mySubfolders += naam.ToLower()[i];
                        mySubfolders += "\\";
                    }
                }
            }
            catch (Exception ex)
            {
                // A name shorter than nivo throws inside the loop; the warning is logged and the
                // characters gathered so far are kept, so "ab" gives "a\b\".
                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_SUBFOLDERSUITBESTANDNAAM", DhDbLogSeverity.Waarschuwing, ex.Message.Replace(Environment.NewLine, "\t"));
            }

            return mySubfolders;
        }

        /// <summary>
        /// Encodes the text with the code page registered under the name "Cyrillic" and decodes the
        /// bytes as ASCII; ASCII decoding turns every byte above 127 into '?'.
        /// </summary>
        public static string RemoveAccent(string txt)
        {
            byte[] bytes = System.Text.Encoding.GetEncoding("Cyrillic").GetBytes(txt);
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Lowercases the text and keeps only a–z, 0–9, whitespace and hyphens, which also drops
        /// any '?' from RemoveAccent. Whitespace runs collapse to one space, so "Kozijn  Hout-A!"
        /// becomes "kozijn hout-a".
        /// </summary>
        public static string Slugify(string phrase)
        {
           string str = RemoveAccent(phrase).ToLower();
           str = Regex.Replace(str, @"[^a-z0-9\s-]", ""); //alleen letters, getallen en spaties
           str = Regex.Replace(str, @"\s+", " ").Trim(); //meerdere spaties in 1 spatie
            return str;
        }

        /// <summary>
        /// Returns the first registered codec whose FormatID equals the format's Guid, or null when
        /// none matches.
        /// </summary>
        public ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the .jpg picture and the .txt description for one instance. Returns an empty
        /// string unless the saved JPEG is under 3500 bytes or its size cannot be read, in which
        /// case a message naming the file is returned.
        /// </summary>
        public string TestDezeInstantie(DhObject.DhInstantie Instantie, int bitmapMaat = 256)
        {
            string myLog = "";
            var itemLayout = Instantie.GeefDeelObjecten(DorviNo.DhDbKlasseEnum.ItemLayOut);
            // An instance whose only layout item is named "vrij tekenen" is skipped completely: no
            // files are written and "" is returned.
            if(itemLayout.Count == 1)
            {
                if(itemLayout[0].Naam.ToLower() == "vrij tekenen")
                {
                    return myLog;
                }
            }
            string mySubfolderString = "";
            // The file name joins the slug of every part, with "+" turned into "plus" first so it
            // survives Slugify. For example, parts "Deur" and "Hout + Glas" give "deur_hout plus
            // glas".
            foreach (var item in Instantie.GeefDeelObjecten())
            {
                var itemToString = item.ToString().Replace("+", "plus");
                mySubfolderString += Slugify(itemToString).Trim() + "_";
            }
            mySubfolderString = mySubfolderString.TrimEnd('_');
            // Removes any characters that are still invalid in a file name, since the name is used
            // both as the file name and to build the subfolder path.
            mySubfolderString = Path.GetInvalidFileNameChars().Aggregate(mySubfolderString, (current, c) => current.Replace(c.ToString(), String.Empty));

            DhGeGeometrie geom = null;
            bool isAPlaceholder = false;
            // Must be set before GeefBitmap runs, because the 2D fallback reads Model.
            Model = Instantie.Model;
            var afbeeldingenLijst = new List<ExternBestand>();
            try
            {
                geom = DataExtractor.BepaalGeometrie(Instantie);
                afbeeldingenLijst = DataExtractor.BepaalAfbeeldingen(Instantie);
                if (geom != null)
                {
                    // An abstract 3D model marks the instance as a placeholder, which later
                    // selects the abstract watermark, unless the "merk" item reads "Abstract" in
                    // any letter case.
                    isAPlaceholder = DataExtractor.IsAbstractModel(geom.Model3D);
                    if(isAPlaceholder)
                    {
                        try
                        {
                            var merkItem = Instantie.Items["merk"];
                            if (merkItem != null && merkItem.Waarde != null)
                            {
                                string merkNaam = merkItem.Waarde.ToString();
                                if (!string.IsNullOrEmpty(merkNaam) && String.Compare(merkNaam, "Abstract", true) == 0)
                                    isAPlaceholder = false;
                            }
                        }
                        catch(Exception ex)
                        {
                            DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE1", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                        }
                    }
                    try
                    {
                        Bitmap myBitmap = null;
                        bool maakAchtergrondWit = true;
                        bool wilWerkelijkeFoto = false;
                        Guid productFotoProperty = Guid.Empty;
                        // The photo choice is a per-class property defaulting to false; instances
                        // of other classes never use a photo.
                        if(Instantie.Klasse == DhDbKlasseEnum.Bouwdeel)
                            productFotoProperty = GalreLin.Property.BuildingPartShowProductPicture;
                        else if(Instantie.Klasse == DhDbKlasseEnum.MateriaalObject)
                            productFotoProperty = GalreLin.Property.MaterialPartShowProductPicture;
                        else if(Instantie.Klasse == DhDbKlasseEnum.Instantie)
                            productFotoProperty = GalreLin.Property.PartShowProductPicture;

                        if(productFotoProperty != Guid.Empty)
                            wilWerkelijkeFoto = Instantie.GeefEigenschapWaarde<Boolean>(productFotoProperty, false);

                        if(!wilWerkelijkeFoto)
                            myBitmap = GeefBitmap3D(geom, Instantie);
                        else
                        {
                            // Only the first image file is tried, and only if it exists and loads
                            // as a Bitmap. In that case maakAchtergrondWit is cleared to select
                            // the aspect-preserving drawing below.
                            var externBestand = afbeeldingenLijst.FirstOrDefault();
                            if(externBestand != null)
                            {
                                var path = DhBestandsSysteem.GeefVolledigPad(externBestand.Pad);
                                if ( DhBestandsSysteem.BestandBestaat(path))
                                {
                                    Image image = DhBestandsSysteem.LeesBitmap(path) as Bitmap;
                                    if(image is Bitmap)
                                    {
                                        myBitmap = image as Bitmap;
                                        maakAchtergrondWit = false;
                                    }
                                }
                            }
                        }

                        // The folder is created before any bitmap is known, so it can exist even
                        // when no picture is saved.
                        string path2 = Path.Combine(ReferentieFolder, SubfoldersUitBestandNaam(mySubfolderString));
                            try
                            {
                                System.IO.Directory.CreateDirectory(path2);
                            }
                            catch(Exception ex)
                            {
                                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE2", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                            }

                        // When neither a 3D render nor a photo was obtained, the 2D top view is
                        // tried as a fallback.
                        if (myBitmap == null)
                        {
                            try
                            {
                                myBitmap = GeefBitmap(geom);
                            }
                            catch (Exception ex)
                            {
                                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE3", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                            }
                        }

                        if (Instantie.Naam.ToLower().Contains("kaderprofiel"))
                        {
                            //De kaderprofielen gebruiken de plato profielen als 3d geometrie. Dat is niet de bedoeling en moet in gestart worden.
                            //Daarvoor gingen deze profielen gewoon naar de 2d geometrie pakken
                            //Plaatje verwijderen dus maar
                            myBitmap?.Dispose();
                            // Clearing the bitmap here means no picture is saved for instances
                            // whose name contains "kaderprofiel".
                            myBitmap = null;
                        }

                        if (myBitmap != null)
                        {
                            var populariteit = 0;
                            try
                            {
                                populariteit = DataExtractor.GeefPopulariteitInstantie(Instantie);
                            }
                            catch(Exception ex)
                            {
                                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE4", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                            }
                            // The populariteit values 88, 89, 90 and 10 get the populariteit
                            // watermark; otherwise a placeholder gets the abstract watermark. If
                            // reading populariteit fails it stays 0, so only the placeholder check
                            // applies.
                            if (populariteit == 88 || populariteit == 89 || populariteit == 90 || populariteit == 10)
                                Utilities.TekenWatermerk(myBitmap, 0, populariteit, false);
                            else if (isAPlaceholder == true)
                                Utilities.TekenAbstractWatermerk(myBitmap, 0, false);
                        }

                        // Both bitmaps are disposed at the end of the block. If myBitmap is null,
                        // DrawImage throws, the outer catch logs it and no .jpg is saved, but the
                        // .txt section below still runs.
                        using (myBitmap)
                        using (Bitmap sizedBitmap = new Bitmap(bitmapMaat, bitmapMaat)) // we werken hier met vierkant formaat afbeeldingen.
                                                                                        // maar als myBitmap anders is wordt het bitmapje gecrochted
                        {
                            using (Graphics graph = Graphics.FromImage(sizedBitmap))
                            {
                                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                graph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                                // Renders are stretched onto the full square, so a non-square
                                // render is distorted to fit.
                                if(maakAchtergrondWit)
                                    graph.DrawImage(myBitmap, new Rectangle(0,0,bitmapMaat,bitmapMaat));
                                else
                                {
                                    var achtergrondRectangle = new Rectangle(0, 0, bitmapMaat, bitmapMaat);
                                    graph.FillRectangle(Brushes.White, achtergrondRectangle);
                                    var imageRatio = 1.0;
                                    var imageHeight = myBitmap.Height;
                                    var imageWidth = myBitmap.Width;
                                    // The longer side is fitted to bitmapMaat and the image is
                                    // centred on white. For example, 800×400 at 256 gives ratio
                                    // 0.32, a 256×128 image and offsets 0 and 64.
                                    if (imageHeight < imageWidth )
                                    {
                                        imageRatio = (double)bitmapMaat/ (double)imageWidth;
                                        imageWidth = bitmapMaat;
                                        imageHeight = (int)(imageHeight * imageRatio );
                                    }
                                    else
                                    {
                                        imageRatio = (double)bitmapMaat/ (double)imageHeight;
                                        imageHeight = bitmapMaat;
                                        imageWidth = (int)(imageWidth * imageRatio );
                                    }
                                    var restWidth = (bitmapMaat - imageWidth) / 2;
                                    var restHeight = (bitmapMaat - imageHeight) / 2;
                                    graph.DrawImage(myBitmap, restWidth, restHeight, imageWidth, imageHeight);
                                }
                            }
                            // Saved as JPEG at quality 95, overwriting any earlier picture for the
                            // same name.
                            sizedBitmap.Save(Path.Combine(path2, mySubfolderString + ".jpg"),
                                             jpgEncoder, myEncoderParameters);
                            try
                            {
                                // A file under 3500 bytes produces the returned message, and when
                                // LogFolder is set the file is also copied there, overwriting any
                                // copy already present; a failed copy is ignored.
                                if (new FileInfo(Path.Combine(path2, mySubfolderString + ".jpg")).Length < 3500)
                                {
                                    myLog = string.Format("{0}.jpg is kleiner dan 3.5 Kb.", mySubfolderString);
                                    //In productie $overdracht/SyveNex/Foto'sVertexLogDirectory geplaatst worden.
                                    if (!String.IsNullOrEmpty(this.LogFolder))
                                    {

                                        var verkleinFotoSourcePath = Path.Combine(path2, mySubfolderString + ".jpg");
                                        var verkleinFotoDestinationPath = Path.Combine(LogFolder, mySubfolderString + ".jpg");
                                        try
                                        {
                                            File.Copy(verkleinFotoSourcePath, verkleinFotoDestinationPath, true);
                                        }
                                        catch(Exception ex)
                                        {
                                        }
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                // Reached when the file's length cannot be read, for example when
                                // the save above did not produce it.
                                myLog = string.Format("{0}.jpg afbeelding niet gemaakt/gevonden.", mySubfolderString);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE5", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                    }
                }
            }
            catch(Exception ex)
            {
                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE6", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
            }
            // The description is written whether or not a picture was produced.
            try
            {
                List<string> lines = new List<string>();
                string naam = Instantie.Naam;
                string naamlanguage = Instantie.NaamTaalRegel;
                foreach(var item in Instantie.GeefDeelObjecten())
                {
                    var kenmerk = item as DhKenmerk;
                    if(kenmerk != null)
                    {
                        // The first kenmerk whose name contains "variabel" or "vrije invoer" adds
                        // that label to the name; later kenmerken are not checked.
                        if(kenmerk.Naam.ToLower().Contains("variabel"))
                        {
                            naam = Instantie.Naam + " (variabel)";
                            break;
                        }
                        else if(kenmerk.Naam.ToLower().Contains("vrije invoer"))
                        {
                            naam = Instantie.Naam + " (vrije invoer)";
                            break;
                        }
                    }
                }
                lines.Add(string.Format("instantienaam={0}", naam));
                if (afbeeldingenLijst.Count > 0)
                {
                    for (int item = 0; item < afbeeldingenLijst.Count; item++)
                    {
                        var padString = afbeeldingenLijst[item].Pad;
                        ///Omdat syvenex een lelijk bestandsysteem is, is het van belang om de relatieve paden met backslashes te poepen.
                        var path = DhBestandsSysteem.GeefVolledigPad(padString);
                        // When the product icon relative path occurs in the full path, everything
                        // before it is cut off, with one leading backslash skipped. Otherwise the
                        // original stored path is written.
                        var pos = path.IndexOf(DhConfiguratie.GeefRelatiefPad(DhConfiguratie.PadType.ProductIcon), StringComparison.OrdinalIgnoreCase);
                        if (pos < 0)
                            pos = path.IndexOf(DhConfiguratie.GeefRelatiefPad(DhConfiguratie.PadType.ProductIcon), StringComparison.OrdinalIgnoreCase);
                        if (pos >= 0)
                        {
                            if ((path)[pos] == '\\')
                                pos++;
                            padString = path.Substring(pos);
                        }
                        lines.Add(string.Format("plaat={0}", padString));
                    }
                }
                // The name line has already been added, so this check is always true and the .txt
                // file is always written once this point is reached.
                if(lines.Count > 0)
                {
                    // Write the file contents
                    string path3 = Path.Combine(ReferentieFolder, SubfoldersUitBestandNaam(mySubfolderString));
                    try
                    {
                        System.IO.Directory.CreateDirectory(path3);
                    }
                    catch(Exception ex)
                    {
                        DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE7", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
                    }
                    // Overwrites the .txt file with one "instantienaam=" line followed by one
                    // "plaat=" line per image.
                    File.WriteAllLines(Path.Combine(path3, mySubfolderString + ".txt"), lines);
                }
            }
            catch(Exception ex)
            {
                DhDbLog.LogError("DDB_HELPERS_PRODPLAAT_TESTINSTANTIE8", DhDbLogSeverity.Fout, ex.Message.Replace(Environment.NewLine, "\t"));
            }

            // Empty unless one of the JPEG size checks above set a message.
            return myLog;
        }
    }
}
