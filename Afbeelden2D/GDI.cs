using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Afbeelden2D
{
/// <summary>
/// Tekenen via een tekencontext (GraphDC) met huidige penpositie, zoals de GDI-aanroepen MoveToEx,
/// LineTo en Rectangle. Mono kent gdi32 niet; de context tekent daarom op de Graphics van
/// TekenXorPen. GDI+ kent geen rasterbewerkingen: de XOR-pen tekent in een vaste grijze kleur, die
/// op een lichte en een donkere achtergrond zichtbaar is, en een tweede keer tekenen wist niet.
/// </summary>
public static class GDI
{
	private class Context
	{
		public Graphics Graph;
		public Pen Pen;
		public Point Positie;
	}

	private static readonly Dictionary<IntPtr, Context> mContexten = new Dictionary<IntPtr, Context>();
	private static int mVolgnummer;

	/// <summary>
	/// Voert Tekenactie uit met een tekencontext op Graph; Gestippeld tekent met een stippellijn.
	/// </summary>
	public static void TekenXorPen(Graphics Graph, Action<IntPtr> Tekenactie, bool Gestippeld)
	{
		Context Ctx = new Context { Graph = Graph, Pen = new Pen(Color.Gray) };
		if (Gestippeld) Ctx.Pen.DashStyle = DashStyle.Dot;
		IntPtr GraphDC;
		lock (mContexten)
		{
			GraphDC = new IntPtr(++mVolgnummer);
			mContexten.Add(GraphDC, Ctx);
		}
		try
		{
			Tekenactie(GraphDC);
		}
		finally
		{
			lock (mContexten) mContexten.Remove(GraphDC);
			Ctx.Pen.Dispose();
		}
	}

	public static bool MoveToEx(IntPtr GraphDC, int X, int Y, IntPtr VorigePositie)
	{
		GeefContext(GraphDC).Positie = new Point(X, Y);
		return true;
	}

	public static bool LineTo(IntPtr GraphDC, int X, int Y)
	{
		Context Ctx = GeefContext(GraphDC);
		Ctx.Graph.DrawLine(Ctx.Pen, Ctx.Positie, new Point(X, Y));
		Ctx.Positie = new Point(X, Y);
		return true;
	}

	/// <summary>
	/// Omtrek van de rechthoek van (Links, Boven) tot (Rechts, Onder), exclusief rechter- en onderrand.
	/// </summary>
	public static bool Rectangle(IntPtr GraphDC, int Links, int Boven, int Rechts, int Onder)
	{
		Context Ctx = GeefContext(GraphDC);
		if (Rechts > Links && Onder > Boven)
			Ctx.Graph.DrawRectangle(Ctx.Pen, Links, Boven, Rechts - Links - 1, Onder - Boven - 1);
		return true;
	}

	private static Context GeefContext(IntPtr GraphDC)
	{
		lock (mContexten)
		{
			Context Ctx;
			if (!mContexten.TryGetValue(GraphDC, out Ctx)) throw new ArgumentException("Onbekende tekencontext.");
			return Ctx;
		}
	}
}
}
