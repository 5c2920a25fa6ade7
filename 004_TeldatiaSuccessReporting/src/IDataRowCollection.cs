/*
 * COM dual interface for a table's rows: Add returns a new row, and rows are read by index,
 * removed, cleared and counted.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("831B2A58-ED47-41d9-947B-8786910738FF")]
    public interface IDataRowCollection
    {
        IDataRow Add();
        void Clear();
        int Count { get; }
        IDataRow GetAt(int index);
        void Remove(IDataRow row);
    }
}
