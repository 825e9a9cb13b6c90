/*
 * Keeps a process-wide cache of loaded document objects, keyed by the full path that
 * DhBestandsSysteem.GeefVolledigPad makes of a file name. Each method normalizes its name first,
 * so different spellings of one file share one entry, and keys compare without regard to case. The
 * static constructor builds the table before any member runs.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhDocument {
  [Guid("24F5BD4A-2E3A-494A-A6A0-B0D32E0BD697"),ClassInterface(ClassInterfaceType.None)]
  public class DhDocumentBeheer {
    static DhDocumentBeheer() {
      InitialiseerDocumentTabel();
    }

    // Document cache of all documents loaded, using a filename key
    private static ConcurrentDictionary<string, DhBasisObject> mDocumentTabel;

    public static DhBasisObject GeefInhoud(string BestandsNaam) {
      if (BestandsNaam == "") { return null; }

      string cleanedBestandsNaam = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
      // A miss returns null, the same as an empty name does.
      if (mDocumentTabel.TryGetValue(cleanedBestandsNaam, out DhBasisObject doc)) {
        return doc;
      } else {
        return null;
      }
    }

    public static void ZetInhoud(string BestandsNaam, DhBasisObject Inhoud) {
      if (BestandsNaam == "") { throw new DhException("Inhoud toekennen aan een lege bestandsnaam mag niet voorkomen"); }
      if (Inhoud == null) { throw new DhException("Inhoud van document wordt null, dat mag nooit!"); }

      string cleanedBestandsNaam = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
      // Normalizing can still give an empty path, so it is checked again after GeefVolledigPad.
      if (cleanedBestandsNaam == "") { throw new DhException("Inhoud toekennen aan een lege bestandsnaam mag niet voorkomen"); }
      // An existing entry for the same path is replaced by the new content.
      mDocumentTabel.AddOrUpdate(cleanedBestandsNaam, Inhoud, (sleutel, waarde) => Inhoud);
    }

    public static void VerwijderInhoud(string BestandsNaam) {
      if (BestandsNaam == "") { return; }
      string cleanedBestandsNaam = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
      mDocumentTabel.TryRemove(cleanedBestandsNaam, out DhBasisObject OudeInhoud);
    }

    /// <summary>
    /// Swaps in a new, empty table instead of clearing the old one.
    /// </summary>
    public static void VerwijderCache() { InitialiseerDocumentTabel(); }

    public static void VeranderBestandsNaam(string OudeBestandsNaam, string NieuweBestandsNaam) {
      string cleanedOudeBestandsNaam = DhBestandsSysteem.GeefVolledigPad(OudeBestandsNaam);
      string cleanedNieuweBestandsNaam = DhBestandsSysteem.GeefVolledigPad(NieuweBestandsNaam);

      // This comparison is case-sensitive, so "A.doc" to "a.doc" still moves the entry and the key
      // then keeps the new casing.
      if (cleanedOudeBestandsNaam != cleanedNieuweBestandsNaam) {

        if (cleanedNieuweBestandsNaam == "") { throw new DhException("Inhoud toekennen aan een lege bestandsnaam mag niet voorkomen"); }

        if (cleanedOudeBestandsNaam != "") {
          if (mDocumentTabel.TryRemove(cleanedOudeBestandsNaam, out DhBasisObject OudeInhoud)) {
            // Overwrites any entry already cached under the new name.
            mDocumentTabel.AddOrUpdate(cleanedNieuweBestandsNaam, OudeInhoud, (key, val) => OudeInhoud);
          }
        }
      }
    }

    public static string[] GeefAlleBestandsNamen() {
      return mDocumentTabel.Keys.ToArray<string>();
    }

    private static void InitialiseerDocumentTabel() {
      // bestandsnamen case-insensitive vergelijken
      mDocumentTabel = new ConcurrentDictionary<string, DhBasisObject>(StringComparer.InvariantCultureIgnoreCase);
    }
  }
}
