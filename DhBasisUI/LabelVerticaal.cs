using System.Drawing;
using System.Windows.Forms;

namespace DhBasisUI
{
	/// <summary>
	/// Label die zijn tekst verticaal tekent, van onder naar boven, zoals de kolomkoppen van het
	/// DhSchuifControl.
	/// </summary>
	public class LabelVerticaal : Label
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.TranslateTransform(0, Height);
			e.Graphics.RotateTransform(-90);
			using (Brush Kwast = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
			{
				StringFormat Formaat = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };
				e.Graphics.DrawString(Text, Font, Kwast, new RectangleF(2, 0, Height - 4, Width), Formaat);
			}
		}
	}
}
