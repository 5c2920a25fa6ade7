/*
 * COM dual interface for a read-only column description: its name and its ColumnDataType.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("623650C5-BB10-4cc7-9A0C-D1E393DE179A")]
    public interface IDataColumn
    {
        string Name { get; }
        ColumnDataType Typ { get; }
    }
}
