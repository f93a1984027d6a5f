// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Point3dCollection, IntegerCollection, Curve2dCollection, written from the project's callers.
// Plain lists: non-generic IList as in AutoCAD, typed members beside it, Dispose does nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public class Point3dCollection : IList, IDisposable
    {
        private readonly List<Point3d> _items = new List<Point3d>();

        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { _items.AddRange(points); }

        public int Count => _items.Count;
        public Point3d this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Add(Point3d value) { _items.Add(value); return _items.Count - 1; }
        public void Insert(int index, Point3d value) => _items.Insert(index, value);
        public void Remove(Point3d value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public void Clear() => _items.Clear();
        public bool Contains(Point3d value) => _items.Contains(value);
        public int IndexOf(Point3d value) => _items.IndexOf(value);
        public IEnumerator<Point3d> GetEnumerator() => _items.GetEnumerator();
        /// <summary>
        /// AutoCAD's Point3dCollection frees native memory in Dispose, but this one holds only
        /// managed points, so leaving it undisposed loses nothing here.
        /// </summary>
        public void Dispose() { }

        object IList.this[int index] { get => _items[index]; set => _items[index] = (Point3d)value; }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) => Add((Point3d)value);
        bool IList.Contains(object value) => value is Point3d v && Contains(v);
        int IList.IndexOf(object value) => value is Point3d v ? IndexOf(v) : -1;
        void IList.Insert(int index, object value) => Insert(index, (Point3d)value);
        void IList.Remove(object value) { if (value is Point3d v) Remove(v); }
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public class IntegerCollection : IList, IDisposable
    {
        private readonly List<int> _items = new List<int>();

        public IntegerCollection() { }

        public int Count => _items.Count;
        public int this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Add(int value) { _items.Add(value); return _items.Count - 1; }
        public void Insert(int index, int value) => _items.Insert(index, value);
        public void Remove(int value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public void Clear() => _items.Clear();
        public bool Contains(int value) => _items.Contains(value);
        public int IndexOf(int value) => _items.IndexOf(value);
        public IEnumerator<int> GetEnumerator() => _items.GetEnumerator();
        public void Dispose() { }

        object IList.this[int index] { get => _items[index]; set => _items[index] = (int)value; }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) => Add((int)value);
        bool IList.Contains(object value) => value is int v && Contains(v);
        int IList.IndexOf(object value) => value is int v ? IndexOf(v) : -1;
        void IList.Insert(int index, object value) => Insert(index, (int)value);
        void IList.Remove(object value) { if (value is int v) Remove(v); }
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
    public class Curve2dCollection : IList, IDisposable
    {
        private readonly List<Curve2d> _items = new List<Curve2d>();

        public Curve2dCollection() { }

        public int Count => _items.Count;
        public Curve2d this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Add(Curve2d value) { _items.Add(value); return _items.Count - 1; }
        public void Insert(int index, Curve2d value) => _items.Insert(index, value);
        public void Remove(Curve2d value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public void Clear() => _items.Clear();
        public bool Contains(Curve2d value) => _items.Contains(value);
        public int IndexOf(Curve2d value) => _items.IndexOf(value);
        public IEnumerator<Curve2d> GetEnumerator() => _items.GetEnumerator();
        public void Dispose() { }

        object IList.this[int index] { get => _items[index]; set => _items[index] = (Curve2d)value; }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) => Add((Curve2d)value);
        bool IList.Contains(object value) => value is Curve2d v && Contains(v);
        int IList.IndexOf(object value) => value is Curve2d v ? IndexOf(v) : -1;
        void IList.Insert(int index, object value) => Insert(index, (Curve2d)value);
        void IList.Remove(object value) { if (value is Curve2d v) Remove(v); }
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
