/*
 * COM-visible read-only view of the details reported for one project, together with the index
 * under which it was queued.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("6a19ccf8-6812-4dc1-b4c7-9313bb87f526"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IProjectDetailEventArg
  {
    string Projekt { get; }
    string Bezeichnung { get; }
    string Gewerk { get; }
    string Status { get; }
    int NumPositionen { get; }
    int Index { get; }
  }
}
