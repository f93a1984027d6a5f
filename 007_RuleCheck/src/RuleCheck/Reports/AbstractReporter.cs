/*
 * Base for report writers: holds the shared ReportContent; subclasses implement CreateReport.
 */
using RuleCheck.Model;

namespace RuleCheck.Reports;

internal abstract class AbstractReporter
{
    public ReportContent Content { get; }

    public AbstractReporter(ReportContent content)
    {
        Content = content;
    }

    public abstract void CreateReport();
}
