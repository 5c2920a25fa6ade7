/*
 * Exposes the rows of one table, found again by name on each call. Add and GetAt wrap a
 * System.Data.DataRow in a new DataRowObject, and Remove unwraps it through InnerRow. GetAt and
 * Remove trace failures with the index or table name and rethrow; Add, Clear and Count do not
 * catch.
 */
using System;
using Teldatia.Common.Diagnostics;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    /// <summary>
    /// Stateless view on the rows of one table of the DataSet.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E27B10C8-6762-4963-9149-6E6974F081F0")]
    public class DataRowCollectionObject : IDataRowCollection
    {
        private System.Data.DataSet _dataSet;
        private string _tableName;

        #region Debugname

        private string _traceName = "DataRowCollection";

        #endregion

        #region Konstruktoren

        internal DataRowCollectionObject(System.Data.DataSet dataSet, string tableName)
        {
            _dataSet = dataSet;
            _tableName = tableName;
        }

        #endregion

        #region IDataRowCollection Member

        /// <summary>
        /// The new row is already part of the table; its values start as DBNull.
        /// </summary>
        public IDataRow Add()
        {
            System.Data.DataTable table = _dataSet.Tables[_tableName];
            // NewRow only builds a detached row with the table's columns. Rows.Add attaches it;
            // without that step Count and GetAt would not see the row.
            System.Data.DataRow row = table.NewRow();
            table.Rows.Add(row);
            return new DataRowObject(row);
        }

        public void Clear()
        {
            _dataSet.Tables[_tableName].Rows.Clear();
        }

        public int Count
        {
            get { return _dataSet.Tables[_tableName].Rows.Count; }
        }

        public IDataRow GetAt(int index)
        {
            DataRowObject rowObject = null;
            try
            {
                // An index below 0, or not below Count, makes the Rows indexer throw
                // IndexOutOfRangeException, which is traced and rethrown. Each call returns a new
                // wrapper, so two calls for the same index give different objects over the same
                // row.
                rowObject = new DataRowObject(_dataSet.Tables[_tableName].Rows[index]);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("GetAt({0})",
                                     _traceName,
                                     TracingLevel.Error,
                                     index.ToString());
                Tracing.TraceMessage("Fehler beim auslesen der DataRow am Index {0}: {1}",
                                     _traceName,
                                     TracingLevel.Error,
                                     index.ToString(),
                                     ex.Message);
                throw;
            }
            return rowObject;
        }

        /// <summary>
        /// Takes only rows handed out by this library, as SetUpReport takes only its own DataSetObject.
        /// </summary>
        public void Remove(IDataRow row)
        {
            try
            {
                // The cast throws InvalidCastException for any IDataRow that is not a
                // DataRowObject; that exception is traced and rethrown like a failure of
                // Rows.Remove.
                _dataSet.Tables[_tableName].Rows.Remove(((DataRowObject)row).InnerRow);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("Fehler beim entfernen der Zeile aus der Tabelle {0}: {1}",
                                     _traceName,
                                     TracingLevel.Error,
                                     _tableName,
                                     ex.Message);
                throw;
            }
        }

        #endregion
    }
}
