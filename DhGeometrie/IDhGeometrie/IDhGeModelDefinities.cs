namespace IDhGeometrie
{
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	/// <summary>
	/// Represents a collection of definitions of DhGeometrie models linked to an
	/// element.
	/// </summary>
	[Guid("39592A18-57C5-4939-B601-87E4AC0C49C1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeModelDefinities 
	{
		/// <summary>
		/// Add a model definition to the collection.
		/// </summary>
		void Add(IDhGeModelDefinitie Definitie);

		/// <summary>
		/// Number of item in the collection.
		/// </summary>
		int Count{get;}  

		/// <summary>
		/// Model definition for code "code".
		/// </summary>
		IDhGeModelDefinitie this[string Code]{get; set;} 

		/// <summary>
		/// Remove the model definition for code "code".
		/// </summary>
		void Remove(string Code);

		/// <summary>
		/// Remove a model definition from the collection.
		/// </summary>
		void Remove(IDhGeModelDefinitie Definitie);

		/// <summary>
		/// Remove all model definitions.
		/// </summary>
		void Clear();

		/// <summary>
		/// Get the alphabetically first model definition from the collection.
		/// </summary>
		IDhGeModelDefinitie GetFirst();

		/// <summary>
		/// Get the next model definition from the collection.
		/// </summary>
		/// <remarks>
		/// GetFirst() has to be called first.
		/// </remarks>
		IDhGeModelDefinitie GetNext();
	} // IDhGeModelDefinities
} // IDhGeometrie
