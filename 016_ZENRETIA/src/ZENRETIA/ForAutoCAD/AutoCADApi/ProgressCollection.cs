/*
 * Adapts two callbacks into a progress sink: Add forwards each item and SetMaximum forwards the
 * expected total.
 */
using Autodesk.AutoCAD.Runtime;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class ProgressCollection<T>
    {
        private readonly Action<int>? _setMaximum;
        private readonly Action<T> _add;

        public ProgressCollection(Action<int>? setMaximum, Action<T> add)
        {
            _setMaximum = setMaximum;
            _add = add;
        }

        public virtual void Add(T item)
        {
            _add(item);
        }

        public virtual void SetMaximum(int maximum)
        {
            // Requires a non-null setMaximum. ProgressMeterCollection passes null but overrides
            // this method.
            _setMaximum!(maximum);
        }
    }
}
