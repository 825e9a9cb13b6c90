/*
 * A COM-creatable factory and front door over the static DhBericht class. The New methods return
 * fresh message, measurement, property and model objects, and the remaining methods pass
 * registration, start-up, status and message reading on to DhBericht. The class has no fields, so
 * it holds no state between calls. Because ClassInterfaceType.None is set, COM clients reach it
 * only through the members of IDhBerichtenService.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using LorsaLin;
using DhGeometrie;

namespace DhBerichtenService
{
	[Guid("026F49A1-03E6-4A91-827D-308969F8BD04")]
	[ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtenService : IDhBerichtenService.IDhBerichtenService
    {
        public DhBerichtZoekOpdrachtNaarDBB NewDhBerichtZoekOpdrachtNaarDBB()
        {
            return new DhBerichtZoekOpdrachtNaarDBB();
        }
        public DhBerichtZoekOpdrachtSolradexNaarDBB NewDhBerichtZoekOpdrachtSolradexNaarDBB()
        {
            return new DhBerichtZoekOpdrachtSolradexNaarDBB();
        }
        public DhBerichtAfbeeldstijlVerzoekNaarDBB NewDhBerichtAfbeeldstijlVerzoekNaarDBB()
        {
            return new DhBerichtAfbeeldstijlVerzoekNaarDBB();
        }
        public DhBerichtBestandVerzoekNaarDBB NewDhBerichtBestandVerzoekNaarDBB()
        {
            return new DhBerichtBestandVerzoekNaarDBB();
        }
        public DhBerichtEigenschapVerzoekNaarDBB NewDhBerichtEigenschapVerzoekNaarDBB()
        {
            return new DhBerichtEigenschapVerzoekNaarDBB();
        }
        public DhBerichtWijzigWuidVerzoekNaarDBB NewDhBerichtWijzigWuidVerzoekNaarDBB()
        {
            return new DhBerichtWijzigWuidVerzoekNaarDBB();
        }
        public DhBerichtWuidInformatieVerzoekNaarDBB NewDhBerichtWuidInformatieVerzoekNaarDBB()
        {
            return new DhBerichtWuidInformatieVerzoekNaarDBB();
        }
        public DhBerichtModelNaarDBB NewDhBerichtModelNaarDBB()
        {
            return new DhBerichtModelNaarDBB();
        }
        public DhBerichtMeetResultaatNaarDBB NewDhBerichtDBBMeetResultaatNaarDBB()
        {
            return new DhBerichtMeetResultaatNaarDBB();
        }
        public DhBerichtMeetVerzoekNaarCAD NewDhBerichtMeetVerzoekNaarCAD()
        {
            return new DhBerichtMeetVerzoekNaarCAD();
        }
        public DhBerichtStartKozijnModuleOpdrachtNaarDBB newDhBerichtStartKozijnModuleOpdrachtNaarDBB()
        {
            return new DhBerichtStartKozijnModuleOpdrachtNaarDBB();
        }
        /// <summary>
        /// Fills all three fields of a new DhMeetwaarde in one call, while NewDhMeetwaardeLeeg
        /// below returns one with none of them set.
        /// </summary>
        public DhMeetwaarde NewDhMeetwaarde(double gemetenWaardeAlsDouble, string gemetenWaardeAlsString, DhBasisObject inhoudAlsBasisObject)
        {
            DhMeetwaarde dmw = new DhMeetwaarde();
            dmw.GemetenWaardeAlsDouble = gemetenWaardeAlsDouble;
            dmw.GemetenWaardeAlsString = gemetenWaardeAlsString;
            dmw.InhoudAlsBasisObject = inhoudAlsBasisObject;
            return dmw;
        } 
        public DhEigenschap NewDhEigenschap(string EigenschapNaam)
        {
            DhEigenschap deg = new DhEigenschap();
            deg.Naam = EigenschapNaam;
            return deg;
        }
        /// <summary>
        /// Waardetype is stored first and then read back from dhe to choose the type WaardeStr is
        /// parsed into. For type string "X" and value "Y", the value becomes
        /// DhWaarde.WaardeFromString(DhWaarde.TypeFromString("X"), "Y").
        /// </summary>
        public DhEigenschap NewDhEigenschapMetWaarde(string EigenschapNaam, string WaardeTypeStr, string WaardeStr)
        {
            DhEigenschap dhe = this.NewDhEigenschap(EigenschapNaam);
            dhe.Waardetype = WaardeTypeStr;
            dhe.Waarde = DhWaarde.WaardeFromString(DhWaarde.TypeFromString(dhe.Waardetype), WaardeStr);
            return dhe;
        }
        /// <summary>
        /// Copies the DhByteArray one element at a time into a plain byte array, because
        /// DhWaarde.WuidCompactNaarString takes byte[]. An empty input gives an empty array, and a
        /// null input fails at invoer.Count before any conversion.
        /// </summary>
        public string WuidCompactNaarString(DhByteArray invoer)
        {
            byte[] lengteInvoer = new byte[invoer.Count];
            for (int i = 0; i < invoer.Count; i++)
            {
                lengteInvoer[i] = invoer[i];
            }
            return DhWaarde.WuidCompactNaarString(lengteInvoer);
        }
        public DhMeetwaarde NewDhMeetwaardeLeeg()
        {
            return new DhMeetwaarde();
        }
        public DhModelObjectSpecifiek NewDhModelObjectSpecifiek()
        {
            return new DhModelObjectSpecifiek();
        }
        public DhModelObjectAbstract NewDhModelObjectAbstract()
        {
            return new DhModelObjectAbstract();
        }
        /// <summary>
        /// InitaliseerDhDll runs before each read, so DhBericht.LeesDitBericht is never reached
        /// without it. The pointer is passed on unchanged.
        /// </summary>
        public DhBericht LeesDitBericht(IntPtr copydataStruct)
        {
            DhBericht.InitaliseerDhDll();
            return DhBericht.LeesDitBericht(copydataStruct);
        }
        /// <summary>
        /// This method, the two longer registration variants and MeldJeAfBijDBB return DhBericht's
        /// result unchanged. Each longer variant adds one argument: first the project, then the CAD
        /// package version.
        /// </summary>
        public bool MeldJeAanBijDBB(IntPtr windowHandle, int wieBenIk) 
        {
            return DhBericht.MeldJeAanBijDBB(windowHandle,wieBenIk);
        }

        public bool MeldJeAanBijDBBEnProject(IntPtr windowHandle, int wieBenIk, string Project) 
        {
            return DhBericht.MeldJeAanBijDBBEnProject(windowHandle, wieBenIk, Project);
        }
        public bool MeldJeAanBijDBBEnProjectEnVersieCad(IntPtr windowHandle, int wieBenIk, string Project, string VersieCadPakket) 
        {
            return DhBericht.MeldJeAanBijDBBEnProjectEnVersieCad(windowHandle, wieBenIk, Project, VersieCadPakket);
        }

        public bool MeldJeAfBijDBB(IntPtr windowHandle) 
        {
            return DhBericht.MeldJeAfBijDBB(windowHandle);
        }
        /// <summary>
        /// Reports whether DBB runs by whether DhBericht.HandleVanDBB finds a handle: IntPtr.Zero
        /// gives false, and any other value gives true.
        /// </summary>
        public bool DraaitDBB()
        {
            if (DhBericht.HandleVanDBB() == IntPtr.Zero)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both overloads defer to DhBericht.StartDBB, and the second passes CommandLineArgs
        /// through as given.
        /// </summary>
        public bool StartDBB()
        {
            return DhBericht.StartDBB();
        }
        public bool StartDBB(String CommandLineArgs)
        {
            return DhBericht.StartDBB(CommandLineArgs);
        }
    }
}
