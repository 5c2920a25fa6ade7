/*
 * COM dual interface for the tables of a data set: add by name, look up by index or name, remove,
 * clear and count.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("78311F2E-8D05-442f-8736-EF72E4C81AB5")]
    public interface IDataTableCollection
    {
        IDataTable Add(string tableName);
        void Clear();
        int Count { get; }
        IDataTable GetAt(int index);
        IDataTable GetItem(string tableName);
        void Remove(IDataTable tableObject);
    }
}
