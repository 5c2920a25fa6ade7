/*
 * COM-visible read-only view of one calendar: its identifier, display name and holiday list.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("130D4F70-6D1E-4bb6-BAD0-1EA800CA9E7D"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ICalendar
  {
    string Id { get; }
    string DisplayName { get; }
    IHolidays Holidays { get; }
  }
}
