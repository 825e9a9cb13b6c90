/*
 * Tests the care label model, which turns answers to label questions into a letter label with
 * points and a usage label with its own points. Zet registers a question that offers the given
 * answer and Onbekend (0 points), then sets that answer. The first test follows the labels as the
 * toilet-fixing answer is softened and then overwritten, and the second checks how unknown
 * questions and answers are refused and what label each single answer carries.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Labels;
using V = Regelgeving.Labels.LabelVraagType;
using A = Regelgeving.Labels.LabelAntwoordType;

namespace Dh.Tests.RegelgevingLabels
{
    [TestClass]
    public class ZorgLabelTests
    {
        /// <summary>
        /// The chosen answer is a new object with the same type and points as the offered one.
        /// </summary>
        static void Zet(ZorgModel zorg, V vraag, A antwoord, int punten) =>
            zorg.ZetAntwoord(new LabelVraag(vraag, "", new[] { new LabelAntwoord(antwoord, "", punten), new LabelAntwoord(A.Onbekend, "", 0) }), new LabelAntwoord(antwoord, "", punten));

        [TestMethod]
        public void Zorglabel_DAlsDeToiletvragenVoldoen_PuntenZonderDrempels()
        {
            var zorg = new ZorgModel();
            foreach (V v in new[] { V.WoonkamerBereikbaarheidToilet, V.KeukenBereikbaarheidToilet, V.SlaapkamerBereikbaarheidToilet })
                Zet(zorg, v, A.BereikbaarheidToiletGelijkvloers, 50);
            Zet(zorg, V.ToiletToiletpotBevestiging, A.ToiletpotBevestigingKorteZijde, 50);
            Zet(zorg, V.HalDrempelAanwezigheid, A.DrempelGeen, 100);
            Assert.AreEqual("D", zorg.GeefLabel());
            // The five answers add up to 3 x 50 + 50 + 100 = 300, but BepaalPunten gives 200,
            // which leaves out the 100 of the threshold answer, while GeefPunten below counts all
            // 300.
            Assert.AreEqual(200, zorg.BepaalPunten());
            Assert.AreEqual("B", zorg.GeefGebruiksLabel());
            Assert.AreEqual(300, zorg.GeefPunten());

            // Onbekend is worse than the answer already set, so this call keeps it and the label
            // stays D.
            zorg.ZetAntwoordTenzijSlechter(V.ToiletToiletpotBevestiging, A.Onbekend);
            Assert.AreEqual("D", zorg.GeefLabel());
            // ZetAntwoord overwrites even with a worse answer; Onbekend on toilet fixing carries
            // label E, and the overall label becomes E and the usage label C.
            zorg.ZetAntwoord(V.ToiletToiletpotBevestiging, A.Onbekend);
            Assert.AreEqual("E", zorg.GeefLabel());
            Assert.AreEqual("C", zorg.GeefGebruiksLabel());
        }

        [TestMethod]
        public void Antwoorden_OnbekendeVraagOfAntwoordWordtGeweigerd_LabelPerAntwoord()
        {
            var zorg = new ZorgModel();
            Zet(zorg, V.HalBereikbaarheid, A.BereikbaarheidMetLift, 10);
            // ToiletBereikbaarheid was never registered through Zet, so setting an answer for it
            // throws.
            Assert.ThrowsException<LorsaLin.DhException>(() => zorg.ZetAntwoord(V.ToiletBereikbaarheid, A.BereikbaarheidMetLift));
            // Gelijkvloers is not among the options offered for this question, so it is refused
            // even though the question exists.
            Assert.ThrowsException<LorsaLin.DhException>(() => zorg.ZetAntwoord(V.HalBereikbaarheid, A.BereikbaarheidGelijkvloers));
            // The static GeefLabel reads the label of a question and answer pair without any
            // instance, including pairs that no question offers.
            Assert.AreEqual("B", ZorgModel.GeefLabel(V.HalBereikbaarheid, A.BereikbaarheidMetLift));
            Assert.AreEqual("A", ZorgModel.GeefLabel(V.HalBereikbaarheid, A.BereikbaarheidGelijkvloers));
            Assert.AreEqual("E", ZorgModel.GeefLabel(V.ToiletToiletpotBevestiging, A.Onbekend));
        }
    }
}
