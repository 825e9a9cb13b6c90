/*
 * Turns a selected curtain wall into an XML window-frame description and passes the XML text to
 * StartKozijnModuleOpdrachtNaarDBB. Execute finds the wall and converteerKozijn asks
 * converteerKozijnNaarXML for the file. That method moves the wall to the origin inside a
 * transaction group, reads its outline, grid lines, cells and panels into plane coordinates from
 * GetTransformWorldToPlane, writes the file and undoes the move. Results pass through static
 * fields such as merknaam, merkcode, omschrijving, KozijnOnderkant and m_function, so the order of
 * calls matters. The other helpers trace elements to their curtain wall, map panels onto cells and
 * pick section points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;


namespace LanlaVo.Kozijnen
{
  using Utils = DhRevitCommon.Utils;

  /// <summary>
  /// Manual transaction mode lets the command open, commit and roll back its own transactions and
  /// transaction groups, which the conversion needs to move the wall temporarily and restore it
  /// afterwards.
  /// </summary>
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]

  ///
  /// this is the main entry point of the Revit plugin. The method called from the Revit toolbar menu is Execute
  ///


  public class Materialiseer : IExternalCommand
  {

    /// <summary>
    /// Revit calls this from the toolbar command. It stores the UIApplication and active view in
    /// static fields that later helpers such as parsePanel read, so those helpers need Execute to
    /// have run first. The result is Cancelled when nothing is picked, when no selected element
    /// leads to a wall, or when the wall found is not a curtain wall; otherwise the result of
    /// converteerKozijn is returned.
    /// </summary>
    public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData,
                                            ref string message,
                                            ElementSet elements)
    {
      UiApplication = commandData.Application;
      UIApplication uiApp = UiApplication;
      UIDocument uidoc = uiApp.ActiveUIDocument;
      Document doc = uidoc.Document;
      Wall ontwerpkozijn = null;
      Reference r = null;
      lview = uidoc.ActiveView;
      ZenneZo.ProjectUtils.zetProjectbibPad(doc);
      Selection sel = uidoc.Selection;

      ICollection<Autodesk.Revit.DB.ElementId> selectedIds = sel.GetElementIds();

      // With an empty selection the user picks one element, and its id is added to the same
      // collection so the loop below treats it like a preselected element.
      if (selectedIds.Count == 0)
      {
        try
        {
          r = sel.PickObject(ObjectType.Element, "Kies een ontwerpkozijn om te converteren");
          Element wandElement = doc.GetElement(r);
          if (wandElement != null)
          {
            selectedIds.Add(wandElement.Id);
          }
        }
        catch (Exception)
        {
          // PickObject throws when the user aborts the pick, and that ends the command as
          // Cancelled.
          TaskDialog.Show("Selectie", "Er is geen selectie");
          return Autodesk.Revit.UI.Result.Cancelled;
        }
      }
 
      // Only the first selected element that is a wall, or that testIfParentIsWall can trace to a
      // curtain wall, is used. A basic wall met first still wins here and is then rejected by the
      // curtain check below, even if a later element would have led to a curtain wall.
      foreach (var selectedId in selectedIds)
      {
        Element wandElement = doc.GetElement(selectedId);

        var wand = wandElement as Wall;

        if (null == wand)
        {
          wand = testIfParentIsWall(wandElement, doc);
        }
        if (null != wand)
        {
          ontwerpkozijn = wand;
          break;
        }
      }

      if (null == ontwerpkozijn)
      {
        return Autodesk.Revit.UI.Result.Cancelled;
      }

      // Only curtain walls have the grid, cells and panels that the conversion reads, so any other
      // wall kind ends the command.
      switch (ontwerpkozijn.WallType.Kind)
      {
        case WallKind.Curtain:
          break;
        default:
          return Autodesk.Revit.UI.Result.Cancelled;
      }

      // These naming fields are static, and converteerKozijnNaarXML rewrites merknaam with
      // prefixes while writing. Clearing them here keeps one run's name, code and description out
      // of the next run; serie returns to its default.
      merknaam = string.Empty;
      merkcode = string.Empty;
      omschrijving = string.Empty;
      serie = "h67x114";

      return Materialiseer.converteerKozijn(uiApp, ontwerpkozijn);
    }

    /// <summary>
    /// Returns the level whose ProjectElevation is closest to peilmaat, counting only levels closer
    /// than 100 - peilmaat. When no level qualifies, the first level found is returned, and null
    /// only when the document has no level at all. Example with peilmaat 0 and levels at 0 and 10:
    /// the threshold starts at 100, and whatever order the levels come in, the level at 0 ends up
    /// chosen because its distance 0 is below 10.
    /// </summary>
    private static Level BouwlaagDichtBijPeil(Document doc, double peilmaat = 0)
    {
      Level result = null;

      double diff = 100 - peilmaat;

      FilteredElementCollector collector = new FilteredElementCollector(doc);
      if (null != collector)
      {
        // OfClass narrows the collector itself, so the foreach below walks only levels.
        result = collector.OfClass(typeof(Level)).FirstElement() as Level;

        foreach (Level hevel in collector)
        {
          if (Math.Abs(hevel.ProjectElevation - peilmaat) < diff)
          {
            diff = Math.Abs(hevel.ProjectElevation - peilmaat);
            result = hevel;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The string and number properties below only wrap static fields. Their values are shared by
    /// every call in the process and keep whatever the last conversion left in them.
    /// </summary>
    public static string merkcode
    {
      get
      {
        return m_merkcode;
      }
      set
      {
        m_merkcode = value;
      }
    }
    public static string merknaam
    {
      get
      {
        return m_merknaam;
      }
      set
      {
        m_merknaam = value;
      }
    }
    public static string omschrijving
    {
      get
      {
        return m_omschrijving;
      }
      set
      {
        m_omschrijving = value;
      }
    }
    public static string serie
    {
      get
      {
        return m_serie;
      }
      set
      {
        m_serie = value;
      }
    }
    public static string Vastglas
    {
      get
      {
        return m_Vastglas;
      }
      set
      {
        m_Vastglas = value;
      }
    }
    public static string Draaideelglas
    {
      get
      {
        return m_Draaideelglas;
      }
      set
      {
        m_Draaideelglas = value;
      }
    }
    public static string Paneel
    {
      get
      {
        return m_Paneel;
      }
      set
      {
        m_Paneel = value;
      }
    }
    public static double Koppenmaat
    {
      get
      {
        return m_Koppenmaat;
      }
      set
      {
        m_Koppenmaat = value;
      }
    }
    public static double Lagenmaat
    {
      get
      {
        return m_Lagenmaat;
      }
      set
      {
        m_Lagenmaat = value;
      }
    }
    public static double Voegdikte
    {
      get
      {
        return m_Voegdikte;
      }
      set
      {
        m_Voegdikte = value;
      }
    }
    public static string kozijnXMLPath
    {
      get
      {
        return m_kozijnXMLPath;
      }
      set
      {
        m_kozijnXMLPath = value;
      }
    }
    public static string kozijnXML
    {
      get
      {
        // The file at kozijnXMLPath is read lazily, only when no text is cached and the file
        // exists. Once text is cached, a new path does not reload it until the text is set empty
        // again.
        if (string.IsNullOrEmpty(m_kozijnXML) && !string.IsNullOrEmpty(kozijnXMLPath) && System.IO.File.Exists(kozijnXMLPath))
        {
          m_kozijnXML = System.IO.File.ReadAllText(kozijnXMLPath);
        }
        return m_kozijnXML;
      }
      set
      {
        m_kozijnXML = value;
      }
    }

    /// <summary>
    /// Set by Execute. parsePanel reads UiApplication to reach the active document, so it needs
    /// Execute to have run before it.
    /// </summary>
    public static UIApplication UiApplication = null;
    public static View lview = null;
    /// <summary>
    /// These are the defaults used when nothing else is assigned. Vastglas, Draaideelglas, Paneel
    /// and the three measures are written unchanged into the Geometrie section of every XML file.
    /// </summary>
    private static string m_merkcode = string.Empty;
    private static string m_merknaam = string.Empty;
    private static string m_omschrijving = string.Empty;
    private static string m_serie = "h67x114";
    private static string m_Vastglas = "Dubbel glas 6-12-8mm";
    private static string m_Draaideelglas = "Dubbel glas 4-8-5mm";
    private static string m_Paneel = "Sandwichpaneel 30mm";
    private static double m_Koppenmaat = 110;
    private static double m_Lagenmaat = 62.5;
    private static double m_Voegdikte = 10;
    private static string m_kozijnXMLPath = string.Empty;
    private static string m_kozijnXML = string.Empty;
    /// <summary>
    /// KozijnOnderkant is the scaled vertical shift from the wall base to height 0.
    /// converteerKozijnNaarXML sets it and getFrameProfielenVanWand reads it. KozijnHoogte is set
    /// only by the geometry fallback in getFrameProfielenVanWand.
    /// </summary>
    public static XYZ KozijnOnderkant = null;
    public static XYZ KozijnHoogte = null;

    public static Autodesk.Revit.UI.Result converteerKozijn(UIApplication uiApp, Wall ontwerpkozijn, string pathXML = "")
    {
      // Without a pathXML, the file is generated first from the wall and the current selection.
      // The path goes into kozijnXMLPath and the file text into kozijnXML before the text is
      // handed on. An empty path, which converteerKozijnNaarXML returns on any failure, or a
      // missing file gives Cancelled.
      if (string.IsNullOrEmpty(pathXML))
      {
        pathXML = converteerKozijnNaarXML(uiApp, ontwerpkozijn, null);
      }

      kozijnXMLPath = pathXML;

      if (!string.IsNullOrEmpty(pathXML) && System.IO.File.Exists(pathXML))
      {
        // Assigning kozijnXML replaces the cached text, so the lazy getter does not keep serving
        // the text of an earlier file.
        kozijnXML = System.IO.File.ReadAllText(pathXML);
        RevitDBBImport.StartApp.ActiveBerichtOnderschepper.StartKozijnModuleOpdrachtNaarDBB(kozijnXML);
      }
      else
      {
        return Autodesk.Revit.UI.Result.Cancelled;
      }
      return Autodesk.Revit.UI.Result.Succeeded;
    }

    public static Result converteerKozijnVanXML(UIApplication uiApp, Wall wand, string kozijnXML)
    {
      // Forwards XML text that is already in hand without generating a file; empty or null text
      // gives Cancelled.
      if (string.IsNullOrEmpty(kozijnXML))
      {
        return Autodesk.Revit.UI.Result.Cancelled;
      }

      RevitDBBImport.StartApp.ActiveBerichtOnderschepper.StartKozijnModuleOpdrachtNaarDBB(kozijnXML);

      return Result.Succeeded;
    }
    /// <summary>
    /// Set to 1 at the start of every XML generation, then lowered to the function of any filling
    /// whose function is 0 or less, with the last such filling written winning. Function therefore
    /// reports 1 only when no filling had a function of 0 or below.
    /// </summary>
    static int m_function = 1;
    public static int Function
    {
      get
      {
        return m_function;
      }
    }

    public static string converteerKozijnNaarXML(UIApplication uiApp, Wall wand, ICollection<Autodesk.Revit.DB.ElementId>  org_kozijn)
    {
      // Returns the path of the written XML file. It returns an empty string when the application,
      // document or wall is invalid, when the wall is not a curtain wall, or when relocating or
      // reading the wall fails. org_kozijn lists the elements that move together with the grid
      // lines; when it is null or empty, the current selection is used.
      string result = string.Empty;
      m_function = 1;

      if (null == uiApp || !uiApp.IsValidObject)
      {
        return result;
      }

      UIDocument uidoc = uiApp.ActiveUIDocument;
      if (null == uidoc || !uidoc.IsValidObject)
      {
        return result;
      }

      Document doc = uidoc.Document;
      if (null == doc || !doc.IsValidObject)
      {
        return result;
      }

      if (null == wand || !wand.IsValidObject)
      {
        return result;
      }

      switch (wand.WallType.Kind)
      {
        case WallKind.Curtain:
          break;
        default:
          return result;
      }

      // testno turns false when relocating or re-reading the wall fails, which skips all further
      // reading and returns the empty result.
      bool testno = true;

      KozijnWandaansluitingInfo wandInfo = null; 

      double bublad;
      double spouw;
      double biblad;
      double negge;
      double omzetting;
      int omzsettings;
      string serie = null;
      string spouwlat = null;

      // An empty merknaam gets a fixed prefix, and UniekeNaam below appends its suffix to it.
      if (string.IsNullOrEmpty(merknaam))
      {
        merknaam = "SOLRADEX-";
      }

      PragmaXml xRoot = null;
      PragmaXml xElement = null;
      // The wall may carry XML data from an earlier conversion. Its Merkcode and Merknaam entries,
      // when present, replace the static fields.
      PragmaXml.getXData(wand, out xRoot);

      if (null != xRoot)
      {
        xElement = xRoot.element("Merkcode", true);
      }

      if (null != xElement)
      {
        merkcode = xElement.value();
      }

      if (null != xRoot)
      {
        xElement = xRoot.element("Merknaam", true);
      }

      if (null != xElement)
      {
        string oldname = null;
        oldname = xElement.value();

        // A stored ID that differs from the wall's UniqueId means the data was copied along with
        // the wall. A missing ID entry is treated like a matching one and takes the else branch.
        xElement = xRoot.element("ID", true);
        if (null != xElement && xElement.value() != wand.UniqueId)
        {
          //.pasKozijnWandID op alleen als het een kopie is
          int positie = -1;
          // The part after the last _ALFA_ marker becomes the new merknaam, with its first
          // character replaced by B. Example: oldname X_ALFA_K12 gives LastIndexOf 1, positie 7,
          // Substring K12 and merknaam B12. A marker at the very start (positie 0) or at the very
          // end (positie equal to the length) leaves merknaam as it was.
          positie = oldname.LastIndexOf("_ALFA_");

          if (positie > 0)
          {
            positie += "_ALFA_".Length;
          }
          if (positie > 0 && positie < oldname.Length)
          {
            merknaam = oldname.Substring(positie);
            merknaam = "B" + merknaam.Substring(1);
            // KozijnWandaansluitingInfo is built from the derived name. When it reports itself
            // invalid, its settings are dropped and the defaults further down apply.
            wandInfo = new KozijnWandaansluitingInfo(merknaam);
            if (!wandInfo.IsValid)
            {
              wandInfo = null;
              merkcode = string.Empty;
            }
          }

          // A copy always gets the suffixed name and loses its merkcode, so it is written as a new
          // frame rather than under the source's code.
          merknaam = UniekeNaam(doc, merknaam);
          merkcode = string.Empty;

          // The copied XML data is removed from the wall in its own committed transaction, which
          // runs before and outside the transaction group started later.
          Transaction t = new Transaction(doc);
          if (Autodesk.Revit.DB.TransactionStatus.Started == t.Start("SOLRADEX: verwijder " + oldname))
          {
            PragmaXml.removeXData(wand);
            t.Commit();
          }

          xRoot = null;
        }
        else
        {
          //Als de naam al goed staat
          //Dan niets doen, behalve de naam controlleren
          int positie = -1;
          // For the original wall, the merkcode is kept when the stored name has an _ALFA_ part;
          // otherwise the name gets the suffix and the merkcode is cleared.
          positie = oldname.LastIndexOf("_ALFA_");

          if (positie > 0)
          {
            positie += "_ALFA_".Length;
          }
          if (positie > 0 && positie < oldname.Length)
          {
            merknaam = oldname.Substring(positie);
            merknaam = "B" + merknaam.Substring(1);
            wandInfo = new KozijnWandaansluitingInfo(merknaam);
            if (!wandInfo.IsValid)
            {
              wandInfo = null;
            }
          }
          else
          {
            merknaam = UniekeNaam(doc, merknaam);
            merkcode = string.Empty;
          }
        }
      }
      else
      {
        // Without a stored Merknaam, the current merknaam, usually the default prefix, gets the
        // suffix, and any Merkcode read above stays.
        merknaam = UniekeNaam(doc, merknaam);
      }

      // Cavity and connection settings come from wandInfo when a valid one was built. Otherwise
      // vraagSpouwInstellingenVan supplies defaults, the two shift values are zero, and serie and
      // spouwlat stay null.
      if (null != wandInfo)
      {
        bublad = wandInfo.Buitenblad;
        spouw = wandInfo.Spouwdikte;
        biblad = wandInfo.Binnenblad;
        negge = wandInfo.Negge;
        omzetting = wandInfo.Omzetting;
        omzsettings = wandInfo.OmzSettings;
        serie = wandInfo.Serie;
        spouwlat = wandInfo.Spouwlat;
      }
      else
      {
        vraagSpouwInstellingenVan(uiApp, wand, out bublad, out spouw, out biblad, out negge);
        omzetting = 0;
        omzsettings = 0;
      }

      // omschrijving falls back first to the merkcode and then to geefOmschrijving, whose fixed
      // text is never empty.
      if (string.IsNullOrEmpty(omschrijving))
      {
        omschrijving = merkcode;
      }
      if (string.IsNullOrEmpty(omschrijving))
      {
        omschrijving = geefOmschrijving(merknaam);
        if (string.IsNullOrEmpty(omschrijving))
        {
          omschrijving = "Geef omschrijving ...";
        }
      }

      // Example: merknaam B12Ontwerpkozijn with merkcode K7 gives B12Ontwerpkozijn_K7.xml; without
      // a merkcode the name is B12Ontwerpkozijn.xml.
      string outname = merknaam;
      string filename = "revit.xml";
      if (!string.IsNullOrEmpty(merkcode))
      {
        filename = outname + "_" + merkcode + ".xml";
      }
      else
      {
        filename = outname + ".xml";
      }

      // Every file goes into this one folder, which is created on first use.
      string direc = "C:\\temp\\bcb\\KozijnSjablonen\\";

      if (!System.IO.Directory.Exists(direc))
      {
        System.IO.Directory.CreateDirectory(direc);
      }

      // Path.Combine with a single element returns it unchanged, so the path is folder and file
      // name joined directly; this relies on the trailing backslash of direc.
      string filepath = System.IO.Path.Combine(new string[] { direc + filename });
      string naam = merknaam;
      XmlOutput oDX = new XmlOutput(filepath);

      // The first argument of print follows the nesting of what is written: 0 for Merk, 1 for its
      // children, 2 inside Geometrie and 3 inside Desc.
      oDX.print(0, "<Merk>\n");
      oDX.print(1, "Naam", naam);
      oDX.print(1, "Omschrijving", omschrijving);
      oDX.print(1, "Merk", merkcode);

      oDX.print(1, "<Geometrie>\n");
      oDX.print(2, "<Desc>\n");

      // The local serie from wandInfo hides the static property of the same name, so the static
      // default has to be reached through the class name.
      if (null != serie && serie.Count() > 0)
      {
        oDX.print(3, "Serie", serie);
      }
      else
      {
        oDX.print(3, "Serie", Materialiseer.serie);
      }

      // Only the values Bu and Bi are passed through, and they are used for both glazing entries.
      // Any other value, or no wandInfo at all, writes Bi.
      if (null != wandInfo && (wandInfo.Beglazing == "Bu" || wandInfo.Beglazing == "Bi"))
      {
        oDX.print(3, "GlasCS", wandInfo.Beglazing);
        oDX.print(3, "GlasPS", wandInfo.Beglazing);
      }
      else //"Bi" is default
      {
        oDX.print(3, "GlasCS", "Bi");
        oDX.print(3, "GlasPS", "Bi");
      }
      oDX.print(2, "</Desc>\n");
      oDX.print(2, "Materiaalloos", "Nee");

      oDX.print(2, "Koppenmaat", Koppenmaat);
      oDX.print(2, "Lagenmaat", Lagenmaat);
      oDX.print(2, "Voegdikte", Voegdikte);
      oDX.print(2, "Vastglas", Vastglas);
      oDX.print(2, "Draaideelglas", Draaideelglas);
      oDX.print(2, "Paneel", Paneel);

      // profielen collects the outer outline, stijlen the grid lines and vullingen the cells. All
      // three are expressed in the plane coordinates that wandmatrix produces.
      PragmaVlak profielen = new PragmaVlak();

      XYZ pnt0 = new XYZ();
      XYZ pnt1 = new XYZ();
      Transform wandmatrix = null;
      Plane wlang = null;
      TransactionStatus status = TransactionStatus.Uninitialized;
      Transaction tr = null;
      Parameter basisOffset = null;
      bool falseStart = false;
      XYZ startPnt = new XYZ(0,0,0);
      XYZ kozijnTop = new XYZ(0,0,0);
      XYZ middelVanGrid = new XYZ(0,0,0);
      double angleZ = 0;

      // With no elements passed in, the current selection is used. The grid line ids are added to
      // it below so they rotate and move together with the selected elements.
      if(null == org_kozijn || org_kozijn.Count <= 0)
      {
      org_kozijn =  uidoc.Selection.GetElementIds();
      }
      View currentview = uidoc.ActiveView;

      // Every edit that moves the wall to the origin sits inside this group, so it can be undone
      // as one unit after the file is written.
      TransactionGroup tg = new TransactionGroup(doc, "SOLRADEX: Ontwerpkozijn uitlezen");
      tg.Start();

      try
      {
        LocationCurve wandlocation = wand.Location as LocationCurve;
        XYZ logicalStartPoint = wandlocation.Curve.GetEndPoint(0);
        XYZ logicalEndPoint = wandlocation.Curve.GetEndPoint(1);

        double logicalLevel = logicalStartPoint.Z;
        double wandOnderkant = Utils.FToM(logicalLevel);

        double w_startLevel = 0;
        XYZ w_startPoint = logicalStartPoint;
        XYZ w_endPoint = logicalEndPoint;
        // The relocation runs only when the wall has a base offset parameter; otherwise the wall
        // is read where it stands and testno stays true.
        basisOffset = wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);

        if (null != basisOffset)
        {
          // The preprocessor deletes warnings and resolves ordinary errors so the commit goes
          // through without dialogs. An error described as Element is reversed marks it critical
          // and makes the commit roll back.
          tr = new Transaction(doc, "SOLRADEX: Kozijn naar oorsprong");
          FailurePreproccessor failureHandler2 = new FailurePreproccessor();
          FailureHandlingOptions tro = tr.GetFailureHandlingOptions();
          tro.SetFailuresPreprocessor(failureHandler2);

          status = tr.Start();
          double before = basisOffset.AsDouble();
          double after = w_startLevel * Utils.Feet;
          // The base offset becomes w_startLevel, which is 0, and the base constraint then moves
          // to a level at elevation 0, so the wall base ends up at height 0.
          basisOffset.Set(w_startLevel);
          basisOffset = wand.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);

          if (null != basisOffset)
          {
            Level foundlevel = BouwlaagDichtBijPeil(doc, 0);

            // A level counts only when it lies within 0.01 of elevation 0. Otherwise a new level
            // is created at 0 inside this transaction, so rolling back the group removes it again.
            if (null == foundlevel || Math.Abs(foundlevel.ProjectElevation) > 0.01)
            {
              Level newlevel = Level.Create(doc, 0);
              if (null != newlevel && newlevel.IsValidObject)
              {
                foundlevel = newlevel;
              }
            }

            if (null != foundlevel)
            {
              basisOffset.Set(foundlevel.Id);
            }
          }
          if (null != tr && tr.HasStarted())
          {
            // The offset change is committed before the rotation so that the location curve read
            // below reflects the new base.
            status = tr.Commit(tro);
          }
          // The same transaction object is started again for the move, and the same failure
          // options tro are passed to its commit.
          status = tr.Start();
          // Joins at both ends are disallowed so the wall is moved free of its neighbouring walls.
          WallUtils.DisallowWallJoinAtEnd(wand, 0);
          WallUtils.DisallowWallJoinAtEnd(wand, 1);

          wandlocation = wand.Location as LocationCurve;
          logicalStartPoint = wandlocation.Curve.GetEndPoint(0);
          logicalEndPoint = wandlocation.Curve.GetEndPoint(1);
          logicalLevel = logicalStartPoint.Z;
          // A zero-length location line has no direction, so the rotation and the move are
          // skipped.
          if (logicalStartPoint.DistanceTo(logicalEndPoint) > 0)
          {
            // angleZ is the angle around Z, between 0 and 2π, from the X axis to the direction
            // from the end point to the start point. Rotating by -angleZ around a vertical line
            // through the end point and then moving by minus the end point puts the end point at
            // the origin and the start point on the positive X axis. Example: start (0,0,0), end
            // (10,0,0) gives direction (-10,0,0) and angleZ π, and after the move the start sits
            // at (10,0,0).
            angleZ = XYZ.BasisX.AngleOnPlaneTo(logicalStartPoint - logicalEndPoint, XYZ.BasisZ);
            //dit zou de as moeten zijn
            XYZ extraPoint = new XYZ(logicalEndPoint.X, logicalEndPoint.Y, logicalEndPoint.Z + 10);
            Line @as = Line.CreateBound(logicalEndPoint, extraPoint);
            middelVanGrid = logicalEndPoint;
            double middelZ = middelVanGrid.Z;
            double kozijnonderkantZ = middelZ * Utils.Feet;

            // The grid lines are added to org_kozijn so they are rotated and moved together with
            // the other elements.
            ICollection<ElementId> vertlines = wand.CurtainGrid.GetVGridLineIds();
            ICollection<ElementId> horlines = wand.CurtainGrid.GetUGridLineIds();

            foreach (ElementId test in vertlines)
            {
              org_kozijn.Add(test);
            }
            foreach (ElementId test in horlines)
            {
              org_kozijn.Add(test);
            }
            if (org_kozijn.Count > 0)
            {
              ElementTransformUtils.RotateElements(doc, org_kozijn, @as, -angleZ);
              ElementTransformUtils.MoveElements(doc, org_kozijn, -middelVanGrid);
            }
          }

          if (null != tr && tr.HasStarted())
          {
            tr.Commit(tro);
          }
          // A critical failure in either commit, or a wall that no longer exists, undoes the whole
          // group and ends with the empty result.
          if (failureHandler2.hasCriticalErrors || null == wand || !wand.IsValidObject)
          {
            TaskDialog.Show("Fout", "Uitlezen van het kozijn is mislukt");
            if (null != tg && tg.HasStarted())
            {
              tg.RollBack();
            }
            testno = false;
            return result;
          }
          if (testno)
          {
            try
            {
              // The wall location is read again after the move. falseStart records that the model
              // was changed and has to be rolled back at the end.
              wandlocation = wand.Location as LocationCurve;
              w_startPoint = wandlocation.Curve.GetEndPoint(0);
              w_endPoint = wandlocation.Curve.GetEndPoint(1);

              double w_level = w_startPoint.Z;
              double w_onderkant = w_level * Utils.Feet;

              falseStart = true;
            }
            catch (Exception e)
            {
              testno = false;
              string msg = e.Message;
            }
          }
        }

        if(testno)
        {
          // KozijnOnderkant is the scaled shift that brings the base to height 0. After the
          // relocation the base already sits at 0, so the shift is the zero vector; an unmoved
          // wall with its base at 3 gets (0, 0, -3 * Utils.Feet).
          KozijnOnderkant = new XYZ(0, 0, (w_startLevel - logicalLevel) * Utils.Feet);

          pnt0 = w_startPoint;
          pnt1 = w_endPoint;
          pnt0 *= Utils.Feet;
          pnt1 *= Utils.Feet;

          // startPnt and kozijnTop are taken from the end point, which the move placed at the
          // origin, so later offsets by them are zero or small for a relocated wall.
          startPnt = pnt1;
          kozijnTop = startPnt;
          kozijnTop += KozijnOnderkant;

          XYZ normaal = wand.Orientation;
          // The horizontal part of the wall orientation is reversed before the world-to-plane
          // transform is built, so the plane's Z axis points against Orientation horizontally.
          normaal = new XYZ(-normaal.X, -normaal.Y, normaal.Z);
          wandmatrix = GetTransformWorldToPlane(normaal);

          XYZ gp = wandlocation.Curve.GetEndPoint(0);
          // wlang is the plane of the wall face through its start point; it becomes the sketch
          // plane of the active view further down.
          wlang = Plane.CreateByNormalAndOrigin(wand.Orientation, gp);

          if (null == wlang)
          {
            TaskDialog.Show("Fout", "Kan geen doorsnedepunt berekenen");
            return result;
          }

          // getFrameProfielenVanWand reads the KozijnOnderkant that was set just above.
          getFrameProfielenVanWand(wand, wandmatrix, uidoc, profielen);
        }
      }
      catch (Exception e)
      {
        // Any exception while relocating the wall or reading its outline ends with the empty
        // result.
        string msg = e.Message;
        return result;
      }

      if (!testno)
      {
        return result;
      }

      // Uitlezen van de grid

      PragmaStijlenSet stijlen = new PragmaStijlenSet();
      try
      {
        // Each grid segment is shifted by -kozijnTop, scaled and mapped into plane coordinates.
        // Vertical lines (V ids, j = 0) and horizontal lines (U ids, j = 1) go to separate lists
        // in stijlen. Only ExistingSegmentCurves are read, so segments removed from a grid line
        // are left out.
        tr = new Transaction(doc, "SOLRADEX: Grid uitlezen");
        status = tr.Start();

        for (int j = 0; j < 2; j++)
        {
          ICollection<ElementId> ids = null;
          if (0 == j)
          {
            ids = wand.CurtainGrid.GetVGridLineIds();
          }
          else
          {
            ids = wand.CurtainGrid.GetUGridLineIds();
          }

          foreach (ElementId id in ids)
          {
            CurtainGridLine cgl = doc.GetElement(id) as CurtainGridLine;
            foreach (Curve segment in cgl.ExistingSegmentCurves)
            {
              Arc arc = segment as Arc;
              if (segment != null)
              {
                XYZ s = -kozijnTop;

                pnt0 = s + segment.GetEndPoint(0).Multiply(Utils.Feet);
                pnt1 = s + segment.GetEndPoint(1).Multiply(Utils.Feet);

                pnt0 = wandmatrix.OfPoint(pnt0);
                pnt1 = wandmatrix.OfPoint(pnt1);

                PragmaLine profiel = new PragmaLine(pnt0, pnt1);
                // For an arc segment, the scaled and mapped arc centre is stored with the line so
                // it is written as a curve.
                if (null != arc)
                {
                  XYZ arcPt = s + arc.Center.Multiply(Utils.Feet);
                  arcPt = wandmatrix.OfPoint(arcPt);
                  profiel.setCurved(arcPt);
                }

                if (0 == j)
                {
                  stijlen.addVertical(profiel);
                }
                else
                {
                  stijlen.addHorizontal(profiel);
                }
              }
            }
          }
        }
        // Nothing read here is meant to change the model, so the transaction is rolled back.
        if (null != tr && tr.HasStarted())
        {
          status = tr.RollBack();
        }
      }
      catch (Exception e)
      {
        string msg = e.Message;
      }

      XYZ bpnt = null;
      XYZ s2 = null;
      List<XYZ> vertPnts = new List<XYZ>();
      List<XYZ> horPnts = new List<XYZ>();
      try
      {
        tr = new Transaction(doc, "SOLRADEX: Maak kozijn xml");
        status = tr.Start();
        // bpnt receives the lower-left corner of the outer outline, which is used below as the
        // reference for each cell's LowLeft.
        profielen.lowleft(out bpnt);

        SketchPlane sp2 = SketchPlane.Create(doc, wlang);
        if (null == sp2)
        {
          TaskDialog.Show("Fout", "Kan geen doorsnedepunt berekenen");
          if (null != tr && tr.HasStarted())
          {
            status = tr.RollBack();
          }
          return result;
        }

        // Setting the view's sketch plane throws an ArgumentException in views that cannot take
        // this plane. In that case the pending transaction is committed, because Revit does not
        // allow the active view to change while a transaction is open. Then the exterior view
        // found for the wall is activated, the wall is shown, and the assignment is retried in a
        // restarted transaction.
        SketchPlane sp1 = doc.ActiveView.SketchPlane;
        try
        {
          doc.ActiveView.SketchPlane = sp2;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
          if (null != tr && tr.HasStarted())
          {
            status = tr.Commit();
          }

          if (null != wand)
          {
            View view = ZenneZo.ElementMetLagen.ZoekBuitenAanzicht(doc, wand);
            if (null != view)
            {
              uidoc.ActiveView = view;
            }
            uidoc.ShowElements(wand);
          }

          if (null != tr && !tr.HasStarted())
          {
            status = tr.Start();
          }
          doc.ActiveView.SketchPlane = sp2;
        }

        s2 = new XYZ(0, 0, 0);
        DoorsnedeSelector selector = new DoorsnedeSelector();

        // This rollback undoes the sketch plane change once the view has been prepared.
        if (null != tr && tr.HasStarted())
        {
          status = tr.RollBack();
        }
      }
      catch (Exception e)
      {
        string msg = e.Message;
      }

      // A transaction left started by an exception above is rolled back here, before the cells are
      // read.
      if (status == TransactionStatus.Started)
      {
        if (null != tr && tr.HasStarted())
        {
          status = tr.RollBack();
        }
      }

      List<PragmaVlak> vullingen = new List<PragmaVlak>();

      // Cells are read relative to startPnt. Each cell's LowLeft is the outline's lower-left
      // corner relative to kozijnTop, with kozijnTop.Z subtracted from Y because wandmatrix turns
      // world height into plane Y.
      foreach (CurtainCell cell in wand.CurtainGrid.GetCurtainCells())
      {
        PragmaVlak vlak = parseCellData(cell, startPnt, wandmatrix);

        if (null != vlak)
        {
          XYZ bpntz = new XYZ(bpnt.X - kozijnTop.X, bpnt.Y - kozijnTop.Z, bpnt.Z);
          vlak.LowLeft = bpntz;
          vullingen.Add(vlak);
        }
      }

      var missPanel = "";
      // Panels are matched onto the cells by their midpoints. The last non-empty message from
      // parsing a panel is kept and shown once after the file is written.
      foreach (ElementId id in wand.CurtainGrid.GetPanelIds())
      {
        FamilyInstance panel = doc.GetElement(id) as FamilyInstance;

        if (null != panel)
        {
          string Bericht = string.Empty;
          parseFamilyInstance(panel, kozijnTop, wandmatrix, vullingen, wand, out Bericht);

          if (!string.IsNullOrEmpty(Bericht))
          {
            missPanel = Bericht;
          }
        }
      }

      // startVlak opens a nested element and returns the value that is then passed as the level
      // for its children. sluitVlak further down closes such an element and returns the level to
      // go on with.
      int wId = oDX.startVlak(2, "Spouw");
      oDX.print(wId, "Binnenblad", biblad);
      oDX.print(wId, "SpouwDikte", spouw);
      oDX.print(wId, "BuitenBlad", bublad);
      oDX.print(wId, "NeggeMaat", negge);
      oDX.print(wId, "Omzetting", omzetting);
      oDX.print(wId, "Eigenschap", omzsettings);
      oDX.print(wId, "Spouwlat", "Ja");

      // KozijnOnderkant is held at zero while the outline and frame profiles are written, and the
      // saved value is put back afterwards.
      XYZ old_origin = KozijnOnderkant; // change origin to 0,0
      KozijnOnderkant = new XYZ(0, 0, 0);
      int pId = oDX.printProfielen(wId, profielen, spouwlat);

      int kId = oDX.startVlak(pId, "Kozijn");

      // Without wandInfo, fixed empty entries are written for sill, window board, lintel and
      // setting space. With wandInfo, each item is written only when its name is non-empty and is
      // not geen in any letter case.
      if (null == wandInfo)
      {
        oDX.print(kId, "Raamdorpel", "Geen");
        oDX.print(kId, "RaamdorpelInsteek", 0.0);
        oDX.print(kId, "Vensterbank", "Geen");
        oDX.print(kId, "VensterbankInsteek", 0.0);
        oDX.print(kId, "<Latei Set=\"Ja\">Geen</Latei>\n");
        oDX.print(kId, "<LateiBlock></LateiBlock>\n");
        oDX.print(kId, "LateiHoogte", "0.00,0.00,100.00");
        oDX.print(kId, "LateiInsteek", "0.00,0.00");
        oDX.print(kId, "StelRuimte", 5.0);
        oDX.print(kId, "HStelRuimte", "0.00,0.00");
        oDX.print(kId, "BStelRuimte", "0.00,0.00");
        oDX.print(kId, "OStelRuimte", "0.00,0.00");
      }
      else
      {
        if (wandInfo.Raamdorpel.Count() > 0 && !wandInfo.Raamdorpel.Equals("geen", StringComparison.OrdinalIgnoreCase))
        {
          oDX.print(kId, "Raamdorpel", wandInfo.Raamdorpel);
          oDX.print(kId, "RaamdorpelInsteek", wandInfo.RaamdorpelInsteek);
        }
        else
        {
          oDX.print(kId, "Raamdorpel", "Geen");
          oDX.print(kId, "RaamdorpelInsteek", 0.0);
        }
        if (wandInfo.Vensterbank.Count() > 0 && !wandInfo.Vensterbank.Equals("geen", StringComparison.OrdinalIgnoreCase))
        {
          oDX.print(kId, "Vensterbank", wandInfo.Vensterbank);
          oDX.print(kId, "VensterbankInsteek", wandInfo.VensterbankInsteek);
        }
        else
        {
          oDX.print(kId, "Vensterbank", "Geen");
          oDX.print(kId, "VensterbankInsteek", 0.0);
        }
        if (wandInfo.Latei.Count() > 0 && !wandInfo.Latei.Equals("geen", StringComparison.OrdinalIgnoreCase))
        {
          string lateitype = "<Latei Set=\"Ja\">" + wandInfo.Latei + "</Latei>\n";
          oDX.print(kId, lateitype);
          // These print overloads take bare numbers and write them inside the element opened on
          // the line before.
          oDX.print(kId, "<LateiHoogte>");
          oDX.print(wandInfo.LateiHoogteBi, wandInfo.LateiHoogteMid, wandInfo.LateiHoogteBu);
          oDX.print(0, "</LateiHoogte>\n");
          oDX.print(kId, "<LateiInsteek>");
          oDX.print(wandInfo.LateiInsteekBinnen, wandInfo.LateiInsteekBuiten);
          oDX.print(0, "</LateiInsteek>\n");
        }
        else
        {
          oDX.print(kId, "<Latei Set=\"Nee\">Geen</Latei>\n");
          oDX.print(kId, "LateiHoogte", "0.00,0.00,100.00");
          oDX.print(kId, "LateiInsteek", "0.00,0.00");
        }

        oDX.print(kId, "StelRuimte", wandInfo.Stelruimte);
        oDX.print(kId, "<HStelRuimte>");
        oDX.print(wandInfo.HStelruimteBi, wandInfo.HStelruimteBu);
        oDX.print(0, "</HStelRuimte>\n");
        oDX.print(kId, "<BStelRuimte>");
        oDX.print(wandInfo.BStelruimteBi, wandInfo.BStelruimteBu);
        oDX.print(0, "</BStelRuimte>\n");
        oDX.print(kId, "<OStelRuimte>");
        oDX.print(wandInfo.OStelruimteBi, wandInfo.OStelruimteBu);
        oDX.print(0, "</OStelRuimte>\n");
      }
      // The frame profiles go first; then stijlen is calculated, split and written together with
      // the fillings, and finally each filling is written itself.
      kId = oDX.printKozijnProfielen(kId, profielen, stijlen, vullingen);
      profielen.Clear();
      KozijnOnderkant = old_origin; // restore origin
      stijlen.calculateStijlen();
      stijlen.split();
      stijlen.xmlOut(kId, vullingen, oDX);
      foreach (PragmaVlak vlak in vullingen)
      {
        oDX.print(kId, vlak);
        if (vlak.function <= 0)
        {
          m_function = vlak.function;
        }
      }
      vullingen.Clear();
      kId = oDX.sluitVlak(kId); //kozijn
      kId = oDX.sluitVlak(kId); //profielen
      oDX.print(1, "</Geometrie>\n");

      oDX.print(1, "<Doorsnedes>\n");
      // Each section name replaces the first two characters of the current merknaam with Q and the
      // index, and that result feeds the next iteration. Example: B12Ontwerpkozijn with i = 0
      // becomes Q02Ontwerpkozijn, and with i = 1 it then becomes Q12Ontwerpkozijn. merknaam needs
      // at least two characters, or Substring throws.
      for (int i = 0; i < horPnts.Count; i++)
      {
        s2 = horPnts[i];
        string number = i.ToString();
        oDX.print(2, "<Doorsnede Richting=\"Horizontaal\">\n");
        merknaam = "Q" + number + merknaam.Substring(2);
        oDX.print(3, "Naam", merknaam);
        oDX.print(3, "Omschrijving", "Doorsnede " + merkcode);
        oDX.print(3, "<Punt>");
        oDX.print(s2.X, s2.Y);
        oDX.print(0, "</Punt>\n");
        oDX.print(3, "Maak3D", "Ja");
        oDX.print(3, "Maatlijn", "Nee");
        oDX.print(3, "Draaicirkel", "Nee");
        oDX.print(3, "Glasroede", "Ja");
        oDX.print(3, "Attributen", 0);
        oDX.print(2, "</Doorsnede>\n");
      }
      // Vertical sections use O instead of Q and write Maak3D as Nee.
      for (int i = 0; i < vertPnts.Count; i++)
      {
        s2 = vertPnts[i];
        string number = i.ToString();
        oDX.print(2, "<Doorsnede Richting=\"Verticaal\">\n");
        merknaam = "O" + number + merknaam.Substring(2);
        oDX.print(3, "Naam", merknaam);
        oDX.print(3, "Omschrijving", "Doorsnede " + merkcode);
        oDX.print(3, "<Punt>");
        oDX.print(s2.X, s2.Y);
        oDX.print(0, "</Punt>\n");
        oDX.print(3, "Maak3D", "Nee");
        oDX.print(3, "Maatlijn", "Nee");
        oDX.print(3, "Draaicirkel", "Nee");
        oDX.print(3, "Glasroede", "Ja");
        oDX.print(3, "Attributen", 0);
        oDX.print(2, "</Doorsnede>\n");
      }
      oDX.print(1, "</Doorsnedes>\n");

      oDX.print(1, "<Aanzichten>\n");
      oDX.print(2, "<Aanzicht>\n");
      // The view name replaces the first two characters with PA; for example, B12Ontwerpkozijn
      // becomes PA2Ontwerpkozijn when no section names were written. Because merknaam is static,
      // this changed name remains after the call, which is why Execute clears it first.
      merknaam = "PA" + merknaam.Substring(2);
      oDX.print(3, "Naam", merknaam);
      oDX.print(3, "Omschrijving", "Aanzicht " + merkcode);
      oDX.print(3, "Fase1", 9);
      oDX.print(3, "Fase2", 12);
      oDX.print(3, "Fase3", 12);
      oDX.print(3, "MateriaalIndex", 12);
      oDX.print(3, "Attributen", 0);
      oDX.print(2, "</Aanzicht>\n");
      oDX.print(1, "</Aanzichten>\n");

      oDX.print(1, "<Teksten>\n");
      oDX.print(1, "</Teksten>\n");

      oDX.print(1, "<Overzichten>\n");
      oDX.print(1, "</Overzichten>\n");

      oDX.print(0, "</Merk>\n");

      // The file is closed before the model is touched again.
      oDX.close();

      // When the wall was moved, rolling back the group restores its position, base offset,
      // constraint and joins and removes any level created for it. Without a move, the group is
      // only disposed.
      if (falseStart && tg.HasStarted())
      {
        tg.RollBack();
      }
      else
      {
        tg.Dispose();
        tg = null;
      }

      falseStart = false;

      // The view that was active at the start is restored if the sketch plane step switched to
      // another view.
      if(null != currentview && currentview.Id != uidoc.ActiveView.Id)
      {
        uidoc.ActiveView = currentview;
      }

      if (!String.IsNullOrEmpty(missPanel))
{
        TaskDialog.Show("Ontwerpkozijn", missPanel);
      }

      result = filepath;

      return result;
    }

    #region DEMO-code Direktieve import
    static FamilySymbol getKozijnSymbol(string path, string blocknaam)
    {
      // Runs a kozijn session from a template file: it shows a notice, starts a search session and
      // a session, takes the first series whose name contains KVT, reads and validates the
      // template at path, makes a frame with empty choices, and closes the session again.
      FamilySymbol symbool = null;

      TaskDialog.Show("Ontwerpkozijn", "Moet nog worden gemaakt");
      #region Ophalen van kozijnseries

      TelroRix.DhKozijnSessie kozijnsessie = new TelroRix.DhKozijnSessie();

      // The factory is given a lambda that returns this same session instance.
      TelroRix.DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => kozijnsessie);
      kozijnsessie.StartZoekSessie();
      kozijnsessie.StartSessie(null, false, null);
      kozijnsessie.ForceerSingleThread = true;

      TelroRix.DhKozijnSerie serie = kozijnsessie.KozijnSeries.FirstOrDefault(c => c.Naam.Contains("KVT"));

      #endregion

      #region Laden van sjabloon

      TelroRix.DhKozijnSjabloon kozSjabloon = new TelroRix.DhKozijnSjabloon(new XmlDocument(), false);
      kozSjabloon.leesBestand(path);
      serie.ValideerSjabloon(kozSjabloon);

      #endregion

      #region Sjabloonkeuzes

      TelroRix.DhKozijnSjabloonKeuze keuzes = new TelroRix.DhKozijnSjabloonKeuze();

      #endregion

      #region Kozijn maken

      TelroRix.DhKozijn.Maak(kozSjabloon, keuzes, serie, "", false);

      #endregion

      #region Sessie afsluiten
      // Each closing step has its own try, so a failure in one does not skip the others; their
      // exceptions are dropped.
      try
      {
        kozijnsessie.KozijnSeries.Clear();
      }
      catch (Exception)
      {
      }
      try
      {
        kozijnsessie.SluitZoekSessie();
      }
      catch (Exception)
      {
      }

      try
      {
        kozijnsessie.SluitSessie();
      }
      catch (Exception)
      {
      }
      #endregion
      return symbool;
    }
    static string geefNlSfbCode()
    {
      #region directeimport

      // Returns 32 when IsBuitenkozijnSerie of the current session's active series is false and 31
      // otherwise. It needs a current session with an active series.
      if (!TelroRix.DhKozijnSessieFactory.Huidig().ActieveSerie.IsBuitenkozijnSerie)
      {
        return "32";
      }
      return "31";

      #endregion
    }
    #endregion

    #region DirektieveImport testen op revit commando's

    #region Materiaalloos kozijn
    public static string UniekeNaam(Document doc, string merknaam)
    {
      // Appends the fixed suffix Ontwerpkozijn, and the result depends only on merknaam. For
      // example, B12 becomes B12Ontwerpkozijn; calling it again on that result appends the suffix
      // a second time.
      string uniekenaam = merknaam + "Ontwerpkozijn";

      return uniekenaam;
    }
    #endregion

    public static string geefOmschrijving(string merknaam)
    {
      // Returns the same non-empty text for every merknaam.
      return "Dit moet een dialoogvraag zijn";
    }

    ///
    /// these are generally useful functions when reading the wall and computing some intersection
    ///

    public static Autodesk.Revit.DB.Transform GetTransformWorldToPlane(Autodesk.Revit.DB.XYZ n)
    {
      // Builds a transform from world coordinates into a frame whose X axis is BasisZ × n, whose Y
      // axis is world Z and whose Z axis is n, by setting those bases and inverting. For n along
      // +Z the identity is returned. Example: n = (0,-1,0) gives X = (1,0,0), so the world point
      // (3,0,5) maps to (3,5,0), with height becoming plane Y.
      Transform result;
      if (Math.Abs(Autodesk.Revit.DB.XYZ.BasisZ.AngleTo(n)) < 1.0E-06)
      {
        result = Autodesk.Revit.DB.Transform.Identity;
      }
      else
      {
        Autodesk.Revit.DB.XYZ xyz = Autodesk.Revit.DB.XYZ.BasisZ.CrossProduct(n);
        Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
        transform.BasisX = xyz;
        transform.BasisY = Autodesk.Revit.DB.XYZ.BasisZ;
        transform.BasisZ = n;
        result = transform.Inverse;
      }
      return result;
    }

    ///
    /// Get the definition of the wall as frame profiles
    /// These profiles are used to create an xml description further down in this example
    ///
    public static void getFrameProfielenVanWand(Wall wand, Autodesk.Revit.DB.Transform wandmatrix, Autodesk.Revit.UI.UIDocument uidoc, PragmaVlak profielen)
    {
      // Fills profielen with the wall outline in plane coordinates. It reads the wall's profile
      // sketch when one can be found, and otherwise builds a rectangle from the base line and the
      // wall height.
      PragmaLine profiel;

      XYZ pnt0 = new XYZ(0, 0, 0);
      XYZ pnt1 = new XYZ(0, 0, 0);


      LocationCurve wandlocation = wand.Location as LocationCurve;
      XYZ logicalStartPoint = wandlocation.Curve.GetEndPoint(0);
      XYZ logicalEndPoint = wandlocation.Curve.GetEndPoint(1);

      pnt0 = logicalStartPoint;
      pnt1 = logicalEndPoint;
      pnt0 *= Utils.Feet;
      pnt1 *= Utils.Feet;
      XYZ startPnt = pnt1;
      XYZ kozijntop = startPnt;
      kozijntop += KozijnOnderkant;

      Transaction tr = new Transaction(uidoc.Document);

      // Deleting the wall inside a transaction returns the ids of everything removed with it,
      // which can include the sketch of its profile. After the rollback those elements exist
      // again, so GetElement can return the Sketch.
      tr.Start("Delete to find the sketch of a wall");
      ICollection<Autodesk.Revit.DB.ElementId> deletedElements = uidoc.Document.Delete(wand.Id);
      tr.RollBack();
      Sketch theProfileSketch = null;

      // The first deleted element that is a Sketch is used; when none is found, the geometry
      // approach at the end is used instead.
      foreach (Autodesk.Revit.DB.ElementId anDeletedElementId in deletedElements)
      {
        if (null == theProfileSketch)
        {
          theProfileSketch = uidoc.Document.GetElement(anDeletedElementId) as Sketch;
        }
      }
      if (theProfileSketch != null)
      {
        // Only the first loop of the sketch profile is read, because of the break at the end of
        // the loop body.
        foreach (CurveArray loop in theProfileSketch.Profile)
        {
          bool firstPoint = false;
          XYZ lastPoint = new XYZ();
          foreach (Curve curve in loop)
          {
            //Filter out small profile offsets, which occur when walls intersect with inserts (and the total offset happens to be a foot or so).
            if (curve.Length * Utils.Feet < 1) { firstPoint = true; continue; }
            // After a skipped short curve, firstPoint is set, so the next kept line or arc starts
            // at lastPoint, the end of the last kept curve, which closes the gap. Example: for
            // curves A, a piece 0.5 long, then B, curve B keeps its own end but starts where A
            // ended.
            if (curve is Line)
            {
              Autodesk.Revit.DB.Line line = curve as Autodesk.Revit.DB.Line;
              pnt0 = line.GetEndPoint(0);
              pnt1 = line.GetEndPoint(1);
              pnt0 *= Utils.Feet;
              pnt1 *= Utils.Feet;
              // Sketch points are scaled, offset by kozijntop and mapped with wandmatrix, the same
              // steps applied to the grid lines and cells.
              pnt0 = kozijntop + pnt0;
              pnt1 = kozijntop + pnt1;
              pnt0 = wandmatrix.OfPoint(pnt0);
              pnt1 = wandmatrix.OfPoint(pnt1);

              if (firstPoint)
              {
                pnt0 = lastPoint;
                firstPoint = false;
              }
              else
              {
                lastPoint = pnt1;
              }

              profiel = new PragmaLine(pnt0, pnt1);
              profielen.Add(profiel);
            }
            else if (curve is Autodesk.Revit.DB.Arc)
            {
              Autodesk.Revit.DB.Arc arc = curve as Autodesk.Revit.DB.Arc;
              pnt0 = arc.GetEndPoint(0);
              pnt1 = arc.GetEndPoint(1);
              XYZ pc = arc.Center;
              pnt0 *= Utils.Feet;
              pnt1 *= Utils.Feet;
              pc *= Utils.Feet;
              pnt0 = kozijntop + pnt0;
              pnt1 = kozijntop + pnt1;
              pc = kozijntop + pc;
              pnt0 = wandmatrix.OfPoint(pnt0);
              pnt1 = wandmatrix.OfPoint(pnt1);
              pc = wandmatrix.OfPoint(pc);

              if (firstPoint)
              {
                pnt0 = lastPoint;
                firstPoint = false;
              }
              else
              {
                lastPoint = pnt1;
              }

              profiel = new PragmaLine(pnt0, pnt1, pc);
              profielen.Add(profiel);
            }
          }
          break;
        }
        return;
      }

      // If we are here, it was not possible to ask for the sketch profile.
      // => Use the "slow, but sure" approach of getting it from the geometry
      Parameter wallHeight = ZenneZo.ExtensionMethods.get_Parameter(wand, "Unconnected Height");
      // The fallback reads the Unconnected Height parameter by name. When that parameter is absent
      // the height is 0, and the rectangle collapses onto the base line.
      double height;
      if (null != wallHeight)
      {
        height = wallHeight.AsDouble() * Utils.Feet;
      }
      else
      {
        height = 0;
      }

      XYZ wandh = new XYZ(0, 0, height);
      KozijnHoogte = wandh;

      pnt0 = logicalStartPoint;
      pnt1 = logicalEndPoint;
      pnt0 *= Utils.Feet;
      pnt1 *= Utils.Feet;

      // Each corner is offset by KozijnOnderkant and then by path, the scaled end point, which is
      // the origin for a relocated wall. pnt0 and pnt1 are the bottom corners at start and end,
      // and pnt2 and pnt3 the top corners above them.
      XYZ path = pnt1;

      pnt0 += KozijnOnderkant;
      pnt1 += KozijnOnderkant;

      XYZ pnt2 = pnt0 + wandh;
      XYZ pnt3 = pnt1 + wandh;

      pnt0 = path + pnt0;
      pnt2 = path + pnt2;
      pnt1 = path + pnt1;
      pnt3 = path + pnt3;

      pnt0 = wandmatrix.OfPoint(pnt0);
      pnt2 = wandmatrix.OfPoint(pnt2);
      pnt1 = wandmatrix.OfPoint(pnt1);
      pnt3 = wandmatrix.OfPoint(pnt3);

      // profielen is cleared, so it holds only the four sides: up from the start, across the top,
      // down at the end, and back along the base.
      profielen.Clear();
      profiel = new PragmaLine(pnt0, pnt2);
      profielen.Add(profiel);

      profiel = new PragmaLine(pnt2, pnt3);
      profielen.Add(profiel);

      profiel = new PragmaLine(pnt3, pnt1);
      profielen.Add(profiel);

      profiel = new PragmaLine(pnt1, pnt0);
      profielen.Add(profiel);
    }


    public static PragmaVlak parseCellData(Autodesk.Revit.DB.CurtainCell vlak, Autodesk.Revit.DB.XYZ bpnt, Autodesk.Revit.DB.Transform wandmatrix)
    {
      CurveArrArray curveLoops;
      try
      {
        curveLoops = vlak.CurveLoops;
      }
      catch (Exception e)
      {
        string msg = e.Message;
        return null;
      }
      PragmaVlak result = new PragmaVlak();

      foreach (CurveArray cvArray in curveLoops)
      {
        foreach (Curve cv in (CurveArray)(cvArray))
        {
          XYZ startPoint = bpnt + cv.GetEndPoint(0).Multiply(Utils.Feet);
          XYZ endPoint = bpnt + cv.GetEndPoint(1).Multiply(Utils.Feet);

          startPoint = wandmatrix.OfPoint(startPoint);
          endPoint = wandmatrix.OfPoint(endPoint);

          XYZ mid1;
          PragmaLine line1 = new PragmaLine(startPoint, endPoint);


          Arc arc = cv as Arc;
          if (null != arc)
          {
            mid1 = bpnt + arc.Center.Multiply(Utils.Feet);
            mid1 = wandmatrix.OfPoint(mid1);
            line1.setCurved(mid1);
          }
          result.Add(line1);
        }
      }

      if (null != result)
      {
        result.order();
      }

      return result;
    }

    private static PragmaVlak getVlakDataOfPanel(FamilyInstance fi, XYZ bpnt, Transform wandmatrix, Wall wand, out string Bericht)
    {
      // Builds a panel outline from the faces of its symbol geometry that face along
      // FacingOrientation and keeps the edge loop with the largest extent. parseFamilyName then
      // fills in the filling data and Bericht. Returns null for a null instance, for a host that
      // is not a wall, or when no such face is found.
      Bericht = string.Empty;

      if (null == fi)
      {
        return null;
      }

      if (!(fi.Host is Wall))
      {
        //Deze versie parst alleen kozijnen uit een Ontwerpwand
        return null;
      }

      PragmaVlak result = null;

      XYZ lowLeft = new XYZ(0, 0, 0);
      XYZ highRight = new XYZ(0, 0, 0);
      Options opties = new Options();
      foreach (GeometryObject obj in fi.get_Geometry(opties))
      {
        // Each top-level geometry object is cast to GeometryInstance, and its Transform places the
        // symbol geometry in the model.
        GeometryInstance i = (GeometryInstance)obj;

        GeometryElement elem = i.SymbolGeometry;

        // Assumed 1 solid/mesh in geometry for this family symbol.
        Autodesk.Revit.DB.Transform t = i.Transform;
        foreach (GeometryObject obj2 in elem)
        {
          Autodesk.Revit.DB.Solid s = obj2 as Autodesk.Revit.DB.Solid;
          if (null == s)
          {
            continue;
          }

          foreach (Face f in s.Faces)
          {
            UV p = new UV(0, 0);
            XYZ norm = f.ComputeNormal(p);
            XYZ front = fi.FacingOrientation;

            // A face counts as front or back when its normal at UV (0,0) is parallel or
            // antiparallel to FacingOrientation, that is, when the absolute dot product is within
            // 1e-6 of 1.
            if (Math.Abs(Math.Abs(norm.DotProduct(front)) - 1) < .000001)
            {
              List<PragmaLine> profiel = new List<PragmaLine>();
              foreach (object obj3 in f.EdgeLoops)
              {
                foreach (Autodesk.Revit.DB.Edge e in (EdgeArray)obj3)
                {
                  // Each edge is reduced to a straight line between its points at parameters 0 and
                  // 1, so a curved edge becomes a chord.
                  XYZ sp = e.Evaluate(0);
                  sp = t.OfPoint(sp);
                  sp = bpnt + sp.Multiply(Utils.Feet);
                  sp = wandmatrix.OfPoint(sp);
                  XYZ ep = e.Evaluate(1);
                  ep = t.OfPoint(ep);
                  ep = bpnt + ep.Multiply(Utils.Feet);
                  ep = wandmatrix.OfPoint(ep);
                  PragmaLine line = new PragmaLine(sp, ep);
                  profiel.Add(line);
                }

                // The first loop sets the result and its bounding box. A later loop replaces it
                // only when its box reaches past the current box on some side.
                if (null == result)
                {
                  result = new PragmaVlak();
                  for (int z = 0; z < profiel.Count(); z++)
                  {
                    result.Add(profiel.ElementAt(z));
                  }
                  RequestHandler.getQuickBBoxOf(result, out lowLeft, out highRight);
                }
                else
                {
                  XYZ pointLowLeft;
                  XYZ pointHighRight;
                  RequestHandler.getQuickBBoxOf(profiel, out pointLowLeft, out pointHighRight);
                  if (pointLowLeft.X < lowLeft.X || pointLowLeft.Y < lowLeft.Y || pointHighRight.X > highRight.X
                    || pointHighRight.Y > highRight.Y)
                  {
                    result.Clear();
                    for (int z = 0; z < profiel.Count(); z++)
                    {
                      result.Add(profiel.ElementAt(z));
                    }
                    lowLeft = pointLowLeft;
                    highRight = pointHighRight;
                  }
                }
              }
            }
          }
        }
      }

      if (null != result)
      {
        result.order();

        string fiName = fi.Name;

        result.parseFamilyName(fiName, fi, wand, out Bericht);
      }
      return result;
    }

    private static void parseFamilyInstance(FamilyInstance fi, XYZ bpnt, Autodesk.Revit.DB.Transform wandmatrix,
    List<PragmaVlak> vullingen, Wall wand, out string Bericht)
    {
      // Copies the panel's filling data onto the first filling in vullingen that contains the
      // panel's midpoint and for which hasType is false. Fillings that already have a type are
      // skipped, and the break limits each panel to one filling.
      PragmaVlak result = null;

      result = getVlakDataOfPanel(fi, bpnt, wandmatrix, wand, out Bericht);

      if (null == result)
      {
        return;
      }

      XYZ Midpoint = result.midpoint();
      foreach (PragmaVlak pvlak in vullingen)
      {
        if (pvlak.hasType() || !pvlak.pointIsInFrame(Midpoint))
        {
          continue;
        }
        pvlak.function = result.function;
        pvlak.type = result.type;
        pvlak.raamtype = result.raamtype;
        pvlak.karakteristiek = result.karakteristiek;
        pvlak.deurmodel = result.deurmodel;
        pvlak.suskast = result.suskast;
        pvlak.materiaal = result.materiaal;
        // A positive draairichting calls setDraairichtingBuiten and anything else
        // setDraairichtingBinnen, so zero falls in the Binnen case.
        if (result.draairichting() > 0)
        {
          pvlak.setDraairichtingBuiten();
        }
        else
        {
          pvlak.setDraairichtingBinnen();
        }
        pvlak.XSize = result.XSize;
        pvlak.YSize = result.YSize;
        break;
      }
    }

    public static PragmaVlak parsePanel(Panel panel, Autodesk.Revit.DB.XYZ bpnt, Autodesk.Revit.DB.Transform wandmatrix)
    {
      // Finds the cell of a panel through its two reference grid lines and returns that cell's
      // outline with the panel's filling data added. It reads the document from the static
      // UiApplication. Returns null for a null panel, for a panel not hosted by a wall, or for a
      // cell that cannot be found.
      Document doc = UiApplication.ActiveUIDocument.Document;
      PragmaVlak paulaOut = null;
      CurtainCell cCell = null;

      if (null == panel)
      {
        return paulaOut;
      }

      var myWall = (panel as FamilyInstance).Host as Wall;

      if (null == myWall)
      {
        return paulaOut;
      }

      // GetRefGridLines writes the panel's column and row grid line ids into these two variables
      // through ref.
      ElementId kolomgridlineID = new ElementId(Autodesk.Revit.DB.BuiltInCategory.OST_CurtainGrids);
      ElementId rowgridlineID = new ElementId(Autodesk.Revit.DB.BuiltInCategory.OST_CurtainGrids);

      // The grid is read inside a transaction that is rolled back, so the model stays unchanged.
      Transaction curtainGridTrans = new Transaction(doc, "curtaingridaccess");
      curtainGridTrans.Start();

      panel.GetRefGridLines(ref kolomgridlineID, ref rowgridlineID);
      cCell = myWall.CurtainGrid.GetCell(kolomgridlineID, rowgridlineID);
      curtainGridTrans.RollBack();

      if (null == cCell)
      {
        return paulaOut;
      }

      paulaOut = parseCellData(cCell, bpnt, wandmatrix);

      if (null != paulaOut)
      {
        paulaOut.order();
        string Bericht = string.Empty;
        //Als de panelinfor goed is opgehaald dan wordt hieronder de vullingsinformatie toegevoegd
        string FullName = (panel as FamilyInstance).Name;
        paulaOut.parseFamilyName(FullName, panel, myWall, out Bericht);
      }

      return paulaOut;
    }

    public static FamilyInstance findPanelForCell(Document doc, Wall wand, XYZ bpnt, Autodesk.Revit.DB.Transform wandmatrix, XYZ selpoint, out string Bericht)
    {
      // Returns the first panel of the curtain wall whose outline contains selpoint, or null.
      // Bericht holds the message from the last panel that was parsed.
      Bericht = string.Empty;
      if (null == wand)
      {
        return null;
      }

      switch (wand.WallType.Kind)
      {
        case WallKind.Curtain:
          break;

        default:
          return null;
      }

      foreach (ElementId id in wand.CurtainGrid.GetPanelIds())
      {
        FamilyInstance panel = doc.GetElement(id) as FamilyInstance;

        if (null != panel)
        {
          PragmaVlak voinkie = getVlakDataOfPanel(panel, bpnt, wandmatrix, wand, out Bericht);

          if (null != voinkie)
          {
            if (voinkie.pointIsInFrame(selpoint))
            {
              return panel;
            }
          }
        }
      }

      return null;
    }

    public static PragmaVlak parseFamilyInstance(FamilyInstance fi, XYZ bpnt, Autodesk.Revit.DB.Transform wandmatrix, UIDocument uidoc)
    {
      // Unlike the private overload, this one leaves existing fillings alone. It parses the cells
      // itself, takes the first cell that contains the panel's midpoint, and returns a copy of
      // that cell with the panel's filling data, or null. Errors are shown in a dialog and give
      // null.
      string Bericht = string.Empty;
      PragmaVlak result = null;
      PragmaVlak paulaOut = null;

      if (null == fi)
      {
        return paulaOut;
      }

      Wall myWall = fi.Host as Wall;
      if (null == myWall)
      {
        return paulaOut;
      }

      result = getVlakDataOfPanel(fi, bpnt, wandmatrix, myWall, out Bericht);

      if (null == result)
      {
        return paulaOut;
      }

      XYZ Midpoint = result.midpoint();

      Transaction curTr = null;
      curTr = new Transaction(uidoc.Document, "Grid uitlezen voor parseFamilyInstance");
      curTr.Start();

      ICollection<CurtainCell> curCur = myWall.CurtainGrid.GetCurtainCells();

      try
      {
        foreach (CurtainCell cv in curCur)
        {
          // The null check and the break end the search at the first matching cell.
          if (null == paulaOut)
          {
            try
            {
              PragmaVlak pVlak = parseCellData(cv, bpnt, wandmatrix);

              if (null == pVlak)
              {
                continue;
              }

              if (!pVlak.pointIsInFrame(Midpoint))
              {
                continue;
              }

              try
              {
                string Famname = (fi as FamilyInstance).Name;

                paulaOut = new PragmaVlak(pVlak);
                if (null != paulaOut)
                {
                  paulaOut.parseFamilyName(Famname, fi, myWall, out Bericht);
                  paulaOut.order();
                }

                break;
              }
              catch (Exception e)
              {
                TaskDialog.Show("Fout", e.Message);
                return null;
              }
            }
            catch (Exception e)
            {
              TaskDialog.Show("Fout", e.Message);
              return null;
            }
          }
        }
      }
      catch (Exception e)
      {
        TaskDialog.Show("Fout", e.Message);
        return null;
      }

      // The transaction opened for reading the grid is rolled back, so nothing in the model
      // changes.
      curTr.RollBack();

      return paulaOut;
    }


    private static void vraagSpouwInstellingenVan(UIApplication uiapp, Wall koz, out double bublad, out double spouw, out double biblad, out double negge)
    {
      // The out values are set to fixed defaults first, so every return hands the caller defined
      // numbers.
      bublad = 100;
      spouw = 140;
      biblad = 100;
      negge = 70;

      if (null == koz)
      {
        return;
      }

      switch (koz.WallType.Kind)
      {
        case WallKind.Curtain:
          break;
        default:
          return;
      }

      Wall ontworep = null;
    }


    public static Wall testIfParentIsWall(Element el, Document doc)
    {
      // Traces an element to its curtain wall. A mullion goes through its host; a panel goes
      // through its host, or through RequestHandler.zoekOntwerpKozijn when that host is not a
      // curtain wall; a grid line is found by searching every curtain wall for it. Any result that
      // is not a curtain wall becomes null.
      Wall ontwerpkozijn = null;

      Mullion mll = el as Mullion;
      FamilyInstance paneel = el as FamilyInstance;
      CurtainGridLine cgl = el as CurtainGridLine;

      if (null != mll)
      {
        ontwerpkozijn = mll.Host as Wall;
      }
      else if (null != paneel)
      {
        ontwerpkozijn = paneel.Host as Wall;

        if (null != ontwerpkozijn && ontwerpkozijn.WallType.Kind != WallKind.Curtain)
        {
          ElementSet woord = new ElementSet();
          woord.Insert(paneel);
          ontwerpkozijn = RequestHandler.zoekOntwerpKozijn(doc, woord);
        }
      }
      else if (null != cgl)
      {
        // The grid line search runs inside a transaction that is rolled back afterwards.
        Transaction curTr = new Transaction(doc, "Maak xml");

        curTr.Start();

        Wall w;

        FilteredElementCollector collector = new FilteredElementCollector(doc);
        collector.OfCategory(BuiltInCategory.OST_Walls);
        foreach (Element helement in collector)
        {
          w = helement as Wall;
          if (null != w && w.WallType.Kind == WallKind.Curtain)
          {
            if (null != cgl)
            {
              // j = 0 checks the V lines and j = 1 the U lines, and the loop stops as soon as a
              // wall is found.
              for (int j = 0; null == ontwerpkozijn && j < 2; j++)
              {
                ICollection<ElementId> ids = null;

                if (0 == j)
                {
                  ids = w.CurtainGrid.GetVGridLineIds();
                }
                else
                {
                  ids = w.CurtainGrid.GetUGridLineIds();
                }

                if (ids.Contains(cgl.Id))
                {
                  ontwerpkozijn = w;
                }
              }
            }

            if (null != ontwerpkozijn)
            {
              break;
            }
          }
        }

        curTr.RollBack();
      }

      if (null != ontwerpkozijn && ontwerpkozijn.WallType.Kind != WallKind.Curtain)
      {
        ontwerpkozijn = null;
      }

      return ontwerpkozijn;
    }

    public static Wall testIfAlfaKozijn(Element el, Document doc)
    {
      // Returns the first curtain wall whose stored Merknaam equals the family instance name,
      // ignoring case, or null. The element is expected to be a FamilyInstance.
      Wall result = null;
      string name = string.Empty;

      name = (el as FamilyInstance).Name;

      FilteredElementCollector collector = new FilteredElementCollector(doc);
      collector.OfClass(typeof(Wall));
      foreach (Element helement in collector)
      {
        Wall w = helement as Wall;

        PragmaXml oRoot = null;
        PragmaXml oElem = null;

        if (null != w && w.WallType.Kind == WallKind.Curtain)
        {
          PragmaXml.getXData(w, out oRoot);
          if (null != oRoot)
          {
            oElem = oRoot.element("Merknaam", true);
          }

          if (null != oElem && 0 == string.Compare(name, oElem.value(), true))
          {
            result = w;
            break;
          }
        }
      }

      return result;
    }


    public static Result selecteerEenDsnPunt(out XYZ gekozenPunt, UIApplication uiapp, Wall wand, Autodesk.Revit.DB.Transform mat, XYZ bpnt)
    {
      // Lets the user pick a point without snaps and converts it the way outline points are
      // converted: scaled, reduced by bpnt and mapped with mat. Returns Cancelled when no wall is
      // given, when the pick is aborted or when anything throws, and gekozenPunt is then (0,0,0).
      gekozenPunt = new XYZ(0, 0, 0);

      try
      {
        UIDocument uidoc = uiapp.ActiveUIDocument;
        Document doc = uidoc.Document;
        if (null == wand)
        {
          return Autodesk.Revit.UI.Result.Cancelled;
        }

        Autodesk.Revit.UI.Selection.ObjectSnapTypes snaps = Autodesk.Revit.UI.Selection.ObjectSnapTypes.None;
        XYZ pick;
        try
        {
          // PickPoint picks on the work plane of the active view; aborting the pick throws, which
          // ends with Cancelled.
          pick = uidoc.Selection.PickPoint(snaps, "Geef een punt waar de doorsnede moet worden gemaakt");
        }
        catch (Exception)
        {
          TaskDialog.Show("Selectie", "Geen punt geselecteerd");
          return Autodesk.Revit.UI.Result.Cancelled;
        }

        XYZ point = pick.Multiply(Utils.Feet) - bpnt;
        point = mat.OfPoint(point);
        gekozenPunt = point;
      }
      catch (Exception e)
      {
        TaskDialog.Show("Fout", e.ToString());
        return Autodesk.Revit.UI.Result.Cancelled;
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
    #endregion

    /// <summary>
    /// Failure preprocessor used for the relocation transactions. It deletes warnings, calls
    /// ResolveFailure on errors, and treats an error described as Element is reversed as critical.
    /// The critical flag is never reset, so one instance reports a critical error from any
    /// transaction it has served.
    /// </summary>
    public class FailurePreproccessor : IFailuresPreprocessor
    {
      bool m_hasCriticalErrors = false;

      public string ErrorMessage
      {
        get;
        set;
      }
      public string ErrorSeverity
      {
        get;
        set;
      }

      public FailurePreproccessor()
      {
        ErrorMessage = string.Empty;
        ErrorSeverity = string.Empty;
      }

      public bool hasCriticalErrors
      {
        get
        {
          return m_hasCriticalErrors;
        }
      }

      /// <summary>
      /// Returns ProceedWithRollBack after a critical error, ProceedWithCommit when at least one
      /// error was resolved, and Continue when there were only warnings or no messages.
      /// ErrorMessage and ErrorSeverity keep the values of the last message processed. An exception
      /// while handling one message is swallowed, and the loop goes on.
      /// </summary>
      public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
      {
        IList<Autodesk.Revit.DB.FailureMessageAccessor> fmas = failuresAccessor.GetFailureMessages();

        bool resolved = false;

        foreach (Autodesk.Revit.DB.FailureMessageAccessor fma in fmas)
        {
          FailureDefinitionId failureId = fma.GetFailureDefinitionId();
          try
          {
            ErrorMessage = fma.GetDescriptionText();
          }
          catch
          {
            ErrorMessage = "Onbekende fout";
          }

          try
          {
            FailureSeverity fseverity = fma.GetSeverity();
            ErrorSeverity = fseverity.ToString();

            if (fseverity == FailureSeverity.Warning)
            {
              failuresAccessor.DeleteWarning(fma);
            }
            else
            { // error
              if (ErrorMessage == "Element is reversed")
              {
                m_hasCriticalErrors = true;
              }
              else
              {
                failuresAccessor.ResolveFailure(fma);
                resolved = true;
              }
            }
          }
          catch
          {
          }
        }

        if (m_hasCriticalErrors)
        {
          return FailureProcessingResult.ProceedWithRollBack;
        }
        else if (resolved)
        {
          return FailureProcessingResult.ProceedWithCommit;
        }
        return FailureProcessingResult.Continue;
      }
    }
  }
}
