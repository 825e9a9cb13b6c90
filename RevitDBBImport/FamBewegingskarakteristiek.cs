using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;

namespace RevitDBBImport
{
    /// <summary>
    /// Een geneste "symbool bewegingskarakteristiek" in een dakluik- of raamfamily: de lijnen die tonen hoe het
    /// beweegbare deel draait. De draairichting zet de zichtbaarheid van de lijnen (parameters "draai_links",
    /// "draai_rechts", "uitzet"); zonder bekende richting of zonder die parameters lukt het niet.
    /// </summary>
    public class FamBewegingskarakteristiek
    {
        static readonly string[] mRichtingen = { "draai_links", "draai_rechts", "uitzet" };
        readonly Document mDoc;
        readonly FamilyInstance mInstantie;

        public FamBewegingskarakteristiek(Document doc, FamilyInstance instantie)
        {
            mDoc = doc;
            mInstantie = instantie;
        }

        public bool ZetParameters(DhGeGeometrie geometrie, string omschrijving, converteer.EDraairichting draairichting)
        {
            if (mInstantie == null || draairichting == converteer.EDraairichting.ENotDefined)
                return false;
            int gekozen = (int)draairichting - 1;
            bool gezet = false;
            for (int i = 0; i < mRichtingen.Length; i++)
            {
                Parameter p = mInstantie.LookupParameter(mRichtingen[i]);
                if (p != null && !p.IsReadOnly)
                    gezet |= p.Set(i == gekozen ? 1 : 0) && i == gekozen;
            }
            return gezet;
        }

        /// <summary> Het symbool verdwijnt uit beeld (alle lijnen uit); dan tekent de family het gewone symbool. </summary>
        public void MaakOnzichtbaar()
        {
            foreach (string naam in mRichtingen)
                mInstantie?.LookupParameter(naam)?.Set(0);
        }
    }
}
