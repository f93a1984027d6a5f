/*
 * Builds a GAEB XML bill of quantities from a drawing's priced BIM elements and saves it to a
 * file. Export is the only entry point: it stores the options, drawing and a fresh result in
 * fields, picks the XML namespace from the exchange phase, then builds the document top-down
 * through AddGaebInfo, AddProjectInfo and AddAward. AddAward drives AddBoqInfo and AddBoqBody,
 * which fetches costs, groups work items into categories and emits one item per aggregated work
 * item with its description text. Every element name goes through GetName, so the namespace must
 * be set before anything is built, and the per-call fields make one instance unsuitable for
 * concurrent exports.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using Fdata.Dbd.Classification;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AWU = ZENRETIA.ForAutoCAD.AutoCADApi.Windows.UX;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebExportService
    {
        public const string GaebVersion = "3.2";
        public const string GaebVersionDate = "2013-10";

        /// <summary>
        /// Set by Export from the phase, either DA81 or DA82; GetName prefixes every element with
        /// it, so it must be assigned before any element is created.
        /// </summary>
        private XNamespace _gaebNamespace;

        /// <summary>
        /// These fields and _exportResult hold the state of the current Export call and are
        /// overwritten by the next call.
        /// </summary>
        private string _projectName;
        private GaebExportOptions _gaebExportOptions;
        private Document _dwg;

        /// <summary>
        /// The order matters: the two fields below take the DIN 276 catalog from index 0 and the
        /// DINSPEC 91350 catalog from index 1.
        /// </summary>
        private static readonly GaebCatalog[] _Catalogs = new[]
        {
            new GaebCatalog("idDIN276_2008_12", "cost group DIN 276-1 2008-12", "DIN276_1_2008-12"),
            new GaebCatalog("DINSPEC91350_QtyLink", "miscellaneous", "DINSPEC91350_QtyLink"),
            new GaebCatalog("idElementName", "miscellaneous", "ElementName"),
            new GaebCatalog("idSubElementName", "miscellaneous", "SubElementName")
        };

        private static readonly GaebCatalog _Din276Catalog = _Catalogs[0];
        private static readonly GaebCatalog _Dinspec91350Catalog = _Catalogs[1];

        /// <summary>
        /// Collects the mapping from drawing object IDs to GAEB item IDs while items are written;
        /// Export returns it.
        /// </summary>
        private GaebExportResult _exportResult;

        private readonly ClassificationSystemService _classificationSystemService;

        private readonly CostsService _costsService;

        public GaebExportService(CostsService costsService)
        {
            _classificationSystemService = new ClassificationSystemService();
            _costsService = costsService;
        }

        /// <summary>
        /// Stamps the export date and time using local time in fixed formats such as "yyyy-MM-dd",
        /// so the file records when it was generated.
        /// </summary>
        private void AddGaebInfo(XDocument gaebXmlDoc)
        {
            var gaebInfo = new XElement(GetName("GAEBInfo"));
            gaebXmlDoc.Root!.Add(gaebInfo);
            gaebInfo.Add(new XElement(GetName("Version"), GaebVersion));
            gaebInfo.Add(new XElement(GetName("VersDate"), GaebVersionDate));
            gaebInfo.Add(new XElement(GetName("Date"), DateTime.Today.ToString("yyyy-MM-dd")));
            gaebInfo.Add(new XElement(GetName("Time"), DateTime.Now.ToString("HH:mm:ss")));
            gaebInfo.Add(new XElement(GetName("ProgSystem"), "Autodesk GAEB Xml Exporter"));
            gaebInfo.Add(new XElement(GetName("ProgName"), "ZENRETIA for AutoCAD"));
        }

        private void AddProjectInfo(XDocument gaebXmlDoc)
        {
            var prjInfo = new XElement(GetName("PrjInfo"));
            gaebXmlDoc.Root!.Add(prjInfo);
            prjInfo.Add(new XElement(GetName("NamePrj"), _projectName));
            prjInfo.Add(new XElement(GetName("Cur"), "EUR"));
        }

        /// <summary>
        /// Turns the phase into the two-digit data phase code written to DP, then adds a BoQ whose
        /// ID comes from a new GUID's hash code, so it differs on every export.
        /// </summary>
        private void AddAward(XDocument gaebXmlDoc)
        {
            string datenPhase;

            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    datenPhase = "81";
                    break;
                case GaebDataExchangePhase.X82:
                    datenPhase = "82";
                    break;
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            var awardElement = new XElement(GetName("Award"),
                new XElement(GetName("DP"), datenPhase),
                new XElement(GetName("AwardInfo"),
                new XElement(GetName("Cur"), "EUR")));
            gaebXmlDoc.Root!.Add(awardElement);
            var boqElement = new XElement(GetName("BoQ"), new XAttribute("ID", CreateId()));
            awardElement.Add(boqElement);
            AddBoqInfo(boqElement);
            AddBoqBody(boqElement);
        }

        /// <summary>
        /// The Name field is cut to its first 20 characters while LblBoQ keeps the full name; a
        /// 25-character drawing name yields its first 20 characters in Name. The breakdown declares
        /// two-digit lots and four-digit items, and the five unit-price component labels line up
        /// with UPComp1 to UPComp5 written in AddItem.
        /// </summary>
        private void AddBoqInfo(XElement boqElement)
        {
            var boqInfo = new XElement(GetName("BoQInfo"),
                new XElement(GetName("Name"), _projectName.Length > 20 ? _projectName[0..20] : _projectName),
                new XElement(GetName("LblBoQ"), _projectName),
                new XElement(GetName("OutlCompl"), "AllTxt"),
                new XElement(GetName("BoQBkdn"),
                    new XElement(GetName("Type"), "Lot"),
                    new XElement(GetName("Length"), 2),
                    new XElement(GetName("Num"), "Yes")),
                new XElement(GetName("BoQBkdn"),
                    new XElement(GetName("Type"), "Item"),
                    new XElement(GetName("Length"), 4),
                    new XElement(GetName("Num"), "Yes")),
                new XElement(GetName("NoUPComps"), "5"),
                new XElement(GetName("LblUPComp1"), new XAttribute("Type", "Wages"), "Löhne"),
                new XElement(GetName("LblUPComp2"), new XAttribute("Type", "Materials"), "Stoffe"),
                new XElement(GetName("LblUPComp3"), new XAttribute("Type", "Plant"), "Geräte"),
                new XElement(GetName("LblUPComp4"), new XAttribute("Type", "Miscellaneous"), "Sonstiges"),
                new XElement(GetName("LblUPComp5"), new XAttribute("Type", "Unknown"), "Nachunternehmer"),
                new XElement(GetName("LblTime"), "h")
                );

            boqElement.Add(boqInfo);

            // Every catalog is offered here; AddCatalog decides whether the DINSPEC 91350 one is
            // written.
            foreach (var catalog in _Catalogs)
            {
                AddCatalog(boqInfo, catalog);
            }
        }

        private void AddCatalog(XElement boqInfoElement, GaebCatalog gaebCatalog)
        {
            // The DINSPEC 91350 catalog is declared only when the options ask for those links; all
            // other catalogs are always written.
            if (gaebCatalog.Id == _Dinspec91350Catalog.Id && !_gaebExportOptions.GenerateDinspec91350Links)
            {
                return;
            }

            boqInfoElement.Add(new XElement(GetName("Ctlg"),
                 new XElement(GetName("CtlgID"), gaebCatalog.Id),
                 new XElement(GetName("CtlgType"), gaebCatalog.Type),
                 new XElement(GetName("CtlgName"), gaebCatalog.Name)
                 ));
        }

        /// <summary>
        /// Fetches costs for the whole drawing, collecting each reported BIMElement through the
        /// progress callback, then groups them by STLB and orders the groups by work category.
        /// Categories are numbered from 1 in that order.
        /// </summary>
        private void AddBoqBody(XElement boqElement)
        {
            var bimElements = new List<BIMElement>();
            using (var progress = new ProgressMeterCollection<BIMElement>(AutoCADApi.Properties.Resources.GetCostsFromZENRETIA, bimElement => bimElements.Add(bimElement)))
            {
                // Blocks the calling thread until the asynchronous cost fetch finishes, so
                // bimElements is complete before grouping; the progress meter is disposed only
                // after that.
                Task.Run(async () => await _costsService.GetCostsAsync(_dwg.Database, progress)).Wait();
            }
            var stlbGroups = CostsService.GroupByStlb(bimElements).OrderBy(w => w.WorkCategory);

            var boqBodyElement = new XElement(GetName("BoQBody"));
            boqElement.Add(boqBodyElement);

            var boqCtgyNumber = 0;
            foreach (var stlbGroup in stlbGroups)
            {
                AddCategory(boqBodyElement, stlbGroup, ++boqCtgyNumber);
            }
        }

        /// <summary>
        /// Each category becomes a BoQCtgy holding its own nested BoQBody and item list. Its ID
        /// comes from the group's hash code, its title is looked up in the NATs classification, and
        /// item numbers restart at 1 for each category.
        /// </summary>
        private void AddCategory(XElement mainBoqBodyElement, WorkGroup category, int categoryNum)
        {
            var itemListElement = new XElement(GetName("Itemlist"));
            var boqBodyElement = new XElement(GetName("BoQBody"), itemListElement);
            var boqCtgyElement = new XElement(GetName("BoQCtgy"),
                new XAttribute("ID", CreateId(category.GetHashCode())),
                new XAttribute("RNoPart", categoryNum),
                new XElement(GetName("LblTx"),
                new XElement(GetName("span"), _classificationSystemService.GetTitle(category.WorkCategory, ClassificationSystem.NATs))),
                boqBodyElement);

            mainBoqBodyElement.Add(boqCtgyElement);

            int workItemNumber = 0;
            foreach (var workItem in category.WorkItemsAggregated)
            {
                AddItem(itemListElement, workItem, ++workItemNumber);
            }
        }

        /// <summary>
        /// The item ID comes from the aggregated work item's hash code. Every work item in its
        /// group is mapped to that ID, which assumes Group is set and each grouped work item
        /// carries a BIMElement.
        /// </summary>
        private void AddItem(XElement itemListElement, BIMElementWorkItem workItem, int itemNum)
        {
            var itemGuidId = CreateId(workItem.GetHashCode());
            foreach (BIMElementWorkItem workItemWithCalculatedQuantity in workItem.Group.WorkItems)
            {
                _exportResult.GaebMappings.Add(new KeyValuePair<ObjectId, string>(workItemWithCalculatedQuantity.BIMElement.ObjectId, itemGuidId));
            }
            var itemElement = new XElement(GetName("Item"),
                new XAttribute("ID", itemGuidId),
                new XAttribute("RNoPart", itemNum));
            // Quantity is rounded to three decimals, and that rounded value is also used for the
            // total price below.
            var qtyValue = Math.Round(workItem.Quantity.Value, 3);
            itemElement.AddFirst(new XElement(GetName("Qty"), GetString(qtyValue)));

            itemElement.Add(new XElement(GetName("QU"), workItem.Quantity.Unit),
                    new XElement(GetName("CtlgAssign"),
                    new XElement(GetName("CtlgID"), _Din276Catalog.Id),
                    new XElement(GetName("CtlgCode"), workItem.DIN276)));

            // Phase 81 writes quantities only; phase 82 adds unit price, its components and total.
            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    // no unit prices needed
                    break;
                case GaebDataExchangePhase.X82:
                    // Component 5 is always written as zero. The total is rounded quantity times
                    // unit price sum: quantity 2.3456 becomes 2.346, and with a sum of 10.00 the
                    // IT element is 23.46. TimeQu uses two decimals.
                    var workItemPrice = new Pricing(workItem.Pricing.PriceParts);
                    itemElement.Add(
                        new XElement(GetName("UP"), GetString(workItemPrice.Sum, true)),
                        new XElement(GetName("UPComp1"), GetString(workItemPrice.Wage, true)),
                        new XElement(GetName("UPComp2"), GetString(workItemPrice.Material, true)),
                        new XElement(GetName("UPComp3"), GetString(workItemPrice.Equipment, true)),
                        new XElement(GetName("UPComp4"), GetString(workItemPrice.Other, true)),
                        new XElement(GetName("UPComp5"), GetString(decimal.Zero, true)),
                        new XElement(GetName("IT"), GetString(qtyValue * workItemPrice.Sum, true)),
                        new XElement(GetName("TimeQu"), GetString(workItem.Pricing.TimeValue, 2)));
                    break;
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            itemListElement.Add(itemElement);
            AddDescription(itemElement, workItem.Pricing, workItem.WorkCategory);
        }

        /// <summary>
        /// The description is built from the pricing object, so the STLB group here is the
        /// pricing's group, not the WorkGroup used for numbering. With a group, it writes the STLB
        /// catalog reference and the property identifiers; either way a DetailTxt and an
        /// OutlineText holding the short caption follow.
        /// </summary>
        private void AddDescription(XElement itemElement, BIMElementWorkItemBase workItem, string groupKey)
        {
            var descriptionElement = new XElement(GetName("Description"));
            var completeTextElement = new XElement(GetName("CompleteText"));
            itemElement.Add(descriptionElement);

            if (workItem.Group != null)
            {
                var stlbGroup = workItem.Group;
                // Identifier of the STLB group
                var stlbGroupElement = new XElement(GetName("STLBBau"),
                    new XElement(GetName("STLBBauCtlg"),
                    new XElement(GetName("CtlgName"), stlbGroup.CatalogName),
                    new XElement(GetName("VersDate"), GetStlbVersion()),
                    new XElement(GetName("WCtg"), groupKey),
                    new XElement(GetName("Group"), stlbGroup.GroupId)));

                descriptionElement.Add(stlbGroupElement);

                // STLB Group attributes
                foreach (var stlbProperty in stlbGroup.Properties)
                {
                    var artChrIdentElement = new XElement(GetName("STLBBauID"), new XElement(GetName("ArtChrIdent"), stlbProperty.Id));
                    stlbGroupElement.Add(artChrIdentElement);

                    // Domain properties also carry their index and chosen value ID; other property
                    // kinds write only their identifier.
                    if (stlbProperty is STLBDomainProperty stlbDomainProperty)
                    {
                        artChrIdentElement.Add(new XElement(GetName("ArtChIdx"), stlbProperty.Idx),
                            new XElement(GetName("ChVIdent"), stlbDomainProperty.ValueId.ToString()));
                    }
                }

                AddPropertiesText(completeTextElement, stlbGroup);
            }
            else
            {
                AddPropertiesText(completeTextElement);
            }

            descriptionElement.Add(completeTextElement);
            completeTextElement.Add(new XElement(GetName("OutlineText"),
                new XElement(GetName("OutlTxt"),
                new XElement(GetName("TextOutlTxt"),
                new XElement(GetName("span"), workItem.CaptionShort)))));
        }

        /// <summary>
        /// Derives the STLB catalog version from today's month by half-year: May to October gives
        /// the current year with "04"; November and December give the current year with "10";
        /// January to April give the previous year with "10". In month 3 of year Y the result is
        /// (Y-1)-10; in month 7 it is Y-04.
        /// </summary>
        private string GetStlbVersion()
        {
            var month = DateTime.Today.Month;
            var year = DateTime.Today.Year;
            var endOfHalfYear = month >= 5 && month <= 10 ? 4 : 10;
            var startYear = month >= 1 && month <= 4 ? year - 1 : year;

            return $"{startYear}-{endOfHalfYear:00}";
        }

        /// <summary>
        /// Numeric properties are written first, then complement properties, with MarkLbl counting
        /// up across both loops so the labels stay unique within one DetailTxt. Without a group the
        /// DetailTxt stays empty but is still added.
        /// </summary>
        private void AddPropertiesText(XElement completeTextElement, STLBGroup stlbGroup = null)
        {
            var detailTextElement = new XElement(GetName("DetailTxt"));

            if (stlbGroup != null)
            {
                var markLbl = 0;
                foreach (var numericStlb in stlbGroup.Properties.OfType<STLBNumericProperty>())
                {
                    detailTextElement.Add(new XElement(GetName("TextComplement"),
                        new XAttribute("MarkLbl", ++markLbl),
                        new XAttribute("Kind", "Owner"),
                        new XAttribute("ArtChrIdent", numericStlb.Id),
                        new XElement(GetName("ComplCaption"), new XElement(GetName("span"), "Wert")),
                        new XElement(GetName("ComplBodyDec"), new XAttribute("Value", GetString(numericStlb.NumericValue))),
                        new XElement(GetName("ComplBody"), new XElement(GetName("span"), GetString(numericStlb.NumericValue)))));
                }

                foreach (var complementStlb in stlbGroup.Properties.OfType<STLBComplementProperty>())
                {
                    detailTextElement.Add(new XElement(GetName("TextComplement"),
                        new XAttribute("MarkLbl", ++markLbl),
                        new XAttribute("Kind", "Owner"),
                        new XAttribute("ArtChrIdent", complementStlb.Id),
                        new XElement(GetName("ComplCaption"), new XElement(GetName("span"), "Wert")),
                        new XElement(GetName("ComplBody"), complementStlb.EditableText.OfType<STLBSpan>().Select(t => new XElement(GetName("span"), t.Text)).ToArray())));
                }
            }

            completeTextElement.Add(detailTextElement);
        }

        private XName GetName(string name)
        {
            return _gaebNamespace + name;
        }

        /// <summary>
        /// Hash codes can be negative, which keeps the minus sign, as in "ID_-42".
        /// </summary>
        private string CreateId(int id)
        {
            return $"ID_{id.ToString()}";
        }

        private string CreateId()
        {
            return CreateId(Guid.NewGuid().GetHashCode());
        }

        /// <summary>
        /// Invariant culture always gives a period as the decimal separator; quantities get three
        /// decimals and currency two, so 1234.5 becomes "1234.500" or "1234.50".
        /// </summary>
        private string GetString(decimal value, bool isCurrencyValue = false)
        {
            if (!isCurrencyValue)
            {
                return value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
            }

            return value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
        }

        private string GetString(decimal value, int digits)
        {
            return value.ToString($"F{digits}", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Argument checks and an unsupported phase throw before the try block, so they reach the
        /// caller. Any exception while fetching costs, building or saving is caught and returned in
        /// the result with ExportSuccessful set to false.
        /// </summary>
        public GaebExportResult Export(Document dwg, GaebExportOptions gaebExportOptions)
        {
            // A new result is created on each call so mappings from an earlier export never carry
            // over.
            _gaebExportOptions = gaebExportOptions ?? throw new ArgumentNullException(nameof(gaebExportOptions));
            _dwg = dwg ?? throw new ArgumentNullException(nameof(dwg));
            _exportResult = new GaebExportResult
            {
                GaebMappings = new List<KeyValuePair<ObjectId, string>>()
            };

            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    _gaebNamespace = "http://www.gaeb.de/GAEB_DA_XML/DA81/3.2";
                    break;
                case GaebDataExchangePhase.X82:
                    _gaebNamespace = "http://www.gaeb.de/GAEB_DA_XML/DA82/3.2";
                    break;
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            try
            {
                // The drawing's name serves as project name, BoQ label and truncated BoQ name.
                _projectName = dwg.Name;

                var gaebXmlDoc = new XDocument(
                    new XElement(GetName("GAEB"))
                    );

                AddGaebInfo(gaebXmlDoc);
                AddProjectInfo(gaebXmlDoc);
                AddAward(gaebXmlDoc);

                // The file is written only after the whole document has been built, so a failure
                // during building leaves the output path untouched by this call.
                gaebXmlDoc.Save(_gaebExportOptions.OutputFile.FullName);

                _exportResult.ExportSuccessful = true;
                _exportResult.ExportedFile = _gaebExportOptions.OutputFile;
            }
            catch (Exception ex)
            {
                _exportResult.ExportSuccessful = false;
                _exportResult.Exception = ex;
            }

            return _exportResult;
        }
    }
}
