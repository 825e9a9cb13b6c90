using System;
using System.Runtime.InteropServices;

using LorsaLin;


namespace DhGebouwModel
{
    /// <summary>
    /// Fixed interface Guid; COM clients bind to it, so it must not change once published.
    /// </summary>
    [System.Runtime.InteropServices.Guid("E779C352-156D-4E4A-9848-F577A18B1E48")]
    public interface IDhGebouwModel
    {
        // interface allen voor geimplementeerde DhX DLL, niet aanroepen
        void DhDllOpstarten();
        /// <summary>
        /// Called by the implementing DhX DLL only at startup and shutdown, not by clients.
        /// </summary>
        void DhDllAfsluiten();

        // interface voor DhX generieke Client
        Guid VoegInstantieToe(IDhBasis.IDhBasisGuidLijst ObjectGuids, IDhGeometrie.IDhGeElement Element);

        /* technische constructie/Getal/TbtNummer/ Knooplijn
        Technisch	    Getal/TbtNummer/
        handinvoer  	Constructie/Gat ->  technische constructie/Getal/TbtNummer/   uniek tov TnKnpTbtNr
        Instantie       Constructie/Gat ->  technische constructie/Getal/TbtNummer/ + GuidKl  uniek tov InstKnpTbtNr
        */

        /// <summary>
        /// De aangemaakte model-knooplijn krijgt een nieuwe voorschrift uit de constructie of gategenereerde constructie.
        /// </summary>
        /// <param name="KnooplijnId">Technische constructie/ TnK-0/1/TbtNr -  waar constructie=gateng </param>
        /// <param name="ConstructieOfGatId">De aangemaakte instantie-knooplijn krijgt een gekoppelde nieuwe voorschrift binnen de constructie.</param>
        void KoppelKnooplijn(Guid KnooplijnId, Guid ConstructieOfGatId);
    }
}
