using System.Collections.Generic;

namespace FenleRex
{
	/// <summary>
	/// Lijst die geen null-elementen aanneemt (zie <see cref="ObservableNonNullList{T}"/>).
	/// </summary>
	public interface INonNullList<T> : IList<T>
	{
		void AddRange(IEnumerable<T> collection);
	}
}
