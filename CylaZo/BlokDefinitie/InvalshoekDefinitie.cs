/*
 * Holds a named view that stores one flag per scale and settings for exactly 128 numbered layers.
 * It answers whether a geometry layer is visible, writes itself as text, and is rebuilt from that
 * text or from a legacy line-based format. The constructor fills in any missing layer with a
 * default, so the layer list always matches layer numbers. ReadLegacy applies its lines in order,
 * so a later line overrides an earlier one. The Naam and Schalen setters raise PropertyChanged
 * when the value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using LorsaLin;
using DhGeometrie;
using Sprache;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Naam}")]
    public class InvalshoekDefinitie : INotifyPropertyChanged
    {
        /// <summary>
        /// Used by ReadLegacy to report lines that refer to layers that do not exist.
        /// </summary>
        private static readonly Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<InvalshoekDefinitie>();

        /// <summary>
        /// The constructor always builds this many layers, numbered 0 to 127, so Lagen[n] has
        /// Nummer n.
        /// </summary>
        public const int AantalLagen = 128;

        private string mNaam;
        public string Naam
        {
            get
            {
                return mNaam;
            }
            set
            {
                var oldValue = Naam;
                mNaam = value;
                // Strings compare by value, so the event fires only when the text actually
                // changes.
                if (oldValue != Naam)
                {
                    OnPropertyChanged();
                }
            }
        }

        private bool[] mSchalen;

        public bool[] Schalen
        {
            get
            {
                return mSchalen;
            }
            set
            {
                var oldValue = Schalen;
                mSchalen = value;
                // Arrays compare by reference: assigning a new array with the same contents still
                // raises the event, and changing elements in place raises none.
                if (oldValue != Schalen)
                {
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Built once in the constructor and ordered by layer number.
        /// </summary>
        public List<InvalshoekLaag> Lagen { get; }

        /// <summary>
        /// Case-sensitive substring check on the name.
        /// </summary>
        public bool Is3DInvalshoek => Naam.Contains("3D");

        /// <summary>
        /// No scale is selected and every layer is a default layer.
        /// </summary>
        public InvalshoekDefinitie()
            : this("Invalshoek", Enumerable.Repeat(false, DhGeSchaalSet.MaxAantal), new List<InvalshoekLaag>())
        {
        }

        public InvalshoekDefinitie(string naam, IEnumerable<bool> schalen, IEnumerable<InvalshoekLaag> lagen)
        {
            // For example, passing fewer flags than MaxAantal throws DhException.
            if (schalen.Count() != DhGeSchaalSet.MaxAantal)
            {
                throw new DhException("Verkeerd aantal schalen opgegeven");
            }

            Naam = naam;
            Schalen = schalen.ToArray();
            var laagList = new List<InvalshoekLaag>();
            // Takes the first supplied layer for each number, so later duplicates and numbers
            // outside 0–127 are dropped, and any gaps get Default(nummer).
            foreach (var nummer in Enumerable.Range(0, AantalLagen))
            {
                var gevondenLaag = lagen.FirstOrDefault(laag => laag.Nummer == nummer);
                if (gevondenLaag == null)
                {
                    laagList.Add(InvalshoekLaag.Default(nummer));
                }
                else
                {
                    laagList.Add(gevondenLaag);
                }
            }
            Lagen = laagList.ToList();
        }

        /// <summary>
        /// Returns null when no layer has that number, for example 128 or -1.
        /// </summary>
        public InvalshoekLaag this[int nummer] => Lagen.FirstOrDefault(laag => laag.Nummer == nummer);

        /// <summary>
        /// Bepaalt of de opgegeven laag zichtbaar is of niet
        /// </summary>
        /// <param name="dhGeometrieLaagNaam">Te beoordelen laag</param>
        /// <returns>True als de laag zichtbaar is, anders false.</returns>
        public bool IsLaagZichtbaar(string dhGeometrieLaagNaam)
        {
            // The parser returns an optional layer number and an optional sublayer number.
            var parseResult = InvalshoekParser.DhGeometrieLaag.Parse(dhGeometrieLaagNaam);
            var laagNummer = parseResult.Item1;
            var sublaagNummer = parseResult.Item2;
            if (!laagNummer.HasValue)
            {
                return false;
            }

            // The index relies on Lagen being ordered by number. Sublayer numbers are 1-based, so
            // sublayer 1 reads Sublagen[0]. Both the layer and, if given, its sublayer must be on.
            return Lagen[laagNummer.Value].Zichtbaar &&
                   (!sublaagNummer.HasValue || Lagen[laagNummer.Value].Sublagen[sublaagNummer.Value - 1]);
        }

        public IEnumerable<Invalshoek> GeefInvalshoeken()
        {
            // Yields one Invalshoek per selected scale, evaluated lazily. For example, flags set
            // at 0 and 3 give two.
            return Enumerable.Range(0, DhGeSchaalSet.MaxAantal)
                             .Where(index => Schalen[index])
                             .Select(index => new Invalshoek(this, index));
        }

        public string Write()
        {
            // The header lists selected scale names, for example "Naam @ A, B". Only non-default
            // layers are written, so reading relies on the constructor to restore the rest.
            var schalen = Schalen.Select((zichtbaar, index) => new { zichtbaar, index }).Where(t => t.zichtbaar).Select(t => DhGeSchaalSet.GeefSchaalNaam(t.index)).ToList();
            var myLines = string.Join("\r\n", Lagen.Where(laag => !laag.IsDefault()).Select(laag => laag.Write()));
            return Naam + " @ " + string.Join(", ", schalen) + "\r\n" + myLines;
        }

        public static InvalshoekDefinitie Read(string input)
        {
            return InvalshoekParser.Invalshoek.Parse(input);
        }

        public static InvalshoekDefinitie ReadLegacy(string input)
        {
            // Empty lines are dropped. The first line is the header, carrying a name and a single
            // scale index.
            var lines = input.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var header = InvalshoekParser.LegacyHeader.Parse(lines[0]);

            // Only the header's scale is selected.
            var invalshoek = new InvalshoekDefinitie(header.Item1, Enumerable.Range(0, DhGeSchaalSet.MaxAantal).Select(schaal =>  schaal == header.Item2), new List<InvalshoekLaag>());
            foreach (var line in lines.Skip(1))
            {
                // Hides every layer but leaves the sublayer flags unchanged.
                if (line == "alles uit")
                {
                    foreach (var laag in invalshoek.Lagen)
                    {
                        laag.Zichtbaar = false;
                    }

                    continue;
                }

                var command = InvalshoekParser.LegacyRegel.Parse(line);
                var laagCode = command.Item1;
                var laagNummer = command.Item2;
                var sublaagNummer = command.Item3;
                // A letter code that is not known parses without a layer number; it is logged and
                // skipped rather than applied to all layers.
                if (!laagNummer.HasValue && System.Text.RegularExpressions.Regex.IsMatch(line, "^(behalve )?[A-Z]"))
                {
                    m_Logger.Error($"Fout in invalshoeken: laag {line} bij invalshoek {header.Item1} bestaat niet");
                    continue;
                }


                IEnumerable<int> nummers;
                // Without a layer number, the command applies to every layer.
                if (!laagNummer.HasValue)
                {
                    nummers = invalshoek.Lagen.Select(l => l.Nummer);
                } else
                {
                    nummers = new[] { laagNummer.Value };
                }

                foreach (var nummer in nummers)
                {
                    // Numbers past 127 are logged and skipped, and the remaining numbers are still
                    // processed.
                    if (nummer >= AantalLagen)
                    {
                        m_Logger.Error($"Fout in invalshoeken: laag {nummer} bij invalshoek {header.Item1} bestaat niet");
                        continue;
                    }

                    // Turning a 1-based sublayer on also makes its layer visible. Turning it off
                    // leaves the layer's visibility alone.
                    if (sublaagNummer.HasValue)
                    {
                        invalshoek[nummer].Sublagen[sublaagNummer.Value - 1] = laagCode;
                        if (laagCode)
                        {
                            invalshoek[nummer].Zichtbaar = laagCode;
                        }
                    } else
                    {
                        // Hiding a whole layer also clears all its sublayers, while showing it
                        // leaves them as they were.
                        invalshoek[nummer].Zichtbaar = laagCode;
                        if (!laagCode)
                        {
                            for (var index = 0; index < invalshoek[nummer].Sublagen.Length; index++)
                            {
                                invalshoek[nummer].Sublagen[index] = false;
                            }
                        }
                    }
                }
            }

            return invalshoek;
        }

        public static InvalshoekDefinitie ConvertLegacy(OudeInvalshoek oudeInvalshoek)
        {
            // Builds legacy text: the name, then the first selected scale's name in parentheses,
            // then one line per layer to remove. First throws if no scale is selected.
            return ReadLegacy($"{oudeInvalshoek.Naam} ({DhGeSchaalSet.GeefSchaalNaam(Enumerable.Range(0, DhGeSchaalSet.MaxAantal).First(index => oudeInvalshoek.Schalen[index]))})\r\n" + string.Join("\r\n", oudeInvalshoek.TeVerwijderenLagen));
        }

        public InvalshoekDefinitie Copy()
        {
            // Layers are duplicated through their own Copy, and the constructor's ToArray gives
            // the copy its own Schalen array.
            return new InvalshoekDefinitie(Naam, Schalen, Lagen.Select(laag => laag.Copy()));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the name of the calling property.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
