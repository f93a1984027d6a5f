using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Node of an <see cref="RXTree"/>: the ids of exactly one runtime class and the nodes of its subclasses.
    /// </summary>
    public class RXTreeItem
    {
        public RXTreeItem(RXClass rxClass)
        {
            RXClass = rxClass;
        }

        public RXClass RXClass { get; }

        public ObservableCollection<ObjectId> ObjectIds { get; } = new ObservableCollection<ObjectId>();

        public ObservableCollection<RXTreeItem> Items { get; } = new ObservableCollection<RXTreeItem>();

        /// <summary>
        /// Subclass nodes followed by the ids.
        /// </summary>
        public IEnumerable<object> Children => Items.Cast<object>().Concat(ObjectIds.Cast<object>());
    }
}
