/*
 * COM-visible, read-only, index-based list of the calendars of one country.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("D7311656-C99B-44c8-8FE0-484845A31C45"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ICalendars
  {
    int Count { get; }
    ICalendar this[int index] { get; }
  }
}
