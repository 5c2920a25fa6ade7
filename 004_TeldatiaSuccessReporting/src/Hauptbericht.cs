/*
 * Strongly typed Crystal Reports class for the report resource Hauptbericht.rpt, built on
 * ReportClass. ResourceName always returns that fixed name, and the five Section properties give
 * named access to the report definition's sections by position.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.ComponentModel;

namespace Teldatia.Success.Reporting
{
    public class Hauptbericht : ReportClass
    {
        public Hauptbericht()
        {
        }
        
        public override string ResourceName
        {
            get
            {
                return "Hauptbericht.rpt";
            }
            // Assigned values are discarded, so the resource name cannot be changed at run time.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer code serialization, so this is only read
        /// at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ReportHeaderSection1
        {
            get
            {
                return this.ReportDefinition.Sections[0];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Section PageHeaderSection1
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Section DetailSection1
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Section ReportFooterSection1
        {
            get
            {
                // Position 3 is exposed as the report footer and position 4 as the page footer, so
                // the loaded .rpt file's section order must match.
                return this.ReportDefinition.Sections[3];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Section PageFooterSection1
        {
            get
            {
                return this.ReportDefinition.Sections[4];
            }
        }
    }
}
