/*
 * Runs candidate lookups on the LorsaLin referentie behind a DMB.Referentie and wraps each
 * returned candidate in the matching BouwModel type, keeping the order in which they are returned.
 */
using System.Collections.Generic;
using LorsaLin;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;
using DhObject;
using DMB=JalviRix.BouwModel;

namespace JalviRix.ObjectenLaag
{
	public class MethodeDiensten : DienstenBasis
	{
        /// <summary>
        /// Kopieert het properties van een referentie naar een nieuwe getypte referentie toe.
        /// </summary>
        public static List<DMB.Referentie> GeefReferenties(DMB.Referentie referentie, WaardeProvider provider)
        {
            DhDbObject dhObject = provider.GeefSchaduwObject().DhDbObject;
            DhModel dbModel = dhObject.Model;
            // A derived model is replaced by its BronModel, one level only, before candidate
            // objects are sought in it.
            if (dbModel.BronModel != null)
                dbModel = dbModel.BronModel;
            DhReferentieLijst dhReferenties = referentie.DhReferentie.GeefObjectKandidaten(dbModel, dhObject);
            List<DMB.Referentie> result = new List<DMB.Referentie>();
            foreach (DhRelatieveReferentie r in dhReferenties)
            {
                result.Add(DMB.Referentie.Maak(r));
            }
            return result;
        }

        /// <summary>
        /// Unlike GeefReferenties, this uses the shared DienstenBasis.Model as it is, together with
        /// the context's own database object; each item is wrapped with a null second argument.
        /// </summary>
        public static List<DMB.Item> GeefItemKandidaten(DMB.Referentie referentie, DMB.AlgemeenObject context)
        {
            DhItemLijst itemKandidaten = referentie.DhReferentie.GeefItemKandidaten(DienstenBasis.Model, context.DhDbObject);
            List<DMB.Item> result = new List<DMB.Item>();
            foreach (DhItem item in itemKandidaten)
            {
                result.Add(DMB.Item.Maak(item, null));
            }
            return result;
        }

		public MethodeDiensten()
		{
		}
	}
}
