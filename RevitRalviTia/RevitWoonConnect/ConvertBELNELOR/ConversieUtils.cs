/*
 * Converts a Revit model for BELNELOR by reading WUID identifiers from elements and by carrying
 * model groups through a conversion that explodes them. Model groups are recorded per instance
 * (name, id, member ids, location, level) in a list held by this object, then ungrouped, then
 * their member ids are remapped to the replacement elements in Utils.VervangenElementen, and
 * finally the groups are rebuilt from those members with a BELNELOR_ prefix. The group steps share
 * that recorded list, so they run on one instance in that order, and each later step does nothing
 * when the list is empty. The remaining methods hand work on to the dock page, to Verzamelaar
 * collectors or to ActiveBerichtOnderschepper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;


using System.Windows.Interop;

using ZenneZo;
using LanlaVo.Kozijnen;
using static RevitDBBImport.StartApp;
using LanlaVo.DB;
using RevitWoonConnect.ConvertBCB;

using Application = Autodesk.Revit.ApplicationServices.Application;

namespace RevitWoonConnect.ConvertBELNELOR
{
  public class ConversieUtils
  {
    private UIApplication m_uiapp;
    private ApplicationCommand m_thisApp;

    #region Properties

    /// <summary>
    /// Returns the live list set by GetAllModelGroupInstanties, not a copy, so callers see later
    /// changes to it.
    /// </summary>
    public List<ElementId> ModelGroupIds
    {
      get { return m_ModelGroupIds; }
    }

    /// <summary>
    /// Returns the current list object; CreateAndPlaceAllModelGroupInstanties swaps in a new list,
    /// so a reference taken before the rebuild keeps pointing at the old list.
    /// </summary>
    public List<ModelGroup> ModelGroups
    {
      get { return m_ModelGroups; }
    }
    #endregion


    #region GeefWuid()
    /// <summary>
    /// The methode returns the BELNELOR-WUID for familyinstances, walls and types
    /// the parameter BELNELOR-WUID is used. If this parameter is empty a to BELNELOR managed referenced
    /// is used.
    /// </summary>
    /// <param name="elem">Element with a wuid</param>
    /// <returns>the wuid as a string</returns>
    public static string GeefWuid(Element elem)
    {
      string wuid = String.Empty;

      // Wall, floor and roof instances are swapped for their type, so their WUID is read from the
      // type's parameters and not from the instance.
      if (elem is Wall)
      {
        elem = (elem as Wall).WallType;
      }
      else if (elem is Floor)
      {
        elem = (elem as Floor).FloorType;
      }
      else if (elem is RoofBase)
      {
        elem = (elem as RoofBase).RoofType;
      }

      if (elem is WallType)
      {
        elem = elem as WallType;
      }
      else if (elem is FloorType)
      {
        elem = elem as FloorType;
      }
      else if (elem is FamilyInstance)
      {
        FamilyInstance fi = elem as FamilyInstance;

        // If family instance is a structural framing included in a beamsystem
        if (fi.Host is BeamSystem)
        {
          elem = fi.Host;
        }

        else if (String.IsNullOrEmpty(wuid))
        {
          elem = fi.Symbol;
        }
      }

      if (String.IsNullOrEmpty(wuid) && String.IsNullOrEmpty(wuid))
      {
        // The current parameter name is tried first, then the older spelling, so models made with
        // either name still resolve.
        Parameter belnelorWuid = Utils.BELNELORLookupParameter(elem, "BELNELOR WUID");
        if (belnelorWuid == null) // backwards compatible parameter name
          belnelorWuid = Utils.BELNELORLookupParameter(elem, "BELNELOR Wuid");

        if (belnelorWuid != null)
        {
          wuid = belnelorWuid.AsString();
        }

        // If no BELNELOR-wuid is found, try to get the wuid from the URL parameter if that exists
        if (belnelorWuid == null || String.IsNullOrEmpty(wuid))
        {
          belnelorWuid = elem.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
          if (belnelorWuid != null)
          {
            string tmpStr = belnelorWuid.AsString();
            if (!string.IsNullOrEmpty(tmpStr) && (tmpStr.StartsWith("https://catalogus.example?WUID=")))
            {
              wuid = tmpStr.Remove(0, "https://catalogus.example?WUID=".Length);
            }
          }
        }
      }
      // An empty string is returned when neither parameter yields a value.
      return wuid;
    }
    #endregion


    #region Model Group Tools


    #region Collect all Model group instances that are inPlace
    /// <summary>
    /// Collect all  modelgroup instances from the document
    /// </summary>
    /// <param name="uiapp">UI application</param>
    /// <param name="thisApp">application command</param>
    public void GetAllModelGroupInstanties(UIApplication uiapp
                                         , ApplicationCommand thisApp)
    {
      // An early return leaves any previously recorded groups untouched.
      if (uiapp == null || uiapp.IsValidObject == false)
        return;
      if (thisApp == null)
        return;

      m_uiapp = uiapp;
      m_thisApp = thisApp;

      Application app = uiapp.Application;
      Document doc = uiapp.ActiveUIDocument.Document;

      List<GroupType> groupTypes = DhRevitGroups.GroupTypes(doc);
      // When the document has no group types, the earlier recorded ids and groups are kept as they
      // were.
      if (groupTypes == null || groupTypes.Count <= 0)
        return;

      m_ModelGroupIds = DhRevitGroups.GetAllModelGroups(doc);  //temporarily collect the Elementids of modelgroups
      // Cleared before refilling, so repeated calls do not add duplicate records.
      ModelGroups.Clear();
      foreach (ElementId groupId in ModelGroupIds)
      {
        Group gr = doc.GetElement(groupId) as Group;
        // Ids that do not resolve to a valid Group are skipped, so ModelGroups can hold fewer
        // entries than ModelGroupIds.
        if (gr != null && gr.IsValidObject == true)
        {
          // Location is null for a group whose location is not a point, because of the as-cast.
          LocationPoint location = gr.Location as LocationPoint;
          ModelGroup item = new ModelGroup()
          {
            Name  = gr.Name
          , GroupId = gr.Id
          , Members = gr.GetMemberIds()
          , Location = location
          , LevelId = gr.LevelId
          };
          ModelGroups.Add(item);
        }
      }
    }
    #endregion

    #region UnGroup all ModelGroups
    /// <summary>
    /// UnGroup all model group instances
    /// </summary>
    /// <param name="uiapp">UI application</param>
    /// <param name="thisApp">application command</param>
    public void UnGroupAllModelGroups(UIApplication uiapp
                                    , ApplicationCommand thisApp)
    {
      if (uiapp == null || uiapp.IsValidObject == false)
        return;
      if (thisApp == null)
        return;

      m_uiapp = uiapp;
      m_thisApp = thisApp;

      if (ModelGroups == null || ModelGroups.Count <= 0)
        return;

      Application app = uiapp.Application; ;
      Document doc = uiapp.ActiveUIDocument.Document;

      // Groups are ungrouped by their stored id; the recorded member ids stay in each record so
      // the group can be rebuilt later.
      foreach (ModelGroup mg in ModelGroups)
      {
        DhRevitGroups.UngroupGroupInstantie(doc, mg.GroupId);
      }
    }
    #endregion

    #region update model groups
    public void RegistreerVervangenElementenInGroups(Document doc)
    {
      if (Utils.VervangenElementen != null 
        && Utils.VervangenElementen.Count > 0 
        && ModelGroups != null
        && ModelGroups.Count > 0)
      {
        foreach (ModelGroup mg in this.ModelGroups)
        {
          // i follows the position in Members, so the replacement lands at the same index in the
          // copy.
          int i = 0;
          // A copy is edited instead of Members, which is being enumerated in the loop below.
          List<ElementId> list = new List<ElementId>(); 
          foreach (ElementId eli in mg.Members) list.Add(eli);

          foreach (ElementId eli in mg.Members)
          {
            foreach (Utils.VervangenElement ve in Utils.VervangenElementen)
            {
              // The first replacement whose original id matches wins. Example: members [10, 11]
              // and replacement 11→20 where element 20 exists give [10, 20]; if element 20 does
              // not exist, 11 stays.
              if (Utils.GetIdValue(eli) == Utils.GetIdValue(ve.OrgId))
              {
                try
                {
                  Element e = doc.GetElement(ve.NewId);
                  if (e != null && e.IsValidObject && i < list.Count)
                  {
                    list[i] = ve.NewId;
                  }
                  break;
                }
                catch (Exception ex) { string msg = ex.Message; }
              }
            }
            i++;
          }
          // The record now holds the remapped member list that the group rebuild will use.
          mg.Members = list;
        }
      }
    }    
    #endregion


    #region Create and Place all Model Group instances
    /// <summary>
    /// Create and place all model group instances that where exploded during conversie naar DBB's
    /// </summary>
    /// <param name="uiapp">UI application</param>
    public void CreateAndPlaceAllModelGroupInstanties(UIApplication uiapp)
    {
      if (uiapp == null || uiapp.IsValidObject == false)
        return;
      m_uiapp = uiapp;

      if (ModelGroups == null || ModelGroups.Count <= 0)
        return;

      Application app = uiapp.Application;
      Document doc = uiapp.ActiveUIDocument.Document;

      List<ModelGroup> newmgls = new List<ModelGroup>();
      foreach (ModelGroup mg in ModelGroups)
      {
        // Rebuilt groups get the BELNELOR_ prefix only when the name does not already start with
        // it.
        string groupname = mg.Name;
        // Rebuilt groups get the BELNELOR_ prefix once; names that already carry it are not
        // prefixed again.
        if (!groupname.StartsWith("BELNELOR_"))
          groupname = "BELNELOR_" + mg.Name;

        // Text from the first "(" is cut off when that bracket lies past position 5, e.g.
        // "BELNELOR_Hal(2)" becomes "BELNELOR_Hal".
        int index = groupname.IndexOf("(");
        if (index > 5)
          groupname = groupname.Remove(index);

        Group group = DhRevitGroups.CreateNewGroup(doc, mg.Members, groupname);
        // The record takes the name the new group actually received in Revit.
        mg.Name = group.Name;
        newmgls.Add(mg);

        if (group != null && group.IsValidObject == true)
        {
          LocationPoint mgLocation = mg.Location;
          LocationPoint groupLocation = group.Location as LocationPoint;
        }
      }
      // The new list holds the same record objects with updated names.
      m_ModelGroups = newmgls;
    }
    #endregion

    #region conversie naar BELNELOR kozijnen
    public void ConverteerOntwerpKozijnen(UIApplication uiapp
                                        , ApplicationCommand thisApp)
    {
      if (uiapp == null || uiapp.IsValidObject == false)
        return;
      if (thisApp == null)
        return;

      m_uiapp    = uiapp;
      m_thisApp  = thisApp;

      Application app = uiapp.Application;
      Document doc = uiapp.ActiveUIDocument.Document;

      // The argument is replaced by the static ApplicationCommand.AppComm, so that instance's dock
      // page is the one used.
      thisApp = ApplicationCommand.AppComm;

      // Without a dock page the frame conversion is not started and nothing happens.
      if (thisApp.dockPage != null)
      {
        thisApp.dockPage.StartConversieNaarBCBKozijnen();
      }
    }
    #endregion


    #region conversie naar BELNELOR geometriëen
    public void ConverteerObjecten(UIApplication uiapp)
    {
      if (uiapp == null || uiapp.IsValidObject == false)
        return;

      Application app = uiapp.Application;
      Document doc = uiapp.ActiveUIDocument.Document;

      // The project library path is set before any collector runs.
      ProjectUtils.zetProjectbibPad(doc);

      Verzamelaar verzamelaar = new Verzamelaar();

      // Collectors run in a fixed order: floors, walls, roofs, kitchens, then all other objects.
      verzamelaar.Vloeren(doc);
      verzamelaar.Wanden(doc);
      verzamelaar.Daken(doc);
      verzamelaar.Keukens(doc);
      verzamelaar.OverigeObjecten(doc);
    }

    #endregion

    #region conversie van BELNELOR geometrie object naar wo.objection
    public void ConverteerObjectVoorBELNELORObject(UIApplication uiapp
                                            , Utils.ObjectEnElements ObjElemRec)
    {
      if (uiapp == null || uiapp.IsValidObject == false)
        return;

      // Only the search terms of the record are used; they are passed on as a search towards the
      // DBB.
      List<string> zoektermen = ObjElemRec.ZoekTermen;

      ActiveBerichtOnderschepper.ZoekopdrachtNaarDBB(zoektermen);
    }

    #endregion
    #endregion


    #region Privates for this class
    /// <summary>
    /// Both lists start empty, so the properties return a list and not null before the first
    /// collection.
    /// </summary>
    List<ElementId> m_ModelGroupIds = new List<ElementId>();
    List<ModelGroup> m_ModelGroups = new List<ModelGroup>();

    #region ModelGroup records
    /// <summary>
    /// Snapshot of one model group instance, taken before ungrouping, used to rebuild it
    /// afterwards.
    /// </summary>
    public class ModelGroup
    {
      string m_Name = String.Empty;
      /// <summary>
      /// Member ids of the group; replaced by RegistreerVervangenElementenInGroups with ids of
      /// replacement elements.
      /// </summary>
      IList<ElementId> m_Members;
      ElementId m_GroupId;
      ElementId m_LevelId;
      LocationPoint m_Location;

      public string Name
      {
        get { return m_Name; }
        set { m_Name = value; }
      }
      public IList<ElementId> Members
      {
        get { return m_Members; }
        set { m_Members = value; }
      }

      public ElementId GroupId
      {
        get { return m_GroupId; }
        set { m_GroupId = value; }
      }
      public ElementId LevelId
      {
        get { return m_LevelId; }
        set { m_LevelId = value; }
      }
      public LocationPoint Location
      {
        get { return m_Location; }
        set { m_Location = value; }
      }
    }
    #endregion
    #endregion
  }
}
