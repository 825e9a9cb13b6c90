/*
 * Saves and restores the main window's docking layout in a file through the docking manager, and
 * adds the application's own XML to it. Opslaan and Inlezen call the docking manager, which calls
 * back OnSaveConfig and OnLoadConfig. These write or read a DhApp element with the window bounds,
 * window state and bar visibility, and a DhControls element with one entry per docked control. The
 * bounds written are the ones last tracked by the location and size handlers while the window was
 * in its normal state. Inlezen blocks every control before loading and sorts out visibility
 * afterwards, while layout and toolbar updates are suspended.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Docking;

using LorsaLin;

namespace EldaRio
{
	public class EldaRioLayout
	{
		/// <summary>
		/// OnLoadConfig matches on these names, so changing a value makes files saved earlier skip
		/// that part when they are loaded.
		/// </summary>
		const string cOpstellingNode = "DhOpstelling";
		const string cAppNode = "DhApp";
		const string cControlsNode = "DhControls";

		DockingManager mDockingManager;
		EldaRio mDialoog;
		/// <summary>
		/// Bounds of the main window in its normal state, so a maximized or minimized window still
		/// saves the size it returns to.
		/// </summary>
		System.Drawing.Point mDialoogLocation;
		System.Drawing.Size mDialoogSize;

		public EldaRioLayout(DockingManager DockManager, EldaRio Dialoog)
		{
			mDockingManager = DockManager;
			mDialoog = Dialoog;
			// The docking manager calls these handlers from SaveConfigToFile and
			// LoadConfigFromFile, which is how Opslaan and Inlezen reach the custom XML code
			// below.
			mDockingManager.SaveCustomConfig += new DockingManager.SaveCustomConfigHandler(OnSaveConfig);
			mDockingManager.LoadCustomConfig += new DockingManager.LoadCustomConfigHandler(OnLoadConfig);
			mDialoog.HoofdDialoog.LocationChanged += new System.EventHandler(HoofdDialoog_LocationChanged);
			mDialoog.HoofdDialoog.SizeChanged += new System.EventHandler(HoofdDialoog_SizeChanged);
		}

		/// <summary>
		/// Hangs the layout on a rebuilt docking manager; the window bounds tracked so far are kept.
		/// </summary>
		internal void KoppelDockingManager(DockingManager DockManager)
		{
			mDockingManager = DockManager;
			mDockingManager.SaveCustomConfig += new DockingManager.SaveCustomConfigHandler(OnSaveConfig);
			mDockingManager.LoadCustomConfig += new DockingManager.LoadCustomConfigHandler(OnLoadConfig);
		}
	
		public void Opslaan(string Filename)
		{
			mDockingManager.SaveConfigToFile(Filename);
		}
	
		public void Inlezen(string Filename)
		{
			mDialoog.HoofdDialoog.SuspendLayout();
			mDialoog.HoofdDialoog.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			// SuspendToolbar is counted, so it is paired with the ResumeToolbar further down,
			// which runs whether or not the file exists; a missing file only toggles the cursor
			// and suspensions.
			mDialoog.HoofdMenu.SuspendToolbar();
			if (File.Exists(Filename))
			{
				// Every control is blocked first, and OnLoadConfig_Controls unblocks only those
				// named in the file.
				for (int Index = 0; Index < mDialoog.Controls.Count; Index++)
				{
					mDialoog.Controls[Index].Blokkeer();
				}

				// Lees nu de Layout in (dit proces maakt ook views zichtbaar of doet het ook weer
				// onzichtbaar.)
				mDockingManager.LoadConfigFromFile(Filename);

				// Vergewis je ervan dat de controls correct zichtbaar of onzichtbaar zijn.
				int i = 0;
				// i advances only past visible contents; for a hidden one the same index is
				// checked again after HideControl, so the loop ends only as hidden contents leave
				// the list.
				while (i < mDockingManager.Contents.Count)
				{
					Content content = mDockingManager.Contents[i];
					mDialoog.CheckParentForm(content);
					if (content.Visible)
					{
						i++;
					}
					else
					{
						mDialoog.HideControl(content.UniqueName);
					}
				}
			}
			// ResumeToolbar must come before UpdateToolbar, since UpdateToolbar does nothing while
			// the suspend count is above zero.
			mDialoog.HoofdMenu.ResumeToolbar();
			mDialoog.HoofdMenu.UpdateToolbar();
			mDialoog.HoofdDialoog.ResumeLayout();
			mDialoog.HoofdDialoog.Cursor = System.Windows.Forms.Cursors.Default;
		}
	
		private void OnSaveConfig(XmlTextWriter xmlOut)
		{
			OnSaveConfig_App(xmlOut);
			OnSaveConfig_Controls(xmlOut);
		}

		private void OnSaveConfig_App(XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement(cAppNode);
			// Version 2 adds the DhAppBalken element; OnLoadConfig_App accepts versions 0 to 2 and
			// throws for anything higher.
			int Versie = 2;
			xmlOut.WriteAttributeString("Versie", Versie.ToString());
			xmlOut.WriteStartElement("DhAppVenster");
			xmlOut.WriteAttributeString("X", mDialoogLocation.X.ToString());
			xmlOut.WriteAttributeString("Y", mDialoogLocation.Y.ToString());
			xmlOut.WriteAttributeString("Breedte", mDialoogSize.Width.ToString());
			xmlOut.WriteAttributeString("Hoogte", mDialoogSize.Height.ToString());
			xmlOut.WriteAttributeString("Staat", mDialoog.HoofdDialoog.WindowState.ToString());
			xmlOut.WriteEndElement();
			xmlOut.WriteStartElement("DhAppBalken");
			xmlOut.WriteAttributeString("Werkbalk", mDialoog.HoofdMenu.ToolControl.Visible.ToString());
			xmlOut.WriteAttributeString("Statusbalk", mDialoog.StatusBar.Visible.ToString());
			xmlOut.WriteEndElement();
			xmlOut.WriteEndElement();
		}

		private void OnSaveConfig_Controls(XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement(cControlsNode);
			int Versie = 1;
			int Index;
			xmlOut.WriteAttributeString("Versie", Versie.ToString());
			for (Index = 0; Index <= mDockingManager.Contents.Count - 1; Index++)
			{
				if (mDockingManager.Contents[Index].Control is DhWinControl)
				{
					(mDockingManager.Contents[Index].Control as DhWinControl).XmlWrite(xmlOut);
				}
			}
			xmlOut.WriteEndElement();
		}
	
		private void OnLoadConfig(XmlTextReader xmlIn)
		{
			// Walks from the current node until the reader leaves the depth it started at, and
			// hands each DhApp or DhControls element to its reader; other elements are passed
			// over.
			int lOrgDepth = xmlIn.Depth;
			do
			{
				if (xmlIn.NodeType == XmlNodeType.Element)
				{
					if (xmlIn.Name == cAppNode)
					{
						OnLoadConfig_App(xmlIn);
					}
					else if (xmlIn.Name == cControlsNode)
					{
						OnLoadConfig_Controls(xmlIn);
					}
				}
			}
			while ((xmlIn.Read()) && (xmlIn.Depth >= lOrgDepth));
		}
	
		private void OnLoadConfig_App(XmlTextReader xmlIn)
		{
			int Versie = 0;
			string vStr = xmlIn.GetAttribute("Versie");
			// A missing or empty Versie counts as 0, which reads no child elements; for example
			// Versie 1 restores bounds and state but leaves both bars as they are.
			if (vStr != null && vStr != "")
				Versie = Convert.ToInt32(vStr);
			if (Versie < 0 || Versie > 2)
				throw new DhException("Illegaal versienummer " + Versie.ToString() + " in EldaRioLayout.OnLoadConfig_App");

			mDialoog.HoofdDialoog.SuspendLayout();
			if (Versie >= 1)
			{
				// Read moves on to the next node, expected to be DhAppVenster as OnSaveConfig_App
				// writes it, followed by DhAppBalken for version 2.
				xmlIn.Read();
				int x = Convert.ToInt32(xmlIn.GetAttribute("X"));
				int y = Convert.ToInt32(xmlIn.GetAttribute("Y"));
				int w = Convert.ToInt32(xmlIn.GetAttribute("Breedte"));
				int h = Convert.ToInt32(xmlIn.GetAttribute("Hoogte"));
				// Bounds are set before the window state, so a maximized window still gets the
				// normal bounds it returns to.
				mDialoog.HoofdDialoog.SetDesktopBounds(x, y, w, h);
				FormWindowState state = (FormWindowState)System.Enum.Parse(typeof(FormWindowState), xmlIn.GetAttribute("Staat"));
				mDialoog.HoofdDialoog.WindowState = state;
			}
			if (Versie >= 2)
			{
				xmlIn.Read();
				bool w = Convert.ToBoolean(xmlIn.GetAttribute("Werkbalk"));
				bool s = Convert.ToBoolean(xmlIn.GetAttribute("Statusbalk"));
				mDialoog.HoofdMenu.ToolControl.Visible = w;
				mDialoog.StatusBar.Visible = s;
			}
			mDialoog.HoofdDialoog.ResumeLayout();
		}

		private void OnLoadConfig_Controls(XmlTextReader xmlIn)
		{
			int Versie = 0;
			string vStr = xmlIn.GetAttribute("Versie");
			if (vStr != null && vStr != "")
				Versie = Convert.ToInt32(vStr);
			if (Versie < 0 || Versie > 1)
				throw new DhException("Illegaal versienummer " + Versie.ToString() + " in EldaRioLayout.OnLoadConfig_Controls");

			int lOrgDepth = xmlIn.Depth;
			// The loop stops when the reader is back at the DhControls depth; a Naam that
			// GetControl does not find is skipped, so that control is not unblocked here.
			while ((xmlIn.Read()) && (xmlIn.Depth > lOrgDepth))
			{
				string naam = xmlIn.GetAttribute("Naam");

				IDhControl ctrl = mDialoog.GetControl(naam);
				if (ctrl != null)
				{
					ctrl.Deblokkeer(mDialoog);

					// Relocate actual controls 
					if (ctrl is DhWinControl)
					{
						(ctrl as DhWinControl).XmlRead(xmlIn);
					}
					else if (ctrl is DhControlStub)
					{
						// For a stub, CreateControl makes the control that then reads its
						// settings, and ShowControl makes it visible.
						DhControlStub stub = ctrl as DhControlStub;

						// aanmaken juiste control
						mDialoog.CreateControl(stub).XmlRead(xmlIn);
						mDialoog.ShowControl(naam);
					}
				}
			}
		}

		private void HoofdDialoog_LocationChanged(object sender, System.EventArgs e)
		{
			// Only moves in the normal state are tracked, so minimizing or maximizing keeps the
			// bounds to restore.
			if (mDialoog.HoofdDialoog.WindowState == FormWindowState.Normal)
			{
				mDialoogLocation = mDialoog.HoofdDialoog.Location;
			}
		}

		private void HoofdDialoog_SizeChanged(object sender, System.EventArgs e)
		{
			if (mDialoog.HoofdDialoog.WindowState == FormWindowState.Normal)
			{
				// Location is stored together with the size, so the saved pair comes from the same
				// normal-state moment.
				mDialoogLocation = mDialoog.HoofdDialoog.Location;
				mDialoogSize = mDialoog.HoofdDialoog.Size;
			}
		}
	}
}
