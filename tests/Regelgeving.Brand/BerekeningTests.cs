/*
 * Builds a small fire-safety model through the shared helpers Maak, Object, Bo, Item and Nieuw,
 * then reads instance ids back from Inst by the name given to Nieuw, or by the template name when
 * none is given. MaakModel creates two compartments from one template and sets their area and
 * persons. It hangs a dwelling group under each compartment and a sub-compartment only under
 * "klein". One test runs the whole fire check and compares its exact messages; the other adds a
 * corridor to the sub-compartment and queries ModelOpbouw on it.
 */
using System.Linq;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.Brand;
using Regelgeving.Rapportage;
using K = DorviNo.DhDbKlasseEnum;
using static Dh.Tests.RegelgevingSpui.RegelgevingModel;

namespace Dh.Tests.RegelgevingBrand
{
    /// <summary>The fire-safety check run on a building model with two fire compartments.</summary>
    [TestClass]
    public class BerekeningTests
    {
        /// <summary>Fire compartments "klein" (800 m2, with a sub-compartment "sub") and "groot" (1200 m2), each with a dwelling, 20 persons.</summary>
        static DhGebouwModel.DhGebouwModel MaakModel(string naam)
        {
            var gm = Maak(naam, m =>
            {
                // The compartment object type is tied to DeelObjectIds.Brand; the "bc" template
                // refers to it by the name "Brandcompartiment".
                Object(m, K.RUGSO, "Brandcompartiment", DeelObjectIds.Brand);
                Bo(m, K.RUG, "bc", (K.RUGSO, "Brandcompartiment"), (K.RUGST, ""), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
                Bo(m, K.RUG, "sub", (K.RUGSO, "Subbrandcompartiment"), (K.RUGST, ""), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
                Bo(m, K.RUG, "wonen", (K.RUGSO, "Woonfunctie"), (K.RUGST, ""), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
                Bo(m, K.RU, "gang", (K.RUSO, "Verkeersruimte"), (K.RUST, ""), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                Bo(m, K.BD, "deur", (K.BDSO, "Deur"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
                // Both properties go on the "Standaard" class of room groups, so every group
                // instance below can take them; the person count is an integer, which is why 20 is
                // passed without a decimal point.
                Item(m, K.RUGKM, "gebruiksoppervlakte"); Item(m, K.RUGKM, "aantal personen", eItemWaardeType.DhInt);
            });
            // 800 m2 stays under the 1000 m2 limit the first test expects, and 1200 m2 exceeds it.
            foreach (var bc in new[] { ("klein", 800.0), ("groot", 1200.0) })
            {
                // Both compartments come from the "bc" template, so each is created under its own
                // name and renamed to it, and that is the name the check's messages use.
                gm.WijzigInstantieNaam(Nieuw(gm, "bc", bc.Item1), bc.Item1);
                gm.WijzigInstantieEigenschapWaarde(Inst[bc.Item1], "gebruiksoppervlakte", bc.Item2);
                gm.WijzigInstantieEigenschapWaarde(Inst[bc.Item1], "aantal personen", 20);
                // The dwelling group under each compartment is what puts the compartment under the
                // dwelling-function limit named in the expected message.
                gm.KoppelRuimtegroep(Nieuw(gm, "wonen", "wonen " + bc.Item1), Inst[bc.Item1]);
            }
            // Only "klein" gets a sub-compartment, so "groot" fails as not subdivided, with its 20
            // persons against 0 in sub-compartments.
            gm.KoppelRuimtegroep(Nieuw(gm, "sub"), Inst["klein"]);
            gm.WijzigInstantieNaam(Inst["sub"], "sub");
            gm.WijzigInstantieEigenschapWaarde(Inst["sub"], "gebruiksoppervlakte", 800.0);
            gm.WijzigInstantieEigenschapWaarde(Inst["sub"], "aantal personen", 20);
            return gm;
        }

        [TestMethod]
        public void VoldoetBrandveiligheid_TeGrootCompartiment_VoldoetNiet()
        {
            var gm = MaakModel("brand");
            Assert.IsFalse(new Berekening { Gebouwmodel = gm }.VoldoetBrandveiligheid(new RegelgevingRapport(), out RegelgevingValidatie opmerkingen));
            // 1000 m2 per compartment (table 2.81): 800 passes, 1200 fails; "groot" has no sub-compartment for its 20 persons,
            // the sub-compartment of "klein" no escape route
            Assert.AreEqual(ValidatieResultaatEnum.OK, opmerkingen.Items.Single(f => f.Onderdeel == "klein").Resultaat);
            // Each error is joined as message, requirement and achieved value and then trimmed, so
            // errors without explanations end without spaces; AreEquivalent ignores their order.
            CollectionAssert.AreEquivalent(new[] { "groot is nog niet onderverdeeld in subbrandcompartimenten", "Maximaal GO brandcompartiment in Woonfunctie 1000 1200",
                "Het totaal aantal personen van de subbrandcompartimenten moet minimaal even groot zijn als het aantal personen van het brandcompartiment 20 0",
                "Geen vluchtroute gevonden; 1 beschermde vluchtroute is voldoende", "Het gebouw voldoet niet aan de Bouwbesluiteisen voor brandveiligheid" },
                opmerkingen.Fouten.Select(f => (f.Melding + " " + f.EisUitleg + " " + f.GehaaldUitleg).Trim()).ToArray());
        }

        [TestMethod]
        public void ModelOpbouw_VluchtdeurVanRuimte()
        {
            var gm = MaakModel("brand2");
            // The corridor becomes a room of the sub-compartment, which the next assertion reads
            // back.
            gm.KoppelRuimte(Nieuw(gm, "gang"), Inst["sub"]);
            var opbouw = new Regelgeving.Brand.ModelOpbouw(gm);
            // GeefCompartimentRuimtes yields untyped items, hence the cast to Guid; the corridor
            // is the only room found.
            CollectionAssert.AreEqual(new[] { Inst["gang"] }, opbouw.GeefCompartimentRuimtes(Inst["sub"]).Cast<System.Guid>().ToArray());
            // AreEqual checks order, which here matches the order the properties were added in
            // MaakModel.
            CollectionAssert.AreEqual(new[] { "gebruiksoppervlakte", "aantal personen" }, opbouw.GeefRelevanteEigenschappen(Inst["sub"]));
            // the store has no escape-door relation: the link is refused, not thrown
            Assert.IsFalse(opbouw.KoppelInstantiesRuimte(Inst["gang"], Nieuw(gm, "deur")));
        }
    }
}
