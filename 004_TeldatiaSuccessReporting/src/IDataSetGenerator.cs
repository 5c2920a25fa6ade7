/*
 * COM dual interface through which clients create a new, empty, named data set.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("1D9924DD-A55A-4e64-B924-F733D635E1A7")]
    public interface IDataSetGenerator
    {
        IDataSet CreateDataSet(string name);
    }
}
