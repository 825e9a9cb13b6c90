// bron:http://msdn2.microsoft.com/en-us/library/ms229644.aspx

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles; // PushButtonState
using System.ComponentModel;

namespace BelnoNor
{
	/// <summary>Deze class stelt een <see cref="RadioButton"/> voor waarvan het uiterlijk veranderbaar is om een client-region te tekenen.
	/// Het kan dus uitgezien worden om net als een radiobutton maar dan als een drukknop</summary>
	public class RadioPushButton : RadioButton
	{
		/// <summary>Het toestandsstelsel van de radiobutton als toegeëigend op de button-controller (PushButtonState).</summary>
		//
		private PushButtonState mState;

		/// <summary>Het kleine margetje tussen het vak (controller) met daarin de daagelijkse button processen.</summary>
		//
		private static int cBorderSize = SystemInformation.Border3DSize.Width * 2;

		/// <summary>De toestand waarin de knop getekend wordt (zie <see cref="PushButtonState"/>).</summary>
		//
		protected PushButtonState State
		{
			get
			{
				return mState;
			}

			set
			{
				mState = value;
			}
		}

		/// <summary>MouseDown wordt gebruikt om vast te stellen of de linkermuisknop ingedrukt is.</summary>
		//
		private bool mMouseButtonDown;

		/// <summary>Geeft aan of de spatiebalk ingedrukt is.</summary>
		//
		private bool mSpaceKeyDown;

		/// <summary>Het gebied waarin de tekst en de focusrand getekend worden.</summary>
		//
		private Rectangle mFocusRect;

		/// <summary>Dit wordt opgelegd in het beginsel van de functioberen om geen redundante
		/// vaststellingen te benoemen over variabelen zoals <see cref="ButtonBase.FlatStyle"/>
		/// en het uiterlijk van een radiobutton (da dit gevoelig is voor associatie <see cref="FlatStyle"/>)</summary>
		//
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Appearance Appearance
		{
			get
			{
				return(base.Appearance);
			}

			private set
			{
				base.Appearance = value;
			}
		}

		/// <summary>Het nieuwe object wordt geïnitialiseerd</summary>
		//
		public RadioPushButton ()
		{
			// Layout is suspended so switching Appearance to Button does not trigger a layout pass
			// in the middle of construction.
			SuspendLayout();

			// Niettegenstaande het bestaat uit twee onderdelen, een radiobutton/drukknop
			Appearance = Appearance.Button;

			ResumeLayout(false);

			// indien de grote veranderd is dan wordt het rechthoekje van @FocusRect
			// opnieuw berekend, aan beide zijdes binnen de rand
			EventHandler lRedefFocusZone = delegate
			{
				// The focus area is the client area shrunk on every side by the border width minus
				// a small inset; with Border3DSize.Width 2, cBorderSize is 4 and visual styles
				// give Inflate(-2, -2), so a 100x30 client yields a 96x26 focus area.
				mFocusRect = ClientRectangle;
				if (Application.RenderWithVisualStyles)
					mFocusRect.Inflate(2 - cBorderSize, 2 - cBorderSize);
				else
					mFocusRect.Inflate(1 - cBorderSize, 1 - cBorderSize);
			};
			// ClientSizeChanged does not fire for the initial size, so mFocusRect is computed
			// below for a control that never resizes.
			ClientSizeChanged += lRedefFocusZone;

			// Indien het focusvak nog leeg is, meteen berekenen
			if (mFocusRect.IsEmpty)
				lRedefFocusZone(this, EventArgs.Empty);
		}

		/// <summary>vastlegging van de muisklik eventarg</summary>
		//
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Only the left button counts as a press; right and middle clicks never show the
			// pressed look.
			if (e.Button == MouseButtons.Left)
				mMouseButtonDown = true;
		}

		/// <summary>vastlegging van de beëindiging van de muisklik eventarg</summary>
		//
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left)
				mMouseButtonDown = false;

			// v.z.w. klikarg
			if (ClientRectangle.Contains(e.Location))
				Invalidate();
		}

		/// <summary>het negatieve raakvlak van Button.OnKeyDown EventArgs</summary>
		//
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Space with any modifier held does not press the button.
			if (e.KeyData == Keys.Space && e.Modifiers == 0)
				mSpaceKeyDown = true;
		}

		/// <summary>het positieve raakvlak van Button.OnKeyUp EventArgs</summary>
		//
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (e.KeyData == Keys.Space)
			{
				mSpaceKeyDown = false;

				// nieuw tekengebied (ook mbt muisklik)
				Invalidate();
			}
		}

		/// <summary>bij het verdwijnen van de focus</summary>
		//
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			// Both flags are cleared because the matching key or mouse release may go to another
			// control, which would leave the button drawn as pressed.
			mMouseButtonDown = false;
			mSpaceKeyDown = false;
		}

		/// <summary>schildering van het nieuwe klikvakje</summary>
		//
		protected override void OnPaint(PaintEventArgs e)
		{
			// bij zover dat het een tekeningsvak moet opklare
			DetermineState();

			// tekengebied eigen procedure
			Graphics lGRP = e.Graphics;
			Rectangle lRect = ClientRectangle;

			// in het geval van alpha, achtergrond klaren
			if (ButtonRenderer.IsBackgroundPartiallyTransparent(State))
				ButtonRenderer.DrawParentBackground(lGRP, e.ClipRectangle, this);

			// Order matters: background, then caption, then focus frame on top of the caption.
			PaintBackground(lGRP, lRect);
			PaintCaption(lGRP, mFocusRect);
			PaintFocusRectangle(lGRP, mFocusRect);
		}

		/// <summary>de achtergrond van het nieuwe object</summary>
		protected virtual void PaintBackground(Graphics Graph, Rectangle Rect)
		{
				// ButtonRenderer is not called for an empty or negative rectangle, which occurs
				// while the control is collapsed to zero size.
				if(Rect.Width>0 && Rect.Height>0)
				    ButtonRenderer.DrawButton(Graph, Rect, State);
		}

		/// <summary>de grotendeel van wat het RadioButton zelf ook kon </summary>
		//
		protected virtual void PaintCaption(Graphics Graph, Rectangle Rect)
		{
			// ja dan bijzetteneken als aanwenzig, laten zien
			if (!string.IsNullOrEmpty(Text))
			{
				TextFormatFlags lTff = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
				// NoPrefix draws an ampersand literally; HidePrefix keeps the mnemonic active but
				// hides the underline until keyboard cues are shown.
				if (!UseMnemonic)
					lTff |= TextFormatFlags.NoPrefix;
				else if (!ShowKeyboardCues)
					lTff |= TextFormatFlags.HidePrefix;

				if (Enabled)
					TextRenderer.DrawText(Graph, Text, Font, Rect, ForeColor, lTff);
				else
					ControlPaint.DrawStringDisabled(Graph, Text, Font, DefaultBackColor, Rect, lTff);
			}
		    else if(Image != null)
		    {
				// Text takes priority; the image is drawn only when Text is null or empty, centred
				// at its own size, for example a 16-wide image in an 80-wide area starts 32 pixels
				// in.
				Point lPNT = Rect.Location;
				lPNT.Offset(Convert.ToInt32(Math.Round((Rect.Width - Image.Width) / 2d)), Convert.ToInt32(Math.Round((Rect.Height - Image.Height) / 2d)));

				if (Enabled)
					Graph.DrawImageUnscaled(Image, lPNT);
				else
					ControlPaint.DrawImageDisabled(Graph, Image, lPNT.X, lPNT.Y, DefaultBackColor);
		    }
		}

		/// <summary>het vastleggen van een kader om focus zowel op de grafische weergave als de controller</summary>
		protected virtual void PaintFocusRectangle(Graphics Graph, Rectangle Rect)
		{
			// ondersteuning van invoer van toetsenbordknoppevingen
			if (Focused)
				ControlPaint.DrawFocusRectangle(Graph, Rect);
		}

		/// <summary>het vaststellingsproces van het vakje met rekenschap van de muis</summary>
		protected virtual void DetermineState()
		{
			// The order of the checks below is the priority: disabled beats everything, an active
			// press beats Checked, and Checked beats hover.
			bool lMouseInside = ClientRectangle.Contains(PointToClient(MousePosition));
			// kijken of het formulier de focus heeft
			bool lIsActive = FindForm() != null ? FindForm().ContainsFocus : false;
			// bij het nalaten van een functie
			if (!Enabled)
				State = PushButtonState.Disabled;
			// bij aanmelding van de linkermuisklik en de muis bevind zich eveneens langs het ingedeelde gebied
			else if (mMouseButtonDown && lMouseInside)
				State = PushButtonState.Pressed;
			// opzoekende naar een fysiek toetsenbordknop (space) van de computer
			else if (mSpaceKeyDown)
				State = PushButtonState.Pressed;
			// zo bepaald het door het programba
			else if (Checked)
				State = PushButtonState.Pressed;
			// de muis bevindt zich boven de knop
			else if (lMouseInside)
			{
				// Hover shows Hot only when the owning form holds the focus; otherwise it falls
				// back to Default.
				if (lIsActive)
					State = PushButtonState.Hot;
				else
					State = PushButtonState.Default;
			}
			else if (IsDefault)
				State = PushButtonState.Default;
			// Dit keer willen we nog even kijken of de control focus heeft
			else if (Focused)
				State = PushButtonState.Default;
			else
				State = PushButtonState.Normal;
		}
	}
}
