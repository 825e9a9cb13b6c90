/*
 * Exposes to COM a startup and shutdown hook for the linked libraries and a loader that turns a
 * named drawing style file into a geometry container. DhDllOpstarten registers the LorsaLin,
 * DhGeometrie and local assemblies, and DhDllAfsluiten resets them in the same order.
 * LeesTekenStijl resolves the name to a file in a style folder and loads it through a
 * DhAfbeeldstijlDocument. It then folds several definitions into one and returns the container
 * along with the ID of the remaining definition.
 */
using System;
using System.Runtime.InteropServices;
using DhGeometrie;
using DhDocument;
using LorsaLin;
using System.IO;

namespace DhAfbeeldstijl
{
  [Guid("93C9BFC1-4122-4574-8BC3-7F62FE2A799E")]
  [ComVisible(true)]
  public interface IDhAfBeeldStijl
  {
    void DhDllOpstarten();
    void DhDllAfsluiten();
    DhGeGeometrie LeesTekenStijl(String TekenStijlNaam, String TekenStijlenPad, out Guid StijlObjectDefID);
  }

  #region Com Object

  [Guid("41337D94-F9FF-4521-AD1E-4795E2F2A1B0")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class DhAfBeeldStijlVoorCom : IDhAfBeeldStijl
  {
    #region IDhAfbeeldstijl

    public void DhDllOpstarten()
    {
      LorsaLin.DhDll.Opstarten();
      DhGeometrie.DhDll.Opstarten();
      DhDll.Opstarten();
    }

    public void DhDllAfsluiten()
    {
      LorsaLin.DhDll.Afsluiten();
      DhGeometrie.DhDll.Afsluiten();
      DhDll.Afsluiten();
    }

    public DhGeGeometrie LeesTekenStijl(String TekenStijlNaam, String TekenStijlenPad, out Guid StijlObjectDefID)
    {
      // Set first so every null return leaves the caller with Guid.Empty.
      StijlObjectDefID = Guid.Empty;

      DhAfbeeldstijlDocument doc = new DhAfbeeldstijlDocument();

      // With no folder given, the configured style folder at the DigiHuis level is used.
      if (TekenStijlenPad == "")
      {
        TekenStijlenPad = DhConfiguratie.GeefAfbeeldstijlenPad(DhConfiguratie.NivoType.DigiHuis);
      }
      String ext = Path.GetExtension(TekenStijlNaam).ToLower();
      TekenStijlNaam = Path.GetFileNameWithoutExtension(TekenStijlNaam);
      // Files are probed only when the name carries no extension, in the order .dha, .dhg, .xml.
      // For example, "Muur" with only Muur.dhg present yields Muur.dhg, and with none present it
      // falls back to Muur.dha.
      if (ext == "")
      {
        ext = ".dha";

        if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + ext))
        {
          ext = ".dhg";
          if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + ext))
          {
            ext = ".xml";
            if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + ext))
            {
              ext = ".dha"; //dit is de default
            }
          }
        }
      }


      String bestandsNaam = TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + ext;
      doc.ForceerBestandsNaam(bestandsNaam);

      DhGeInhoud inhoud = null;
      // A missing file leaves inhoud null and the method returns null; content of another type
      // also returns null.
      if (DhBestandsSysteem.BestandBestaat(DhBestandsSysteem.GeefVolledigPad(doc.BestandsNaam)))
      {
        inhoud = doc.Inhoud as DhGeInhoud;
        if (inhoud == null)
          return (null);
      }

      if (inhoud != null)
      {
        // Als het bestand meerdere afbeeldstijlen bevat, worden die samengevoegd tot 1 afbeeldstijl.
        if (inhoud.Container.AfbeeldDefinities.Count > 1)
        {
          DhGeAfbeeldstijlDefinitie Naam = new DhGeAfbeeldstijlDefinitie(TekenStijlNaam, inhoud.Container.AfbeeldDefinities);
          inhoud.Container.AfbeeldDefinities.Clear();
          inhoud.Container.AfbeeldDefinities.Add(Naam);
        }

        // After the merge at most one definition remains, so the ID is that definition's; with no
        // definitions the out value stays Guid.Empty.
        foreach (DhGeDefinitie item in inhoud.Container.AfbeeldDefinities)
        {
          StijlObjectDefID = item.ObjectId;
        }
        return inhoud.Container;
      }

      return (null);
    }

    #endregion IDhAfbeeldstijl
  }
  #endregion Com Object
}
