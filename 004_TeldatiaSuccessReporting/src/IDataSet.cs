/*
 * COM dual interface for a named data set that exposes its tables and can write its XML schema to
 * a file.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("9E5F3356-7222-4eab-8126-AB1E112D8246")]
    public interface IDataSet
    {
        void ExportSchema(string filepath);

        string Name {get;}
        IDataTableCollection Tables { get; }
    }
}
