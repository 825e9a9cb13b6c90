using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;
using LorsaLin;
using Stramien.Gevel;

namespace Examples
{
    /// <summary>
    /// Knooplijn [KLASSE...]: per junction class of 125 (e.g. DhKnooplijnDak_Wand_Goot_op_beugels, DhKnooplijnDak_Dak_Nokvorst_op_ruiter), a joint
    /// instance carrying that class's distinguishing part ids, handed to DhKnooplijnManager.GeefKnoopLijn as the recipe operation
    /// ParametriseerKnooplijn does: prints the class the manager picks.
    /// A name that is no junction class gets an instance without part ids, which the manager refuses (no junction).
    /// </summary>
    public static class Knooplijn
    {
        public static void Run(string[] args)
        {
            foreach (string naam in args)
            {
                Type type = typeof(DhKnooplijn).Assembly.GetType("Stramien.Gevel." + naam);
                DhKnooplijn knoop = Kies(type == null ? new List<Guid>() : Ids(type));
                Console.WriteLine(naam + " -> " + (knoop == null ? "geen knooplijn" : knoop.GetType().Name));
            }
        }

        /// <summary>The distinguishing part ids of a junction class, read from an instance of it without a joint (as the manager reads them).</summary>
        public static List<Guid> Ids(Type type) => ((DhKnooplijn)Activator.CreateInstance(type, new object[] { null })).OnderscheidendeDOIDs().Distinct().ToList();

        /// <summary>A joint instance with the part ids in a new object model, given to the junction manager.</summary>
        public static DhKnooplijn Kies(List<Guid> ids)
        {
            var model = new DhModel();
            DhInstantie knoop = Instantie(model, "knoop", ids, Trap.Def(model, Guid.NewGuid(), "aantal constructies", eItemWaardeType.DhInt));
            knoop.Items["aantal constructies"].Waarde = 0;
            return DhKnooplijnManager.GeefKnoopLijn(knoop);
        }

        /// <summary>An instance whose part objects are a kind holding the property definitions and one part object per id.</summary>
        public static DhInstantie Instantie(DhModel model, string naam, IEnumerable<Guid> ids, params DhItem[] defs)
        {
            var bo = (DhBouwObject)Trap.Nieuw(model, DorviNo.DhDbKlasseEnum.BD, naam);
            DhDbObject soort = Trap.Nieuw(model, DorviNo.DhDbKlasseEnum.BDSO, "soort " + naam);
            foreach (DhItem def in defs)
                soort.Items.Add(def.MaakAfhankelijkItem(def));
            var delen = new DhBasisGuidLijst();
            foreach (DhDbObject deel in ids.Select(id => Deel(model, id)).Prepend(soort))
            {
                bo.VoegDeelObjectToe((DhDeelObject)deel);
                delen.Add(deel.ObjectId);
            }
            var i = new DhInstantieDefinitie(model, bo.ObjectId, delen) { Naam = naam };
            if (model[i.ObjectId] == null) model.Objecten.Add(i);
            return i;
        }

        static DhDbObject Deel(DhModel model, Guid id)
        {
            DhDbObject o = model[id] ?? DhModel.MaakObject(DorviNo.DhDbKlasseEnum.BDSO);
            if (model[id] != null) return o;
            o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = "deel " + id.ToString().Substring(0, 4);
            model.Objecten.Add(o);
            return o;
        }
    }
}
