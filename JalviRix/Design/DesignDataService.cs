using JalviRix.ViewModel.Infrastructuur;
using System;

namespace JalviRix.Design
{
    public class DesignDataService : IDataService
    {
        /// <summary>
        /// Supplies a fixed sample item synchronously for the design-time view; the error argument
        /// is always null.
        /// </summary>
        public void GetData(Action<DataItem, Exception> callback)
        {
            // Gebruik deze om gegevens te retourneren wanneer u de ontwerp-zichtvenster's gegevenscontexts wilt instellen
            var item = new DataItem("Welcome to MVVM Light [design]");
            callback(item, null);
        }
    }
}
