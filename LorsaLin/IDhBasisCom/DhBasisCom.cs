/*
 * Exposes three configuration and hashing calls to COM through IDhGeBasisCom, each forwarding its
 * arguments into LorsaLin; both path calls request the DigiHuis level from DhConfiguratie.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhBasisCom
{
    [Guid("C7A5B172-BBA1-4D8B-A724-98C55C83A7EC")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBasisCom : IDhGeBasisCom
    {
        public string GeefDataPad()
        {
            return LorsaLin.DhConfiguratie.GeefDatabasePad( LorsaLin.DhConfiguratie.NivoType.DigiHuis );
        }
        public string GeefTexturesPad()
        {
            return LorsaLin.DhConfiguratie.GeefTexturesPad( LorsaLin.DhConfiguratie.NivoType.DigiHuis );
        }
        public string WuidStringNaarHash( string Wuid, string Stelsel, int Aantal )
        {
            return LorsaLin.DhWaarde.WuidStringNaarHash( Wuid, Stelsel, Aantal );
        }
    }

}
