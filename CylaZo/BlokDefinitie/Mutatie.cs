using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// A change of a building part from one option to another (a renovation step), to which cost
	/// lines can be tied.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Gebouwdeel.Naam}: {Van?.Naam} -> {Naar?.Naam}")]
	public class Mutatie
	{
		public Guid PersistenceId { get; set; } = Guid.NewGuid();
		public Gebouwdeel Gebouwdeel { get; set; }
		public GebouwdeelOptie Van { get; set; }
		public GebouwdeelOptie Naar { get; set; }

		/// <summary>
		/// The copy belongs to the given part and points at its options with the same Id.
		/// </summary>
		public Mutatie Copy(IEnumerable<GebouwdeelOptie> opties, Gebouwdeel gebouwdeel)
		{
			return new Mutatie
			{
				PersistenceId = PersistenceId,
				Gebouwdeel = gebouwdeel,
				Van = Van == null ? null : opties.FirstOrDefault(optie => optie.Id == Van.Id),
				Naar = Naar == null ? null : opties.FirstOrDefault(optie => optie.Id == Naar.Id),
			};
		}
	}

	/// <summary>
	/// How the icon of an option is made: from which camera viewpoint (null: the part's own).
	/// </summary>
	public class IcoonGeneratieSettings
	{
		public CameraStandpunt Standpunt { get; set; }

		public IcoonGeneratieSettings Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null)
		{
			return new IcoonGeneratieSettings
			{
				Standpunt = Standpunt == null || cameraStandpunten == null ? Standpunt
					: cameraStandpunten.FirstOrDefault(standpunt => standpunt.Naam == Standpunt.Naam)
			};
		}
	}

	/// <summary>
	/// A component kind of a window frame that a materialisation rule colours.
	/// </summary>
	public class KozijnDeel
	{
		public KozijnDeelType Type { get; set; }

		public KozijnDeel() { }

		public KozijnDeel(KozijnDeelType type)
		{
			Type = type;
		}

		public KozijnDeel Copy() => new KozijnDeel(Type);

		public override bool Equals(object obj) => obj is KozijnDeel && ((KozijnDeel)obj).Type == Type;

		public override int GetHashCode() => Type.GetHashCode();

		public override string ToString() => Type.ToString();
	}
}
