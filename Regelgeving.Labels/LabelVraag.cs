/*
 * Holds a serializable label question: its type, its text and a list of possible answers. Equality
 * and hash code use only the question type, so two questions with the same type are equal whatever
 * their text or answers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Regelgeving.Labels {
  [DataContract, System.Diagnostics.DebuggerDisplay("{VraagType}")]
  public class LabelVraag {
    [DataMember]
    public LabelVraagType VraagType { get; set; }

    [DataMember]
    public string VraagTekst { get; set; }

    [DataMember]
    public List<LabelAntwoord> MogelijkeAntwoorden { get; set; }

    public LabelVraag(LabelVraagType vraagType, 
                      string vraagTekst,
                      IEnumerable<LabelAntwoord> mogelijkeAntwoorden) {
      VraagType = vraagType;
      VraagTekst = vraagTekst;
      MogelijkeAntwoorden = mogelijkeAntwoorden.ToList(); 
    }

    public override bool Equals(object obj) => (obj as LabelVraag)?.VraagType == VraagType;
    public override int GetHashCode() => VraagType.GetHashCode();
  }
}
