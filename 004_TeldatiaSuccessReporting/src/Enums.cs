/*
 * Enumerations shared with COM clients: the column types a data column can declare, and the output
 * formats that ReportGenerator maps to Crystal Reports export formats.
 */
using System;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [Guid("A5F0787A-13E6-4797-8E7B-245BDAFE2897")]
    public enum ColumnDataType
    {
        None,
        Long,
        String,
        Double,
        ByteArray,
        Boolean
    }

    [ComVisible(true)]
    [Guid("FA64D537-D66B-4da8-81B6-B354AACDDF39")]
    public enum ExportType
    {
        HTML,
        PDF,
        RTF,
        Word,
        Excel,
        CrystalReport
    }
}
