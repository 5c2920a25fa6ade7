/*
 * Holds only the DataSet and a table name. Columns and Rows build a new view on each access, and
 * those views also look the table up by name on every call, so no view caches rows or columns.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    /// <summary>
    /// Stateless view on one table of the DataSet, found again by its name on every access.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("504C15DF-4119-4818-BD3E-3E722E744B00")]
    public class DataTableObject : IDataTable
    {
        private System.Data.DataSet _dataSet;
        private string _tableName;

        #region Konstruktoren

        internal DataTableObject(System.Data.DataSet dataSet, string tableName)
        {
            _dataSet = dataSet;
            _tableName = tableName;
        }

        #endregion

        #region IDataTable Member

        public DataColumnCollectionObject Columns
        {
            get { return new DataColumnCollectionObject(_dataSet, _tableName); }
        }

        public string Name
        {
            // Returns the name given at construction; it is not read back from the DataTable.
            get { return _tableName; }
        }

        public DataRowCollectionObject Rows
        {
            get { return new DataRowCollectionObject(_dataSet, _tableName); }
        }

        #endregion
    }
}
