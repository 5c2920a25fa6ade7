/*
 * COM dual interface for a table's columns: add by name and ColumnDataType, look up by name,
 * remove, clear and count.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("99002145-107D-4e6b-886A-B5E17F112450")]
    public interface IDataColumnCollection
    {
        void Add(string columnName, ColumnDataType typ);
        void Clear();

        int Count { get; }

        IDataColumn GetItem(string columnName);
        void Remove(IDataColumn column);
    }
}
