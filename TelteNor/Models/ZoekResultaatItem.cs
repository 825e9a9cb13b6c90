/*
 * Base for every search-result tile, holding a name, the company, a variant count and two
 * candidate thumbnails, each as image bytes and as a file path. The static Plaatje3dEerst switch
 * decides whether the 3D thumbnail or the product thumbnail comes first. Thumbnail and
 * AlternateThumbnail pick opposite images from that switch, and AlternateThumbnailRelatiefPad
 * follows AlternateThumbnail's order for paths. Relative paths are derived from the absolute paths
 * against the current search session's warehouse folder and cached once derived. Subclasses supply
 * the command name, the links and whether comparing is offered.
 */
using System;
using System.IO;
using System.Linq;
using TelteNor.Helpers;
using DorviNo;

namespace TelteNor.Models
{
    public abstract class ZoekResultaatItem
    {
        private string mThumbnailProductRelatiefPad;
        private string mThumbnail3DRelatievePad;

        /// <summary>
        /// Static, so one setting governs the image order for every result object in the process.
        /// </summary>
        public static bool Plaatje3dEerst { get; set; }

        public abstract string Opdracht { get; }

        public abstract bool ToonVergelijken { get; }

        public abstract string HRef { get; }

        public abstract string HRefOffline { get; }

        public ZoekResultaatItem()
        {
            AantalVarianten = string.Empty;
            Bedrijf = string.Empty;
        }

        /// <summary>
        /// Copies references, so the copy shares the image byte arrays with its source; the cached
        /// relative paths are not copied and are derived again on first read.
        /// </summary>
        public ZoekResultaatItem(ZoekResultaatItem bron)
        {
            Thumbnail3DPad = bron.Thumbnail3DPad;
            ThumbnailProductPad = bron.ThumbnailProductPad;
            BedrijfsLogoPadVirtueel = bron.BedrijfsLogoPadVirtueel;

            Thumbnail3D = bron.Thumbnail3D;
            ThumbnailProduct = bron.ThumbnailProduct;
            BedrijfsLogo = bron.BedrijfsLogo;

            this.Naam = bron.Naam;
            this.Plaatje = bron.Plaatje;
            this.AantalVarianten = bron.AantalVarianten;
            this.Bedrijf = bron.Bedrijf;
        }

        public bool HeeftThumbnail3D
        {
            // Checks the chosen Thumbnail bytes or the 3D path, so it is also true when only a
            // product image exists.
            get { return Thumbnail != null || Thumbnail3DPad != null; }
        }

        public bool HeeftBedrijfsLogo
        {
            get { return BedrijfsLogo != null || BedrijfsLogoPadVirtueel != null; }
        }

        private bool PlaatjeEerst()
        {
            return Plaatje3dEerst;
        }

        public string AlternateThumbnailRelatiefPad
        {
            get
            {
                // When the 3D image is not shown first, a 3D path wins; otherwise the product path
                // is used, falling back to the 3D path when the product path is empty.
                if (!PlaatjeEerst() && !string.IsNullOrEmpty(Thumbnail3DRelatiefPad))
                {
                    return Thumbnail3DRelatiefPad;
                }
                return string.IsNullOrEmpty(ThumbnailProductRelatiefPad) && !string.IsNullOrEmpty(Thumbnail3DRelatiefPad)
                            ? Thumbnail3DRelatiefPad
                            : ThumbnailProductRelatiefPad;
            }
        }

        public string ThumbnailProductRelatiefPad
        {
            get
            {
                if (!string.IsNullOrEmpty(mThumbnailProductRelatiefPad))
                {
                    return mThumbnailProductRelatiefPad;
                }

                // A null or empty absolute path is returned as it is, so callers get null or empty
                // rather than an error.
                if (string.IsNullOrEmpty(ThumbnailProductPad))
                {
                    return ThumbnailProductPad;
                }

                // The comparison is done in lower case, and the cached result stays lower case.
                var sessieFolder = SessieHelper.ZoekSessie.MagazijnFolder.ToLower();
                var folder = ThumbnailProductPad.ToLower();
                if (folder.StartsWith(sessieFolder))
                {
                    // The cut starts at the last separator of the warehouse folder and keeps its
                    // final folder name; e.g. warehouse "C:\Data\Magazijn" and path
                    // "C:\Data\Magazijn\Deur\a.png" give "/magazijn/deur/a.png", while a warehouse
                    // ending in "\" gives "/deur/a.png".
                    var pos = sessieFolder.LastIndexOf(Path.DirectorySeparatorChar);
                    mThumbnailProductRelatiefPad = folder.Substring(pos).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                }
                else
                {
                    // A failure is not cached, so every later read logs again and returns empty.
                    DhDbLog.LogError("BCBPLAAT_ZOEKRESITEM_THUMBPRODRELPAD", DhDbLogSeverity.Normal, "Kan '" + folder + "' niet relatief maken op basis van magazijnpad '" + sessieFolder + "'");
                    return string.Empty;
                }
                return mThumbnailProductRelatiefPad;
            }
        }

        public string Thumbnail3DRelatiefPad
        {
            get
            {
                if (!string.IsNullOrEmpty(mThumbnail3DRelatievePad))
                {
                    return mThumbnail3DRelatievePad;
                }

                if (string.IsNullOrEmpty(Thumbnail3DPad))
                {
                    return Thumbnail3DPad;
                }

                // Same derivation as ThumbnailProductRelatiefPad, with its own cache field.
                var sessieFolder = SessieHelper.ZoekSessie.MagazijnFolder.ToLower();
                var folder = Thumbnail3DPad.ToLower();
                if (folder.StartsWith(sessieFolder))
                {
                    var pos = sessieFolder.LastIndexOf(Path.DirectorySeparatorChar);
                    mThumbnail3DRelatievePad = folder.Substring(pos).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                }
                else
                {
                    DhDbLog.LogError("BCBPLAAT_ZOEKRESITEM_THUMB3DRELPAD", DhDbLogSeverity.Normal, "Kan '" + folder + "' niet relatief maken op basis van magazijnpad '" + sessieFolder + "'");
                    return string.Empty;
                }

                return mThumbnail3DRelatievePad;
            }
        }

        public byte[] Thumbnail
        {
            get
            {
                try
                {

                    // With 3D-first set, the 3D bytes win when present; otherwise the product
                    // bytes are returned, or the 3D bytes when there is no product image, and null
                    // when neither is set.
                    if (PlaatjeEerst() && Thumbnail3D != null)
                    {
                        return Thumbnail3D;
                    }
                    if (ThumbnailProduct == null && Thumbnail3D != null)
                    {
                        return Thumbnail3D;
                    }
                    return ThumbnailProduct;
                }
                catch (Exception)
                {
                    // This fallback branch prefers the 3D bytes and otherwise returns the product
                    // bytes.
                    if (Thumbnail3D != null)
                    {
                        return Thumbnail3D;
                    }
                    if (ThumbnailProduct == null && Thumbnail3D != null)
                    {
                        return Thumbnail3D;
                    }
                    return ThumbnailProduct;
                }
            }
        }

        public byte[] AlternateThumbnail
        {
            get
            {
                // Opposite order to Thumbnail: here the 3D image comes first when the switch is
                // off.
                if (!PlaatjeEerst() && Thumbnail3D != null)
                {
                    return Thumbnail3D;
                }
                if (ThumbnailProduct == null && Thumbnail3D != null)
                {
                    return Thumbnail3D;
                }
                return ThumbnailProduct;
            }
        }

        public string ThumbnailProductPad
        {
            get;
            set;
        }

        public string Thumbnail3DPad
        {
            get;
            set;
        }

        public string BedrijfsLogoPadVirtueel
        {
            get;
            set;
        }

        public byte[] ThumbnailProduct
        {
            get;
            set;
        }

        public byte[] Thumbnail3D
        {
            get;
            set;
        }

        public byte[] BedrijfsLogo
        {
            get;
            set;
        }

        public virtual string Naam
        {
            get;
            set;
        }

        public virtual string VolledigeNaam
        {
            get;
            set;
        }

        public string NaamZonderBedrijf
        {
            // Keeps the text after the last hyphen, e.g. "Acme - Binnendeur" gives "Binnendeur"; a
            // name without a hyphen comes back trimmed, and Naam must not be null.
            get { return Naam.Split('-').Last().Trim(); }
        }

        public string Plaatje
        {
            get;
            set;
        }

        public string Bedrijf
        {
            get;
            set;
        }

        public string AantalVarianten
        {
            get;
            set;
        }
    }
}
