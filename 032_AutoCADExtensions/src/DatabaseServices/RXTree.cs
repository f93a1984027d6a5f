/*
 * Groups object ids into a tree of RXClass nodes that mirrors the runtime class hierarchy below a
 * root class. Each id is filed under its exact class; a class not yet registered gets a node, and
 * missing ancestor nodes are created upward until a registered class is reached, finally the root
 * registered in the constructor. RegisteredClasses maps each class to its node, so later ids of
 * the same class are appended directly. Removing ids prunes nodes left empty upward, and
 * PropertyChanged for Root is raised when a new class node is added.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public class RXTree : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public RXTreeItem Root
        {
            get
            {                
                // The root node is registered in both constructors, so this lookup cannot miss.
                // The loop skips nodes with one child and no ids: if every id is a Line, it
                // descends from DBObject through Entity and Curve to the Line node.
                RXTreeItem item = RegisteredClasses[RootClass];
                while (item.Items.Count == 1 && item.ObjectIds.Count == 0)
                {
                    item = item.Items[0];
                }

                return item;
            }
        }

        public RXClass RootClass { get; }

        private IDictionary<RXClass, RXTreeItem> RegisteredClasses { get; } = new Dictionary<RXClass, RXTreeItem>();

        public RXTree(IEnumerable<ObjectId> objects)
        {
            RootClass = RXObject.GetClass(typeof(DBObject));
            // Registering the root node first gives every upward chain in Add(RXTreeItem) a node
            // to stop at.
            RegisteredClasses.Add(RootClass, new RXTreeItem(RootClass));

            foreach (ObjectId id in objects)
            {
                Add(id);
            }
        }

        public RXTree(Type rootType, Database db)
        {
            // typeof(DBObject) itself passes this check, as does any subclass.
            if (!(typeof(DBObject).IsAssignableFrom(rootType)))
            {
                throw new ArgumentOutOfRangeException(nameof(rootType), "rootType must extend DBObject.");
            }

            RootClass = RXObject.GetClass(rootType);
            RegisteredClasses.Add(RootClass, new RXTreeItem(RootClass));

            TransactionHelper.Wrap(db, ta =>
            {
                var btr = ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead) as BlockTableRecord;

                foreach (ObjectId id in btr)
                {
                    // Only model space entries whose class is rootType or derives from it are
                    // added, so the ancestor walk in Add ends at the root node.
                    if (id.ObjectClass.IsDerivedFrom(RootClass))
                    {
                        Add(id);
                    }
                }
            });
        }

        public void Add(ObjectId id)
        {
            RXTreeItem output;
            // An id of an already registered class is appended to that node without raising
            // PropertyChanged, since the tree shape is unchanged.
            if (RegisteredClasses.TryGetValue(id.ObjectClass, out output))
            {
                output.ObjectIds.Add(id);
                return;
            }

            output = new RXTreeItem(id.ObjectClass);
            output.ObjectIds.Add(id);

            Add(output);

            // A new class node can change which node Root resolves to, so listeners are notified.
            NotifyPropertyChanged("Root");
        }

        void Add(RXTreeItem item)
        {
            if (item == null)
            {
                return;
            }

            // The node is registered before its parent is looked up; when the parent class is
            // missing, a parent node holding this node is created and added recursively the same
            // way.
            RegisteredClasses.Add(item.RXClass, item);

            RXTreeItem parent;
            if (RegisteredClasses.TryGetValue(item.RXClass.MyParent, out parent))
            {
                parent.Items.Add(item);
                return;
            }

            parent = new RXTreeItem(item.RXClass.MyParent);
            parent.Items.Add(item);

            Add(parent);
        }

        public void Remove(ObjectId id)
        {
            RXTreeItem output;
            // An id whose class is not registered is ignored; otherwise the node is dropped once
            // its Children is empty.
            if (RegisteredClasses.TryGetValue(id.ObjectClass, out output))
            {
                output.ObjectIds.Remove(id);
                if (!output.Children.Any())
                    Remove(output);
            }
        }

        void Remove(RXTreeItem item)
        {
            // Removal cascades upward: each parent left without Children is removed as well,
            // except the root class node, which stays registered.
            if (item.RXClass.Equals(RootClass))
                return;
            // Unregistering also detaches the node from its parent's Items, and the parent is
            // pruned in turn when its Children becomes empty.
            RegisteredClasses.Remove(item.RXClass);

            RXTreeItem parent;
            if (RegisteredClasses.TryGetValue(item.RXClass.MyParent, out parent))
            {
                parent.Items.Remove(item);
                if (!parent.Children.Any())
                    Remove(parent);
            }
        }
    }
}
