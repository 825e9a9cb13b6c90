/*
 * Holds the colors used to draw a frame design and its views, and turns them into drawing styles
 * on demand. The colors are fixed once the object is built, because the class has only getters.
 * The usual source is Default, which calls the private constructor with a full palette; the public
 * constructor leaves every color Color.Empty. Each TekenStijl property builds its DhGeTekenStijl
 * on first read from the current colors, caches it in its own field and returns that same object
 * after that, so a change a caller makes to a returned style is seen by every later reader of that
 * instance.
 */
using DhGeometrie;
using System.Drawing;

namespace TelroRix
{
    public class DhKozijnKleurSchema
    {
        /// <summary>
        /// Every color starts as Color.Empty, so an instance made with the public constructor
        /// reports empty colors and has no palette to fall back on.
        /// </summary>
        private Color cProfielSnedeAchtergrond=Color.Empty;
        private Color cKleurKozijnSegmentAchtergrond=Color.Empty;
        private Color cKleurKozijnSegmentSchematisch=Color.Empty;
        private Color cKleurKozijnSegmentSelectie=Color.Empty;
        private Color cKleurontwerpAchtergrond=Color.Empty;
        private Color cKleur2DontwerpVlak=Color.Empty;
        private Color cKleur2DontwerpLijn=Color.Empty;
        private Color cKleur2DaanzichtVulling=Color.Empty;
        private Color cKleur2DaanzichtDeur=Color.Empty;
        private Color cKleur2DaanzichtRooster=Color.Empty;
        private Color cKleur2DaanzichtProfiel=Color.Empty;
        private Color cKleur2DaanzichtProfielVleugel=Color.Empty;
        private Color cKleur2DaanzichtProfielStolp=Color.Empty;
        private Color cKleurSelectie=Color.Empty;
        /// <summary>
        /// Hole outline color. The private constructor sets it itself rather than taking it as an
        /// argument. Only TekenStijlGatOmlijning reads it, because it has no color getter of its
        /// own.
        /// </summary>
        private Color cKleurGat=Color.Empty;
        private Color cKleurSnedeAanduidingLijnHor=Color.Empty;
        private Color cKleurSnedeAanduidingLijnVer=Color.Empty;
        private Color cKleurSnedeAanduidingLijnActief = Color.Empty;
        private Color cKleurSnedeAanduidingVlak=Color.Empty;

        /// <summary>
        /// Style cache: each field stays null until its property is first read, and then holds the
        /// style built from the colors at that moment.
        /// </summary>
        private DhGeTekenStijl mTekenstijlAanzichtVullingTrans;
        private DhGeTekenStijl mTekenstijlAanzichtVullingDicht;
        private DhGeTekenStijl mTekenstijlAanzichtProfiel;
        private DhGeTekenStijl mTekenstijlAanzichtProfielVleugel;
        private DhGeTekenStijl mTekenstijlAanzichtProfielStolp;
        private DhGeTekenStijl mTekenstijlAanzichtRooster;
        private DhGeTekenStijl mTekenstijlGridVlak;
        private DhGeTekenStijl mTekenstijlGridVlakOmlijning;
        private DhGeTekenStijl mTekenstijlAanzichtBeglazing;
        private DhGeTekenStijl mTekenStijlGatOmlijning;
        private DhGeTekenStijl mTekenStijlSnede3DHor;
        private DhGeTekenStijl mTekenStijlSnede3DVer;
        private DhGeTekenStijl mTekenStijlSnede3DActief;
        private DhGeTekenStijl mTekenStijlSnede2DHor;
        private DhGeTekenStijl mTekenStijlSnede2DVer;

        /// <summary>
        /// Leaves every color Color.Empty, so any style built from this instance uses Color.Empty
        /// for both fill and line.
        /// </summary>
        public DhKozijnKleurSchema()
	    {
	    }

        /// <summary>
        /// The arguments go to the fields in order, with two name shifts: aanzichtVullingTrans
        /// fills the Vulling field and aanzichtVullingDicht fills the Deur field. The hole color is
        /// not among the arguments.
        /// </summary>
        private DhKozijnKleurSchema(Color achtergrondProfielSnede, Color segmentAchtergrond, Color segmentSchematisch,
            Color segmentSelectie, Color ontwerpAchtergrond,
            Color ontwerpVlak, Color ontwerpLijn, Color aanzichtVullingTrans, Color aanzichtVullingDicht, Color aanzichtRooster,
            Color aanzichtProfiel, Color aanzichtProfielVleugel, Color aanzichtProfielStolp, Color selectie, Color snedeAanduidingLijnHor,
            Color snedeAanduidingLijnVer, Color snedeAanduidingLijnActief, Color snedeAanduidingVlak )
        {
            cProfielSnedeAchtergrond = achtergrondProfielSnede;
            cKleurKozijnSegmentAchtergrond = segmentAchtergrond;
            cKleurKozijnSegmentSchematisch = segmentSchematisch;
            cKleurKozijnSegmentSelectie = segmentSelectie;
            cKleurontwerpAchtergrond = ontwerpAchtergrond;
            cKleur2DontwerpVlak = ontwerpVlak;
            cKleur2DontwerpLijn = ontwerpLijn;
            cKleur2DaanzichtVulling = aanzichtVullingTrans;
            cKleur2DaanzichtDeur = aanzichtVullingDicht;
            cKleur2DaanzichtRooster = aanzichtRooster;
            cKleur2DaanzichtProfiel = aanzichtProfiel;
            cKleur2DaanzichtProfielVleugel = aanzichtProfielVleugel;
            cKleur2DaanzichtProfielStolp = aanzichtProfielStolp;
            cKleurSelectie = selectie;
            // Fixed hole color (R 0, G 0, B 127), the same in every schema this constructor
            // builds.
            cKleurGat = Color.FromArgb(0, 0, 127);
            cKleurSnedeAanduidingLijnHor = snedeAanduidingLijnHor;
            cKleurSnedeAanduidingLijnVer = snedeAanduidingLijnVer;
            cKleurSnedeAanduidingVlak = snedeAanduidingVlak;
            cKleurSnedeAanduidingLijnActief = snedeAanduidingLijnActief;
        }

        /// <summary>
        /// Copies all nineteen colors, the hole color included, but none of the cached styles. The
        /// copy builds its own styles from the copied colors when they are first read.
        /// </summary>
        private DhKozijnKleurSchema(DhKozijnKleurSchema bron)
        {
            cKleur2DaanzichtDeur = bron.cKleur2DaanzichtDeur;
            cKleur2DaanzichtProfiel = bron.cKleur2DaanzichtProfiel;
            cKleur2DaanzichtProfielStolp = bron.cKleur2DaanzichtProfielStolp;
            cKleur2DaanzichtProfielVleugel = bron.cKleur2DaanzichtProfielVleugel;
            cKleur2DaanzichtRooster = bron.cKleur2DaanzichtRooster;
            cKleur2DaanzichtVulling = bron.cKleur2DaanzichtVulling;
            cKleur2DontwerpLijn = bron.cKleur2DontwerpLijn;
            cKleur2DontwerpVlak = bron.cKleur2DontwerpVlak;
            cKleurGat = bron.cKleurGat;
            cKleurKozijnSegmentAchtergrond = bron.cKleurKozijnSegmentAchtergrond;
            cKleurKozijnSegmentSchematisch = bron.cKleurKozijnSegmentSchematisch;
            cKleurKozijnSegmentSelectie = bron.cKleurKozijnSegmentSelectie;
            cKleurontwerpAchtergrond = bron.cKleurontwerpAchtergrond;
            cKleurSelectie = bron.cKleurSelectie;
            cKleurSnedeAanduidingLijnActief = bron.cKleurSnedeAanduidingLijnActief;
            cKleurSnedeAanduidingLijnHor = bron.cKleurSnedeAanduidingLijnHor;
            cKleurSnedeAanduidingLijnVer = bron.cKleurSnedeAanduidingLijnVer;
            cKleurSnedeAanduidingVlak = bron.cKleurSnedeAanduidingVlak;
            cProfielSnedeAchtergrond = bron.cProfielSnedeAchtergrond;
        }


        /// <summary>
        /// Plain color getters that return the stored values and never touch the style cache.
        /// </summary>
        public Color KleurAanzichtVullingTransparant
        {
            get { return cKleur2DaanzichtVulling; }
        }
        /// <summary>
        /// Backed by the Deur field, which the constructor fills from its aanzichtVullingDicht
        /// argument.
        /// </summary>
        public Color KleurAanzichtVullingDicht
        {
            get { return cKleur2DaanzichtDeur; }
        }
        public Color KleurAanzichtProfiel
        {
            get { return cKleur2DaanzichtProfiel; }
        }
        public Color KleurAanzichtProfielStolp
        {
            get { return cKleur2DaanzichtProfielStolp; }
        }
        public Color KleurAanzichtProfielVleugel
        {
            get { return cKleur2DaanzichtProfielVleugel; }
        }
        public Color KleurAanzichtRooster
        {
            get { return cKleur2DaanzichtRooster; }
        }
        /// <summary>
        /// KleurSegmentMuur returns the segment background field, DarkGray in Default.
        /// </summary>
        public Color KleurSegmentMuur { get { return cKleurKozijnSegmentAchtergrond; } }
        public Color KleurSegmentSchematisch { get { return cKleurKozijnSegmentSchematisch; } }
        public Color KleurSegmentSelectie { get { return cKleurKozijnSegmentSelectie; } }
        public Color KleurSelectie
        {
            get { return cKleurSelectie; }
        }
   
        /// <summary>
        /// Returns the first constructor argument, White in Default.
        /// </summary>
        public Color KleurSnedeAchtergrond
        {
            get { return cProfielSnedeAchtergrond; }
        }
        /// <summary>
        /// Returns the design background. Default gives the same value, (241, 238, 235), to the
        /// grid plane color, so grid fills blend into the background.
        /// </summary>
        public Color KleurViewerAchtergrond { get { return cKleurontwerpAchtergrond; } }
        public Color SnedeAanduidingLijnHorizontaal
        {
            get { return cKleurSnedeAanduidingLijnHor; }
        }
        public Color SnedeAanduidingLijnVerticaal
        {
            get { return cKleurSnedeAanduidingLijnVer; }
        }
        /// <summary>
        /// Fill color of the section indicator plane. In Default it is FromArgb(50, 255, 255, 255):
        /// white with alpha 50 out of 255, so the plane stays mostly see-through.
        /// </summary>
        public Color SnedeAanduidingVlak
        {
            get { return cKleurSnedeAanduidingVlak; }
        }
        #region tekenstijlen
        /// <summary>
        /// Fill-only style with one DhGeVlakMassief in the Vulling color and a DhGeSchaalSet(true).
        /// No line style is added.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtVullingTransparant
        {
            get
            {
                // This null check means the style is built once per instance. Later reads return
                // the cached object, including any changes made to it.
                if (mTekenstijlAanzichtVullingTrans == null)
                {
                    mTekenstijlAanzichtVullingTrans = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtVulling, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtVullingTrans.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtVullingTrans;
            }
        }
        /// <summary>
        /// Same pattern as the transparent filling but with the Deur color. In Default that is
        /// (142, 142, 142), against (189, 201, 213) for the transparent filling.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtVullingDicht
        {
            get
            {
                if (mTekenstijlAanzichtVullingDicht == null)
                {
                    mTekenstijlAanzichtVullingDicht = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtDeur, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtVullingDicht.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtVullingDicht;
            }
        }
        /// <summary>
        /// Fill-only style in the profile color, White in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtProfiel
        {
            get
            {
                if (mTekenstijlAanzichtProfiel == null)
                {
                    mTekenstijlAanzichtProfiel = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtProfiel, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtProfiel.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtProfiel;
            }
        }
        /// <summary>
        /// Uses the same profile color as TekenStijlAanzichtProfiel, but passes
        /// DhGeSchaalSet(false) instead of true and has its own cache field, so the two are
        /// separate objects.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtProfielBeglazing
        {
            get
            {
                if (mTekenstijlAanzichtBeglazing == null)
                {
                    mTekenstijlAanzichtBeglazing = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtProfiel, new DhGeSchaalSet(false));
                    mTekenstijlAanzichtBeglazing.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtBeglazing;
            }
        }
        /// <summary>
        /// Fill-only style in the Vleugel profile color, (97, 99, 107) in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtProfielVleugel
        {
            get
            {
                if (mTekenstijlAanzichtProfielVleugel == null)
                {
                    mTekenstijlAanzichtProfielVleugel = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtProfielVleugel, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtProfielVleugel.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtProfielVleugel;
            }
        }
        /// <summary>
        /// Fill-only style in the Stolp profile color, (140, 143, 153) in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtProfielStolp
        {
            get
            {
                if (mTekenstijlAanzichtProfielStolp == null)
                {
                    mTekenstijlAanzichtProfielStolp = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtProfielStolp, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtProfielStolp.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtProfielStolp;
            }
        }
        /// <summary>
        /// Fill-only style in the Rooster color, (216, 216, 216) in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlAanzichtRooster
        {
            get
            {
                if (mTekenstijlAanzichtRooster == null)
                {
                    mTekenstijlAanzichtRooster = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DaanzichtRooster, new DhGeSchaalSet(true));
                    mTekenstijlAanzichtRooster.VlakStijl.Add(vlakstijl);
                }
                return mTekenstijlAanzichtRooster;
            }
        }
        /// <summary>
        /// Combines a fill in the grid plane color with a dashed line in the design line color (Red
        /// in Default), both using DhGeSchaalSet(true).
        /// </summary>
        public DhGeTekenStijl TekenStijlGridVlak
        {
            get
            {
                if (mTekenstijlGridVlak == null)
                {

                    mTekenstijlGridVlak = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleur2DontwerpVlak, new DhGeSchaalSet(true));
                    mTekenstijlGridVlak.VlakStijl.Add(vlakstijl);
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleur2DontwerpLijn, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenstijlGridVlak.LijnStijl.Add(lijnstijl);
                }
                return mTekenstijlGridVlak;
            }
        }
        /// <summary>
        /// Outline only: the same dashed design-line setup as TekenStijlGridVlak, without the fill.
        /// It is built as a separate object, so changing one style does not change the other.
        /// </summary>
        public DhGeTekenStijl TekenStijlGridVlakOmlijning
        {
            get
            {
                if (mTekenstijlGridVlakOmlijning == null)
                {
                    mTekenstijlGridVlakOmlijning = new DhGeTekenStijl();
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleur2DontwerpLijn, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenstijlGridVlakOmlijning.LijnStijl.Add(lijnstijl);
                }
                return mTekenstijlGridVlakOmlijning;
            }
            
        }
        /// <summary>
        /// Dashed outline in the fixed hole color. This is the only place cKleurGat is read.
        /// </summary>
        public DhGeTekenStijl TekenStijlGatOmlijning
        {
            get
            {
                if (mTekenStijlGatOmlijning == null)
                {
                    mTekenStijlGatOmlijning = new DhGeTekenStijl();
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurGat, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenStijlGatOmlijning.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlGatOmlijning;
            }

        }
        /// <summary>
        /// Horizontal 3D section indicator: the shared indicator plane fill plus a dashed line in
        /// the horizontal line color, (128, 0, 0) in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlSnedeAanduiding3DHorizontaal
        {
            get
            {
                if (mTekenStijlSnede3DHor == null)
                {
                    mTekenStijlSnede3DHor = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleurSnedeAanduidingVlak, new DhGeSchaalSet(true));
                    mTekenStijlSnede3DHor.VlakStijl.Add(vlakstijl);
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurSnedeAanduidingLijnHor, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenStijlSnede3DHor.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlSnede3DHor;
            }

        }
        /// <summary>
        /// Same as the horizontal 3D style except for the line color, which is the vertical one,
        /// (0, 0, 128) in Default.
        /// </summary>
        public DhGeTekenStijl TekenStijlSnedeAanduiding3DVerticaal
        {
            get
            {
                if (mTekenStijlSnede3DVer == null)
                {
                    mTekenStijlSnede3DVer = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleurSnedeAanduidingVlak, new DhGeSchaalSet(true));
                    mTekenStijlSnede3DVer.VlakStijl.Add(vlakstijl);
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurSnedeAanduidingLijnVer, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenStijlSnede3DVer.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlSnede3DVer;
            }

        }
        /// <summary>
        /// Active 3D indicator: the same plane fill, but a solid line in the active color with
        /// Dikte set to 0.5. The other indicator styles keep a dashed line and leave Dikte as
        /// DhGeSchaalLijnStijl sets it.
        /// </summary>
        public DhGeTekenStijl TekenStijlSnedeAanduiding3DActief
        {
            get
            {
                if (mTekenStijlSnede3DActief == null)
                {
                    mTekenStijlSnede3DActief = new DhGeTekenStijl();
                    DhGeSchaalVlakStijl vlakstijl = new DhGeVlakMassief(cKleurSnedeAanduidingVlak, new DhGeSchaalSet(true));
                    mTekenStijlSnede3DActief.VlakStijl.Add(vlakstijl);
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurSnedeAanduidingLijnActief, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid;
                    lijnstijl.Dikte = 0.5;
                    mTekenStijlSnede3DActief.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlSnede3DActief;
            }

        }
        /// <summary>
        /// The 2D indicators are line-only: a dashed line in the horizontal or vertical color, with
        /// no plane fill.
        /// </summary>
        public DhGeTekenStijl TekenStijlSnedeAanduiding2DHorizontaal
        {
            get
            {
                if (mTekenStijlSnede2DHor == null)
                {
                    mTekenStijlSnede2DHor = new DhGeTekenStijl();
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurSnedeAanduidingLijnHor, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenStijlSnede2DHor.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlSnede2DHor;
            }
        }
        /// <summary>
        /// Vertical counterpart of the 2D horizontal style, differing only in the line color.
        /// </summary>
        public DhGeTekenStijl TekenStijlSnedeAanduiding2DVerticaal
        {
            get
            {
                if (mTekenStijlSnede2DVer == null)
                {
                    mTekenStijlSnede2DVer = new DhGeTekenStijl();
                    DhGeSchaalLijnStijl lijnstijl = new DhGeSchaalLijnStijl(cKleurSnedeAanduidingLijnVer, new DhGeSchaalSet(true));
                    lijnstijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                    mTekenStijlSnede2DVer.LijnStijl.Add(lijnstijl);
                }
                return mTekenStijlSnede2DVer;
            }
        }

        #endregion
        
        /// <summary>
        /// Returns a new instance on every read, so each caller gets its own style cache. The
        /// arguments follow the private constructor's order. For example, the fourteenth, (250,
        /// 116, 4), becomes the selection color and is repeated as the active section line color.
        /// </summary>
        public static DhKozijnKleurSchema Default
        {
            get
            {
                return new DhKozijnKleurSchema(Color.White, Color.DarkGray, Color.White, Color.Blue, Color.FromArgb(241, 238, 235),
                                   Color.FromArgb(241, 238, 235), Color.Red, Color.FromArgb(189, 201, 213),
                                   Color.FromArgb(142, 142, 142), Color.FromArgb(216, 216, 216), Color.White,
                                   Color.FromArgb(97, 99, 107), Color.FromArgb(140, 143, 153), Color.FromArgb(250, 116, 4),
                                    Color.FromArgb(128, 0, 0), Color.FromArgb(0, 0, 128),Color.FromArgb(250, 116, 4),
                                   Color.FromArgb(50, 255, 255, 255));
            }
        }

    }
}
