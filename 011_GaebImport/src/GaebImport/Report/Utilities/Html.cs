using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace GaebImport.Report.Utilities
{
    /// <summary>
    /// Builds the HTML elements of the quantity report. Text arguments are inserted as given, so
    /// callers encode them first.
    /// </summary>
    public static class Html
    {
        public static IHtmlContent Hr => new HtmlString("<hr/>");

        /// <summary>
        /// A paragraph with the given text in the given colour, font weight and size (px).
        /// </summary>
        public static IHtmlContent P(string text, string color, string fontWeight, string fontSize)
        {
            var p = new TagBuilder("p");
            p.Attributes["style"] = $"color:{color};font-weight:{fontWeight};font-size:{fontSize}px;";
            p.InnerHtml.AppendHtml(text);
            return p;
        }

        /// <summary>
        /// An empty paragraph with the given style, e.g. "page-break-after:always;".
        /// </summary>
        public static IHtmlContent P(string style)
        {
            var p = new TagBuilder("p");
            p.Attributes["style"] = style;
            return p;
        }

        public static IHtmlContent P(IHtmlContent content)
        {
            var p = new TagBuilder("p");
            p.InnerHtml.AppendHtml(content);
            return p;
        }

        public static IHtmlContent Div(IHtmlContent content, string style)
        {
            var div = new TagBuilder("div");
            if (!string.IsNullOrEmpty(style)) div.Attributes["style"] = style;
            div.InnerHtml.AppendHtml(content);
            return div;
        }

        public static IHtmlContent Table(params IHtmlContent[] rows) => Table("", rows);

        /// <summary>
        /// A table with the given style; the rows follow in order.
        /// </summary>
        public static IHtmlContent Table(string style, params IHtmlContent[] rows)
        {
            var table = new TagBuilder("table");
            if (!string.IsNullOrEmpty(style)) table.Attributes["style"] = style;
            foreach (var row in rows) table.InnerHtml.AppendHtml(row);
            return table;
        }

        /// <summary>
        /// A table with solid cell borders (the header's information table).
        /// </summary>
        public static IHtmlContent TableWithStyle(string style, params IHtmlContent[] rows)
            => Table("border:1px solid black;" + style, rows);

        public static IHtmlContent Thead(IHtmlContent row)
        {
            var thead = new TagBuilder("thead");
            thead.InnerHtml.AppendHtml(row);
            return thead;
        }

        /// <summary>
        /// A row with the given background colour ("" for none).
        /// </summary>
        public static IHtmlContent Tr(string backgroundColor, params IHtmlContent[] cells)
        {
            var tr = new TagBuilder("tr");
            if (!string.IsNullOrEmpty(backgroundColor)) tr.Attributes["style"] = $"background-color:{backgroundColor};";
            foreach (var cell in cells) tr.InnerHtml.AppendHtml(cell);
            return tr;
        }

        public static IHtmlContent Th(string text, string align, string width, int colSpan, int rowSpan, int fontSize)
            => Th(new HtmlString(text), align, width, colSpan, rowSpan, fontSize);

        /// <summary>
        /// A header cell; a font size of 0 keeps the inherited size.
        /// </summary>
        public static IHtmlContent Th(IHtmlContent content, string align, string width, int colSpan, int rowSpan, int fontSize = 0)
        {
            var th = new TagBuilder("th");
            th.Attributes["colspan"] = colSpan.ToString();
            th.Attributes["rowspan"] = rowSpan.ToString();
            th.Attributes["style"] = $"text-align:{align};" + (string.IsNullOrEmpty(width) ? "" : $"width:{width}px;") + (fontSize > 0 ? $"font-size:{fontSize}px;" : "");
            th.InnerHtml.AppendHtml(content);
            return th;
        }

        /// <summary>
        /// A data cell of the given width (px, "0" for automatic), border width and style, alignment
        /// and font size.
        /// </summary>
        public static IHtmlContent Td(string text, string width, int borderWidth, string borderStyle, string align, int fontSize)
        {
            var td = new TagBuilder("td");
            td.Attributes["style"] = CellStyle(width, borderWidth, borderStyle, align) + $"font-size:{fontSize}px;";
            td.InnerHtml.AppendHtml(text);
            return td;
        }

        /// <summary>
        /// A bordered data cell of the header's information table.
        /// </summary>
        public static IHtmlContent Tdb(string text, string width, int borderWidth, string borderStyle, string align)
        {
            var td = new TagBuilder("td");
            td.Attributes["style"] = CellStyle(width, borderWidth, borderStyle, align) + "font-weight:bold;";
            td.InnerHtml.AppendHtml(text);
            return td;
        }

        private static string CellStyle(string width, int borderWidth, string borderStyle, string align)
            => (width == "0" || string.IsNullOrEmpty(width) ? "" : $"width:{width}px;")
               + (string.IsNullOrEmpty(borderStyle) ? "" : $"border:{borderWidth}px {borderStyle} black;")
               + $"text-align:{align};";
    }
}
