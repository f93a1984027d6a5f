/*
 * Helpers for WPF views that walk up the element tree, build enum item lists with display labels
 * for XAML, resolve descriptions from resources, and turn XAML shapes into drawings and images.
 * GetParents tries the logical parent first and falls back to the visual, content and non-public
 * inheritance-context parents. EnumerationExtension produces one EnumerationMember per enum value,
 * and each member picks its label from several attribute sources. XamlDrawingExtension parses a
 * XAML string and hands the root to XamlToDrawing, which converts a Canvas or Viewbox tree through
 * ToDrawingGroup and ToDrawing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Resources;
using System;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Non-public property read through reflection; it is the last fallback GetParents tries
        /// for a parent.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                // The logical parent is preferred; the fallbacks below run only when it is null.
                DependencyObject parent = LogicalTreeHelper.GetParent(child);

                if (parent == null)
                {
                    // The visual parent is only tried for a Visual or Visual3D.
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    {
                        parent = VisualTreeHelper.GetParent(child);
                    }
                    if (parent == null && child is ContentElement)
                    {
                        parent = ContentOperations.GetParent((ContentElement)child);
                    }
                    if (parent == null)
                    {
                        // Last fallback; when it also gives null, the loop ends after yielding
                        // that null.
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                    }
                }

                child = parent;
                // The parent is yielded before the loop test, so a non-empty sequence ends with a
                // null element.
                yield return parent;
            }
        }
    }

    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        private readonly Lazy<ResourceManager> _resources;

        public string DescriptionKey { get; set; }

        /// <summary>
        /// A null or empty key is returned as is without touching the resources; otherwise the
        /// string is looked up by key, which first creates the ResourceManager.
        /// </summary>
        public override string Description =>
            string.IsNullOrEmpty(DescriptionKey)
                ? DescriptionKey
                : _resources.Value.GetString(DescriptionKey);

        public DescriptionFromResourceAttribute(Type resources) : this(resources, string.Empty)
        {
        }

        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            // Lazy defers building the ResourceManager until a description with a key is actually
            // read.
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }

    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            // Null is rejected here; the setter then checks that the type is an enum.
            EnumType = enumType ?? throw new ArgumentNullException("enumType");
        }

        public Type EnumType
        {
            get => _enumType;

            private set
            {
                // Setting the same type again skips the enum check.
                if (_enumType == value)
                {
                    return;
                }

                // A nullable enum type passes, because the check runs on its underlying type; the
                // field keeps the type as given.
                Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                {
                    throw new ArgumentException("Type must be an Enum.");
                }

                _enumType = value;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // One member for each value Enum.GetValues returns, in that order.
            return Enum.GetValues(EnumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, EnumType));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // In XAML the extension yields the member list itself, e.g. to serve as an
            // ItemsSource.
            return GetEnumValues();
        }
    }

    public class EnumerationMember
    {
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }

        public EnumerationMember(object enumValue, Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType must be Enum", "enumType");
            }

            Value = enumValue;

            // Fallback order is DisplayAttribute Name, then DisplayAttribute Description, then
            // DescriptionAttribute, then the value's name. Example: a member with only
            // [Description("Left side")] gets "Left side".
            string name = TryGetDisplayName(enumValue, enumType) ?? TryGetDisplayDescription(enumValue, enumType) ?? TryGetDescription(enumValue, enumType) ?? enumValue.ToString();
            Description = name;
            Name = name;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            DescriptionAttribute attribute = enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false);
            return attribute != null ? attribute.Description : null;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            DisplayAttribute attribute = enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false);
            return attribute != null ? attribute.GetDescription() : null;
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            DisplayAttribute attribute = enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false);
            return attribute != null ? attribute.GetName() : null;
        }

        public override string ToString()
        {
            // Returns the enum value's name, not the display Name.
            return Value.ToString();
        }
    }

    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            DrawingGroup drawingGroup = new DrawingGroup();

            // Only Canvas and Path children are converted; other elements are skipped.
            foreach (UIElement element in canvas.Children)
            {
                Canvas childCanvas = element as Canvas;

                if (childCanvas != null)
                {
                    // If it's a Canvas recursively call this method
                    drawingGroup.Children.Add(childCanvas.ToDrawingGroup());
                }
                else if (element is Path childPath)
                {
                    // If it's a path, convert it to a GeometryDrawing
                    drawingGroup.Children.Add(childPath.ToDrawing());
                }
            }

            return drawingGroup;
        }

        public static GeometryDrawing ToDrawing(this Path path)
        {
            // Fill becomes the brush, and Stroke with StrokeThickness becomes the pen.
            return new GeometryDrawing
            {
                Brush = path.Fill,
                Geometry = path.Data,
                Pen = new Pen(path.Stroke, path.StrokeThickness)
            };
        }

        /// <summary>
        /// The fill and the rendered geometry are taken, not the outline; a shape not yet laid out
        /// is measured and arranged at its desired size first.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            if (!shape.IsArrangeValid)
            {
                shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                shape.Arrange(new Rect(shape.DesiredSize));
            }
            return new GeometryDrawing
            {
                Brush = shape.Fill,
                Geometry = shape.RenderedGeometry
            };
        }

        /// <summary>
        /// Converts <see cref="System.Drawing.Icon" /> to <see cref="System.Windows.Media.ImageSource" />.
        /// </summary>
        /// <param name="icon"><see cref="System.Drawing.Icon" /> object to be converted.</param>
        /// <returns><see cref="System.Windows.Media.ImageSource" /> object.</returns>
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            if (icon != null)
            {
                // Built from the icon's handle with the full image area and default size options;
                // a null icon gives null.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            else
            {
                return null;
            }
        }

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup group;

            if (xaml is Canvas canvas)
            {
                group = canvas.ToDrawingGroup();
            }
            else if (xaml is Viewbox viewbox)
            {
                // A Path or other Shape child returns at once, so the size scaling below applies
                // only to Canvas content.
                switch (viewbox.Child)
                {
                    case Canvas childCanvas:
                        group = childCanvas.ToDrawingGroup();
                        break;

                    case Path path:
                        return new DrawingImage(path.ToDrawing());

                    case Shape shape:
                        return new DrawingImage(shape.ToDrawing());

                    default:
                        throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                }
            }
            else
            {
                throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }

            if (size.HasValue)
            {
                // The scale is the target size over the element's own Width and Height. Example: a
                // 24 by 24 element with a size of 48 by 48 gives a scale of 2 on both axes.
                group.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);
            }

            return new DrawingImage(group);
        }
    }

    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }

        public string Xaml { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The parsed root must be a FrameworkElement or the cast throws; XamlToDrawing then
            // requires a Canvas or Viewbox.
            return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
        }
    }
}
