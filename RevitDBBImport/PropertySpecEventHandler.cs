/*
 * Declares the handler signature for events that pass a PropertySpecEventArgs argument.
 */
using System.Windows.Forms.Design;

namespace RevitDBBImport
{
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
