/*
 * Reads and writes the cells of one DataRow by column name, with plain casts and no conversion. A
 * getter throws InvalidCastException when the cell holds DBNull, as a new row from
 * DataRowCollectionObject.Add does, or holds another type, for example GetLongValue on a Double
 * column. An unknown column name makes the DataRow indexer throw ArgumentException.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    /// <summary>
    /// View on one System.Data.DataRow; values are read and written by column name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("22249FA1-9F7B-4DD4-9B89-9388D574220D")]
    public class DataRowObject : IDataRow
    {
        private System.Data.DataRow _row;

        #region Konstruktoren

        internal DataRowObject(System.Data.DataRow row)
        {
            _row = row;
        }

        #endregion

        /// <summary>
        /// Lets DataRowCollectionObject.Remove find the wrapped row in its table.
        /// </summary>
        internal System.Data.DataRow InnerRow
        {
            get { return _row; }
        }

        #region IDataRow Member

        public byte[] GetBLOBValue(string columnName)
        {
            return (byte[])_row[columnName];
        }

        public bool GetBoolValue(string columnName)
        {
            return (bool)_row[columnName];
        }

        public double GetDoubleValue(string columnName)
        {
            return (double)_row[columnName];
        }

        public int GetLongValue(string columnName)
        {
            return (int)_row[columnName];
        }

        public string GetStringValue(string columnName)
        {
            return (string)_row[columnName];
        }

        public void SetBLOBValue(string columnName, ref byte[] value)
        {
            // The array is stored as passed. The method never assigns to the ref parameter, so the
            // caller's variable stays unchanged.
            _row[columnName] = value;
        }

        public void SetBoolValue(string columnName, bool value)
        {
            _row[columnName] = value;
        }

        public void SetDoubleValue(string columnName, double value)
        {
            _row[columnName] = value;
        }

        public void SetLongValue(string columnName, int value)
        {
            _row[columnName] = value;
        }

        public void SetStringValue(string columnName, string value)
        {
            _row[columnName] = value;
        }

        #endregion
    }
}
