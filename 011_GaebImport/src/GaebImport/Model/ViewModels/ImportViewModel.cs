using Autodesk.AutoCAD.DatabaseServices;
using Gaeb.Toolbox;
using GaebImport.Model.Common;
using GaebToolBox330;
using System.Collections.ObjectModel;

namespace GaebImport.Model.ViewModels
{
    /// <summary>
    /// The import dialog's model: one top node for the bill of quantities of the GAEB file, under it
    /// the file's categories with their sub-categories and items.
    /// </summary>
    public class ImportViewModel
    {
        public ImportViewModel(GX_GAEB gaeb, IEnumerable<string> phases)
        {
            GAEB = gaeb;
            Phases = phases;
            Layers = Layer.GetAllLayers(HostApplicationServices.WorkingDatabase);
            var boq = gaeb.Award?.BoQ;
            var root = new CategoryViewModel(null) { LabelText = boq?.Name ?? gaeb.PrjInfo?.NamePrj ?? "", IsExpanded = true };
            if (boq?.BoQBody != null) AddBody(root, boq.BoQBody);
            Categories.Add(root);
        }

        public GX_GAEB GAEB { get; }

        /// <summary>The construction phases an item can be given.</summary>
        public IEnumerable<string> Phases { get; }

        /// <summary>The drawing's layers an item can be assigned to.</summary>
        public List<Layer> Layers { get; }

        public ObservableCollection<CategoryViewModel> Categories { get; } = new ObservableCollection<CategoryViewModel>();

        private void AddBody(CategoryViewModel parent, GX_BoQBody body)
        {
            foreach (var ctgy in body.GetCategories())
            {
                var category = new CategoryViewModel(parent) { RNoPart = ctgy.RNoPart, LabelText = ctgy.LblTx?.gText ?? "" };
                if (ctgy.BoQBody != null) AddBody(category, ctgy.BoQBody);
                parent.Categories.Add(category);
            }
            foreach (var gxItem in body.GetItems())
            {
                parent.ItemViewModels.Add(new ItemViewModel
                {
                    GAEB = GAEB,
                    _parentCategory = parent,
                    ID = gxItem.ID,
                    RNoPart = gxItem.RNoPart,
                    QU = gxItem.QU,
                    Unit = gxItem.QU,
                    LabelText = gxItem.GetOutlineTxt(),
                    Layers = Layers,
                    ObjectPhase = Phases,
                });
            }
        }
    }
}
