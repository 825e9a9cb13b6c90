/*
 * Builds and draws a 2D image of one or more models into a GDI+ Bitmap, at the current viewport
 * size, zoom and offset. Most properties pass straight through to one of two collaborators.
 * Afbeeldingen holds the models, colours, filters and drawing. Diensten holds the viewport size,
 * zoom, centre and the model-to-viewport conversion, and is built on top of the Afbeeldingen
 * instance. A drawing call first refreshes Afbeeldingen with the viewport rectangle, scale factor
 * and current selection, then draws the optional axes and the model. The selection set is shared
 * state: callers can replace it, and it is emptied whenever Afbeeldingen reports a model change.
 */
using Afbeelden2D;
using DhGeometrie;
using FenleRex;
using EvviFen;
using static FenleRex.Debug;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;

namespace Dh2DMapper;

/// <summary>
/// Klasse die het beeld opbouwt. De resulterende Bitmap wordt in andere afmetingen getoond, 
/// waarbij een deel afgesneden kan worden. 
/// </summary>
[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "we houden naamgeving van de library aan")]
public class Dh2DMapper : IFenleRexMapperViewer2D, IDisposable
{

    /// <inheritdoc/>
    public int Breedte
    {
        get => mViewportDiensten.Breedte;
        set
        {
            // The conversion is recalculated before Ververs so the refresh uses the new viewport
            // rectangle and scale factor, not those of the old width.
            mViewportDiensten.Breedte = value;
            mViewportDiensten.BerekenConversie();
            Ververs();
        }
    }
    /// <inheritdoc/>
    public int Hoogte
    {
        get => mViewportDiensten.Hoogte;
        set
        {
            mViewportDiensten.Hoogte = value;
            mViewportDiensten.BerekenConversie();
            Ververs();
        }
    }
    private PixelFormat mPixelFormaat = PixelFormat.Format24bppRgb;
    /// <inheritdoc/>
    public PixelFormat PixelFormaat
    {
        get => mPixelFormaat;
        set
        {
            // Only these four formats are accepted; any other value is silently ignored and the
            // previous format, 24bpp RGB by default, stays in effect.
            if (value == PixelFormat.Format16bppRgb555 || value == PixelFormat.Format16bppRgb565 || value == PixelFormat.Format24bppRgb || value == PixelFormat.Format32bppRgb)
            {
                mPixelFormaat = value;
            }
        }
    }

    /// <inheritdoc/>
    public ICollection<DhGeElement>? Model
    {
        get
        {
            // Only the first entry of Modellen is exposed here; further models added through
            // Modellen are not visible through this property.
            if (mModelAfbeeldingen.Modellen.Count > 0) // hergebruik het eerste model.
            {
#pragma warning disable CS8603 // Mogelijke null-retourwaarde
                return mModelAfbeeldingen.Modellen[0].Model;
#pragma warning restore CS8603 // Mogelijke null-retourwaarde
            }

            return null;
        }

        set
        {
            // Null or an empty collection removes only the first model; other entries stay, and
            // with no models at all nothing happens.
            if (value == null || value.Count == 0)
            {
                if (mModelAfbeeldingen.Modellen.Count > 0) // verwijder dit model. Wat er dan ook aanwezig is....
                {
                    mModelAfbeeldingen.Modellen.RemoveAt(0);
                }
            }
            else
            {
                // A DhGe2DModel goes to its own DeelModel constructor; any other collection of
                // elements uses the general one.
                var wzModel = value is DhGe2DModel castvalue ? new DeelModel(castvalue) : new DeelModel(value);

                // The first slot is overwritten rather than appended to, so repeated assignments
                // keep a single model in that position.
                if (mModelAfbeeldingen.Modellen.Count > 0) // hergebruik het eerste model.
                {
                    mModelAfbeeldingen.Modellen[0] = wzModel;
                }
                else
                {
                    mModelAfbeeldingen.Modellen.Add(wzModel);
                }
            }
        }
    }

    /// <inheritdoc/>
    public INonNullList<DeelModel> Modellen => mModelAfbeeldingen.Modellen;
    /// <inheritdoc/>
    public DhGeDefinities AfbeeldDefinities
    {
        get => mModelAfbeeldingen.AfbeeldDefinities;
        set => mModelAfbeeldingen.AfbeeldDefinities = value;
    }
    /// <inheritdoc/>
    public int Schaal
    {
        get => mModelAfbeeldingen.Schaal;
        set => mModelAfbeeldingen.Schaal = value;
    }
    /// <inheritdoc/>
    public DhGeLaag[] Lagen
    {
        get => mModelAfbeeldingen.Lagen;
        set => mModelAfbeeldingen.Lagen = value;
    }
    /// <inheritdoc/>
    public bool LagenOmgekeerd
    {
        get => mModelAfbeeldingen.LagenOmgekeerd;
        set => mModelAfbeeldingen.LagenOmgekeerd = value;
    }

    /// <inheritdoc/>
    public string[] Paden
    {
        get => mModelAfbeeldingen.Paden;
        set => mModelAfbeeldingen.Paden = value;
    }

    /// <inheritdoc/>
    public DhGeObjectIds Selectie
    {
        get => GeefSelectie();
        set => ZetSelectie(value);
    }

    /// <inheritdoc/>
    public double Zoom
    {
        // Zoom and Centrum change only Diensten and do not call Ververs; the images are refreshed
        // at the next ToonModel call.
        get => mViewportDiensten.GeefZoom();
        set => mViewportDiensten.ZetZoom(value);
    }

    /// <inheritdoc/>
    public DhGePunt Centrum
    {
        get => mViewportDiensten.GeefCentrum();
        set => mViewportDiensten.ZetCentrum(value);
    }

    /// <summary>
    /// Current selection, passed to every Ververs call; ZetSelectie replaces it and
    /// OnModelVeranderd empties it.
    /// </summary>
    private DhGeObjectIds mObjectenGeselecteerd = [];

    private bool mToonAssen;
    /// <inheritdoc/>
    public bool ToonAssen
    {
        get => mToonAssen;
        set => mToonAssen = value;
    }

    #region private readonly bevattende modellen.
    private readonly Afbeeldingen mModelAfbeeldingen;
    private readonly Diensten mViewportDiensten;
    #endregion

    /// <inheritdoc/>
    public ElementFilters ElementFilter
    {
        get => mModelAfbeeldingen.ElementFilter;
        set => mModelAfbeeldingen.ElementFilter = value;
    }
    /// <inheritdoc/>
    public WeergaveFilters WeergaveFilter
    {
        get => mModelAfbeeldingen.WeergaveFilter;
        set => mModelAfbeeldingen.WeergaveFilter = value;
    }
    /// <inheritdoc/>
    public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen => mModelAfbeeldingen.cOndersteundeElementTypen;
    /// <inheritdoc/>
    public bool StandaardRegenereren
    {
        get => mModelAfbeeldingen.RegenererenBijVerversen;
        set => mModelAfbeeldingen.RegenererenBijVerversen = value;
    }
    /// <inheritdoc/>
    public Color AchtergrondKleur
    {
        get => mModelAfbeeldingen.AchtergrondKleur;
        set => mModelAfbeeldingen.AchtergrondKleur = value;
    }
    /// <inheritdoc/>
    public Color HulpKleur
    {
        get => mModelAfbeeldingen.HulpKleur;
        set => mModelAfbeeldingen.HulpKleur = value;
    }
    /// <inheritdoc/>
    public Color SelectieKleur
    {
        get => mModelAfbeeldingen.SelectieKleur;
        set => mModelAfbeeldingen.SelectieKleur = value;
    }
    /// <inheritdoc/>
    public bool SelectiePerElement
    {
        get => mModelAfbeeldingen.SelectiePerElement;
        set => mModelAfbeeldingen.SelectiePerElement = value;
    }

    /// <inheritdoc/>
    public AssertieNiveau AssertieNiveau
    {
        // The level is a static Debug setting, so changing it here affects all code that uses
        // Debug, not only this instance.
        get => Debug.ActiefAssertieNiveau;
        set => Debug.ActiefAssertieNiveau = value;
    }

    /// <inheritdoc/>
    public Dh2DMapper()
    {
        // Afbeeldingen must exist first because Diensten is constructed with it. The initial
        // viewport is applied using Diensten's own current values, with a refresh. The change
        // handler is attached only after that.
        mModelAfbeeldingen = new Afbeeldingen();
        mViewportDiensten = new Diensten(mModelAfbeeldingen);
        ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog);
        mModelAfbeeldingen.ModelVeranderd += ModelAfbeeldingen_ModelVeranderd;
    }

    /// <inheritdoc/>
    public Dh2DMapper(int Breedte, int Hoogte) : this(Breedte, Hoogte, PixelFormat.Format24bppRgb) { }
    /// <inheritdoc/>
#pragma warning disable CA1062 // Controleer argumenten voor openbare methoden
    public Dh2DMapper(int Breedte, int Hoogte, PixelFormat PixelFormaat) : this()
#pragma warning restore CA1062 // Controleer argumenten voor openbare methoden
    {
        // Breedte and Hoogte each recalculate and refresh, so construction refreshes twice.
        // PixelFormaat goes through the setter check, so an unsupported format leaves 24bpp in
        // place.
        this.Breedte = Breedte;
        this.Hoogte = Hoogte;
        this.PixelFormaat = PixelFormaat;
    }

    private bool mDisposed;
    /// <summary>
    /// Ruimt de bron van deze klasse op.
    /// </summary>
    public void Dispose()
    {
        // The flag ensures a repeated Dispose call disposes Afbeeldingen only once.
        if (!mDisposed)
        {
            mModelAfbeeldingen.Dispose();
            mDisposed = true;
            GC.SuppressFinalize(this);
        }
    }

    private void ModelAfbeeldingen_ModelVeranderd(object? sender, EventArgs e)
    {
        OnModelVeranderd();
    }

    #region IFenleRexMapper
    /// <inheritdoc/>
    public void ToonModel(out Bitmap NieuweBitmap)
    {
        // A new bitmap is created at the current size and format and filled with the background
        // colour, so the model is drawn over a clean surface.
        NieuweBitmap = new Bitmap(Breedte, Hoogte, mPixelFormaat);
        using (Graphics graph = Graphics.FromImage(NieuweBitmap))
        {
            using (Brush achterGrondKwast = new SolidBrush(AchtergrondKleur))
            {
                graph.FillRectangle(achterGrondKwast, 0, 0, Breedte, Hoogte);
            }
            Ververs();
            Teken(graph);
        }
    }
    /// <inheritdoc/>
#pragma warning disable CA1045 // Verpak parameters met verwijzingstype niet als verwijzingen
    public void ToonModel(ref Bitmap? HergebruikteBitmap, Point? LinkerBovenHoek = null)
#pragma warning restore CA1045 // Verpak parameters met verwijzingstype niet als verwijzingen
    {
        // Without a bitmap, the method falls back to creating a new one, and LinkerBovenHoek is
        // then ignored.
        if (HergebruikteBitmap == null)
        {
            ToonModel(out HergebruikteBitmap);
            return;
        }
        // Skips drawing when the offset pushes the origin past the bitmap edge. With width 100, X
        // = 100 or X = -150 (-150 + 100 = -50 < 0) returns, while X = -100 (sum 0) still draws. A
        // skipped call leaves the bitmap unchanged.
        if (LinkerBovenHoek is Point linkerbovenpunt && (linkerbovenpunt.X >= HergebruikteBitmap.Width || linkerbovenpunt.Y >= HergebruikteBitmap.Height || linkerbovenpunt.X + HergebruikteBitmap.Width < 0 || linkerbovenpunt.Y + HergebruikteBitmap.Height < 0))
        {
            return;
        }
        // The reused bitmap is not cleared first, so earlier contents stay visible under and
        // around the new drawing.
        using (Graphics graph = Graphics.FromImage(HergebruikteBitmap))
        {
            Ververs(); // voor de zekerheid opnieuw doen.
            if (LinkerBovenHoek is Point linkerboven)
            {
                // Every following draw call is shifted by the offset; with (10, 20), what would
                // land at pixel (0, 0) lands at (10, 20).
                graph.TranslateTransform(linkerboven.X, linkerboven.Y);
            }
            Teken(graph);
        }
    }
    #endregion

    private void OnModelVeranderd()
    {
        // After a model change, the conversion is recomputed and the selection is cleared. The
        // empty set is then passed on so Afbeeldingen no longer marks ids from the previous model.
        mViewportDiensten.BerekenConversie();
        mObjectenGeselecteerd.Clear();  // Na deze actie is er niks meer geselecteerd! 
        mModelAfbeeldingen.Selecteer(mObjectenGeselecteerd);
    }

    private void Teken(Graphics Graph)
    {
        // Axes are drawn before the model, so model elements cover them. They receive the
        // background colour as a parameter.
        if (ToonAssen)
        {
            mViewportDiensten.TekenAssen(Graph, mModelAfbeeldingen.AchtergrondKleur);
        }
        mModelAfbeeldingen.Teken(Graph, mViewportDiensten.ViewportRechthoek, mViewportDiensten.VanModelNaarViewport);
    }

    private void Ververs()
    {
        // Refreshes the images using the viewport rectangle, the model-to-viewport scale factor
        // and the current selection.
        mModelAfbeeldingen.Ververs(mViewportDiensten.ViewportRechthoek, mViewportDiensten.SchaalFactorVanModelNaarViewport, mObjectenGeselecteerd);
    }

    /// <summary>
    /// Zet het blikveld.
    /// </summary>
    /// <param name="ZoomSchaal">Mate waarin ingezoomed wordt. 1 zelfde als zelfde schaal.</param>
    /// <param name="Verversen">Mogen de onderliggende tegels direct ververst worden.</param>
    private void ZetBlikveld(double ZoomSchaal, double VerschuivingRechts, double VerschuivingOmhoog, bool Verversen = true)
    {
        mViewportDiensten.ZetBlikveld(ZoomSchaal, VerschuivingRechts, VerschuivingOmhoog);
        // With Verversen false, only the viewport is updated and the images wait for the next
        // Ververs.
        if (Verversen)
        {
            mModelAfbeeldingen.Ververs(mViewportDiensten.ViewportRechthoek, mViewportDiensten.SchaalFactorVanModelNaarViewport, mObjectenGeselecteerd);
        }
    }

    /// <inheritdoc/>
    public void ZetZichtStandaard()
    {
        // The standard view is the zoom that fits the whole model.
        ZetZoomGeheel();
    }

    /// <inheritdoc/>
    public void ZetZoom(DhGePunten Punten)
    {
        mViewportDiensten.ZetZoom(Punten);
    }

    /// <inheritdoc/>
    public void ZetZoom(DhGeBoundingBox Blok)
    {
        mViewportDiensten.ZetZoom(Blok);
    }

    /// <inheritdoc/>
    public void ZetZoomGeheel()
    {
        mViewportDiensten.ZetZoomGeheel();
    }

    private void ZetSelectie(DhGeObjectIds? Ids)
    {
        // Null empties the existing set in place. Otherwise a new set is built from the ids, so
        // later changes to the caller's collection do not reach the internal selection.
        if (Ids == null)
        {
            mObjectenGeselecteerd.Clear();
        }
        else
        {
            mObjectenGeselecteerd = [.. Ids];
        }
        mModelAfbeeldingen.Selecteer(mObjectenGeselecteerd);
    }

    private DhGeObjectIds GeefSelectie()
    {
        // Returns a new collection, so callers cannot change the internal selection through the
        // Selectie getter.
        return [.. mObjectenGeselecteerd];
    }

    /// <inheritdoc/>
    public void ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz)
    {
        // ElementType is treated as flags: every supported type whose bits are all present is
        // updated. Generation is requested only for mappings that actually change; with
        // ElementType = A|B where A already has this value, only B triggers VerzoekGeneratie.
        foreach (var elementfilter in mModelAfbeeldingen.cOndersteundeElementTypen)
        {
            if ((ElementType & elementfilter) == elementfilter && WeergaveWz != mModelAfbeeldingen.WeergaveMapping[elementfilter][WeergaveStatus])
            {
                mModelAfbeeldingen.WeergaveMapping[elementfilter][WeergaveStatus] = WeergaveWz;
                mModelAfbeeldingen.VerzoekGeneratie(true);
            }
        }
    }

    /// <inheritdoc/>
    public WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus)
    {
        // Unlike ZetWeergaveMapping, this accepts a combined flag value only if that exact value
        // is in the supported list; otherwise it throws ArgumentException.
        if (!mModelAfbeeldingen.cOndersteundeElementTypen.Contains(ElementType))
        {
            throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
        }
        else
        {
            return mModelAfbeeldingen.WeergaveMapping[ElementType][WeergaveStatus];
        }
    }
}
