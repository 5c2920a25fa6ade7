/*
 * Carries one project's details to event handlers. The index and path are fixed at construction,
 * and the producer fills the rest through internal setters.
 */
using System;
using System.Runtime.InteropServices;

namespace SelriLin
{
  [Guid("40c199c1-0d7e-4b2f-99df-53819c2a12fc"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class ProjectDetailEventArg : IProjectDetailEventArg
  {
    protected int _index;
    protected string _projekt;
    protected string _bezeichnung;
    protected string _gewerk;
    protected string _status;
    protected int _numPositionen;
    /// <summary>
    /// Leaves every string null and both numbers 0, whereas the other constructor starts the
    /// strings empty.
    /// </summary>
    internal ProjectDetailEventArg()
    {
    }
    internal ProjectDetailEventArg(int index, string projectNamePath)
    {
      _index = index;
      _projekt = projectNamePath;
      _bezeichnung = "";
      _gewerk = "";
      _status = "";
      _numPositionen = 0;
    }
    /// <summary>
    /// Values are stored trimmed, and a null argument throws NullReferenceException; the other
    /// string setters behave the same way.
    /// </summary>
    internal void SetBezeichnung(string value)
    {
      _bezeichnung = value.Trim();
    }
    internal void SetGewerk(string value)
    {
      _gewerk = value.Trim();
    }
    internal void SetNumPositionen(int value)
    {
      // A negative count is clamped to 0, so NumPositionen is never negative.
      _numPositionen = (value < 0) ? 0 : value;
    }
    internal void SetStatus(string value)
    {
      _status = value.Trim();
    }
    #region IProjectDetailEventArg Members

    public string Projekt
    {
      get { return _projekt; }
    }

    public string Bezeichnung
    {
      get { return _bezeichnung; }
    }

    public string Gewerk
    {
      get { return _gewerk; }
    }

    public string Status
    {
      get { return _status; }
    }

    public int NumPositionen
    {
      get { return _numPositionen; }
    }

    public int Index
    {
      get { return _index; }
    }

    #endregion
  }
}
