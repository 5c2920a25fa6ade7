/*
 * COM dual interface for one table: its name plus its columns and rows, typed as the concrete
 * collection classes rather than as interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("12E63B85-30ED-4372-B6DB-836AF8763723")]
    public interface IDataTable
    {
        DataColumnCollectionObject Columns { get; }
        string Name { get; }
        DataRowCollectionObject Rows { get; }
    }
}
