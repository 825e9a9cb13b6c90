using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYMELIA;
using DhDbData;
using DhObject;
using DorviNo;
using LorsaLin;

namespace DhTestProgramma
{
    /// <summary>
    /// Runs over every building object of the catalogue in DatabaseFolder (Data\Modellen\Magazijn) whose popularity
    /// JuistePopulariteit accepts, front to back unless VanVoorNaarAchter says otherwise, makes an instance of each with
    /// its default parts and hands it to TestDezeInstantie; a non-empty answer fails the test. AllesGoedDoorlopen is called
    /// when every object passed.
    /// </summary>
    public abstract class DhTestInstantieerAlles : DhTestRoutineInterface
    {
        public bool MoetIkOpVariabelControleren { get; set; }

        public abstract string TestDezeInstantie(DhInstantie Instantie);

        public virtual bool JuistePopulariteit(DhDbObject DbObject)
        {
            return true;
        }

        public virtual bool VanVoorNaarAchter()
        {
            return true;
        }

        public virtual List<DhDbObject> BepaalSubSet(List<DhDbObject> invoer)
        {
            return invoer;
        }

        public virtual bool HeeftVrijeInvoerOfVariabel(DhDbObjectenLijst instanties)
        {
            return false;
        }

        public virtual void AllesGoedDoorlopen()
        {
            SchrijfVoortgang("Alle objecten goed doorlopen");
        }

        public override bool StartTest()
        {
            LeesProgrammaPaden();
            string dbpad = Path.Combine(DatabaseFolder, "Data\\Modellen\\Magazijn");
            SchrijfVoortgang(string.Format("Database {0} laden...", dbpad));
            if (!Zoektocht.IsGeinitieerd)
                Zoektocht.Initieer(dbpad, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            Model = Zoektocht.Model;

            var Objecten = new List<DhDbObject>();
            foreach (DhDbKlasseEnum Bot in Enumerable.Range((int)DhDbKlasseEnum.AW, DhDbKlasseEnum.SFN - DhDbKlasseEnum.AW + 1).Cast<DhDbKlasseEnum>())
                foreach (var Info in DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(Bot).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID))
                    if (Model[Info.Record.Id] is DhDbObject Object && JuistePopulariteit(Object))
                        Objecten.Add(Object);
            Objecten = Objecten.OrderBy(o => o.Naam).ToList();
            if (!VanVoorNaarAchter())
                Objecten.Reverse();
            Objecten = BepaalSubSet(Objecten);

            for (int i = 0; i < Objecten.Count; i++)
            {
                if (CancelPending)
                    return false;
                SchrijfVoortgang(Objecten[i].Naam, i + 1, Objecten.Count);
                if (Objecten[i] is DhBouwObject BouwObject)
                    TestBouwObject(BouwObject);
            }
            if (TestGeslaagd)
                AllesGoedDoorlopen();
            return true;
        }

        /// <summary>
        /// Makes the instance of the building object with the first default of each of its part items and tests it; an
        /// instance that cannot be made, or that fails, is logged.
        /// </summary>
        protected virtual void TestBouwObject(DhBouwObject BouwObject)
        {
            try
            {
                var Delen = new DhBasisGuidLijst();
                foreach (DhItem Item in BouwObject.GeefDeelObjectItems())
                    if (Item.Waarde is DhRelatie Relatie && Relatie.Count > 0)
                        Delen.Add(Relatie[0]);
                DhInstantie Instantie = InstantieManager.MaakInstantie(Model, BouwObject.ObjectId, Delen);
                var Lijst = new DhDbObjectenLijst();
                Lijst.Add(Instantie);
                MoetIkOpVariabelControleren = HeeftVrijeInvoerOfVariabel(Lijst);
                string fout = TestDezeInstantie(Instantie);
                if (!string.IsNullOrEmpty(fout))
                {
                    SchrijfNaarLog("{0}\t{1}", BouwObject.Naam, fout);
                    ZetTestGeslaagd(false);
                }
            }
            catch (Exception ex)
            {
                SchrijfNaarLog("{0}\t{1}: {2}", BouwObject.Naam, ex.GetType().Name, ex.Message);
                ZetTestGeslaagd(false);
            }
        }
    }

    /// <summary>
    /// A routine the kernel leaves out of its list (dummies such as the crash test); it is run only when made by hand.
    /// </summary>
    public abstract class DhDummyTestRoutine : DhTestRoutineInterface
    {
    }
}

namespace DBBCommonUI.Properties
{
    /// <summary>
    /// The settings the test routines read: StartBOTs, the building-object types (DhDbKlasseEnum names) the search starts on.
    /// </summary>
    public sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public System.Collections.Specialized.StringCollection StartBOTs { get; } = new System.Collections.Specialized.StringCollection();

        private Settings()
        {
            for (var Bot = DorviNo.DhDbKlasseEnum.AW; Bot <= DorviNo.DhDbKlasseEnum.SFN; Bot++)
                StartBOTs.Add(Bot.ToString());
        }
    }
}
