namespace CYMELIA {
	/// <summary>
	/// Interface om orderloos te kunnen selecteren.
	/// </summary>
	public interface ISel {
		/// <summary>
		/// The only member, so any type exposing a term string can be selected this way.
		/// </summary>
		string Term { 
			get; 
		}
	}
}
