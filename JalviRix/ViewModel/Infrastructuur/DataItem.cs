namespace JalviRix.ViewModel.Infrastructuur
{
	/// <summary>
	/// A sample data item class.
	/// </summary>
	public class DataItem
	{
		public DataItem(string title)
		{
			Title = title;
		}
		public string Title { get; private set; }
	}
}
