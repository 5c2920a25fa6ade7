/*
 * Wraps a System.Data.DataSet for COM callers; ReportGenerator later unwraps it through
 * InnerDataSet to bind reports. Each read of Tables hands out a fresh DataTableCollectionObject,
 * and all of them share this same DataSet, so a change made through any of them is seen by the
 * others. ExportSchema writes the set's XML schema to a file, tracing and rethrowing any failure.
 */
using System;
using Teldatia.Common.Diagnostics;
using System.Runtime.InteropServices;

namespace Teldatia.Success.Reporting
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E181065D-0ED9-4a59-942F-ED0BEA2AB996")]
    public class DataSetObject : IDataSet
    {
        private System.Data.DataSet _dataSet;
        private string _name;

        #region Debugname

        /// <summary>
        /// Source name passed with every trace message from this class.
        /// </summary>
        private string _traceName = "DataSetObject";

        #endregion

        #region Konstruktoren


        internal DataSetObject(System.Data.DataSet dataSet, string name)
        {
            Tracing.TraceMessage("DataSetObject()", _traceName, TracingLevel.Methods);
            _dataSet = dataSet;
            _name = name;
        }

        #endregion

        #region IDataSet Member

        public void ExportSchema(string filename)
        {
            try
            {
                _dataSet.WriteXmlSchema(filename);
            }
            catch (Exception ex)
            {
                Tracing.TraceMessage("ExportSchema({0})",
                                     _traceName,
                                     TracingLevel.Error,
                                     filename);
                Tracing.TraceMessage("Fehler beim Erstellen des XML-Schemas: {0}",
                                     _traceName,
                                     TracingLevel.Error,
                                     ex.Message);
                // A bare throw keeps the original exception and its stack trace for the caller
                // after the two error traces.
                throw;
            }
        }

        internal System.Data.DataSet InnerDataSet
        {
            get { return _dataSet; }
        }

        public string Name
        {
            get { return _name; }
        }

        public IDataTableCollection Tables
        {
            get
            {
                DataTableCollectionObject dataTableCollection = new DataTableCollectionObject(_dataSet);
                return dataTableCollection;
            }
        }

        #endregion
    }
}
