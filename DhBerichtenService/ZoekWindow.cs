using System;
using System.Text;
using System.Security.Permissions;
using System.Windows.Forms;

using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
	/// <summary>
	/// Helper for window enumeration that keeps the handle of the window whose title matches.
	/// </summary>
	class ZoekWindow
	{
		public ZoekWindow()
		{
			this.GevondenWindow = IntPtr.Zero;
		}

		public IntPtr GevondenWindow
		{
			get; private
				set;
		}

		/// <summary>
		/// Window titel
		/// </summary>
		public string WindowTitel { get; set; }


		/// <summary>
		/// Callback voor het doorlopen van vensters; onthoudt het venster met deze titel
		/// </summary>
		public Boolean EnumThreadCallback(IntPtr hWnd, IntPtr lParam)
		{
			// Titles are read into a 1024-character buffer, so longer titles are cut off and
			// cannot match.
			StringBuilder capacity = new StringBuilder(1024);
			DhBerichtAPI.GetWindowText(hWnd, capacity, capacity.Capacity);
			if (capacity.ToString() == this.WindowTitel)
			{
				this.GevondenWindow = hWnd;
			}
			// Always returns true, so enumeration goes on. If more windows match, the last one
			// wins.
			return true;
		}
	}
}
