using Autodesk.Revit.UI;

namespace LanlaVo.Transfer.Common
{
   /// <summary>
   /// Sluit een sjabloon dat de Navigator of de Invalshoek in de gebruikersinterface geopend heeft: Revit sluit het actieve
   /// document niet, dus eerst wordt het project op het gegeven pad weer actief.
   /// </summary>
   public class UiCloseHelper
   {
      private readonly UIApplication m_UiApplication;
      private readonly string m_ProjectPad;

      public UiCloseHelper(UIApplication uiApplication, string projectPad)
      {
         m_UiApplication = uiApplication;
         m_ProjectPad = projectPad;
      }

      public void CloseAndSave(UIDocument uidoc)
      {
         if (uidoc?.Document == null) { return; }
         if (m_UiApplication != null && !string.IsNullOrEmpty(m_ProjectPad)) { m_UiApplication.OpenAndActivateDocument(m_ProjectPad); }
         uidoc.Document.Close(true);
      }
   }
}
