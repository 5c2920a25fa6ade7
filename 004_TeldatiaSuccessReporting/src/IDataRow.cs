/*
 * COM dual interface for reading and writing one row's cell values by column name. It has a getter
 * and setter pair for each ColumnDataType except None.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("82AE3EE2-1462-4212-9C46-A5E9744A8FE9")]
    public interface IDataRow
    {
        byte[] GetBLOBValue(string columnName);
        bool GetBoolValue(string columnName);
        double GetDoubleValue(string columnName);
        /// <summary>
        /// The Long type maps to a 32-bit int here, not to a C# long.
        /// </summary>
        int GetLongValue(string columnName);
        string GetStringValue(string columnName);
       
        void SetBLOBValue(string columnName, ref byte[] value);
        void SetBoolValue(string columnName, bool value);
        void SetDoubleValue(string columnName, double value);
        void SetLongValue(string columnName, int value);
        void SetStringValue(string columnName, string value);
    }
}
