using System;

namespace DhDbData
{
    /// <summary>
    /// Tells where a record was found: at the default level, and a three-state answer for the
    /// alternative level.
    /// </summary>
    public class DhDbLocatieInfo 
    {
        public Boolean InDefaultNivo;
        public DhDbInDbNivo InAlternatiefNivo;
        /// <summary>
        /// ActieDbNivo 255 means no specific level was asked for; CurDbNivo 0 means the current
        /// database is the default one.
        /// </summary>
        internal void UpdateLocatieInfo(Byte CurDbNivo, Byte ActieDbNivo, Boolean Force)
        {
            if (ActieDbNivo == 255) 
            {
                // Ook altijd in T-BL-Fys
                // Als curdb <> 0 dan ook altijd in Actieve DB
                if (CurDbNivo == 0) 
                {
                    InDefaultNivo = true;
                    // With Force the alternative level is settled as absent instead of left
                    // unknown.
                    if (Force) 
                    {
                        InAlternatiefNivo = DhDbInDbNivo.False;
                    } 
                    else 
                    {
                        InAlternatiefNivo = DhDbInDbNivo.WeetNiet;
                    }
                } 
                else 
                {
                    // The record is always present at the default level on this path as well.
                    InDefaultNivo = true;
                    InAlternatiefNivo = DhDbInDbNivo.True;
                }        
            } 
            else 
            {
                // Niet in actieve db en ook niet in T-BL-Fys(bestaat-proc wordt niet gebruikt in dat geval)  
                // Er is enkel weer te geven in XMl als de actieve vastgezet is.
                // Als type niet gelijk dan kan er altijd data in zitten in instantie
                InDefaultNivo = true;    // Onbekend dum ook op true zetten, wat false is weten we niet
                InAlternatiefNivo = DhDbInDbNivo.WeetNiet;
            }
        }
    }
}
