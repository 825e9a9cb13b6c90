using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CYMELIA.WebServiceReference {
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(ConfigurationName = "WebServiceReference.WebServiceSoap")]
	public interface WebServiceSoap
	{
		[OperationContract(Action="http://tempuri.org/ZetPaspoort", ReplyAction="*")]
		void ZetPaspoort(bool cad, bool bestek, bool bouwfysica, bool documentatie, bool kosten);

		// CODEGEN: Generating message contract since the operation GeefStringWUID is neither RPC nor document wrapped.
		[OperationContract(Action="http://tempuri.org/GeefStringWUID", ReplyAction="*")]
		GeefStringWUIDResponse GeefStringWUID(GeefStringWUIDRequest request);

		// CODEGEN: Generating message contract since the operation VerwerkDhBericht is neither RPC nor document wrapped.
		[OperationContract(Action="http://tempuri.org/VerwerkDhBericht", ReplyAction="*")]
		VerwerkDhBerichtResponse VerwerkDhBericht(VerwerkDhBerichtRequest request);

		[OperationContract(Action="http://tempuri.org/GeefVersienNummerPlaatser", ReplyAction="*")]
		int GeefVersienNummerPlaatser();
	}

}
