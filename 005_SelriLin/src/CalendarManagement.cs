/*
 * Loads a three-level holiday calendar from an XML file and exposes it to COM clients as read-only
 * collections. ReadCalendarFile parses the file and hands the root element to Countries, whose
 * loader builds one Country per Country element. Each Country passes its Calendars child to a
 * Calendars list, each Calendar passes its Holidays child to a Holidays list, and each Holiday
 * reads its type, name and date definition. Element names are matched ignoring case, and unknown
 * elements are skipped. A Holiday turns its definition into day numbers counted from a fixed
 * reference day, working out Easter-based dates per year.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using System.Xml;
using System.IO;

namespace SelriLin
{
  /// <summary>
  /// Entry point created by COM clients; it owns the single Countries list that every
  /// ReadCalendarFile call fills.
  /// </summary>
  [Guid("49210FF6-5401-46a9-A80A-2E5C580E166B"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class CalendarManagement : ICalendarManagement
  {
    protected Countries _countries;
    public CalendarManagement()
    {
      _countries = new Countries();
    }

    #region ICalendarManagement Members

    /// <summary>
    /// Returns -1 when the file does not exist and 1 otherwise. XML parse errors, and any exception
    /// thrown while building the objects, leave the method as exceptions rather than as a return
    /// code. Each call appends to the same Countries list, which is never cleared here, so reading
    /// two files, or one file twice, yields the countries of both.
    /// </summary>
    public int ReadCalendarFile(string fileName)
    {
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, loading cannot pull in external DTDs or entities.
      xmlDoc.XmlResolver = null;
      if (!File.Exists(fileName))
      {
        // File not found
        return -1;
      }

      xmlDoc.Load(fileName);
      // The root element itself must be named Countries, which LoadFromXmlNode checks. A root with
      // no children loads nothing but still returns 1.
      if (xmlDoc.DocumentElement.HasChildNodes)
      {
        _countries.LoadFromXmlNode(xmlDoc.DocumentElement);
      }

      return 1;
    }

    public ICountries Countries
    {
      get { return _countries; }
    }

    #endregion
  }


  /// <summary>
  /// List of Country objects kept in an untyped ArrayList; only this assembly adds or removes
  /// entries, while COM clients only count and index.
  /// </summary>
  [Guid("5481B7B9-CD6E-427e-9979-502725833C0B"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Countries : ICountries
  {
    protected ArrayList _countries;
    internal Countries()
    {
      _countries = new ArrayList();
    }

    #region ICountries Members

    public int Count
    {
      get { return _countries.Count; }
    }

    /// <summary>
    /// An index outside 0..Count-1 makes the ArrayList throw ArgumentOutOfRangeException.
    /// </summary>
    public ICountry this[int index]
    {
      get { return (Country)_countries[index]; }
    }

    /// <summary>
    /// A null node, or one not named Countries, is ignored silently. Only direct children named
    /// Country become objects; text, comments and other elements are skipped. Duplicates are kept
    /// as separate entries in document order.
    /// </summary>
    internal void LoadFromXmlNode(XmlNode node)
    {
      Country country = null;
      if ((node == null) || (string.Compare(node.Name, "Countries", true) != 0))
      {
        // Invalid XML node
        return;
      }
      foreach (XmlNode child in node.ChildNodes)
      {
        if (string.Compare(child.Name, "Country", true) == 0)
        {
          country = new Country(child);
          Add(country);
        }
      }
    }
		internal ICountry Add(string id, string displayName, int countryCode)
    {
			Country country = new Country(id, displayName, countryCode);
      _countries.Add(country);
			return country;
    }

    internal void Add(Country country)
    {
      _countries.Add(country);
    }

    internal void Remove(int index)
    {
      _countries.RemoveAt(index);
    }

    /// <summary>
    /// Removes the first entry equal to the given object. Country does not override Equals, so this
    /// matches by reference, and an object not in the list is ignored.
    /// </summary>
    internal void Remove(Country country)
    {
      _countries.Remove(country);
    }

    #endregion
  }

  /// <summary>
  /// One country: an identifier, a display name, a numeric code and its calendars, none of which
  /// change after construction.
  /// </summary>
  [Guid("9C102217-CEAF-4e6d-BB44-0C6C4065DF5A"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Country : ICountry
  {
    protected Calendars _calendars;
    protected string _id;
    protected string _displayName;
		protected int _countryCode;

		internal Country(string id, string displayName, int countryCode)
    {
			_id = id;
      _displayName = displayName;
			_countryCode = countryCode;
      _calendars = new Calendars();
    }

		/// <summary>
		/// Chains to the plain constructor first, so an ignored or partial node still leaves empty
		/// strings, code 0 and an empty Calendars list.
		/// </summary>
		internal Country(XmlNode node)
			:this("", "", 0)
    {
      if ((node == null) || (string.Compare(node.Name, "Country", true) != 0))
      {
        // Invalid XML node
        return;
      }

      if (node.Attributes != null)
      {
        foreach (XmlAttribute attr in node.Attributes)
        {
					// Only Id is compared ignoring case. DisplayName and CountryCode below use the
					// case-sensitive overload, so an attribute written as displayname is not
					// picked up.
					if (string.Compare(attr.Name, "Id", true) == 0)
					{
						_id = attr.Value;
					}
					else if (string.Compare(attr.Name, "DisplayName") == 0)
          {
            _displayName = attr.Value;
          }
					else if (string.Compare(attr.Name, "CountryCode") == 0)
					{
						// A non-numeric CountryCode makes int.Parse throw FormatException. Nothing
						// on the load path catches it, so it ends ReadCalendarFile.
						_countryCode = int.Parse(attr.Value);
					}
        }
      }

      if (node.HasChildNodes)
      {
        foreach (XmlNode child in node.ChildNodes)
        {
          // Every Calendars child is loaded into the same list, so several such elements are
          // merged in order.
          if (string.Compare(child.Name, "Calendars", true) == 0)
          {
            _calendars.LoadFromXmlNode(child);
          }
        }
      }
    }

    #region ICountry Members

    public string Id
    {
      get { return _id; }
    }
    public string DisplayName
    {
      get { return _displayName; }
    }
    public ICalendars Calendars
    {
      get { return _calendars; }
    }

		public int CountryCode
		{
			get { return _countryCode; }
		}
    #endregion
  }

  /// <summary>
  /// Per-country list of Calendar objects, built and indexed the same way as Countries.
  /// </summary>
  [Guid("A7802854-4B01-4ea7-8962-9D0AC0ED2C1C"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Calendars: ICalendars
  {
    protected ArrayList _calendars;
    internal Calendars()
    {
      _calendars = new ArrayList();
    }

    #region ICalendars Members

    public int Count
    {
      get { return _calendars.Count; }
    }

    public ICalendar this[int index]
    {
      get { return (Calendar)_calendars[index]; }
    }

    /// <summary>
    /// Ignores a null node or one not named Calendars; each Calendar child becomes one entry in
    /// document order.
    /// </summary>
    internal void LoadFromXmlNode(XmlNode node)
    {
      Calendar calendar = null;
      if ((node == null) || (string.Compare(node.Name, "Calendars", true) != 0))
      {
        // Invalid XML node
        return;
      }
      if (node.HasChildNodes)
      {
        foreach (XmlNode child in node.ChildNodes)
        {
          if (string.Compare(child.Name, "Calendar", true) == 0)
          {
            calendar = new Calendar(child);
            Add(calendar);
          }
        }
      }
    }
    internal ICalendar Add(string id, string displayName)
    {
      Calendar cal = new Calendar(id, displayName);
      _calendars.Add(cal);
      return cal;
    }

    internal void Add(Calendar calendar)
    {
      _calendars.Add(calendar);
    }

    internal void Remove(int index)
    {
      _calendars.RemoveAt(index);
    }

    internal void Remove(Calendar calendar)
    {
      _calendars.Remove(calendar);
    }

    #endregion
  }

  /// <summary>
  /// One named calendar holding its holidays.
  /// </summary>
  [Guid("BD439EE2-A64F-42bf-8ADC-D77E8FA53C85"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Calendar : ICalendar
  {
    private Holidays _holidays;
    private string _id;
    private string _displayName;
    internal Calendar(string id, string displayName)
    {
      _id = id;
      _displayName = displayName;
      _holidays = new Holidays();
    }

    /// <summary>
    /// Unlike in Country, both attributes are matched ignoring case here; any value not set stays
    /// an empty string.
    /// </summary>
    internal Calendar(XmlNode node)
      :this("", "")
    {
      if ((node == null) || (string.Compare(node.Name, "Calendar", true) != 0))
      {
        // Invalid XML node
        return;
      }

      if (node.Attributes != null)
      {
        foreach (XmlAttribute attr in node.Attributes)
        {
          if (string.Compare(attr.Name, "Id", true) == 0)
          {
            _id = attr.Value;
          }
          else if (string.Compare(attr.Name, "DisplayName", true) == 0)
          {
            _displayName = attr.Value;
          }
        }
      }
      if (node.HasChildNodes)
      {
        foreach (XmlNode child in node.ChildNodes)
        {
          // Several Holidays elements are merged into one list.
          if (string.Compare(child.Name, "Holidays", true) == 0)
          {
            _holidays.LoadFromXmlNode(child);
          }
        }
      }
    }

    #region ICalendar Members

    public string Id
    {
      get { return _id; }
    }
    public string DisplayName
    {
      get { return _displayName; }
    }

    public IHolidays Holidays
    {
      get { return _holidays; }
    }

    #endregion
  }


  /// <summary>
  /// Per-calendar list of Holiday objects, with the same loading and indexing rules as the other
  /// lists.
  /// </summary>
  [Guid("4D41CF58-0B3D-40c2-BB70-F2C0AF338D90"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Holidays: IHolidays
  {
    protected ArrayList _holidays;
    internal Holidays()
    {
      _holidays = new ArrayList();
    }

    #region IHolidays Members

    public int Count
    {
      get { return _holidays.Count; }
    }

    public IHoliday this[int index]
    {
      get { return (Holiday)_holidays[index]; }
    }

    internal void LoadFromXmlNode(XmlNode node)
    {
      Holiday holiday = null;
      if ((node == null) || (string.Compare(node.Name, "Holidays", true) != 0))
      {
        // Invalid XML node
        return;
      }
      if (node.HasChildNodes)
      {
        foreach (XmlNode child in node.ChildNodes)
        {
          if (string.Compare(child.Name, "Holiday", true) == 0)
          {
            holiday = new Holiday(child);
            Add(holiday);
          }
        }
      }
    }

    internal void Add(Holiday holiday)
    {
      _holidays.Add(holiday);
    }
    internal IHoliday Add(string dateDefinition, HolidayType type, string name)
    {
      Holiday hol = new Holiday(dateDefinition, type, name);
      _holidays.Add(hol);
      return hol;
    }

    internal void Remove(int index)
    {
      _holidays.RemoveAt(index);
    }

    internal void Remove(Holiday holiday)
    {
      _holidays.Remove(holiday);
    }

    #endregion
  }

  
  /// <summary>
  /// Fixed means a day and month that recur every year, Flexible an offset from Easter, and
  /// SingleDay one absolute date. None marks a holiday whose definition was missing or could not be
  /// parsed.
  /// </summary>
  [Guid("C979D8EB-CB0A-410d-98EC-B7E20E823629"),
  ComVisible(true)]
  public enum HolidayType
  {
    None,
    Fixed,
    Flexible,
    SingleDay
  }

  [Guid("73E2D5CB-274B-40e7-943B-6D65CDE5A826"),
  ClassInterface(ClassInterfaceType.None),
  ComVisible(true)]
  public class Holiday : IHoliday
  {
    /// <summary>
    /// For Fixed, this holds the day-and-month text ending in a dot, ready for the year to be
    /// appended. For Flexible it holds the Easter expression, and for SingleDay the text of the
    /// full date.
    /// </summary>
    protected string _dateDefinition;
    protected string _name;
    protected HolidayType _type;
    /// <summary>
    /// Set only for SingleDay; for every other type it keeps the DateTime default.
    /// </summary>
    protected DateTime _date;

    internal Holiday(string dateDefinition, HolidayType type, string name)
    {
      _dateDefinition = dateDefinition;
      _type = type;
      _name = name;
    }
    internal Holiday(DateTime date, string name)
      :this("", HolidayType.SingleDay, name)
    {
      _date = date;
    }

    /// <summary>
    /// Attributes are read before children, so the Type is already known when the Date child is
    /// handled. An unrecognized Type value leaves None.
    /// </summary>
    internal Holiday (XmlNode node)
      :this("", HolidayType.None, "")
    {
      if ((node == null) || (string.Compare(node.Name, "Holiday", true) != 0))
      {
        // Invalid XML node
        return;
      }

      if (node.Attributes != null)
      {
        foreach (XmlAttribute attr in node.Attributes)
        {
          if (string.Compare(attr.Name, "Type", true) == 0)
          {
            string tmpType = attr.Value.Trim();
            _type = HolidayType.None;

            if (string.Compare(tmpType, "Fixed", true) == 0)
            {
              _type = HolidayType.Fixed;
            }
            else if (string.Compare(tmpType, "Flexible", true) == 0)
            {
              _type = HolidayType.Flexible;
            }
            else if (string.Compare(tmpType, "SingleDay", true) == 0)
            {
              _type = HolidayType.SingleDay;
            }

          } /* if (string.Compare(attr.Name, "Type", true) == 0) */
        } /* foreach (XmlAttribute attr in node.Attributes) */
      }

      if (node.HasChildNodes)
      {
        foreach (XmlNode child in node.ChildNodes)
        {
          // When there are several DisplayName or Date children, the last one wins.
          if (string.Compare(child.Name, "DisplayName", true) == 0)
          {
            _name = child.InnerText;
          }
          else if (string.Compare(child.Name, "Date", true) == 0)
          {
            _dateDefinition = child.InnerText;

            // An empty Date makes the holiday unusable, so it drops to None whatever Type said.
            if (_dateDefinition.Length <= 0)
            {
              _type = HolidayType.None;
            }
            else if ((_type == HolidayType.Fixed) && (!_dateDefinition.EndsWith(".")))
            {
              // A Fixed definition such as D.M becomes D.M. so that GetDate can append the year
              // directly and get D.M.YYYY.
              _dateDefinition += ".";
            }
          }
        }
      }

      // SingleDay text is parsed once here, using the current culture. If parsing fails the type
      // falls back to None, so the Date getter then throws.
      if (_type == HolidayType.SingleDay)
      {
        try
        {
          _date = DateTime.Parse(_dateDefinition);
        }
        catch (Exception)
        {
          _type = HolidayType.None;
        }
      }
    }
    /// <summary>
    /// Counts whole days since the reference day, so that day gives 0 and the next day gives 1.
    /// Earlier dates give negative numbers, and the int cast truncates any part of a day toward
    /// zero.
    /// </summary>
    protected int DateTime2EDate(DateTime date)
    {
      DateTime reference = new DateTime(1979, 12, 31);
      TimeSpan diff = date - reference;

      return (int)diff.TotalDays;
    }
    /// <summary>
    /// Returns Easter Sunday for the year, using the Gregorian rule for years after 1582 and the
    /// Julian rule otherwise. Both branches end with a month (n or f) and a zero-based day (p or
    /// g), hence the + 1.
    /// </summary>
    protected DateTime GetEasterDate(int year)
    {
      int a, b, c, d, e, f, g;

      if (year > 1582)
      {
        // gregorianische Osterdatumsberechnung
        a = year % 19;
        b = year / 100;
        c = year % 100;
        d = b / 4;
        e = b % 4;
        f = (b + 8) / 25;
        g = (b - f + 1) / 3;
        int h = (19 * a + b - d - g + 15) % 30;
        int i = c / 4;
        int k = c % 4;
        int l = (32 + 2 * e + 2 * i - h - k) % 7;
        int m = (a + 11 * h + 22 * l) / 451;
        int n = (h + l - 7 * m + 114) / 31;
        int p = (h + l - 7 * m + 114) % 31;

        return new DateTime(year, n, p + 1);
      }
      // julianische Osterdatumsberechnung
      a = year % 4;
      b = year % 7;
      c = year % 19;
      d = (19 * c + 15) % 30;
      e = (2 * a + 4 * b - d + 34) % 7;
      f = (d + e + 114) / 31;
      g = (d + e + 114) % 31;
      return new DateTime(year, f, g + 1);
    }

    #region IHoliday Members

    /// <summary>
    /// Returns the holiday's day number for the given year. It returns 0 when the type is None or
    /// SingleDay, or when the definition cannot be turned into a date, since parse errors are
    /// swallowed. That 0 is also the day number of the reference day itself.
    /// </summary>
    public int GetDate(int year)
    {
      int result = 0;
      if (_type == HolidayType.Fixed)
      {
        // Date properly formated ?
        try
        {
          // DateTime.Parse uses the current culture, so the D.M.YYYY text only parses where that
          // order is accepted.
          DateTime tmpDate = DateTime.Parse(_dateDefinition + year.ToString());
          result = DateTime2EDate(tmpDate);
        }
        catch (Exception)
        {
          // ignore
        }
      }
      if (_type == HolidayType.Flexible)
      {
        // Date properly formated ?
        try
        {
          // Spaces are removed first, so EASTER + 1 and EASTER+1 are treated alike; the match is
          // case-sensitive.
          string tmpDef = _dateDefinition.Trim();
          tmpDef = tmpDef.Replace(" ", "");
          System.Text.RegularExpressions.Regex exp;
          exp = new System.Text.RegularExpressions.Regex("EASTER[+-]\\d", System.Text.RegularExpressions.RegexOptions.Compiled);
          if (exp.Match(tmpDef).Success)
          {
            // Substring(6) skips the six letters of EASTER and parses the signed rest, so EASTER-2
            // gives -2 and moves Easter back two days. Anything that is not a signed number after
            // those letters makes the parse fail, and the result stays 0.
            DateTime tmpDate = GetEasterDate(year).AddDays(double.Parse(tmpDef.Substring(6)));
            result = DateTime2EDate(tmpDate);
          }
        }
        catch (Exception)
        {
          // ignore
        }
      }
      return result;
    }

    public string Name
    {
      get { return _name; }
    }
    public HolidayType Type
    {
      get { return _type; }
    }
    /// <summary>
    /// Valid only for SingleDay. Every other type throws, including a SingleDay that a failed parse
    /// turned into None.
    /// </summary>
    public int Date
    {
      get 
      {
        if (_type != HolidayType.SingleDay)
        {
          // Date only set for HolidayType.SingleDay
          throw new Exception("Invalid operation for this holiday type.");
        }

        return DateTime2EDate(_date);
      }
    }
    #endregion
  }
}
