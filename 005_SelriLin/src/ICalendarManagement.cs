/*
 * COM contract for loading a calendar XML file and then browsing the countries it held.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("6DD113C5-6C1F-4c91-901A-38554CFE3D89"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ICalendarManagement
  {
    int ReadCalendarFile(string fileName);
    ICountries Countries { get; }
  }
}
