/*
 * Calls the web placement service over SOAP. Each method of WebServiceSoapClient passes its
 * arguments straight to the channel that ClientBase opens for the binding and address given at
 * construction, and returns whatever the channel returns. The request and response classes are
 * wrapped message contracts with no members, so each such call sends or receives only its named
 * wrapper element.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CYMELIA.WebServiceReference {
	[MessageContract(WrapperName = "GeefStringWUID", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class GeefStringWUIDRequest { }

	[MessageContract(WrapperName = "GeefStringWUIDResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class GeefStringWUIDResponse { }

	[MessageContract(WrapperName = "VerwerkDhBericht", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class VerwerkDhBerichtRequest { }

	[MessageContract(WrapperName = "VerwerkDhBerichtResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class VerwerkDhBerichtResponse { }

	/// <summary>
	/// Client of the web placement service (WebService.asmx) at the address it is made with.
	/// </summary>
	public class WebServiceSoapClient : ClientBase<WebServiceSoap>, WebServiceSoap
	{
		/// <summary>
		/// The binding and endpoint address go unchanged to ClientBase, which builds the channel
		/// used by every call below.
		/// </summary>
		public WebServiceSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

		public void ZetPaspoort(bool cad, bool bestek, bool bouwfysica, bool documentatie, bool kosten)
		{
			Channel.ZetPaspoort(cad, bestek, bouwfysica, documentatie, kosten);
		}

		public GeefStringWUIDResponse GeefStringWUID(GeefStringWUIDRequest request)
		{
			return Channel.GeefStringWUID(request);
		}

		public VerwerkDhBerichtResponse VerwerkDhBericht(VerwerkDhBerichtRequest request)
		{
			return Channel.VerwerkDhBericht(request);
		}

		public int GeefVersienNummerPlaatser()
		{
			return Channel.GeefVersienNummerPlaatser();
		}
	}
}
