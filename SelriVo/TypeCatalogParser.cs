using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SelriVo
{
    /// <summary>
    /// Reads the whole catalogue in the constructor, so a missing file or a bad line fails
    /// construction rather than a later lookup.
    /// </summary>
    public class TypeCatalogParser
    {
        /// <summary>
        /// Type en parameterwaarden uit de typecatalogus bestand.
        /// </summary>
        private Dictionary<string, List<TypeParameter>> mParameters = new Dictionary<string, List<TypeParameter>>();

        /// <summary>
        /// Naam van het bestand waarin de type catalogus staat.
        /// </summary>
        private string mFileName;
        
        /// <summary>
        /// Constructor van TypeCatalogParser
        /// </summary>
        /// <param name="FileName">Naam van het bestand waarin de type catalogus staat.</param>
        public TypeCatalogParser(string FileName)
        {
            mFileName = FileName;
            ReadFile();
        }
        /// <summary>
        /// Lees het opgegeven bestand met de typecatalogus in en maak een dictionary met de inhoud.
        /// Het bestand met de typecatalogus heeft de volgende structuur:
        /// ##Commentaar
        /// Ankernaam,Type,Materiaal,B,H,Lengte;	 Duits alpha	Duits gewicht per m	Git_Code	Systeem
        /// Ankeren-002,twin,1,,,,,1,6e,O-100,RVS,H50,Gaffel,Ø 8 beton,Ø 8 staal,3200,150.0 x 40.0,5.0,36.0,,,0, 19,9810704,1111925,16,993,1451,2,15,EUD	K8 UK20 B000 L3200	Vlindermoer	12.50	6,5 kg/m1	DH-36.974532.5E-3200	ALPHA Core 4-12-NIO
        /// 
        /// Komma's als scheidingsteken zijn echt een ramp ivm afwijkingen in de invoer.
        /// </summary>
        private void ReadFile()
        {
            if(File.Exists(mFileName))
            {
                using (StreamReader sr = new StreamReader(mFileName))
                {
                    // Eerste regel met de parameternamen (sla ## commentaar desgewenst over)
                    // steek de gevonden parameternamen in een List<string> parameters
                    var separator = new[] { ',', ';' };
                    // The header is split on both commas and semicolons with empty entries
                    // dropped, and any "##" remark is cut from each name; a file with no lines
                    // makes ReadLine return null here.
                    var parameters = sr.ReadLine()
                                       .Split(separator, StringSplitOptions.RemoveEmptyEntries)
                                       .Select(s => s.Split(new string[] { "##" }, StringSplitOptions.None)[0].Trim()).ToList();
                    
                    // Verwerk vervolgens de typedefinities in het bestand dat nog volgt
                    while(!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        // Data lines keep empty entries, so ",," still counts as a field and stays
                        // aligned with the header names.
                        var data = line.Split(separator);
                        if (data.Length == 0 || line.Trim().Length == 0)
                            continue;
                        // The first field is the type name and is not in the header count, so a
                        // header of 5 names needs 6 fields per line.
                        if (data.Length - 1 != parameters.Count)
                        {
                            throw new Exception("Het aantal parameternamen en waarden komt niet overeen. Waarschijnlijk fout gebruik van komma's en puntkomma's.");
                        }
                        // A type name appearing twice makes Add throw, so each type may occur on
                        // only one line.
                        mParameters.Add(data[0], new List<TypeParameter>());

                        // Sla de parameternamen en waarden op in zijn eigen List<TypeParameter>
                        int i = 1; // Start met 1 vanwege Key in de dictionary
                        foreach (string p in parameters)
                        {
                            // Blank header names are skipped, but i still advances so each data
                            // field stays with its own header column.
                            if (p == "")
                            {
                                ++i;
                                continue;
                            }
                            mParameters[data[0]].Add(new TypeParameter(p,data[i]));
                            ++i;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Type catalog file bestaat niet: " + mFileName);
            }
        }
        public List<string> Types
        {
            get
            {
                return this.mParameters.Keys.ToList();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type not in the catalogue; check Types first.
        /// </summary>
        public List<TypeParameter> GeefTypeParameterWaarden(string type)
        {
            return mParameters[type];
        }
    }
}
