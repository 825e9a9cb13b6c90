using LorsaLin;
using DhObject;
using JalviRix.ObjectenLaag;
using System;
using System.Collections.Generic;
using System.Linq;


namespace JalviRix.BouwModel
{
    /// <summary>
    /// Een ItemReferentie / ObjectReferentie staat vooraf aan een ItemWaarde.
    /// Referentie is een relatieve referentie en wordt gebruikt in het DataModel.
    /// </summary>
    public class Referentie : JalviRix.ViewModel.VullenViewModelBase
    {
        public DhRelatieveReferentie DhReferentie
        {
            get; private set;
        }

        private Referentie() { }

        /// <summary>
        /// Gives "Leeg" for an empty path.
        /// </summary>
        public override string ToString()
        {
            return Naam;
        }

        /// <summary>
        /// Maak de naam obv het pad en zoek de naam van de objecten op obv de objectreferenties.
        /// </summary>
        /// <param name="dhReferentie"></param>
        /// <returns></returns>
        public static Referentie Maak(DhRelatieveReferentie dhReferentie)
        {
            var r = new Referentie();

            r.DhReferentie = dhReferentie;
            
            // Example: a path of two objects named A and B gives "A.B".
            if (r.PadLengte > 0)
            {
                String pad = "";
                foreach (DhReferentie dr in dhReferentie.ObjectPad)
                {
                    if (pad.Length > 0)
                    {
                        pad += ".";
                    }
                    // The name is looked up in SyveNexObjectDocument.Model, while
                    // GeefPadNamen uses DhBouwModel.Model.
                    pad += dr.GeefObjectNaam(SyveNexObjectDocument.Model);
                }
                r.Naam = pad;
            }
            else
            {
                r.Naam = "Leeg";
            }
            return r;

        }

        /// <summary>
        /// Het pad is het pad van het object tot een bepaald object (binnen deze omgeving hebben we daarmee een volledig absolute referentie naar een bouwobject)
        /// </summary>
        public bool HeeftObjectPad
        {
            get
            {
                if (DhReferentie.ObjectPad == null)
                {
                    return false;
                }
                if (DhReferentie.ObjectPad.Count == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Het pad naar het object in kwestie.
        /// </summary>
        public int PadLengte
        {
            get
            {
                if (DhReferentie == null)
                {
                    return 0;
                }
                if (DhReferentie.ObjectPad == null)
                {
                    return 0;
                }
                return DhReferentie.ObjectPad.Count;
            }
        }

        /// <summary>
        /// Geeft het aantal gelijke elementen aan het begin van de paden van beide referenties.
        /// </summary>
        /// <param name="andereReferentie"></param>
        /// <returns></returns>
        public int StartPadGelijk(Referentie andereReferentie)
        {
            // Throws if the other reference or its DhReferentie is null.
            var ref2 = andereReferentie.DhReferentie;
            if (ref2.ObjectPad == null)
            {
                return 0;
            }

            if (!HeeftObjectPad)
            {
                return 0;
            }

            // Compares up to the shorter path. Elements match only when runtime type, ObjectId and
            // ItemId are all the same. Example: paths A.B.C and A.B.D give 2.
            int i = PadLengte;
            if (ref2.ObjectPad.Count < i)
            {
                i = ref2.ObjectPad.Count;
            }
            for (int loop = 0; loop < i; loop++)
            {
                var doub2 = ref2.ObjectPad[loop];
                var doub = DhReferentie.ObjectPad[loop];
                if (doub.GetType() != doub2.GetType())
                    return loop;
                if (doub.ObjectId != doub2.ObjectId) return loop;
                if (doub.ItemId != doub2.ItemId) return loop;
            }
            return i;

        }

        /// <summary>
        /// Geeft de lijst met namen terug van vanaf de opgegeven index tot het eind van het pad
        /// </summary>
        /// <param name="vanaf">Start index</param>
        /// <returns></returns>
        public List<string> GeefPadNamen(int vanaf)
        {
            List<string> padNamen = new List<string>();
            for (int i = vanaf; i < PadLengte; i++)
            {
                padNamen.Add(DhReferentie.ObjectPad[i].GeefObjectNaam(DhBouwModel.Model));
            }
            return padNamen;
        }
        /// <summary>
        /// Naam van de referentie: de namen van de objecten in het pad.
        /// </summary>
        public string Naam
        {
            private set;
            get;
        }

        /// <summary>
        /// Vergelijkt het type en het volledige pad van beide referenties.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsGelijkeReferentie(object obj)
        {
            var dhBouwReferentie = obj as Referentie;
            // If either side has no DhReferentie, they are equal only when both are null. Passing
            // an object that is not a Referentie throws.
            if ((DhReferentie == null) || (dhBouwReferentie.DhReferentie == null))
            {
                return (DhReferentie == dhBouwReferentie.DhReferentie);
            }
            if (DhReferentie.GetType() != dhBouwReferentie.DhReferentie.GetType())
            {
                return false;
            }
            int pl = PadLengte;
            int pl2 = dhBouwReferentie.PadLengte;
            if (pl != pl2)
            {
                return false;
            }
            int index = StartPadGelijk(dhBouwReferentie);

            // With equal lengths, full prefix agreement means the paths are identical.
            if (index == pl)
            {
                return true;
            }

            return false;
        }
    }
}
