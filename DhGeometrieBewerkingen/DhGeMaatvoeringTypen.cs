using System;
using System.Runtime.InteropServices;

namespace DhGeometrieBewerkingen
{
    ///<summary>
    ///Enumeratie met verschillende maatvoeringtypen in het model
    ///</summary>
    [Flags]
    [ComVisible(false)]
    public enum DhGeMaatvoeringTypen
    {
        ///<summary>
        ///Er werden geen soorten gevonden
        ///</summary>
        Geen = 0,
        ///<summary>
        ///Er werden totaalmaten gevonden
        ///</summary>
        Totaalmaat = 1,
        ///<summary>
        ///Er werden beukmaten gevonden
        ///</summary>
        Beukmaat = 2,
        ///<summary>
        ///Er werden stramienmaten gevonden
        ///</summary>
        Stramienmaat = 4,
        ///<summary>
        ///Er werden gatmaten gevonden
        ///</summary>
        Gatmaat = 8,
        ///<summary>
        ///Er werden snedematen gevonden
        ///</summary>
        Snedemaat = 16,
        ///<summary>
        ///Er werden binnenmaten gevonden
        ///</summary>
        Binnenmaat = 32,

        ///<summary>
        ///Bevat de meest belangrijke maatvoeringtypen
        ///</summary>
        Hoofdmaten = Totaalmaat + Beukmaat + Stramienmaat + Gatmaat,

        ///<summary>
        ///Bevat eigenlijk alle maatvoeringtypen
        ///</summary>
        Alle = Hoofdmaten + Snedemaat + Binnenmaat
    }
}
