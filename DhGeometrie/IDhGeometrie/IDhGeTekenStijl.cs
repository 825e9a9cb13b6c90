namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Represents a drawing style with all its properties.
	/// </summary>
	[Guid("9AD6D008-7BE3-4A1F-ABFA-B39C07E23C8A"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeTekenStijl : IDhGeDefinitie
	{
		/// <summary>
		/// Line drawing style.
		/// </summary>
		DhGeLijnStijl LijnStijl {get; set;} 
		/// <summary>
		/// Area drawing style.
		/// </summary>
		DhGeVlakStijl VlakStijl {get; set;}
		/// <summary>
		/// Name of the whole drawing style.
		/// </summary>
		string Naam {get; set;}
		/// <summary>
		/// Compare to another drawing style.
		/// </summary>
		bool Equals(IDhBasisObject PA); 

		#region Parameteriseren region
		/// <summary>
		/// Retrieve the parameters in a parameterised drawing style.
		/// </summary>
		DhGeParameters GeefParameters(); 
	
		/// <summary>
		/// Insert real parameter values into a parameterised drawing style.
		/// </summary>
		/// <remarks>
		/// Set IsLeeg to True if the drawing style is empty afterwards.
		/// </remarks>
		bool Parametriseer(DhGeParameters Parameters , out bool IsLeeg);
		#endregion
	} // IDhGeTekenStijl
} // IDhGeometrie
