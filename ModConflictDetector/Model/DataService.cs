/*
 * Supplies a fixed DataItem synchronously through the callback and always passes null as the
 * exception.
 */
using GalaSoft.MvvmLight;
using System;

namespace ModConflictDetector.Model
{
    public class DataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            var item = new DataItem("Welcome to MVVM Light");
            callback(item, null);
        }
    }
}
