using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  /// <summary>
  /// Holiday
  /// </summary>
  [Guid("D2867CDF-DF54-4348-82AD-372663360AB0"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IHoliday
  {
    /// <summary>
    /// Get actual holiday date
    /// </summary>
    /// <param name="year">Year</param>
    /// <returns>EDate</returns>
    int GetDate(int year);
    /// <summary>
    /// Text of the DisplayName child element. If there is none, the value is empty.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Type of holiday
    /// </summary>
    HolidayType Type { get; }
    /// <summary>
    /// EDate encoded date (only valid, if holiday type is set to HolidayType.SingleDay
    /// </summary>
    int Date { get; }
  }
}
