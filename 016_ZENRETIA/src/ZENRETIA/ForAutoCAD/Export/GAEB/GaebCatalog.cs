namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    /// <summary>
    /// A catalog listed in the GAEB bill of quantities (Ctlg).
    /// </summary>
    public class GaebCatalog
    {
        public GaebCatalog(string id, string type, string name)
        {
            Id = id;
            Type = type;
            Name = name;
        }

        public string Id { get; }
        public string Type { get; }
        public string Name { get; }
    }
}
