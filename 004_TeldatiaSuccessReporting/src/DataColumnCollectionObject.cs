/*
 * Exposes the columns of one table to COM callers without keeping any state of its own. Every
 * member looks the table up again by name in the shared DataSet, so changes made through other
 * views are seen at once. Add turns the COM-side ColumnDataType into a .NET type with ToType, and
 * GetItem turns a column's .NET type back with ToColumnDataType. Add and Remove trace the call and
 * the error text and then rethrow, while Clear and Count let exceptions pass untraced.
 */
using System;
using Teldatia.Common.Diagnostics;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    /// <summary>
    /// Stateless view on the columns of one table of the DataSet.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9CB509C2-1FA6-4A13-AA56-54516DEF5436")]
    public class DataColumnCollectionObject : IDataColumnCollection
    {
        private System.Data.DataSet _dataSet;
        private string _tableName;

        #region Debugname

        private string _traceName = "DataColumnCollection";

        #endregion

        #region Konstruktoren

        /// <summary>
        /// DataTableObject.Columns creates one of these on every access. Neither argument is
        /// checked, so an unknown table name shows only at first use: Tables[name] gives null and
        /// the member throws NullReferenceException.
        /// </summary>
        internal DataColumnCollectionObject(System.Data.DataSet dataSet, string tableName)
        {
            _dataSet = dataSet;
            _tableName = tableName;
        }

        #endregion

        #region IDataColumnCollection Member

        public void Add(string columnName, ColumnDataType typ)
        {
            try
            {
                // A duplicate column name makes DataColumnCollection.Add throw
                // DuplicateNameException, and ColumnDataType.None makes ToType throw
                // ArgumentException; both end in the catch below.
                _dataSet.Tables[_tableName].Columns.Add(columnName, ToType(typ));
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("Add({0}, {1})",
                                     _traceName,
                                     TracingLevel.Error,
                                     columnName,
                                     typ.ToString());
                Tracing.TraceMessage("Fehler beim Hinzufügen der DataColumn: {0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     ex.Message);
                // A bare throw hands the original exception and stack trace to the caller after
                // tracing.
                throw;
            }
        }

        public void Clear()
        {
            _dataSet.Tables[_tableName].Columns.Clear();
        }

        public int Count
        {
            get { return _dataSet.Tables[_tableName].Columns.Count; }
        }

        public IDataColumn GetItem(string columnName)
        {
            DataColumnObject column = null;
            System.Data.DataColumn inner = _dataSet.Tables[_tableName].Columns[columnName];
            if (inner != null)
            {
                // An unknown name gives null from the DataColumnCollection indexer, so null is
                // returned. A column whose .NET type has no match, such as long or DateTime, is
                // reported as ColumnDataType.None.
                column = new DataColumnObject(_dataSet, columnName, ToColumnDataType(inner.DataType));
            }
            return column;
        }

        public void Remove(IDataColumn column)
        {
            try
            {
                _dataSet.Tables[_tableName].Columns.Remove(column.Name);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("Remove({0})",
                                     _traceName,
                                     TracingLevel.Error,
                                     column.Name);
                Tracing.TraceMessage("Fehler beim entfernen der Spalte {0} aus der Tabelle {1}: {2}",
                                     _traceName,
                                     TracingLevel.Error,
                                     column.Name,
                                     _tableName,
                                     ex.Message);
                throw;
            }
        }

        #endregion

        #region Hilfsmethoden

        /// <summary>
        /// Long is the 32-bit COM Long, as IDataRow reads and writes it.
        /// </summary>
        private static Type ToType(ColumnDataType typ)
        {
            // None and any undefined value fall through the switch to the exception.
            switch (typ)
            {
                case ColumnDataType.Long:
                    return typeof(int);
                case ColumnDataType.String:
                    return typeof(string);
                case ColumnDataType.Double:
                    return typeof(double);
                case ColumnDataType.ByteArray:
                    return typeof(byte[]);
                case ColumnDataType.Boolean:
                    return typeof(bool);
            }
            throw new ArgumentException("Ungültiger Spaltentyp: " + typ.ToString());
        }

        private static ColumnDataType ToColumnDataType(Type type)
        {
            // Reverse lookup over all enum members. None is skipped because ToType would throw for
            // it. Each other member maps to a different type, so at most one matches. Example:
            // typeof(int) gives Long, while typeof(long) gives None.
            foreach (ColumnDataType typ in Enum.GetValues(typeof(ColumnDataType)))
            {
                if (typ != ColumnDataType.None && ToType(typ) == type)
                {
                    return typ;
                }
            }
            return ColumnDataType.None;
        }

        #endregion
    }
}
