/*
 * Turns a list of imported GAEB projects into one HTML report of geometry tables and position
 * totals, writes it to the file given at construction and opens it with the system's default
 * program. CreateReport drives the whole run: it asks toReport for the body content, asks Header
 * for the style block, wraps both in an html element and writes the result in UTF-8. toReport
 * walks every project's positions once for each kind of geometry. For each page it produces, it
 * calls AddHeaderContent with a running page counter that only it increments. The output file path
 * is the only state kept between calls; it is both the write target and the source of the file
 * name shown in each page header.
 */
using GaebImport.ReportHelper.Model;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using HtmlUtilities = GaebImport.Report.Utilities.Html;

namespace GaebImport.Report
{
    /// <summary>
    /// Reporter that renders the projects held by AbstractReporter as HTML. The Projects sequence
    /// it reads is handed to the base constructor, so the order of projects and positions there is
    /// the order of pages in the output.
    /// </summary>
    class HtmlReporter : AbstractReporter
    {
        /// <summary>
        /// Target of the report. CreateReport overwrites this file, and AddHeaderContent derives
        /// the file name printed on every page from it, so both refer to the same path.
        /// </summary>
        private readonly FileInfo FILEINFO;

        /// <summary>
        /// Passes both arguments on to the base class, which supplies Projects, and keeps its own
        /// copy of the path for writing and for the page headers.
        /// </summary>
        public HtmlReporter(FileInfo filePath,IEnumerable<GaebProject> _projects) : base(filePath,_projects) 
        {
            this.FILEINFO = filePath;
        }

        /// <summary>
        /// Builds the full document in memory first and only then opens the file, so an exception
        /// while building happens before anything is written. Exceptions from building, writing and
        /// opening are all caught below.
        /// </summary>
        public override void CreateReport()
        {
            try
            {
                // The three elements are built separately and nested afterwards; html receives
                // head and then body, whatever order they are filled in.
                var Doc = new TagBuilder("html");
                var Head = new TagBuilder("head");
                var Body = new TagBuilder("body");

                // The body is filled first because toReport does all the work. Header only adds a
                // fixed style block, so swapping these two calls does not change the output.
                Body.InnerHtml.AppendHtml(toReport());
                Header(Head);

                Doc.InnerHtml.AppendHtml(Head);
                Doc.InnerHtml.AppendHtml(Body);
                
               // The second argument is false, so an existing file at the same path is replaced
               // rather than appended to. The using block flushes and closes the file before the
               // shell is asked to open it below.
               using(var writer = new StreamWriter(FILEINFO.FullName,false,Encoding.UTF8)) 
                {
                    // Content added through AppendHtml is written as it stands, not run through
                    // HtmlEncoder.Default. That is why every data string in toReport is passed
                    // through WebUtility.HtmlEncode before it is appended.
                    Doc.WriteTo(writer, HtmlEncoder.Default);
                }
                // UseShellExecute is needed to open a document path rather than an executable. The
                // file opens in whatever program the system associates with its extension.
                Process.Start(new ProcessStartInfo(FILEINFO.FullName) 
                { 
                    UseShellExecute = true
                
                });
            }
            catch (Exception ex)
            {

                // Every exception from building, writing or launching lands here and is shown as a
                // message box with only its message. It is not rethrown, so callers cannot tell
                // that the report failed. If only the launch failed, the file has already been
                // written.
                System.Windows.MessageBox.Show(ex.Message, "CreateReport: Fehler beim Erstellen des Berichts", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds every report page into one builder and wraps it in a single div. The sections run
        /// in a fixed order for each project: lines, points, hatches, pipe networks with
        /// structures, pressure pipe networks with fittings, and solids. Each section loops over
        /// all positions again. A position with both lines and points therefore appears on two
        /// pages, one in each section, not on one combined page.
        /// </summary>
        private IHtmlContent toReport()
        {
            HtmlContentBuilder result = new HtmlContentBuilder();
            
            // Page number shown in each header. It starts at 1 and is shared by all projects, so
            // numbering continues across projects instead of restarting. Example: project A yields
            // two line pages and one point page, numbered 1, 2 and 3; project B's first page is
            // then number 4.
            int pagecount = 1;
            // Projects are rendered one after another in enumeration order, each running through
            // all sections before the next project starts.
            foreach (var project in this.Projects)
            {
                // A project without positions contributes nothing, not even a header page.
                if (project.Positions.Count != 0)
                {
                    #region Lines
                    // Lines section: one page for each position that has at least one line.
                    foreach (var pos in project.Positions)
                    {
                        // Positions without lines are skipped here, so they use no page number.
                        if(pos.Lines.Count != 0)
                        {
                            // Each page starts with the shared header table, stamped with the
                            // current counter. The counter is increased only after the page's
                            // closing elements.
                            AddHeaderContent(pagecount, result, project.Name);                          

                            // The title ends with a metre unit marker. The point section's title
                            // below is built the same way but has no unit.
                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            // Position properties come from imported data and may contain markup
                            // characters, so they are encoded before AppendHtml writes them raw.
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));

                            foreach (var line in pos.Lines)
                            {
                                // Each entry of ContentToAdd becomes its own captioned table. A
                                // line with three entries yields three tables with the same
                                // caption.
                                foreach (var geo in line.ContentToAdd)
                                {                                  

                                    // A fresh rows list is created for every entry, so each table
                                    // starts with its own header row. The six headings must stay
                                    // in step with the six cells added for each segment below.
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Radius[m]", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Strecke[m]", "right", "", 1, 1, 14)
                                        ))
                                    };
                                    // The caption goes in before the table because the table is
                                    // appended only after all segment rows are collected.
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(line.Type + ":" + line.ItemID), "black", "550", "16"));
                                    // One table row per segment. An entry with no segments still
                                    // produces a table that holds only the header row.
                                    foreach (var content in geo.SegmentInformation) 
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "","left",12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode( content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Radius), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    // The last column of each row comes from GetLength on the
                                    // segment. The position total below is taken from the position
                                    // itself, not summed from these cells.
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }

                            // Two-cell summary table: a label with the position number, and the
                            // value of GetTotalLineLenth turned into text with ToString.
                            var rows_1 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m ]"),"200",1,"","left",12), HtmlUtilities.Td(WebUtility.HtmlEncode(pos.GetTotalLineLenth().ToString()), "100", 1, "", "right", 12))
                            };
                                
                            // The summary table is followed by a rule and the page-break
                            // paragraph, the same closing sequence every section uses before the
                            // counter is increased.
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_1.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            // Increased once per page and only inside the count check, so skipped
                            // positions leave no gaps in the numbering.
                            pagecount++;
                        }                        
                    }

                    #endregion
                    #region Points
                    
                    // Points section: same layout as the lines section, but the last two columns
                    // show the segment's PointDescription and GetLength under different headings.
                    foreach (var pos in project.Positions)
                    {
                        if (pos.Points.Count != 0)
                        {
                            AddHeaderContent(pagecount, result, project.Name);

                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText;
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));

                            foreach (var point in pos.Points)
                            {
                                foreach (var geo in point.ContentToAdd)
                                {
                                    // The fifth column shows PointDescription, and its cell passes
                                    // 11 where the other cells pass 12.
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Beschreibung", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Stück", "right", "", 1, 1, 14)                                       
                                        ))
                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(point.Type + ":" + point.ItemID), "black", "550", "16"));                                   
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointDescription), "100", 1, "", "left", 11),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                   
                                }
                            }
                            
                            // The points summary uses GetTotalPoints, and its label carries no
                            // unit marker.
                            var rows_3 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition), "100", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode(pos.GetTotalPoints().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_3.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;
                        }
                    }
                    
                    #endregion
                    #region Hatches
                    // Hatches section: same page layout and columns as the lines section, closed
                    // by the total from GetTotalHatchArea.
                    foreach (var pos in project.Positions)
                    {
                        if (pos.Hatches.Count != 0)
                        {
                            AddHeaderContent(pagecount, result, project.Name);

                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));

                            foreach (var hatch in pos.Hatches)
                            {
                                foreach (var geo in hatch.ContentToAdd)
                                {

                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Radius[m]", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Strecke[m]", "right", "", 1, 1, 14)
                                        ))
                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(hatch.Type + ":" + hatch.ItemID), "black", "550", "16"));
                                   
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Radius), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }
                            // The label carries the metre marker like the lines section, while the
                            // value is the position's GetTotalHatchArea.
                            var rows_2 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m ]"), "200", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode( pos.GetTotalHatchArea().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_2.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;
                        }
                    }
                    #endregion
                    #region Pipenetworks                    
                    // Pipe networks section. Unlike the sections above, it has no count check.
                    // Every network of every position produces two pages, one for pipes and one
                    // for structures, even when its Pipes or Structures list is empty. Each of the
                    // two pages takes its own page number.
                    foreach (var pos in project.Positions)
                    {
                        // Example: a position with two networks yields four pages: pipes and then
                        // structures for the first network, followed by the same pair for the
                        // second.
                        foreach (var network in pos.Networks)
                        {
                            #region pipes
                            AddHeaderContent(pagecount, result, project.Name);

                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));
                            // The subtitle names the network so that pages for several networks
                            // under one position can be told apart.
                            var subtitle = "Netze : " + network.Name;
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(subtitle), "black", "550", "16"));
                            // Pipes are listed in network order. Each ContentToAdd entry of a pipe
                            // gets a table preceded by two captions.
                            foreach (var pipe in network.Pipes)
                            {
                                foreach (var geo in pipe.ContentToAdd)
                                {
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Breite[m]", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Strecke[m]", "right", "", 1, 1, 14)
                                        ))

                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(pipe.Type + ":" + pipe.ItemID), "black", "550", "16"));
                                    // Pipes print a second caption with their Description, which
                                    // lines, points, hatches and solids do not.
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(pipe.Description), "black", "550", "16"));
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Radius), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }                              
                            }
                            // GetTotalPipeLength is called on the position with no network
                            // argument, so the value on each network's page comes from the
                            // position as a whole.
                            var rows_3 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m ]"), "200", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode(pos.GetTotalPipeLength().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_3.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;
                            #endregion

                            #region structures
                            // Structures page for the same network, with its own header and page
                            // number. The title and subtitle variables from the pipes page are
                            // reused.
                            AddHeaderContent(pagecount, result, project.Name);

                            title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));

                            subtitle = "Netze : " + network.Name;
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(subtitle), "black", "550", "16"));
                            foreach (var structure in network.Structures)
                            {
                                foreach (var geo in structure.ContentToAdd)
                                {
                                    // Six headings again. The rows below fill them with the same
                                    // six segment values as the pipe rows, Radius and GetLength,
                                    // so only the headings differ.
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Innere Höhe[m]", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Breite[m]", "right", "", 1, 1, 14)
                                        
                                        ))
                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(structure.Type + ":" + structure.ItemID), "black", "550", "16"));
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(structure.Description), "black", "550", "16"));
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Radius), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            )); 
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }

                            // The summary value here is the position's
                            // GetTotalStructureDiameterOrWidth.
                            var rows_2 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m ]"), "200", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode(pos.GetTotalStructureDiameterOrWidth().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_2.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr); 
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;

                            #endregion                           
                        }
                    }                    
                    #endregion
                    #region PressurePipeNetworks
                    // Pressure pipe networks section, built like the pipe networks section. It has
                    // no count check, and each network yields a pressure pipe page and a fitting
                    // page.
                    foreach (var pos in project.Positions)
                    {
                        foreach (var network in pos.PressurePipeNetworks)
                        {                            
                            AddHeaderContent(pagecount, result, project.Name);

                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));
                            var subtitle = "Netze : " + network.Name;
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(subtitle), "black", "550", "16"));
                            // Each ContentToAdd entry of a pressure pipe gets a Type:ItemID
                            // caption, a Description caption and its own table, as plain pipes do.
                            foreach (var pipe in network.PressurePipes)
                            {
                                foreach (var geo in pipe.ContentToAdd)
                                {
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Breite[m]", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Strecke[m]", "right", "", 1, 1, 14)
                                        ))

                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(pipe.Type + ":" + pipe.ItemID), "black", "550", "16"));
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(pipe.Description), "black", "550", "16"));
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Radius), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }
                            // The total comes from GetTotalPressurePipeLength on the position,
                            // independent of which network the page is for.
                            var rows_3 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m ]"), "200", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode(pos.GetTotalPressurePipeLength().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_3.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;

                            #region fitting

                            // Fittings page for the same network, with its own header and page
                            // number.
                            AddHeaderContent(pagecount, result, project.Name);

                            title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));
                            subtitle = "Netze : " + network.Name;
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(subtitle), "black", "550", "16"));
                            foreach (var fit in network.Fittings)
                            {
                                foreach (var geo in fit.ContentToAdd)
                                {
                                    // Only four headings, matching the four cells per row below.
                                    // Fittings show the point number and coordinates but no width
                                    // or length column.
                                    var rows = new List<IHtmlContent>()
                                    {
                                        HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                        HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                        HtmlUtilities.Th("Höhe", "right", "", 1, 1, 14)
                                        ))

                                    };
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(fit.Type + ":" + fit.ItemID), "black", "550", "16"));
                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(fit.Description), "black", "550", "16"));
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        // The last coordinate cell is right-aligned here, because
                                        // it closes the row in place of the length column used
                                        // elsewhere.
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "right", 12)));

                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }
                            // Fitting pages have no summary table; they end directly with the rule
                            // and the page-break paragraph.
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;
                            #endregion
                        }
                    }                    
                    #endregion
                    #region Solids
                    // Solids section, the last for each project. Pages are built only for
                    // positions that hold at least one solid.
                    foreach (var pos in project.Positions)
                    {
                        if (pos.Solids.Count != 0)
                        {
                            AddHeaderContent(pagecount, result, project.Name);

                            // The title carries a cubic-metre marker instead of the metre marker
                            // used in the other sections.
                            var title = "Position : " + pos.Properties.ItemPosition + " - " + pos.Properties.ItemOutLineText + "[ m³ ]";
                            result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(title), "black", "550", "18"));

                            foreach (var solid in pos.Solids)
                            {
                                foreach (var geo in solid.ContentToAdd)
                                {
                                    var rows = new List<IHtmlContent>()
                                    {

                                            HtmlUtilities.Thead(HtmlUtilities.Tr("",
                                            HtmlUtilities.Th("Punkt:", "left", "", 1, 1, 14),
                                            HtmlUtilities.Th("Rechts", "left", "", 1, 1, 14),
                                            HtmlUtilities.Th("Hoch", "left", "", 1, 1, 14),
                                            HtmlUtilities.Th("Höhe", "left", "", 1, 1, 14),
                                            HtmlUtilities.Th("Beschreibung", "left", "", 1, 1, 14),
                                            HtmlUtilities.Th("Volumen", "right", "", 1, 1, 14)
                                            ))

                                    };

                                    result.AppendHtml(HtmlUtilities.P(WebUtility.HtmlEncode(solid.Type + ":" + solid.ItemID), "black", "550", "16"));
                                    foreach (var content in geo.SegmentInformation)
                                    {
                                        rows.Add(HtmlUtilities.Tr("",
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointNumber), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.X), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Y), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.Z), "100", 1, "", "left", 12),
                                            HtmlUtilities.Td(WebUtility.HtmlEncode(content.PointDescription), "100", 1, "", "left", 11),
                                            HtmlUtilities.Td( WebUtility.HtmlEncode(content.GetLength()), "100", 1, "", "right", 12)
                                            ));
                                    }
                                    result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
                                }
                            }
                            
                            // The summary value comes from the position's GetTotalVolume, and the
                            // label repeats the cubic-metre marker.
                            var rows_2 = new List<IHtmlContent>()
                            {
                                HtmlUtilities.Tr("", HtmlUtilities.Td(WebUtility.HtmlEncode("Gesamtsumme Position:" + pos.Properties.ItemPosition + "[ m³ ]"), "100", 1, "", "left", 12), HtmlUtilities.Td(WebUtility.HtmlEncode( pos.GetTotalVolume().ToString()), "100", 1, "", "right", 12))
                            };
                            result.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table("", rows_2.ToArray())));
                            result.AppendHtml(HtmlUtilities.Hr);
                            result.AppendHtml(HtmlUtilities.P("page-break-after:always;"));
                            pagecount++;
                        }
                    }
                    #endregion
                }
            }
            
            // All pages of all projects end up in one div. With no projects, or none with content,
            // the div is empty and the body holds nothing else.
            return HtmlUtilities.Div(result,"");
        }
        
        /// <summary>
        /// Adds a fixed style block to the head element. It does not depend on the projects, so it
        /// can be called before or after toReport.
        /// </summary>
        public void Header(TagBuilder Head)
        {
            // The style text goes in raw through AppendHtml, so it reaches the file as a working
            // style element rather than encoded text. Tables are set to full width with collapsed
            // borders.
            Head.InnerHtml.AppendHtml(@"<style>
                table {
                    width: 100%;
                    border-collapse: collapse;
                }
                .align-right {
                    text-align: right;
                }
            </style>");
        }

        /// <summary>
        /// Appends the header for one page to the given builder. It is an outer table whose first
        /// row holds the title and page number, and whose second row nests a small table of file
        /// name, project name and date. Callers pass the counter before increasing it.
        /// </summary>
        public void AddHeaderContent(int pagecount, HtmlContentBuilder Content, string ProjectName)
        {

            // Three label and value rows. The first value is the output file's name with its
            // extension replaced by .dwg; a report path ending in Plan.html shows as Plan.dwg. The
            // date is read from the clock on each call and formatted as two-digit day and month
            // and four-digit year, separated by dots.
            var Rows_1 = new List<IHtmlContent>{

                HtmlUtilities.Tr("",
                HtmlUtilities.Tdb(WebUtility.HtmlEncode( "Civil Projekt:"), "120", 1, "solid", "left"),
                HtmlUtilities.Tdb(WebUtility.HtmlEncode(Path.ChangeExtension(Path.GetFileNameWithoutExtension(FILEINFO.FullName),".dwg")), "0", 1, "solid", "left")),

                HtmlUtilities.Tr("",
                HtmlUtilities.Tdb(WebUtility.HtmlEncode("GAEB Projekt:"), "120", 1, "solid", "left"),
                HtmlUtilities.Tdb(WebUtility.HtmlEncode(ProjectName), "0", 1, "solid", "left")),

                HtmlUtilities.Tr("",
                HtmlUtilities.Tdb(WebUtility.HtmlEncode("Datum:"), "120", 1, "solid", "left"),
                HtmlUtilities.Tdb(WebUtility.HtmlEncode(DateTime.Now.ToString("dd.MM.yyyy")), "0", 1, "solid", "left"))
            };

            // The nested table is built with TableWithStyle, while the outer header table and the
            // section tables use Table.
            var tableStyle_1 = HtmlUtilities.TableWithStyle("", Rows_1.ToArray());


            // Both outer rows pass #D3D3D3 as their first argument. The first row holds the title
            // and the page label; a pagecount of 4 gives "Nummer: 4".
            var rows = new List<IHtmlContent>()
            {
                

                HtmlUtilities.Tr("#D3D3D3",
                HtmlUtilities.Th("Mengen aus digitalem Aufmaß", "left", "", 1, 1, 20),
                HtmlUtilities.Th("Nummer: "+ pagecount.ToString() , "center", "", 1, 1, 14)),

                HtmlUtilities.Tr("#D3D3D3",
                HtmlUtilities.Th(tableStyle_1,"left","",1,3),
                HtmlUtilities.Th("","left","",1,3,14))
            };

            

            // The header table and its rule are appended before the caller adds the position
            // title. Every page therefore follows the same order: header, rule, title, tables,
            // summary where the section has one, rule, page break.
            Content.AppendHtml(HtmlUtilities.P(HtmlUtilities.Table(rows.ToArray())));
            Content.AppendHtml(HtmlUtilities.Hr);
        }
    }
}
