/*
 * Turns the message's 3D geometry into Revit family content. It finds the first element with a 3D
 * stamp and its material and style ids, and turns them into a Revit Material. It also attaches
 * material, profile and flip settings to sweeps, prepares and loads profile family documents, and
 * removes surplus sweeps. Finally, it collects base faces and holes from a CSG tree and stores
 * profile polygons per scale set. The methods share instance state: materiaalId, stijlDefId,
 * stijlObjectId, stempeltje3DWeergave, ElementMaterial, m_DhgMateriaal and the transaction status
 * stat. GeefMateriaalVanBericht fills the material fields that GeefElementMateriaal then consumes,
 * and the sweep-editing helpers only work while stat reports a started transaction.
 */
using Autodesk.Revit.DB;
using ZenneZo;
using DhGeometrie;
using System.Collections.Generic;
using System;
using System.IO;
using DhRevitDBBCommon.Materialen;
using DhBerichtenService;
using AlroVik;

namespace RevitDBBImport
{
  public partial class converteer
  {
    #region Onderstaande methodes worden van uit bibliotheek_familielader aangeroepen

    /// <summary>
    /// Walks Model3D in order, overwriting materiaalId, stijlDefId and stijlObjectId for each
    /// element, and stops at the first element whose display definition has a 3D stamp. If none has
    /// one, the fields keep the last element's ids and the stamp field keeps its earlier value.
    /// With materiaalvastleggen set, GeefElementMateriaal is called with these fields even when
    /// nothing was found.
    /// </summary>
    public bool GeefMateriaalVanBericht(bool materiaalvastleggen = false)
    {
      // Eerst het materiaal ophalen
      bool VondMateriaal = false;

      // VondMateriaal is set once an element with a 3D stamp is found, so callers can use the
      // result to tell whether a material was found.
      if (Bericht == null || Bericht.Inhoud == null) return VondMateriaal;

      DhGeGeometrie geometrie = Bericht.Inhoud.Container;

      if (geometrie == null) return VondMateriaal;

      // Haal het eerste materiaal op uit het eerste overvlak.  
      foreach (DhGeElement element in geometrie.Model3D)
      {
        materiaalId = element.MateriaalId;
        // Voeg van alle materialen de default weergave toe aan het stempeltje welke we nodig hebben om de gegevens te bepalen.
        stijlDefId = element.StijlDefObjectId;
        stijlObjectId = element.StijlObjectId;
        // The display definitions are keyed by the element's style definition Guid; the as-cast
        // gives null for an entry of another type.
        var afbeelddef = geometrie.AfbeeldDefinities[stijlDefId] as DhGeAfbeeldstijlDefinitie;
        if (afbeelddef.Stempel3D != null)
        {
          stempeltje3DWeergave = afbeelddef.Stempel3D;
          VondMateriaal = true;
          break;
        }
      }

      if (materiaalvastleggen)
        GeefElementMateriaal(ProjectDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave);

      return VondMateriaal;
    }

    /// <summary>
    /// First resolves raw-material properties by material id, with a fallback that matches a CAD
    /// code. It then builds a Revit material through MaakMaterialVanDhg. The new material is
    /// returned in every case, but it is only cached as ElementMaterial, with its properties copied
    /// into m_DhgMateriaal, when no valid cached material exists yet.
    /// </summary>
    public Material GeefElementMateriaal(Document doc, DhGeObjectId materiaalId, Guid stijlDefId, Guid stijlObjectId, DhGeAfbeeldStempel3D stempeltje3DWeergave, bool forceerTekenstijlDef = false)
    {
      DhGeGeometrie geometrie = Bericht.Inhoud.Container;

      // Uit 3D gegeven het grondstofeigenschappen zoeken, eventueel via de CAD_code zoeken. (Dit laatste worden SAP producten)
      m_DhgMateriaal = new DhgRevitMateriaal();
      m_DhgMateriaal.GrondstofEigenschappen = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(this.BCBGrondstoffenEigenschappen, materiaalId.Id);
      // Takes the fallback path when no properties matched the id, or when the matched ones have
      // no CadCode while the library dictionary is non-empty.
      if (m_DhgMateriaal.GrondstofEigenschappen == null || (String.IsNullOrEmpty(m_DhgMateriaal.GrondstofEigenschappen.CadCode) && BCBGrondstoffenEigenschappen != null && BCBGrondstoffenEigenschappen.Count > 0))
      {
        //Het materiaal zelf staat niet gekoppeld aan een materiaal in de library, kijk dan of het materiaal een bepaalde catcode krijgt, maak er dan een materiaal voor aan.    
        string CatCode = string.Empty;
        // The code comes from the property named CadCode_Grondstof; without that property CatCode
        // stays empty and the earlier lookup result is kept.
        EigenschapDh Catcodeeigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "CadCode_Grondstof");
        if (Catcodeeigenschap != null)
          CatCode = Catcodeeigenschap.Waarde.ToString();
        //Uit de dictionary halen via de catcode
        if (!String.IsNullOrEmpty(CatCode))
        {
          // The first library entry with an equal CadCode wins; if none matches, the result from
          // the id lookup (possibly null) remains.
          foreach (DhRvGrondstofEigenschappen grondstof in BCBGrondstoffenEigenschappen.Values)
          {
            if (grondstof.CadCode == CatCode)
            {
              m_DhgMateriaal.GrondstofEigenschappen = grondstof;
              break;
            }
          }
        }
      }

      //Onderstaand moet van het materiaal een revit materiaal worden zodat deze in het project wordt opgenomen.
      Material returnMat = DhRvDhgMatNaarRevit.MaakMaterialVanDhg(doc, materiaalId.Id, geometrie, stijlDefId, stijlObjectId, stempeltje3DWeergave, m_DhgMateriaal.GrondstofEigenschappen, Guid.Empty, string.Empty, forceerTekenstijlDef);

      // IsValidObject is false once the Revit object has been deleted or invalidated, so a stale
      // cached material is replaced by the new one.
      if (ElementMaterial == null || !ElementMaterial.IsValidObject)
      {
        ElementMaterial = returnMat;
        if (m_DhgMateriaal != null)
        {
          m_DhgMateriaal.ZetEigenschappen(doc, materiaalId.Id, geometrie, stijlDefId, stijlObjectId, stempeltje3DWeergave, m_DhgMateriaal.GrondstofEigenschappen, Guid.Empty, string.Empty);
        }
      }

      return returnMat;
    }

    /// <summary>
    /// Resolves the material in three steps: the given one, otherwise a new one from
    /// GeefElementMateriaal, otherwise the cached ElementMaterial. Returns true only when the sweep
    /// parameter was actually set; it also sets MateriaalIsGezet as a side effect.
    /// </summary>
    public bool ZetMaterialOpSweep(Document famDocument, DhGeObjectId materiaalId, Material material, Sweep sweep, Guid stijlDefId, Guid stijlObjectId, DhGeAfbeeldStempel3D stempeltje3DWeergave)
    {
      bool IsGezet = false;
      if (material == null)
        material = GeefElementMateriaal(famDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave);

      if (material == null)
        material = ElementMaterial;

      if ((material != null) && (sweep != null))
      {

        // The parameter with this built-in id receives the material's element id.
        Parameter pMat = sweep.get_Parameter((BuiltInParameter)(-1002107));
        if (pMat != null)
        {
          if (!pMat.IsReadOnly)
          {
            // A failing Set is swallowed, so the method then returns false.
            try
            {
              pMat.Set(material.Id);
              MateriaalIsGezet = true;
              IsGezet = true;
            }
            catch (Exception e)
            {
              string x = e.Message;
            }
          }
        }
      }
      return IsGezet;
    }
    /// <summary>
    /// Returns false without changes when the document is not modifiable or the shared stat is not
    /// Started, so the caller must have started a transaction recorded in stat. A missing or
    /// read-only parameter still yields true; only an exception yields false.
    /// </summary>
    private bool ZetProfileFlipped(Document famDocument, Sweep sweep, bool flip = false)
    {
      bool KoppelingGelukt = false;
      try
      {
        if (!famDocument.IsModifiable)
          return false;
        if (stat != TransactionStatus.Started)
          return false;

        Parameter FlippedProfileParam = sweep.get_Parameter((BuiltInParameter)(-1001815));
        if (FlippedProfileParam != null)
        {
          if (!FlippedProfileParam.IsReadOnly)
          {
            if (flip)
              FlippedProfileParam.Set(1);
            else
              FlippedProfileParam.Set(0);
          }
        }
        KoppelingGelukt = true;
      }
      catch (Exception e)
      {
        string aa = e.Message;
      }

      return KoppelingGelukt;
    }
    /// <summary>
    /// Has the same preconditions as ZetProfileFlipped. It can rename the profile family using
    /// GeefFamilyNaamProfile, which may advance Volgnr. Only the family's first symbol is used,
    /// because the loop breaks after one pass. That symbol is assigned to the sweep, the flip is
    /// applied and the symbol is renamed to the description. A family without symbols gives false.
    /// </summary>
    private bool KoppelProfielEnOmschrijving(Document famDocument, Family profileFam, Sweep sweep, bool WijzigProfileNaam, string omschrijving, ref int Volgnr, bool flip = false)
    {
      bool KoppelingGelukt = false;
      try
      {
        if (!famDocument.IsModifiable)
          return false;
        if (stat != TransactionStatus.Started)
          return false;

        if (WijzigProfileNaam)
        {

          string nieuwTypeNaam = GeefFamilyNaamProfile(famDocument, ref Volgnr, omschrijving);
          if (nieuwTypeNaam != profileFam.Name)
          {
            profileFam.Name = nieuwTypeNaam;
          }
        }

        ICollection<ElementId> ProfileTypes = profileFam.GetFamilySymbolIds();
        foreach (ElementId sym in ProfileTypes)
        {
          Parameter pSym = sweep.get_Parameter((BuiltInParameter)(-1001816));
          if (pSym != null)
          {
            if (!pSym.IsReadOnly)
            {
              // Only assigns the symbol when it differs from the current value.
              if (pSym.AsElementId() != sym)
                pSym.Set(sym);
            }
          }

          ZetProfileFlipped(famDocument, sweep, flip);

          if (!String.IsNullOrEmpty(omschrijving))
          {
            FamilySymbol profileSymbool = famDocument.GetElement(sym) as FamilySymbol;
            if (profileSymbool != null)
            {
              // Forbidden characters become '_' before the comparison, so an already-sanitized
              // name is not set again.
              omschrijving = Utils.VerwijderVerbodenKarakters(omschrijving, '_');
              if (profileSymbool.Name != omschrijving)
              {
                profileSymbool.Name = omschrijving;
              }
            }
          }

          KoppelingGelukt = true;
          break;
        }
      }
      catch (Exception e)
      {
        string aa = e.Message;
      }

      return KoppelingGelukt;
    }
    public bool Forceer1Schaal
    {
      get { return m_Forceer1Schaal; }
      set { m_Forceer1Schaal = value; }
    }
    #endregion

    #region Methodes
    /// <summary>
    /// In deze methode wordt recursief door met de csgboom van de Polygoon
    /// oppervlakken gehaald. De oppervlakken met CSG type wall bevatten de
    /// buitenvlakken van de extrusies. Een uitzondering wordt gemaakt als het
    /// oppervlak onder een gatenboom hangt, dan moet het op gaten gezet worden
    /// </summary>
    private void GeefGrondvlakkenVanExtrusies(DhGeRDFEngineConcept csgboomtop, DhGeOppervlakken grondvlakken, DhGeOppervlakken gaten, bool isGat, DhGeTransformatie transformatie)
    {
      // Each node's transform is combined with the accumulated one and passed down, so a leaf
      // receives the product of every transform on its path from the top.
      transformatie *= csgboomtop.Transformatie;

      // Dispatches on the full runtime type name, so only these exact types match; anything else,
      // including extruded polygons, falls to default.
      switch (csgboomtop.GetType().ToString())
      {
        case "DhGeometrie.DhGePrimitivesCollection":
          DhGePrimitivesCollection collection = csgboomtop as DhGePrimitivesCollection;
          for (int i = 0; i < collection.Count; i++)
            GeefGrondvlakkenVanExtrusies(collection[i], grondvlakken, gaten, isGat, transformatie);
          break;

        case "DhGeometrie.DhGeBooleanOperation":
          DhGeBooleanOperation boolOpp = csgboomtop as DhGeBooleanOperation;
          GeefGrondvlakkenVanExtrusies(boolOpp.EersteElement, grondvlakken, gaten, isGat, transformatie);
          // Als het gat geen gat is, dan moeten alle onderliggende
          // vlakken in een gat geplaatst worden, dan is isGat True
          // Het type boolsoperation moet dan aftrekken zijn, een gat ontstaat
          // alleen bij aftrekken
          if (!isGat)
            isGat = boolOpp.Type == DhGeBooleanOperationType.Aftrekken;
          GeefGrondvlakkenVanExtrusies(boolOpp.TweedeElement, grondvlakken, gaten, isGat, transformatie);
          break;

        default:
          if (csgboomtop is DhGeExtrudedPolygon)
          {
            // Builds a transform from the first three columns of the accumulated one with a
            // default point as origin. Applying the full transform and then this inverse removes
            // the column part and keeps the accumulated translation.
            DhGePunten kolommen = transformatie.GeefKolommen();
            var TransTransVlak = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], new DhGePunt());

            // The profile is copied so the transformations do not change the polygon inside the
            // CSG tree.
            DhGePolygoon polyExtrudeVlak = (((csgboomtop as DhGeExtrudedPolygon).Profiel)).Copy() as DhGePolygoon;
            polyExtrudeVlak.Transformeer(transformatie);
            polyExtrudeVlak.Transformeer(TransTransVlak.Inverteer());
            if (isGat)
              gaten.Add(new DhGeOppervlak(polyExtrudeVlak));
            else
              grondvlakken.Add(new DhGeOppervlak(polyExtrudeVlak));
          }
          break;
      }
    }

    /// <summary>
    /// Opens the profile family for editing and deletes its curve elements in a transaction. It
    /// commits with a failure preprocessor only if a delete reported removed ids, otherwise it
    /// rolls back. stat holds that outcome, and the caller receives the opened family document.
    /// </summary>
    private Document MaakProfielLeeg(Document famDocument, FamilySymbol profileSymbol)
    {
      Document FamDocument = famDocument.EditFamily(profileSymbol.Family);
      var sub = new Transaction(FamDocument);
      stat = sub.Start("BCB: Maak profiel leeg");
      List<Element> CIlist = Utils.GetElementsOfType(FamDocument, typeof(CurveElement));
      ICollection<ElementId> pls = null;
      bool itemverwijderd = false;
      foreach (CurveElement ci in CIlist)
      {
        RevitVersieOndersteuning.delete(FamDocument, ci, out pls);
        if (pls.Count > 0)
          itemverwijderd = true;
      }

      if (itemverwijderd)
      {
        FailureHandlingOptions options = sub.GetFailureHandlingOptions();
        options.SetFailuresPreprocessor(new FailurePreproccessor());
        stat = sub.Commit(options);
      }
      else
      {
        stat = sub.RollBack();
      }
      return FamDocument;
    }
    /// <summary>
    /// Loads profDoc into famDocument and, when CloseProfDoc is set, closes profDoc without saving
    /// on success as well as on failure. A null profDoc returns true with profileFam left null.
    /// </summary>
    private bool HaalProfileInDocument(Document profDoc, Document famDocument, out Family profileFam, bool CloseProfDoc = true)
    {
      profileFam = null;
      if (profDoc != null)
      {
        try
        {
          profileFam = profDoc.LoadFamily(famDocument, new Utils.myLoadOptions());
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
        {
          e.ToString();
          if (CloseProfDoc)
          {
            profDoc.Close(false);
          }
          return false;
        }
        catch (Exception e)
        {
          e.ToString();
          if (CloseProfDoc)
          {
            profDoc.Close(false);
          }
          return false;
        }

        if (CloseProfDoc)
        {
          profDoc.Close(false);
        }
      }
      return true;
    }
    /// <summary>
    /// Keeps the first sweepvolgnummer sweeps in collector order and deletes the rest; with 5
    /// sweeps and sweepvolgnummer 2, sweeps 3 to 5 are handled. When a delete throws, it sets the
    /// parameter with this built-in id to 0 on that sweep instead. Returns true if any delete or
    /// parameter change succeeded.
    /// </summary>
    private bool VerwijderOvertolligeSweeps(Document famDocument, int sweepvolgnummer)
    {
      bool verwijderd = false;
      //Nadat de 1e Sweep is geplaatst alle sweeps verwijderen, per extrusie wordt  
      //er een sweep geplaatst
      if (famDocument == null)
        return false;
      List<Element> elementen = Utils.GetElementsOfType(famDocument, typeof(Sweep));
      if (elementen.Count > sweepvolgnummer)
      {
        int i = 0;
        foreach (Sweep p in elementen)
        {
          i++;
          if (i <= sweepvolgnummer)
            continue;

          if (p == null)
            continue;

          bool IsVerwijderd = false;
          try
          {
            famDocument.Delete(p.Id);
            verwijderd = true;
          }
          catch (Exception e)
          {
            string bla = e.Message;
            IsVerwijderd = true;
          }
          if (IsVerwijderd)
          {
            try
            {
              Parameter CanHaveVoids = p.get_Parameter((BuiltInParameter)(-1006205));
              if (CanHaveVoids != null)
              {
                if (!CanHaveVoids.IsReadOnly)
                {
                  CanHaveVoids.Set(0);
                  verwijderd = true;
                }
              }
            }
            catch (Exception e)
            {
              string bla = e.Message;
            }
          }
        }
      }
      return verwijderd;
    }
    /// <summary>
    /// Builds the template path from the application's FamilyTemplatePath. If the file is missing
    /// and the path lacks English, it retries in an English subfolder.
    /// </summary>
    private Document LaadNieuwProfileDocument(Document famDocument, Document ProjectDocument)
    {
      Document doc = null;
      string applicationFolder = ProjectDocument.Application.FamilyTemplatePath;
      string path = System.IO.Path.Combine(applicationFolder, "Metric Profile.rft");

      if (!File.Exists(path))
      {
        if (!path.Contains("English"))
        {
          applicationFolder = applicationFolder + "\\English";
          path = System.IO.Path.Combine(applicationFolder, "Metric Profile.rft");
        }
      }
      try
      {
        doc = famDocument.Application.NewFamilyDocument(path);
      }
      catch (Exception e1)
      {
        if (e1 != null)
        {
          //Revit 2018, deze template is gewijzigd, het duurt wel even totdat dit al beschikbaar is voor alle gebruikers. 
          //Daarom gebruiken we de oude nog als alternatief.
          try
          {
            // The retry uses the same folder as the first attempt, possibly the English one; if
            // this also fails, null is returned.
            path = System.IO.Path.Combine(applicationFolder, "Profile.rft");
            doc = famDocument.Application.NewFamilyDocument(path);
          }
          catch (Exception e2)
          {
            string bla = e2.Message;
          }
        }
      }
      return doc;
    }
    /// <summary>
    /// Registers a cut between the two elements, passing the first as the solid and the second as
    /// the cutter.
    /// </summary>
    private void CutElement(ElementId eSolid, ElementId eVoid, Document famDocument)
    {
      Element solid = famDocument.GetElement(eSolid);
      Element voidelement = famDocument.GetElement(eVoid);
      SolidSolidCutUtils.AddCutBetweenSolids(famDocument, solid, voidelement);
    }
    public Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> polygonenPerSchaalSet
    {
      get { return m_polygonenPerSchaalSet; }
      set { m_polygonenPerSchaalSet = value; }
    }
    /// <summary>
    /// Replaces the stored dictionary with profile polygons from every Model3D element, always
    /// passing 0.0 as the fourth argument.
    /// </summary>
    public void ZetPolygonenPerSchaalSet(bool ProfielCentreren, bool ProfielSpiegelen, double ProfielRotatie)
    {
      DhGeGeometrie geometrie = Bericht.Inhoud.Container;
      m_polygonenPerSchaalSet = GeefProfielPolygonen(geometrie.Model3D, null, ProfielCentreren, ProfielSpiegelen, 0.0, ProfielRotatie);
    }
    /// <summary>
    /// Same as the overload above, but builds the polygons from the single given polygon instead of
    /// the message geometry.
    /// </summary>
    public void ZetPolygonenPerSchaalSet(DhGePolygoon oppervlak, bool ProfielCentreren, bool ProfielSpiegelen, double ProfielRotatie)
    {
      m_polygonenPerSchaalSet = GeefProfielPolygonen(null, oppervlak, ProfielCentreren, ProfielSpiegelen, 0.0, ProfielRotatie);
    }
    #endregion
  }
}
