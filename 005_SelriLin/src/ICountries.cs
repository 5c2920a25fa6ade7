/*
 * COM-visible, read-only, index-based list of the countries loaded from a calendar file.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("924E662C-5E2F-45af-BA57-9F99F915940F"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ICountries
  {
    int Count { get; }
    ICountry this[int index] { get; }
  }
}
