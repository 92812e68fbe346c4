/*
 * A data source that hands back its item or an exception through a callback.
 */
using System;

namespace ModConflictDetector.Model
{
    public interface IDataService
    {
        void GetData(Action<DataItem, Exception> callback);
    }
}
