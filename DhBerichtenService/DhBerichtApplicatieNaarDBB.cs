using System;
using System.Runtime.InteropServices;

using IDhBerichtenService;

namespace DhBerichtenService
{
	[Guid("89598832-B57A-4653-9B0D-960CCC820B06")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhBerichtApplicatieNaarDBB : DhBericht, IDhBerichtApplicatieNaarDBB
	{
		public DhBerichtApplicatieNaarDBB()
			: base()
		{	// Aangezien het vanuit de applicatie komt, komt de afzender van buiten.
			Afzender = ePostAdres.DhOnbekend; 
			Ontvanger = ePostAdres.DhDBB;
		}		
	}
}
