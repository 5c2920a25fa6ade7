/*
 * COM-visible read-only view of one country: its identifier, display name, numeric code and
 * calendars.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("B4D7927F-A7E3-40c2-B3BB-4A47640D22B7"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ICountry
  {
    string Id { get; }
    string DisplayName { get; }
    ICalendars Calendars { get; }
    int CountryCode { get; }
  }
}
