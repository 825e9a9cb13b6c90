using System.Windows.Forms.Design;
using Velsavik.DhObject;
using Velsavik.PropExplorer.Editor;
using RevitDBBImport.InvloerAfhangsysteem;

namespace RevitDBBImport
{
	/// <summary>
	/// Handlers receive the sender and a PropertySpecEventArgs describing the property change.
	/// </summary>
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
