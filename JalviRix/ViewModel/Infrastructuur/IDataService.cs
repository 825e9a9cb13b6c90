/*
 * Data source that reports its result or an exception through a callback.
 */
namespace JalviRix.ViewModel.Infrastructuur
{
    using System;

    public interface IDataService
    {
        void GetData(Action<DataItem, Exception> callback);
    }
}
