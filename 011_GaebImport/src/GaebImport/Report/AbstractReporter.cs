/*
 * Holds the output file path and the projects, both set by the constructor. Each concrete reporter
 * implements CreateReport to write them.
 */
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using System.IO;

namespace GaebImport.Report
{
    abstract class AbstractReporter
    {
        public FileInfo ReportPath { get; set; }
        public IEnumerable<GaebProject> Projects { get; set; }

        public AbstractReporter(FileInfo filePath, IEnumerable<GaebProject> _projects)
        {
            ReportPath = filePath;
            Projects = _projects;
        }

        public abstract void CreateReport();
    }
}
