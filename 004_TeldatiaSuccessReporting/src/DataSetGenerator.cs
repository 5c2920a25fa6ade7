/*
 * COM entry point that builds a new System.Data.DataSet under the given name and returns it
 * wrapped in a DataSetObject; each call yields a separate, empty data set.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1D467BE4-512E-4da1-9FDB-A7545F0197F3")]
    public class DataSetGenerator : IDataSetGenerator
    {
        public DataSetGenerator()
        {}

        #region IDataSetGenerator Member

        public IDataSet CreateDataSet(string name)
        {
            DataSet ds = new DataSet(name);
            DataSetObject dataSetObj = new DataSetObject(ds, name);
            return dataSetObj;
        }

        #endregion
    }
}
