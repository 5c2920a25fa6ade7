/*
 * COM-visible, read-only, index-based list of the holidays of one calendar.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("F573D237-A868-47b3-887A-107B3DF7336A"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IHolidays
  {
    int Count { get; }
    IHoliday this[int index] { get; }
  }
}
