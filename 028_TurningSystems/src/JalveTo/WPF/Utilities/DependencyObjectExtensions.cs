using System.Reflection;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    ///     Дополнительные методы для объектов базового класса зависимостей
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        ///     Получить перечисление контейнеров выше заданного элемента
        /// </summary>
        /// <param name="child">Отправной элемент</param>
        /// <returns>Перечисление контейнеров</returns>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            // Walks up the logical tree, then the visual tree, the content parent, and finally the
            // non-public inheritance context.
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);

                if (parent == null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                        parent = VisualTreeHelper.GetParent(child);

                    if (parent == null && child is ContentElement)
                        parent = ContentOperations.GetParent((ContentElement)child);

                    if (parent == null)
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                child = parent;
                // The last value yielded is null, which ends the walk.
                yield return parent;
            }
        }

        //acquire a reference to the PropertyInfo for InheritanceContext
        private static readonly PropertyInfo InheritanceContextProp =
            typeof (DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
