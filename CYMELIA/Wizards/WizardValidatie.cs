using LorsaLin;
using DhDocument;
using System.Collections.Generic;
using System;
using System.IO;
using Dh2DViewer;
using DhObject;

namespace CYMELIA.Wizards
{
  public static class WizardValidatie
  {
    private static bool mIsRunning;
    public static bool IsRunning { get { return mIsRunning; } }
    /// <summary>
    /// Shared by all validation methods: each public entry point replaces it with a new list.
    /// Concurrent validations would overwrite each other's messages.
    /// </summary>
    private static List<string> mFoutmeldingen;
    public delegate void Voortgang(string watDan, int welke, int max);
    
    static WizardValidatie()
    {
    }

    // welkeWizard = naam van de wizard (bestaande foldernaam in map...projectwizard)
    // padNaarWizard = pad naar de mapnaam van de wizard
    // uitvoerbestand to be added in dhtest map met wizardnaam als mapnaam. Wordt ook de DOMElementen.txt gename
    // filer voor de uitvoer van de validatie
    public static bool StartValidatie(string welkeWizard, string padNaarWizard, string uitvoerBestand, StreamWriter filer, Voortgang prog = null)
    {
      var bestandsPad = "";
      var Pad = "";
      var bestandsnaam = "";
      var uitvoerBestandsPad = "";
      var JSDOMElementenBestand = "";
      var uitvoerDir = "";
      bool error = false;
      // Ik start hier elke keer met een lege foutmelding, maar het static gebruik was wel tijdbesparend 
      // zo kon ik StartValidatie gewoon aanroepen alsof het een utility methode betrof
      mFoutmeldingen = new List<string>();

      bestandsnaam = "wizardjavascript.js";
      bestandsPad = Path.Combine(padNaarWizard, welkeWizard, "js", bestandsnaam);
      bestandsnaam = welkeWizard + ".htm";
      Pad = Path.Combine(padNaarWizard, welkeWizard, bestandsnaam);

      bestandsnaam = "DOMElementen.txt";
      uitvoerBestandsPad = uitvoerBestand;
      // Cuts off the file name, using whichever separator comes last. An output path with no
      // separator gives -1 and leaves an empty directory part.
      var i = uitvoerBestandsPad.LastIndexOf('\\');
      var j = uitvoerBestandsPad.LastIndexOf('/');
      if (j > i)
      {
        i = j;
      }
      uitvoerBestandsPad = i >= 0 ? uitvoerBestandsPad.Substring(0, i) : "";
      JSDOMElementenBestand = Path.Combine(uitvoerBestandsPad, bestandsnaam);

      i = uitvoerBestandsPad.IndexOf("dhtest", StringComparison.OrdinalIgnoreCase);
      if (i < 0)
      {
        uitvoerBestandsPad = "C:\\dhtest";
      }
      else
      {
        // Keeps the path up to and including the "dhtest" segment; 6 is the length of "dhtest".
        uitvoerBestandsPad = uitvoerBestandsPad.Substring(0, i + 6);
      }
      uitvoerBestandsPad = Path.Combine(uitvoerBestandsPad, welkeWizard);
      if (!Directory.Exists(uitvoerBestandsPad)) Directory.CreateDirectory(uitvoerBestandsPad);

      uitvoerDir = Path.Combine(uitvoerBestandsPad, bestandsnaam);

      // When either the script or the page is missing, no comparison runs and only the missing
      // files are reported.
      if (!File.Exists(bestandsPad) || !File.Exists(Pad))
      {
        if (!File.Exists(bestandsPad))
        {
          mFoutmeldingen.Add(string.Format("Bestand \"{0}\" bestaat niet", bestandsPad));
        }
        if (!File.Exists(Pad))
        {
          mFoutmeldingen.Add(string.Format("Bestand \"{0}\" bestaat niet", Pad));
        }
      }
      else
      {
        List<string> verwijzingen;

        // Lees de verwijzingen
        leesBestandVoorDOMElementen(bestandsPad, out verwijzingen);


        // schrijf het weg
        StreamWriter lijstElementenFile = new StreamWriter(JSDOMElementenBestand, false);
        foreach (string lijn in verwijzingen)
        {
          lijstElementenFile.WriteLine(lijn);
        }
        lijstElementenFile.Close();

        // Het helpbestand DMLElementen met verwijzingen in html naar element als onderdeel naam zitten bestaat al.
        if (File.Exists(uitvoerDir))
        {
          // An existing reference file is compared but never updated, so the reported differences
          // remain until that file is replaced.
          testOpCorrecteDomElementen(uitvoerDir, verwijzingen);
        }
        else
        {
          filer.WriteLine("Geen DOMElementen.txt gevonden (lijst met html elementen waarnaar wordt verwezen vanuit javascript)");

          using (StreamWriter file = new StreamWriter(uitvoerDir))
          {
            foreach (string lijn in verwijzingen)
            {
              file.WriteLine(lijn);
            }
            file.Close();
          }
        }
        // Checks the page against the script references regardless of which branch above was
        // taken.
        testHtmlOpDomElementen(Pad, verwijzingen);
      }

      if (mFoutmeldingen.Count > 0)
      {
        error = true;
        // Messages are written in the order they were added and removed as they go, so the list is
        // empty afterwards.
        while (mFoutmeldingen.Count > 0)
        {
          filer.WriteLine(mFoutmeldingen[0]);
          mFoutmeldingen.RemoveAt(0);
        }
      }
      return !error;
    }

    public static bool MaakDOMElementenBestand(string welkeWizard, string padNaarWizard)
    {
      var bestandsPad = "";
      var bestandsnaam = "";

      mFoutmeldingen = new List<string>();

      bestandsnaam = "wizardjavascript.js";
      bestandsPad = Path.Combine(padNaarWizard, welkeWizard, "js", bestandsnaam);
      if (!File.Exists(bestandsPad))
      {
        mFoutmeldingen.Add(string.Format("Bestand \"{0}\" bestaat niet", bestandsPad));
      }
      else
      {
        List<string> verwijzingen;

        // Lees de verwijzingen
        leesBestandVoorDOMElementen(bestandsPad, out verwijzingen);


        bestandsnaam = "DOMElementen.txt";
        // schrijf het weg
        using (StreamWriter file = new StreamWriter(Path.Combine(padNaarWizard, welkeWizard, bestandsnaam), false))
        {
          foreach (string lijn in verwijzingen)
          {
            file.WriteLine(lijn);
          }
          file.Close();
        }
      }
      // Always returns true, even when the script is missing; that case only adds a message.
      return true;
    }

    private static void valideerSchillenBCBData()
    {
    }

    /// <summary>
    /// Missing files give an empty list. Each id is recorded once, in the order first found.
    /// </summary>
    public static void leesBestandVoorDOMElementen(string filenaam, out List<string> elementen)
    {
      elementen = new List<string>();
      if (!File.Exists(filenaam)) return;

      using (StreamReader StreamReader = new StreamReader(filenaam))
      {
        // The even patterns end in a double quote and the odd ones in a single quote; the search
        // for the closing quote below depends on this ordering.
        string[] zoek = { "$(\"#", "$('#", "getElementById(\"", "getElementById('" };
        while (!StreamReader.EndOfStream)
        {
          string lijn = StreamReader.ReadLine();
          int j = 0;
          // Er zijn diverse manieren om naar html elementen te verwijzen en al deze mogelijkheden geven we door aan zoek
          for (j = 0; j < zoek.Length; ++j)
          {
            // Ik zoek alle verwijzingen op die zijn opgegeven in zoek
            // We willen dat ze gesplits worden op een spatie, dus "#div htmlElement" wordt dan "div" en dan wordt daarna gesplits en veranderen we het in "htmlElement"
            // Deze verwijzingen worden opgeslagen in elementen
            int voortgang = 0;
            voortgang = lijn.IndexOf(zoek[j], voortgang);
            while (voortgang >= 0)
            {
              voortgang += zoek[j].Length;
              int einde;
              // Patterns 0 and 2 are the double-quoted forms.
              if (j == 0 || 2 == j)
              {
                einde = lijn.IndexOf("\"", voortgang);
              }
              else
              {
                einde = lijn.IndexOf("'", voortgang);
              }
              if (einde >= 0)
              {
                // alle mogelijke javascript elementen met html elementen
                string[] stringSeparators = new string[] { " " };
                // Only the text before the first space is kept, e.g. "#menu item" yields "menu".
                var delen = lijn.Substring(voortgang, einde - voortgang).Split(stringSeparators, StringSplitOptions.None);
                // Searching continues from the closing quote, so several references on one line
                // are all found. If there is no closing quote, the same position is found again
                // and the loop never ends.
                voortgang = einde;
                // we hebben wat wel gevonden, dus schiet het in de lijst
                // Er zijn echter er ook zijn die geen id zijn, maar class; DIT wordt NOG NIET ondersteund!
                if (!elementen.Contains(delen[0]))
                {
                  elementen.Add(delen[0]);
                }
              }
              voortgang = lijn.IndexOf(zoek[j], voortgang);
            }
          }
        }
        StreamReader.Close();
      }
    }

    // DOMElementen.txt = referentie van wat er is geschreven -- Om dit te kunnen updaten (wegschrijven) moeten we weten waarheen we schrijven.
    // elementen ( = momentele, komt uit bestandsPad) met verwijzingen zoals gevonden in de reeds bestaande DOMElementen.txt
    public static void testOpCorrecteDomElementen(string filenaam, List<string> elementen)
    {
      List<string> teZoeken = new List<string>();
      List<string> referentieElementen = new List<string>();

      if (!File.Exists(filenaam)) return;

      using (StreamReader StreamReader = new StreamReader(filenaam))
      {
        // Lees de huidige DOMElementen.txt
        while (!StreamReader.EndOfStream)
        {
          string lijn = StreamReader.ReadLine();
          referentieElementen.Add(lijn);
        }
        StreamReader.Close();
      }


      foreach (string elem in elementen)
      {
        teZoeken.Add(elem);

      }

      // teZoeken (huidige html) - referentieElementen (file txt)
      // De elementen in referentieElementen en teZoeken worden onderling vergeleken en die gelijk zijn worden er uitgegooid.
      // Overblijvend zijn de verschillen.
      foreach (string verwijzing in elementen)
      {
        // Each match removes one occurrence from both lists, so what remains are the names added
        // to the script and the names removed from it.
        if (referentieElementen.Contains(verwijzing))
        {
          teZoeken.Remove(verwijzing);
          referentieElementen.Remove(verwijzing);
        }
      }

      while (teZoeken.Count > 0)
      {
        mFoutmeldingen.Add(string.Format("DOM Element \"{0}\" toegevoegd aan javascript", teZoeken[0]));
        teZoeken.RemoveAt(0);
      }

      while (referentieElementen.Count > 0)
      {
        mFoutmeldingen.Add(string.Format("DOM Element \"{0}\" verwijderd uit javascript", referentieElementen[0]));
        referentieElementen.RemoveAt(0);
      }
    }

    // heel de wizard .htm wordt overlopen op zoek naar de elementen zoals deze in het DOMElementen.txt staan.
    // Alle gevonden elementen worden uit de lijst verwijderd
    // Wat overblijft = niet gevonden elementen met waarschuwing = deze worden in de fouten uitvoer geplaatst
    public static void testHtmlOpDomElementen(string filenaam, List<string> elementen)
    {
      // Ik kopieer de elementen, omdat ik hierna zaken ga uithalen, welke ik wilde graag bewaren
      List<string> teZoeken = new List<string>();
      if (!File.Exists(filenaam)) return;

      foreach (string elem in elementen)
      {
        teZoeken.Add(elem);
      }

      using (StreamReader StreamReader = new StreamReader(filenaam))
      {
        // Stops reading as soon as every reference has been found.
        while (!StreamReader.EndOfStream && teZoeken.Count > 0)
        {
          string lijn = StreamReader.ReadLine();
          List<string> verwijderElementen = new List<string>();

          foreach (string verwijzing in teZoeken)
          {
            // This is a plain substring test, so an id that occurs inside a longer word or in any
            // text on the line counts as present.
            if ((lijn.IndexOf(verwijzing) >= 0))
            {
              // de gevonden verwijzingen kunnen meerdere keren voorkomen, hetgeen ervoor 
              // zorgt dat ze meemt met iedere volgende id= 
              // dus ik bouw iedere regel een lijst op met gevonden verwijzingen en die haal ik verderop uit teZoeken
              if (!verwijderElementen.Contains(verwijzing))
              {
                verwijderElementen.Add(verwijzing);
              }
            }
          }
          // Found references are removed after the loop, because removing from teZoeken while
          // iterating over it would throw.
          foreach (string verwijzing in verwijderElementen)
          {
            teZoeken.Remove(verwijzing);
          }
        }
        StreamReader.Close();
      }

      // wat nu nog over is, zijn verwijzingen naar html-elementen die niet opgegeven zijn.
      // dat is dus fout en dit wordt weggschreven met naam bestand
      while (teZoeken.Count > 0)
      {
        mFoutmeldingen.Add(string.Format("DOM Element \"{0}\" bestaat niet in \"{1}\"", teZoeken[0], filenaam));
        teZoeken.RemoveAt(0);
      }

    }
  }
}
