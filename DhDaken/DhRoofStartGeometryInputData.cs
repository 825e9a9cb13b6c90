/*
 * Carries the per-line input for a roof calculation. The base class keeps an offset, the kind of
 * user-drawn line, and an identifier string. ParseIdentifier reads that string into a guid list or
 * a wuid, and DO_ObjectIds, BOTid, DOIds and Wuid reflect it only after that call.
 * DhRoofSegmentInputData wraps one segment with a normal, and DhRoofPolylineInputData wraps a
 * polyline with a type string. The polyline class's static helpers build identifier strings in the
 * "ids:", "wuid:" and "eigenschap:" forms and read them back.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Wh = GalreLin;

namespace DhDaken
{
    public class DhRoofInputData
    {
        public double Offset { get; protected set; }
        public LijnData WasUserInput { get; protected set; }
        public string Identifier { get; protected set; }
        public List<Guid> DO_ObjectIds { get { return mObjectIds; } }
        /// <summary>
        /// Returns the first parsed guid, or Guid.Empty when none were parsed.
        /// </summary>
        public Guid BOTid { get { return mObjectIds?.Count > 0 ? mObjectIds[0] : Guid.Empty; } }
        /// <summary>
        /// Reads list positions 1 to 4, so it needs at least five parsed guids or the list indexer
        /// throws. With the six-guid ParseToIds form, these are BouwObject, SoortType, Soort and
        /// Opbouw, and Kenmerk at position 5 is left out.
        /// </summary>
        public DhBasisGuidLijst DOIds {  get
            {
                var result = new DhBasisGuidLijst();
                result.Add(DO_ObjectIds[1]);
                result.Add(DO_ObjectIds[2]);
                result.Add(DO_ObjectIds[3]);
                result.Add(DO_ObjectIds[4]);
                return result;
            } }
        public string Wuid { get { return mWuid; } }

        List<Guid> mObjectIds = new List<Guid>();
        string mWuid = "";
        string[] IdentifierList = { "preset:", "ids:", "wuid:" };

        public bool ParseIdentifier()
        {
            bool result = false;
            // An empty identifier returns false before the reset below, so earlier parsed ids and
            // wuid stay in place.
            if (string.IsNullOrEmpty(Identifier)) return result;

            mObjectIds = new List<Guid>();
            mWuid = "";
            string s = Identifier;
            // Prefix matching is case-sensitive here. Entries that fail Guid.TryParse are dropped
            // silently, and the result is still true even if no entry parsed.
            if (s.StartsWith("ids:"))
            {
                var l = s.Substring(4).Split(';');
                foreach (var si in l)
                {
                    Guid guid;
                    if (Guid.TryParse(si, out guid)) mObjectIds.Add(guid);
                }
                result = true;
            }
            else if (s.StartsWith("wuid:"))
            {
                mWuid = s.Substring(5).TrimStart();
                result = true;
            }
            else if (s.StartsWith("presets"))
            {
                result = false;
            }
            return result;
        }

        public enum LijnData
        {
            geen = 0,
            goot = 1,
            nok = 2
        }
    }

    public class DhRoofSegmentInputData : DhRoofInputData
    {

        public DhRoofSegmentInputData(DhGeSegment seg, double offset, LijnData wasUserInput, string ident = "")
        {
            Segment = seg;
            Offset = offset;
            WasUserInput = wasUserInput;
            Identifier = ident;
            // A new segment defaults its normal to the Z axis.
            Normaal = DhGeRichting.ZAs();
        }

        /// <summary>
        /// Only the fields set here carry over. The new instance starts with an empty id list and
        /// wuid, so ParseIdentifier must be called again on it.
        /// </summary>
        public DhRoofSegmentInputData(DhRoofSegmentInputData source)
        {
            Segment = source.Segment;
            Offset = source.Offset;
            WasUserInput = source.WasUserInput;
            Identifier = source.Identifier;
            Normaal = source.Normaal;
        }
        public DhGeSegment Segment {  get; set; }
        public DhGeRichting Normaal { get; set; }
    }

    public class DhRoofPolylineInputData : DhRoofInputData
    {
        /// <summary>
        /// Keeps the nesting of the input: Item1 becomes Type, Item2 the polyline, with offset 0
        /// and an empty identifier.
        /// </summary>
        public static IEnumerable<IEnumerable<DhRoofPolylineInputData>> CreateListFromTuple(IEnumerable<IEnumerable<Tuple<string, DhGePolylijn>>> input)
        {
            var resultList = new List<List<DhRoofPolylineInputData>>();
            foreach (var polylistItems in input)
            {
                var polySegmentList = new List<DhRoofPolylineInputData>();
                foreach (var tupleItem in polylistItems)
                {
                    polySegmentList.Add(new DhRoofPolylineInputData(tupleItem.Item1, tupleItem.Item2));
                }
                resultList.Add(polySegmentList);
            }
            return resultList;
        }
        /// <summary>
        /// Same as above, but Item3 supplies the offset and Item4 the identifier.
        /// </summary>
        public static IEnumerable<IEnumerable<DhRoofPolylineInputData>> CreateListFromTuple(IEnumerable<IEnumerable<Tuple<string, DhGePolylijn, double, string>>> input)
        {
            var resultList = new List<List<DhRoofPolylineInputData>>();
            foreach (var polylistItems in input)
            {
                var polySegmentList = new List<DhRoofPolylineInputData>();
                foreach (var tupleItem in polylistItems)
                {
                    polySegmentList.Add(new DhRoofPolylineInputData(tupleItem.Item1, tupleItem.Item2, tupleItem.Item3, tupleItem.Item4));
                }
                resultList.Add(polySegmentList);
            }
            return resultList;
        }
        /// <summary>
        /// Writes five guids with no BOT first. After ParseIdentifier, BOTid therefore gives
        /// BouwObject and DOIds gives SoortType through Kenmerk.
        /// </summary>
        public static string ParseToIds(Wh.JointCredentials input)
        {
            return ("ids: " + input.BouwObject.ToString() + ";"
                + input.SoortType.ToString() + ";"
                + input.Soort.ToString() + ";"
                + input.Opbouw.ToString() + ";"
                + input.Kenmerk.ToString());
        }
        public static string ParseToWuid(string input)
        {
            return "wuid: " + input;
        }
        public static string ParseToIds(Guid BouwObject, Guid SoortType, Guid Soort, Guid Opbouw, Guid Kenmerk)
        {
            return ("ids: " + BouwObject.ToString() + ";"
                + SoortType.ToString() + ";"
                + Soort.ToString() + ";"
                + Opbouw.ToString() + ";"
                + Kenmerk.ToString());
        }
        /// <summary>
        /// With BOT in front, BOTid yields BOT after parsing.
        /// </summary>
        public static string ParseToIds(Guid BOT, Guid BouwObject, Guid SoortType, Guid Soort, Guid Opbouw, Guid Kenmerk)
        {
            return ("ids: "
                + BOT.ToString() + ";"
                + BouwObject.ToString() + ";"
                + SoortType.ToString() + ";"
                + Soort.ToString() + ";"
                + Opbouw.ToString() + ";"
                + Kenmerk.ToString());
        }
        public static string ParseToEigenschap(Guid Id, object Waarde, eItemWaardeType waardeType)
        {
            return "eigenschap:" + Id.ToString() + "=" + DhWaarde.WaardeToString(waardeType, Waarde);
        }
        /// <summary>
        /// Returns an empty string when the prefix is absent.
        /// </summary>
        public static string ParseWuidFromString(string optie)
        {
            if (optie.StartsWith("wuid:")) return optie.Substring(5).TrimStart();
            return "";
        }
        public static DhBasisGuidLijst ParseIdsFromString(string input)
        {
            var result = new DhBasisGuidLijst();
            // Lowercasing makes the prefix match case-insensitive here, unlike ParseIdentifier.
            var s = input.ToLower();
            if (s.StartsWith("ids:"))
            {
                var l = s.Substring(4).Split(';');
                foreach (var si in l)
                {
                    Guid guid;
                    if (Guid.TryParse(si, out guid)) result.Add(guid);
                }
            }
            return result;
        }

        public static Dictionary<Guid, string> ParseEigenschapFromString(string input)
        {
            var result = new Dictionary<Guid, string>();
            var s = input.ToLower();
            // The marker may sit anywhere in the string, and 11 is its length. Values are
            // lowercased along with the rest. Pairs without '=' are skipped. A malformed guid key
            // makes Guid.Parse throw, and a repeated key makes Dictionary.Add throw.
            int pos = s.IndexOf("eigenschap:");
            if (pos >= 0)
            {
                var l = s.Substring(pos + 11).Split(';');
                foreach (var si in l)
                {
                    var p = si.IndexOf('=');
                    if (p >= 0) result.Add(Guid.Parse(si.Substring(0, p)), si.Substring(p + 1));
                }
            }
            return result;
        }
        public DhRoofPolylineInputData(string type, DhGePolylijn seg, double offset = 0.0, string ident = "")
        {
            Segment = seg;
            Offset = offset;
            Type = type;
            Identifier = ident;
        }
        public DhGePolylijn Segment { get; set; }

        public string Type { get; set; }

        public override string ToString()
        {
            // Joins each polyline point's BoomViewerInfo with " -> ". A null Segment throws here.
            return string.Format("{0}, {1}, {2}, {3}", Type, Offset, string.Join(" -> ", from p in Segment.PolylijnPunten select p.BoomViewerInfo), Identifier);
        }
    }

}
