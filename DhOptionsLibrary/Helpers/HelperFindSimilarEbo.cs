using System;
using System.Linq;
using CYMELIA;
using DhObject;

namespace DhOptionsLibrary.Helpers
{
    public class HelperFindSimilarEbo
    {
        public static HelperFindSimilarEbo Create()
        {
            return new HelperFindSimilarEbo();
        }

        /// <summary>
        /// The default predicate rejects everything, so FindEbo gives null for any instance with
        /// part objects until MatchPartObject is set.
        /// </summary>
        public Func<DOInfo, DhDeelObject, bool> MatchPartObject { get; set; } = (doinfo, instancepartobject) => false;

        /// <summary>
        /// Called upon to facilitate a matching criteria between an EBO and one instance of a set of EBOs that give more information than the class of a search
        /// </summary>
        /// <param name="instance">The instance of which a similar EBO is sought.</param>
        /// <param name="ebolist">The list of candidates</param>
        /// <returns>The EBO from the ebolist if one is found</returns>
        public EBOInfoCache FindEbo(DhInstantie instance, System.Collections.Generic.List<EBOVerzInfoCache> ebolist)
        {
            // An empty candidate list gives null. The first EBO, in list order, that matches every
            // part object is returned.
            if (ebolist.Count() > 0)
            {
                var instinpList = instance.GeefDeelObjecten();

                foreach (var estr in ebolist)
                {
                    foreach (EBOInfoCache ei in estr.EBOs)
                    {
                        if (InstanceMatchEbo(instinpList, ei))
                        {
                            return ei;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every part object of the instance must match. An instance with no part objects matches
        /// the first EBO there is.
        /// </summary>
        private bool InstanceMatchEbo(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int j = 0; j < partobjects.Count; j++)
            {
                DhDeelObject instancePartObject = (partobjects[j] as DhDeelObject);

                // Picks the EBO's first part object of the same class. If there is none, doinfo is
                // null and the predicate must handle that.
                var doinfo = (from x in ebo.DOs
                              where (x.DOT.KlasseEnum == partobjects[j].Klasse)
                              select x).FirstOrDefault();

                if (!MatchPartObject(doinfo, instancePartObject))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
