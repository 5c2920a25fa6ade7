/*
 * Holds a column's name and ColumnDataType for COM callers as a read-only pair. The values are
 * fixed when the object is built, and the constructor is internal, so only this assembly creates
 * instances.
 */
using System;
using System.Data;
using Teldatia.Common.Diagnostics;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("84FFC6DB-F3BB-410d-A686-AA462801552A")]
    public class DataColumnObject : IDataColumn
    {
        private System.Data.DataSet _dataSet;
        private string _name;
        private ColumnDataType _typ;

        /// <summary>
        /// Values are stored as given; no null or range check is made.
        /// </summary>
        internal DataColumnObject(System.Data.DataSet dataSet, string name, ColumnDataType typ)
        {
            _dataSet = dataSet;
            _name = name;
            _typ = typ;
        }

        #region IDataColumn Member

        public string Name
        {
            get { return _name; }
        }

        public ColumnDataType Typ
        {
            get { return _typ; }
        }

        #endregion
    }
}
