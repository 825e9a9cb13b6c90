/*
 * Carries a single template text after the base message fields.
 */
using LorsaLin;

using IDhBerichtenService;

using System.Runtime.InteropServices;
namespace DhBerichtenService
{
    [Guid("8C785F7C-23C7-41EB-AB60-571EADE7215B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtStartKozijnModuleOpdrachtNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtStartKozijnModuleOpdrachtNaarDBB
    {
        private string mSjabloon = "";

        public string Sjabloon
        {
            get { return mSjabloon; }
            // Null becomes an empty string, so Sjabloon is never null and Write can always pass it
            // to BinaryWriter.Write(string), which rejects null.
            set { mSjabloon = value ?? ""; }
        }

        public DhBerichtStartKozijnModuleOpdrachtNaarDBB()
        {

        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(Sjabloon);        
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            base.Read(Bestand);

            // Goes through the property setter and reads the string that Write put right after the
            // base fields.
            Sjabloon = Bestand.ReadString();         
        }
    }
}
