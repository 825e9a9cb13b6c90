using System.Linq;
using TelteNor.Models;

namespace TelteNor.Models
{
    public class ZoekExpressieParser
    {
    /// <summary>
    /// Ontleed de opgegeven string naar een ZoekBoom
    /// </summary>
    /// <param name="term"></param>
    /// <returns></returns>
    public ZoekBoom Parse(string term)
    {
        var boom = new ZoekBoom();

		// Every piece becomes an instruction, so an empty piece from doubled separators is kept
		// with IsZoekTerm false.
		boom.Opdrachten = term.Split(new char[] { ZoekboomItem.ScheidingsTeken }).Select(t => ZoekOpdracht.Parse(t)).ToList();

        return boom;
    }

    }
}
