using DorviNo;
using DhDbData;
using DhObject;
using System;
using JalviRix.ObjectenLaag;

namespace JalviRix.BouwModel
{
    /// <summary>
    /// Object uit het deelobject object model (AlgemeenObject-DeelObject-DeelObjectAlgemeen)
    /// Een object uit het deelobject model kan ook vertegenwoordigen de voorouders (zoals klassen).
    /// In die gevallen komt het object niet voort uit de klasse van het object zelf, maar uit het gekoppelde 'itemcontainer'-object.
    /// Het basis object is niet downcastbaar naar een meer specifiek object bij het uitbreiden van de hiërarchie.
    /// Een DeelObject en kenmerk upcasten beide naar DeelObject, maar het object is specialisch te maken bij het zoeken van de waarden.
    /// </summary>
    public class DeelObjectAlgemeen : DeelObject
    {
        /// <summary>
        /// Maakt deelobject voor de itemcontainer.
        /// Deze container bestaat per klasse en wordt niet in de cache opgenomen.
        /// </summary>
        /// <param name="dhDeelObjectItemEigenschap"></param>
        /// <returns></returns>
        public static DeelObjectAlgemeen MaakDeelObjectAlgemeenVoorItemContainer(DhDeelObject dhDeelObjectItemEigenschap)
        {
            // The item container is built fresh on every call and never enters the per-model
            // cache, so two calls for the same object give two distinct instances.
            return MaakIntern(dhDeelObjectItemEigenschap);
        }

        /// <summary>
        /// Constructor met DhDeelObject.
        /// </summary>
        /// <param name="dhDeelObject"></param>
        /// <returns></returns>
        private static DeelObjectAlgemeen MaakIntern(DhDeelObject dhDeelObject)
        {
            // DhDeelObject is set through its setter, which stores it in DhDbObject on the base.
            var deelObjectAlgemeen = new DeelObjectAlgemeen()
            {
                DhDeelObject = dhDeelObject
            };

            return deelObjectAlgemeen;
        }

        /// <summary>
        /// Geef het object uit de cache of maak het object en voeg het object toe aan de cache (inclusief type obv klasse)
        /// </summary>
        /// <param name="dhDeelObject"></param>
        /// <returns></returns>
        public static DeelObjectAlgemeen MaakOfZoekAlgemeen(DhDeelObject dhDeelObject)
        {
            DeelObjectAlgemeen deelObjectAlgemeen = null;

            // The cache is keyed by the DhDeelObject itself and belongs to the current model, so a
            // lookup after the model changes misses and builds a new wrapper.
            if (!BouwModel.HuidigModel.DeelObjectAlgemeeenDictionary.TryGetValue(dhDeelObject, out deelObjectAlgemeen))
            {
                //Maak deelobject
                var nieuwDeelObject = DeelObjectAlgemeen.MaakIntern(dhDeelObject);

                //Voeg toe
                BouwModel.HuidigModel.DeelObjectAlgemeeenDictionary[dhDeelObject] = nieuwDeelObject;

                //Zet type omdat het echt nieuw is
                nieuwDeelObject.DeelObjectType = DeelObjectType.Geef(nieuwDeelObject.DhDbObject.KlasseId);
                deelObjectAlgemeen = nieuwDeelObject;
            }

            return deelObjectAlgemeen;
        }

        protected DeelObjectAlgemeen() : base() { }
    }
}
