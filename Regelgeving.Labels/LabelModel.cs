/*
 * Holds the answers that make up a label and the points they score. LabelModel keeps one answer
 * per question in a serialized dictionary, while subclasses supply the label text and may change
 * the points total. Answers are set either unconditionally or only when they score more, by
 * question object or by question and answer type looked up among the existing keys. LabelAntwoord
 * carries type, text and points, and LabelRuimteAntwoorden groups answers per room.
 */
using LorsaLin;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Regelgeving.Labels
{
    [DataContract]
    public abstract class LabelModel
    {
        /// <summary>
        /// Nothing here creates this dictionary, so it must be assigned before any method below is
        /// called.
        /// </summary>
        [DataMember]
        public Dictionary<LabelVraag, LabelAntwoord> Antwoorden { get; set; }
        public virtual string DebugOutput => "";
        public virtual string DebugOutputKort => "";

        public abstract string GeefLabel();

        public virtual int GeefPunten()
        {
            // Sums the points of all answers; an empty dictionary gives 0.
            return Antwoorden.Select(kv => kv.Value.Punten).Sum();
        }

        public void ZetAntwoord(LabelVraag vraag, LabelAntwoord antwoord)
        {
            if (Antwoorden.ContainsKey(vraag))
            {
                Antwoorden[vraag] = antwoord;
            }
            else
            {
                Antwoorden.Add(vraag, antwoord);
            }
        }

        public void ZetAntwoordTenzijSlechter(LabelVraag vraag, LabelAntwoord antwoord)
        {
            if (Antwoorden.ContainsKey(vraag))
            {
                // Only a strictly higher score replaces: with 3 points stored, a new answer worth
                // 3 is ignored and one worth 4 is kept.
                if (antwoord.Punten > Antwoorden[vraag].Punten)
                {
                    Antwoorden[vraag] = antwoord;
                }
            }
            else
            {
                Antwoorden.Add(vraag, antwoord);
            }
        }

        public void ZetAntwoord(LabelVraagType vraagType, LabelAntwoordType antwoordType)
        {
            // The type is looked up only among questions already present as keys, so a type that
            // was never added throws; with duplicates the first match wins.
            var vraag = Antwoorden.Keys.FirstOrDefault(v => v.VraagType == vraagType);
            if (vraag == null)
            {
                throw new DhException("Geen vraag van het opgegeven vraagtype gevonden");
            }

            // The answer must be one of the question's MogelijkeAntwoorden; any other type throws.
            var antwoord = vraag.MogelijkeAntwoorden.FirstOrDefault(a => a.AntwoordType == antwoordType);
            if (antwoord == null)
            {
                throw new DhException("Vraag heeft geen mogelijk antwoord van het gewenste type");
            }

            // Overwrites the stored answer whatever its points.
            Antwoorden[vraag] = antwoord;
        }

        public void ZetAntwoordTenzijSlechter(LabelVraagType vraagType, LabelAntwoordType antwoordType)
        {
            var vraag = Antwoorden.Keys.FirstOrDefault(v => v.VraagType == vraagType);
            if (vraag == null)
            {
                throw new DhException("Geen vraag van het opgegeven vraagtype gevonden");
            }

            var antwoord = vraag.MogelijkeAntwoorden.FirstOrDefault(a => a.AntwoordType == antwoordType);
            if (antwoord == null)
            {
                throw new DhException("Vraag heeft geen mogelijk antwoord van het gewenste type");
            }

            // Delegates so the same strictly-higher rule applies as for the question-object
            // overload.
            ZetAntwoordTenzijSlechter(vraag, antwoord);
        }
    }



    [DebuggerDisplay("{AntwoordType}")]
    [DataContract]
    public class LabelAntwoord
    {
        [DataMember]
        public LabelAntwoordType AntwoordType { get; set; }

        [DataMember]
        public string AntwoordTekst { get; set;}

        [DataMember]
        public int Punten { get; set; }

        public LabelAntwoord(LabelAntwoordType antwoordType, string antwoordTekst, int punten)
        {
            this.AntwoordType = antwoordType;
            this.AntwoordTekst = antwoordTekst;
            this.Punten = punten;
        }
    }

    [DebuggerDisplay("{RuimteNaam} - {RuimteType}")]
    [DataContract]
    public class LabelRuimteAntwoorden
    {
        [DataMember]
        public string RuimteNaam { get; set;}

        [DataMember]
        public RuimteType RuimteType { get; set; }

        /// <summary>
        /// Not a DataMember, so data-contract serialization leaves it out, unlike the name and
        /// type.
        /// </summary>
        public Dictionary<LabelVraag, LabelAntwoord> Antwoorden { get; set; }

        public LabelRuimteAntwoorden(string ruimteNaam, RuimteType ruimteType)
        {
            RuimteNaam = ruimteNaam;
            RuimteType = ruimteType;
            // Each room starts with an empty answer set.
            this.Antwoorden = new Dictionary<LabelVraag, LabelAntwoord>();
        }
    }
}
