using System;

namespace JalviRix.ViewModel.Infrastructuur
{
	/// <summary>
	/// Generates some Sample Data to be used at runtime.
	/// </summary>
	public class DataService : IDataService
	{
		/// <summary>
		/// Calls back synchronously with a fixed item and no error.
		/// </summary>
		public void GetData(Action<DataItem, Exception> callback)
		{
			var item = new DataItem("Runtime view");
			callback(item, null);
		}
	}
}
