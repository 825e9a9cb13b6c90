using Autodesk.Revit.DB;

namespace LanlaVo.Navigator.UI
{
    /// <summary>
    /// Reads the fields of a TreeViewItem tag, which is either a ViewTagRecord or a plain value
    /// whose string form is a sheet index.
    /// </summary>
    public class ViewTag
    {
        /// <summary>
        /// Verkrijg TreeViewItem tag waardes
        /// </summary>
        /// <param name="tag">TreeViewItem.Tag</param>
        /// <param name="number">Geeft het rangnummber</param>
        /// <param name="viewnr">Geeft het rangnummber in string vorm</param>
        /// <param name="viewnaam">Geeft de naam van de Revit view</param>
        /// <param name="viewtitle">Geeft de title van de Revit view</param>
        /// <param name="viewtype">Geeft revit viewtype</param>
        public bool InqTagValues(object tag, ref View view, ref int number, ref string viewnr, ref string viewnaam, ref string viewtitle, ref ViewType viewtype)
        {
            bool ret = false;
            if (tag != null)
            {
                ViewTag.ViewTagRecord vsrt = tag as ViewTag.ViewTagRecord;
                if (vsrt != null)
                {
                    view = vsrt.View;
                    // Number is a long, so a value outside the int range fails to parse, and
                    // number is then 0, not -1.
                    viewnr = vsrt.Number.ToString();
                  
                    number = -1;
                    if (int.TryParse(viewnr, out number)) { ret = true; }               
                    viewnaam = vsrt.ViewName;
                    viewtitle = vsrt.ViewTitle;
                    viewtype = vsrt.ViewType;
                }
                else
                {
                    viewnaam = tag.ToString();
                    viewnr = viewnaam;

                    number = -1;
                    if (int.TryParse(viewnr, out number)) { ret = true; }
                }
            }
            return ret;
        }

        /// <summary>
        /// Verkrijg TreeViewItem tag.Number waarde
        /// </summary>
        /// <param name="tag">TreeViewItem.Tag</param>
        /// <param name="number">Geeft het rangnummber</param>
        /// <param name="viewnr">Geeft het rangnummber in string vorm</param>
        public bool InqTagNumber(object tag, ref int number, ref string viewnr)
        {
            View view = null;
            string viewnaam = string.Empty;
            string viewtitle = string.Empty;
            ViewType viewtype = new ViewType();
            return InqTagValues(tag, ref view, ref number, ref viewnr, ref viewnaam, ref viewtitle, ref viewtype);           
        }

        /// <summary>
        /// Verkrijg TreeViewItem naam en titel van de view
        /// </summary>
        /// <param name="tag">TreeViewItem.Tag</param>
        /// <param name="viewnaam">Geeft de naam van de Revit view in een string</param>
        /// <param name="viewtitle">Geeft de title van de Revit view in een string</param>
        public bool InqTagViewName(object tag, ref string viewnaam, ref string viewtitle)
        {
            View view = null;
            string viewnr = string.Empty;
            int number = -1;
            ViewType viewtype = new ViewType();

            return InqTagValues(tag, ref view, ref number, ref viewnr, ref viewnaam, ref viewtitle, ref viewtype);
        }

        /// <summary>
        /// Verkrijg TreeViewItem tag.View waarde
        /// </summary>
        /// <param name="tag">TreeViewItem.Tag</param>
        /// <param name="view">Geeft de Revit view</param>
        public bool InqTagView(object tag, ref View view)
        {
            bool ret = false;
            if (tag != null)
            {
                ViewTag.ViewTagRecord vsrt = tag as ViewTag.ViewTagRecord;
                if (vsrt != null)
                {
                    view = vsrt.View;
                    // Returns false for a plain tag, and also for a record that holds no view.
                    ret = (view != null);
                }
            }
            return ret;
        }

        public class ViewTagRecord
        {
            /// <summary>
            /// Een property om aan te geven in welke volgorde een view van de map, in de treeview is gesorteerd
            /// </summary>
            private long m_Number = -1;
            public long Number { get { return m_Number; } set { m_Number = value; } }

            /// <summary>
            /// Een property om de View aan de tree te kunnen tag-gen
            /// </summary>
            private Autodesk.Revit.DB.View m_View = null;
            public Autodesk.Revit.DB.View View { get { return m_View; } set { m_View = value; } }

            /// <summary>
            /// Een property om de naam aan de tree te kunnen tag-gen
            /// </summary>
            private string m_ViewName = string.Empty;
            public string ViewName { get { return m_ViewName; } set { m_ViewName = value; } }

            /// <summary>
            /// Een property om de titel aan de tree te kunnen tag-gen
            /// </summary>
            private string m_ViewTitle = string.Empty;
            public string ViewTitle { get { return m_ViewTitle; } set { m_ViewTitle = value; } }

            /// <summary>
            /// Een property om de viewtype aan de tree te kunnen tag-gen
            /// </summary>
            private Autodesk.Revit.DB.ViewType m_ViewType;
            public Autodesk.Revit.DB.ViewType ViewType { get { return m_ViewType; } set { m_ViewType = value; } }
          
            /// <summary>
            /// Een property om de Id_Name van de submap of view aan de tree te kunnen tag-gen
            /// </summary>
            private string m_IdName = string.Empty;
            public string IdName { get { return m_IdName; } set { m_IdName = value; } }
        }
    }
}
