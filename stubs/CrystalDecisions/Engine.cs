// Stand-in for the Crystal Reports engine (a renderer that no package registry serves): it reads
// its own plain XML template format and renders a report as plain text, with only the types and
// members that Teldatia.Success.Reporting calls.
//
// <Report><Area Kind="ReportHeader"><Section Name="ReportHeaderSection1"><Text Name="txtTitel">Kunden</Text>
// </Section></Area> ... <Area Kind="Detail"><Section Name="DetailSection1"><Subreport Name="Positionen">
// <Report>...</Report></Subreport></Section></Area> ... </Report>
//
// Area, Section, Text and Subreport take Suppress="true". ExportToDisk writes the format's name, then
// every part that is not suppressed in file order: a text object's text, after a detail section the
// rows of the document's data source (values separated by tabs), and a subreport rendered the same way.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        CrystalReport,
        RichText,
        WordForWindows,
        PortableDocFormat,
        HTML40,
        Excel
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public enum AreaSectionKind
    {
        ReportHeader,
        PageHeader,
        Detail,
        ReportFooter,
        PageFooter
    }

    public enum ReportObjectKind
    {
        TextObject,
        SubreportObject
    }

    public class ReportDocument
    {
        private ReportDefinition _reportDefinition;
        private DataSet _dataSource;

        public void Load(string filename)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filename);
            Load(xmlDoc.DocumentElement);
        }

        internal void Load(XmlElement report)
        {
            _reportDefinition = new ReportDefinition(report);
        }

        public ReportDefinition ReportDefinition
        {
            get { return _reportDefinition; }
        }

        /// <summary>
        /// This stub takes only a DataSet and just keeps it for Render, while Crystal's
        /// ReportDocument also takes other sources such as a DataTable.
        /// </summary>
        public void SetDataSource(DataSet dataSet)
        {
            _dataSource = dataSet;
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllText(fileName, formatType + Environment.NewLine + Render());
        }

        internal string Render()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Area area in _reportDefinition.Areas)
            {
                if (area.AreaFormat.EnableSuppress)
                    continue;
                foreach (Section section in area.Sections)
                {
                    if (section.SectionFormat.EnableSuppress)
                        continue;
                    foreach (ReportObject reportObject in section.ReportObjects)
                    {
                        if (reportObject.ObjectFormat.EnableSuppress)
                            continue;
                        if (reportObject is TextObject)
                            sb.AppendLine(((TextObject)reportObject).Text);
                        else
                            sb.Append(((SubreportObject)reportObject).OpenSubreport(reportObject.Name).Render());
                    }
                    if (area.Kind == AreaSectionKind.Detail && _dataSource != null)
                        foreach (DataTable table in _dataSource.Tables)
                            foreach (DataRow row in table.Rows)
                                sb.AppendLine(string.Join("\t", row.ItemArray));
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// A typed report whose template is embedded in the assembly of the derived class, under the
    /// derived class's namespace and ResourceName.
    /// </summary>
    public class ReportClass : ReportDocument
    {
        public ReportClass()
        {
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(GetType(), ResourceName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(stream);
                Load(xmlDoc.DocumentElement);
            }
        }

        public virtual string ResourceName { get; set; }
    }

    public class ReportDefinition
    {
        private List<Area> _areas = new List<Area>();
        private Sections _sections = new Sections();

        internal ReportDefinition(XmlElement report)
        {
            foreach (XmlElement element in report.SelectNodes("Area"))
            {
                Area area = new Area(element);
                _areas.Add(area);
                _sections.AddRange(area.Sections);
            }
        }

        public List<Area> Areas
        {
            get { return _areas; }
        }

        public Sections Sections
        {
            get { return _sections; }
        }
    }

    public class Format
    {
        public bool EnableSuppress { get; set; }

        internal Format(XmlElement element)
        {
            EnableSuppress = element.GetAttribute("Suppress") == "true";
        }
    }

    public class Area
    {
        internal Area(XmlElement element)
        {
            Kind = (AreaSectionKind)Enum.Parse(typeof(AreaSectionKind), element.GetAttribute("Kind"));
            AreaFormat = new Format(element);
            Sections = new Sections();
            foreach (XmlElement child in element.SelectNodes("Section"))
                Sections.Add(new Section(child));
        }

        public AreaSectionKind Kind { get; private set; }
        public Format AreaFormat { get; private set; }
        public Sections Sections { get; private set; }
    }

    public class Sections : List<Section>
    {
    }

    public class Section
    {
        internal Section(XmlElement element)
        {
            Name = element.GetAttribute("Name");
            SectionFormat = new Format(element);
            ReportObjects = new ReportObjects();
            foreach (XmlElement child in element.ChildNodes)
            {
                if (child.Name == "Text")
                    ReportObjects.Add(new TextObject(child));
                else if (child.Name == "Subreport")
                    ReportObjects.Add(new SubreportObject(child));
            }
        }

        public string Name { get; private set; }
        public Format SectionFormat { get; private set; }
        public ReportObjects ReportObjects { get; private set; }
    }

    public class ReportObjects : List<ReportObject>
    {
        /// <summary>
        /// The object of that name, or null.
        /// </summary>
        public ReportObject this[string name]
        {
            get { return Find(reportObject => reportObject.Name == name); }
        }
    }

    public abstract class ReportObject
    {
        internal ReportObject(XmlElement element, ReportObjectKind kind)
        {
            Name = element.GetAttribute("Name");
            Kind = kind;
            ObjectFormat = new Format(element);
        }

        public string Name { get; private set; }
        public ReportObjectKind Kind { get; private set; }
        public Format ObjectFormat { get; private set; }
        /// <summary>
        /// Width and Height are stored but never read in this stub, while in Crystal they set the
        /// object's size in the report.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class TextObject : ReportObject
    {
        internal TextObject(XmlElement element)
            : base(element, ReportObjectKind.TextObject)
        {
            Text = element.InnerText;
        }

        public string Text { get; set; }
        /// <summary>
        /// Render ignores Color in this stub, while Crystal draws the text in that colour.
        /// </summary>
        public Color Color { get; set; }
    }

    public class SubreportObject : ReportObject
    {
        private ReportDocument _subreport = new ReportDocument();

        internal SubreportObject(XmlElement element)
            : base(element, ReportObjectKind.SubreportObject)
        {
            _subreport.Load((XmlElement)element.SelectSingleNode("Report"));
        }

        public string SubreportName
        {
            get { return Name; }
        }

        /// <summary>
        /// This stub ignores the name and returns the subreport parsed for this object, whereas
        /// Crystal opens the subreport with that name.
        /// </summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            return _subreport;
        }
    }
}
