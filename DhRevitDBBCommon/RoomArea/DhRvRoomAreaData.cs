/*
 * Writes a name and a room-function value from one property set onto Revit rooms and areas. The
 * nested property class is filled label by label through ZetEigenschapWaarde, using a static
 * label-to-property table that its first constructor call builds. ZetInstantieProperties then
 * opens one transaction per room or area and sets the element's name from Naam. It links the
 * element's room-function parameter to a row of each schedule whose name contains that parameter's
 * name, reusing a row named after Tag or appending one and renaming it to Tag. Areas without that
 * parameter get Naam in a text parameter instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

using LorsaLin;


namespace DhRevitDBBCommon.RoomArea
{
    public class DhRvRoomAreaData
    {
        /// <summary>
        /// Plain holder pairing a room tag with a view; AreaData does the same for an area tag.
        /// </summary>
        public class RoomData
        {
            public RoomTag tag;
            public View view;
        }
        public class AreaData
        {
            public AreaTag tag;
            public View view;
        }

        [TransactionAttribute(TransactionMode.Manual)]
        public class DhRvRoomAreaEigenschappen
        {
            /// <summary>
            /// Shared by all instances and filled once by the first constructor. Keys are matched
            /// exactly, case included, so only the lower-case label "naam" reaches Naam and only
            /// "Omschrijving" reaches Omschrijving.
            /// </summary>
            public static Dictionary<string, string> EigenschapPropertyMapping = new Dictionary<string, string>();

            string mWuidCode = string.Empty;
            public string WuidCode { get { return (mWuidCode); } set { mWuidCode = value; } }

            string mNaam = string.Empty;
            public string Naam { get { return (mNaam); } set { mNaam = value; } }

            string mOmschrijving = string.Empty;
            public string Omschrijving { get { return (mOmschrijving); } set { mOmschrijving = value; } }

            //------------------------------
            public DhRvRoomAreaEigenschappen(string WuidCode)
            {
                mWuidCode = WuidCode;
                
                mNaam = string.Empty;
                mOmschrijving = string.Empty;

                //bij eerste element zet mapping
                if (EigenschapPropertyMapping.Count == 0)
                {
                    // [ Instance Properies Tabel - benaming ] - [ Code ]
                    EigenschapPropertyMapping.Add("naam", "Naam");
                    EigenschapPropertyMapping.Add("Omschrijving", "Omschrijving");


                }
            }

            /// <summary>
            /// Same steps as the material version: it drops a trailing bracketed unit, finds the
            /// mapped property by case-insensitive name and writes the value only when the type
            /// text matches. Every property here is a string, so only values whose type text is the
            /// string type are written.
            /// </summary>
            public void ZetEigenschapWaarde(string EigNaam, string EigWaardeType, object EigWaarde)
            {
                //bij eenheden tussen een haakje altijd weghalen in naam
                if (EigNaam.LastIndexOf("(") >= 0)
                {
                    EigNaam = EigNaam.Substring(0, EigNaam.LastIndexOf("(")).TrimEnd(new char[] { ' ' });
                }

                if (EigenschapPropertyMapping.ContainsKey(EigNaam))
                {
                    string PropName = EigenschapPropertyMapping[EigNaam];
                    foreach (PropertyInfo Pinfo in this.GetType().GetProperties())
                    {
                        if ((Pinfo.CanRead) && (Pinfo.Name.ToLower() == PropName.ToLower()))
                        {

                            if ((Pinfo.PropertyType == typeof(string)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhString))) Pinfo.SetValue(this, (string)EigWaarde);
                            if ((Pinfo.PropertyType == typeof(double)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhDouble)))
                            {
                                double tempetxt;
                                System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
                                provider.CurrencyDecimalSeparator = ".";
                                bool lukt = double.TryParse((string)EigWaarde, System.Globalization.NumberStyles.Any, provider, out tempetxt);
                                if (lukt) Pinfo.SetValue(this, tempetxt);
                            }
                            if ((Pinfo.PropertyType == typeof(int)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhInt)))
                            {
                                int EigWaardeInt = Convert.ToInt32(EigWaarde);
                                Pinfo.SetValue(this, EigWaardeInt);
                            }

                        }
                    }
                }
            }//ZetEigenschapWaarde


        }//DhRvRoomAreaEigenschappen

        /// <summary>
        /// Runs a separate transaction for each id that resolves to a room or area, so earlier
        /// elements stay committed if a later one fails. Ids of other elements are skipped. Tag is
        /// used both as a suffix of the transaction name and as the name of the schedule row to
        /// link.
        /// </summary>
        public static void ZetInstantieProperties(Document doc, List<ElementId> RoomAndAreaIds, DhRvRoomAreaEigenschappen RoomAreaProperties, string Tag)
        {
            foreach (ElementId roomAreaID in RoomAndAreaIds)
            {
                if (doc.GetElement(roomAreaID) is Autodesk.Revit.DB.Architecture.Room || doc.GetElement(roomAreaID) is Autodesk.Revit.DB.Area)
                {
                    Autodesk.Revit.DB.Area area = doc.GetElement(roomAreaID) as Autodesk.Revit.DB.Area;
                    Autodesk.Revit.DB.Architecture.Room room = doc.GetElement(roomAreaID) as Autodesk.Revit.DB.Architecture.Room;
                    if (room != null || area != null)
                    {
                        string transname = "Zet ruimtenaam";
                        if (area != null) transname = "Zet gebiedsnaam";
                        // Tag "K1" on an area, for example, gives the transaction name "BCB: Zet
                        // gebiedsnaam K1".
                        if (!string.IsNullOrWhiteSpace(Tag)) transname = transname + " " + Tag;
                        Transaction t = new Transaction(doc, "BCB: " + transname);
                        t.Start();

                        ParameterSet ps = null;
                        if (room != null) ps = room.Parameters;
                        if (area != null) ps = area.Parameters;

                        // Copied into a list so the LINQ lookups below can search the parameters
                        // by definition name.
                        List<Parameter> lps = new List<Parameter>();
                        foreach (Parameter item in ps)
                        {
                            lps.Add(item);
                        }
                        // The name is written before any check, so it is kept even when the
                        // element has no room-function parameter.
                        if (room != null) room.Name = RoomAreaProperties.Naam;
                        if (area != null) area.Name = RoomAreaProperties.Naam;

                        // Takes the first parameter whose name begins with BB_ruimtefunctie,
                        // ignoring case.
                        Parameter roomfuncPar = lps.FirstOrDefault(c => c.Definition.Name.StartsWith("BB_ruimtefunctie", StringComparison.CurrentCultureIgnoreCase));

                        // A room without that parameter only gets its new name; the transaction is
                        // committed before moving on to the next id.
                        if (room != null && roomfuncPar == null)
                        {
                            if (t != null && t.HasStarted()) t.Commit();
                            continue;
                        }
                        // All schedules of the document are collected again for every element.
                        List<ViewSchedule> schedules = new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>().ToList();
                        foreach (ViewSchedule schedule in schedules)
                        {
                            // A schedule qualifies when its name contains the parameter's full
                            // name. Several schedules can qualify, and each one writes the
                            // parameter in turn, so the last write wins.
                            if (schedule != null && roomfuncPar != null && schedule.Name.Contains(roomfuncPar.Definition.Name))
                            {
                                ScheduleDefinition scheduleDef = schedule.Definition;

                                IList<SchedulableField> schedulableFields = scheduleDef.GetSchedulableFields();

                                // Looks among the schedule's non-type elements for one named
                                // exactly as Tag. If it is found and the parameter is writable,
                                // the parameter is set to that element's id.
                                Element typeElement = new FilteredElementCollector(schedule.Document, schedule.Id).WhereElementIsNotElementType().FirstOrDefault(c => c.Name == Tag);
                                if (typeElement != null && roomfuncPar != null && !roomfuncPar.IsReadOnly)
                                {
                                    roomfuncPar.Set(typeElement.Id);
                                }
                                else
                                {
                                    // Otherwise a row is appended to the body section, and the
                                    // element named after the old last index is looked up. With 5
                                    // body rows, for example, InsertRow(5) adds a row and the
                                    // element named "4" is searched for. If that element is
                                    // missing or its Key Name is read-only, nothing is linked.
                                    TableSectionData sectionData = schedule.GetTableData().GetSectionData(SectionType.Body);
                                    int nRows = sectionData.NumberOfRows;
                                    sectionData.InsertRow(nRows);
                                    string rowidname = (nRows - 1).ToString();
                                    Element previousElement = new FilteredElementCollector(schedule.Document, schedule.Id).WhereElementIsNotElementType().FirstOrDefault(c => c.Name == rowidname);
                                    if (previousElement != null)
                                    {

                                        Parameter preKeyNameParam = previousElement.LookupParameter("Key Name");
                                        if (preKeyNameParam != null && !preKeyNameParam.IsReadOnly)
                                        {
                                            preKeyNameParam.Set(Tag);
                                            roomfuncPar.Set(previousElement.Id);
                                        }
                                    }
                                }
                            }
                            else if (area != null && roomfuncPar == null)
                            {
                                // For an area without the room function parameter, the value goes to a text parameter whose name must
                                // match exactly. The loop stops at the first non-matching
                                // schedule, so later schedules are not checked.
                                Parameter ruimtefuncPar = lps.FirstOrDefault(c => c.Definition.Name == "NLRS_C_ruimtefunctie");
                                if (ruimtefuncPar == null || ruimtefuncPar.IsReadOnly) break;
                                ruimtefuncPar.Set(RoomAreaProperties.Naam);
                                break;
                            }
                        }
                        // Commits the name and any link or text value set above for this element.
                        t.Commit();
                    }
                }
            }
        }
    }
}
