// Stand-in for the closed GAEB toolbox (GaebToolBox330): a GAEB DA XML document (X81-X90) read into
// nodes (project info, bill-of-quantities bodies, categories, items, their texts). Only the members GaebImport
// calls. The toolbox is licensed by serial number; this stand-in holds no licence, so it accepts no serial:
// gRead refuses to read and reports an invalid serial number.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GaebToolBox330
{
    /// <summary>A node of the document; its child nodes in document order.</summary>
    public class GX_Node
    {
        internal XElement Element;

        internal GX_Node(XElement element) { Element = element; }

        public List<GX_Node> gNodes { get; } = new List<GX_Node>();

        internal XElement Child(string name) => Element?.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        /// <summary>Plain text of the node: its text content, paragraphs joined by line breaks.</summary>
        public string gText => Element == null ? null
            : string.Join("\n", Element.DescendantsAndSelf().Where(e => e.Name.LocalName == "p" || !e.HasElements)
                .Where(e => e.Name.LocalName == "p" || e.Ancestors().All(a => a.Name.LocalName != "p"))
                .Select(e => e.Value.Trim()).Where(t => t.Length > 0));
    }

    public class GX_GAEB : GX_Node
    {
        private string _serialNumber;

        public GX_GAEB() : base(null) { }

        public GX_PrjInfo PrjInfo { get; set; }
        public GX_Award Award { get; set; }

        /// <summary>The last error of gRead.</summary>
        public string gErrorText { get; private set; }

        public void gSetSerialNumber(string serialNumber) => _serialNumber = serialNumber;

        /// <summary>
        /// Reads a GAEB DA XML file into this document; false when it cannot be read. The serial number is
        /// checked first: this stand-in knows no licensed serial, so it refuses every one.
        /// </summary>
        public bool gRead(string fileName)
        {
            if (!IsLicensed(_serialNumber))
            {
                gErrorText = "Invalid serial number: " + _serialNumber;
                return false;
            }
            try
            {
                var root = XDocument.Load(fileName).Root;
                Element = root;
                var prjInfo = Child("PrjInfo");
                PrjInfo = new GX_PrjInfo(prjInfo);
                var award = Child("Award");
                Award = award == null ? null : new GX_Award(award);
                return true;
            }
            catch (System.Exception ex)
            {
                gErrorText = ex.Message;
                return false;
            }
        }

        /// <summary>No licence is held here, so no serial number is valid.</summary>
        private static bool IsLicensed(string serialNumber) => false;
    }

    public class GX_PrjInfo : GX_Node
    {
        public GX_PrjInfo() : base(null) { }
        internal GX_PrjInfo(XElement element) : base(element) { NamePrj = Child("NamePrj")?.Value; }
        public string NamePrj { get; set; }
    }

    public class GX_Award : GX_Node
    {
        public GX_Award() : base(null) { }
        internal GX_Award(XElement element) : base(element)
        {
            var boq = Child("BoQ");
            if (boq != null) BoQ = new GX_BoQ(boq);
        }
        public GX_BoQ BoQ { get; set; }
    }

    public class GX_BoQ : GX_Node
    {
        public GX_BoQ() : base(null) { }
        internal GX_BoQ(XElement element) : base(element)
        {
            var body = Child("BoQBody");
            if (body != null) BoQBody = new GX_BoQBody(body);
            var name = Child("BoQInfo")?.Elements().FirstOrDefault(e => e.Name.LocalName == "Name");
            Name = name?.Value;
        }
        public string Name { get; set; }
        public GX_BoQBody BoQBody { get; set; }
    }

    /// <summary>A body: categories as child nodes, or an item list.</summary>
    public class GX_BoQBody : GX_Node
    {
        public GX_BoQBody() : base(null) { }
        internal GX_BoQBody(XElement element) : base(element)
        {
            foreach (var ctgy in element.Elements().Where(e => e.Name.LocalName == "BoQCtgy"))
                gNodes.Add(new GX_BoQCtgy(ctgy));
            var itemlist = Child("Itemlist");
            if (itemlist != null) Itemlist = new GX_Itemlist(itemlist);
        }
        public GX_Itemlist Itemlist { get; set; }
    }

    public class GX_Itemlist : GX_Node
    {
        public GX_Itemlist() : base(null) { }
        internal GX_Itemlist(XElement element) : base(element)
        {
            foreach (var item in element.Elements().Where(e => e.Name.LocalName == "Item"))
                gNodes.Add(new GX_Item(item));
        }
    }

    public class GX_BoQCtgy : GX_Node
    {
        public GX_BoQCtgy() : base(null) { }
        internal GX_BoQCtgy(XElement element) : base(element)
        {
            RNoPart = (string)element.Attribute("RNoPart");
            var label = Child("LblTx");
            if (label != null) LblTx = new GX_Text(label);
            var body = Child("BoQBody");
            if (body != null) BoQBody = new GX_BoQBody(body);
        }
        public string RNoPart { get; set; }
        public GX_Text LblTx { get; set; }
        public GX_BoQBody BoQBody { get; set; }
    }

    public class GX_Item : GX_Node
    {
        public GX_Item() : base(null) { }
        internal GX_Item(XElement element) : base(element)
        {
            RNoPart = (string)element.Attribute("RNoPart");
            ID = (string)element.Attribute("ID");
            Qty = Child("Qty")?.Value;
            QU = Child("QU")?.Value;
            var description = Child("Description");
            if (description != null) Description = new GX_Description(description);
        }
        public string ID { get; set; }
        public string RNoPart { get; set; }
        public string Qty { get; set; }
        public string QU { get; set; }
        public GX_Description Description { get; set; }
    }

    public class GX_Description : GX_Node
    {
        public GX_Description() : base(null) { }
        internal GX_Description(XElement element) : base(element)
        {
            var complete = Child("CompleteText");
            if (complete != null) CompleteText = new GX_CompleteText(complete);
            var outline = Child("OutlineText");
            if (outline != null) OutlineText = new GX_OutlineText(outline);
        }
        public GX_CompleteText CompleteText { get; set; }
        public GX_OutlineText OutlineText { get; set; }
    }

    public class GX_CompleteText : GX_Node
    {
        public GX_CompleteText() : base(null) { }
        internal GX_CompleteText(XElement element) : base(element)
        {
            var detail = Child("DetailTxt");
            if (detail != null) DetailTxt = new GX_Text(detail);
            var outline = Child("OutlineText");
            if (outline != null) OutlineText = new GX_OutlineText(outline);
        }
        public GX_Text DetailTxt { get; set; }
        public GX_OutlineText OutlineText { get; set; }
    }

    public class GX_OutlineText : GX_Node
    {
        public GX_OutlineText() : base(null) { }
        internal GX_OutlineText(XElement element) : base(element)
        {
            var outline = Child("OutlTxt");
            if (outline != null) OutlTxt = new GX_Text(outline);
        }
        public GX_Text OutlTxt { get; set; }
    }

    /// <summary>A formatted text; gText is its plain text.</summary>
    public class GX_Text : GX_Node
    {
        public GX_Text() : base(null) { }
        internal GX_Text(XElement element) : base(element) { }
    }
}
