/*
 * Presents the tables of a wrapped DataSet to COM callers as a collection reachable by index and
 * by name. It keeps no list of its own: every call goes straight to DataSet.Tables. Each table is
 * handed out as a new DataTableObject built from the DataSet and the table name, so two wrappers
 * for the same table are distinct objects. Add, GetAt and Remove trace failures and rethrow them,
 * while GetItem returns null for an unknown name.
 */
using System;
using Teldatia.Common.Diagnostics;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("920B5B71-4B82-4e1d-BEFB-50916B24C04C")]
    public class DataTableCollectionObject : IDataTableCollection
    {
        private System.Data.DataSet _dataSet;

        #region Debugname

        private string _traceName = "DataTableCollection";

        #endregion

        #region Konstruktoren

        internal DataTableCollectionObject(System.Data.DataSet dataSet)
        {
            _dataSet = dataSet;
        }

        #endregion

        #region IDataTableCollection Member

        public IDataTable Add(string tableName)
        {
            DataTableObject tableObject = null;
            try
            {
                // DataTableCollection.Add throws on a duplicate name, so adding "Orders" twice
                // fails here, and the error is traced and rethrown.
                _dataSet.Tables.Add(tableName);
                tableObject = new DataTableObject(_dataSet, tableName);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("Add({0})",
                                     _traceName,
                                     TracingLevel.Error,
                                     tableName);
                Tracing.TraceMessage("Fehler beim Hinzufügen der DataTable: {0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     ex.Message);
                throw;
            }
            return tableObject;
        }

        public void Clear()
        {
            // Clears the shared DataSet itself, so every collection wrapper over it sees the
            // tables gone.
            _dataSet.Tables.Clear();
        }

        public IDataTable GetAt(int index)
        {
            DataTableObject tableObject = null;
            try
            {
                // An index outside 0 to Count-1 makes the Tables indexer throw, and that is traced
                // and rethrown; with two tables, GetAt(2) fails.
                tableObject = new DataTableObject(_dataSet, _dataSet.Tables[index].TableName);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("GetAt({0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     index.ToString());
                Tracing.TraceMessage("Fehler beim auslesen der DataTable am Index {0}: {1}",
                                     _traceName,
                                     TracingLevel.Error,
                                     index.ToString(),
                                     ex.Message);
                throw;
            }
            return tableObject;
        }

        public IDataTable GetItem(string tableName)
        {
            DataTableObject table = null;
            // The name indexer returns null for an unknown table rather than throwing, which is
            // why this method can return null.
            System.Data.DataTable inner = _dataSet.Tables[tableName];
            if (inner != null)
            {
                table = new DataTableObject(_dataSet, tableName);
            }
            return table;
        }

        public void Remove(IDataTable tableObject)
        {
            try
            {
                // Removal goes by the wrapper's Name, so any IDataTable whose Name matches a table
                // here removes that table. An unknown name throws, and the error is traced and
                // rethrown.
                _dataSet.Tables.Remove(tableObject.Name);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("Remove({0})",
                                     _traceName,
                                     TracingLevel.Error,
                                     tableObject.Name);
                Tracing.TraceMessage("Fehler beim entfernen der Tabelle {0} aus dem DataSet: {1}",
                                     _traceName,
                                     TracingLevel.Error,
                                     tableObject.Name,
                                     ex.Message);
                throw;

            }
        }

        public int Count
        {
            get { return _dataSet.Tables.Count; }
        }

        #endregion
    }
}
