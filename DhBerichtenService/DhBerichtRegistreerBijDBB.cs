using System;
using System.IO;
using System.Runtime.InteropServices;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// Sign-on or sign-off of an application window with the DBB. The DBB registers the window
    /// under the sender's address when it reads the message, so later messages to that address
    /// reach it.
    /// </summary>
    [Guid("6B1F053D-DF4A-45F2-ABEC-FB5CE7D620FF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtRegistreerBijDBB : DhBerichtApplicatieNaarDBB, IDhBerichtRegistreerBijDBB
    {
        public bool IsDitAanmelden { get; set; }
        public IntPtr Registrant { get; set; }
        public string Project { get; set; }
        public string VersieCadPakket { get; set; }

        /// <summary>
        /// Stream layout after the base: sign-on flag, window handle as Int64, project, CAD version.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(IsDitAanmelden);
            Bestand.Write(Registrant.ToInt64());
            Bestand.Write(Project ?? "");
            Bestand.Write(VersieCadPakket ?? "");
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            IsDitAanmelden = Bestand.ReadBoolean();
            Registrant = new IntPtr(Bestand.ReadInt64());
            Project = Bestand.ReadString();
            VersieCadPakket = Bestand.ReadString();
            RegistreerAppWindowHandle(Registrant, Afzender, IsDitAanmelden, Project);
        }
    }
}
