/*
 * Base for messages from DBB to an application: its constructor marks DBB as sender and leaves the
 * receiver unknown for subclasses to set.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("CBA2B2E9-D94C-4A72-8F8B-063A8E9884C1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtDBBNaarApplicatie : DhBericht, IDhBerichtDBBNaarApplicatie
    {
        public DhBerichtDBBNaarApplicatie()
        {
            Afzender = ePostAdres.DhDBB;
            Ontvanger = ePostAdres.DhOnbekend;
        }
    }
}
