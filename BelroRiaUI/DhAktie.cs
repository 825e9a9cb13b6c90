/*
 * Declares three action types for inserting a specificatie, a variant and a vrije rubriek, each a
 * thin subclass of DhAktieObject that adds nothing but a labelled Dump. Dump writes the class name
 * to the console before delegating to the base Dump, so the output shows which subclass produced
 * it.
 */
using System;
using System.Windows.Forms ;
using LorsaLin;
using DhBasisUI;
using BelroRia;
using BelroRiaUI;

namespace BelroRiaUI {
    /// <summary>
    /// Summary description for DhAktieSpecificatieInvoegen.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhAktieSpecificatieInvoegen : EldaRio.DhAktieObject
    {
        /// <summary>
        /// Adds no initialisation of its own; all setup comes from the base constructor.
        /// </summary>
        public DhAktieSpecificatieInvoegen(): base()
        {
        }
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhAktieSpecificatieInvoegen");
            base.Dump();
        }
    }
    /// <summary>
    /// ClassInterfaceType.None stops COM interop from generating a class interface, so COM clients
    /// reach these objects only through interfaces they implement.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhAktieVariantInvoegen : EldaRio.DhAktieObject
    {
        public DhAktieVariantInvoegen(): base()
        {
        }
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhAktieVariantInvoegen");
            base.Dump();
        }
    }
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhAktieVrijeRubriekInvoegen : EldaRio.DhAktieObject
    {
        public DhAktieVrijeRubriekInvoegen(): base()
        {
        }
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhAktieVrijeRubriekInvoegen");
            base.Dump();
        }
    }
}
