using System;

namespace JalviRix.ViewModel.Infrastructuur
{
	/// <summary>
	/// Generates some Sample Data to be used at design time.
	/// </summary>
	public class DesignDataService : IDataService
	{
		/// <summary>
		/// Design-time counterpart; calls back synchronously with no error.
		/// </summary>
		public void GetData(Action<DataItem, Exception> callback)
		{
			// Use this to create design time data
			var item = new DataItem("Design view");
			callback(item, null);
		}
	}
}
