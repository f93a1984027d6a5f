/*
 * Helpers for the plugin's WPF dialogs and the AutoCAD view. File dialogs pick a starting folder
 * through GetInitialDirectory, which falls back to the active drawing's folder and then to My
 * Documents. Form state is written as indented JSON per type T into the resource directory, and
 * read back into a caller's default. The view helpers build a world-space box around a point or a
 * set of objects, and the private ZoomWindow maps that box into the current view before fitting
 * it. The remaining helpers clone, search and restyle Viewbox/Canvas element trees and capture a
 * PNG preview of the active drawing.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using Newtonsoft.Json;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using TurningSystems.Extensions;

namespace TurningSystems.UI
{
    public static partial class Extensions
    {        
        /// <summary>
        /// Filter strings use the dialog "description|pattern" pairs; DWG and layer files offer no
        /// "All files" choice.
        /// </summary>
        public const string DWGFilter = "(*.dwg)|*.dwg";
        public const string LayerFilter = "(*.las)|*.las";
        public const string TxtFilter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        public const string XmlFilter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        public const string TxtExtension = ".txt";
        public const string XmlExtension = ".xml";
        /// <summary>
        /// Start of every form-data file name built by GetFormDataPath.
        /// </summary>
        public const string FormDataPrefix = "AutoCAD_C3D_";

        /// <summary>
        /// Round-trips the element through a XAML string, so the result is a new, separate element
        /// tree that can be placed under another parent while the source stays where it is.
        /// </summary>
        public static T CloneWPFObject<T>(this T source) where T : Viewbox
        {
            string s = XamlWriter.Save(source);
            StringReader stringReader = new StringReader(s);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
            return (T)XamlReader.Load(xmlReader);
        }

        /// <summary>
        /// Returns the chosen text file, or the unchanged input if the dialog is cancelled.
        /// </summary>
        public static string OpenDialog(string file)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = Extensions.TxtFilter;
            openFileDialog.InitialDirectory = Extensions.GetInitialDirectory(file);

            if (openFileDialog.ShowDialog().Value)
            {
                return openFileDialog.FileName;
            }

            return file;
        }

        public static string OpenXmlDialog(string file)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = XmlFilter;
            openFileDialog.DefaultExt = XmlExtension;
            openFileDialog.AddExtension = true;
            openFileDialog.InitialDirectory = GetInitialDirectory(file);

            if (openFileDialog.ShowDialog().Value)
            {
                return openFileDialog.FileName;
            }

            return file;
        }

        /// <summary>
        /// Unlike OpenDialog and OpenXmlDialog, a cancel here yields an empty string rather than
        /// the passed path, so callers must test for empty.
        /// </summary>
        public static string OpenDrawingDialog(string file)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = file;
            openFileDialog.Filter = Extensions.DWGFilter;
            openFileDialog.InitialDirectory = Extensions.GetInitialDirectory(file);

            if (openFileDialog.ShowDialog().Value)
            {
                return openFileDialog.FileName;
            }

            return string.Empty;
        }

        public static string OpenLayerDialog(string file)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = file;
            openFileDialog.Filter = Extensions.LayerFilter;
            openFileDialog.InitialDirectory = GetInitialDirectory(file);

            if (openFileDialog.ShowDialog().Value)
            {
                return openFileDialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// The file need not exist; for "C:\a\b.txt" the result is "C:\a". A path that FileInfo
        /// rejects (null, empty or malformed) lands in the catch and moves on to the drawing
        /// folder, then My Documents.
        /// </summary>
        public static string GetInitialDirectory(string file)
        {
            try
            {
                FileInfo fi = new FileInfo(file);
                return fi.Directory.FullName;
            }
            catch
            {
            }


            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // An unsaved drawing has no real folder, so its name is used only once it has been
            // saved.
            if (doc.IsNamedDrawing)
            {
                return new FileInfo(doc.Name).DirectoryName;
            }

            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Builds a cube of half-size offset around the point: (10,20,0) with offset 5 gives the
        /// box (5,15,-5) to (15,25,5).
        /// </summary>
        internal static void ZoomWindow(Point3d point3d, double offset)
        {
            // create new point by subtracting offset
            Point3d min = point3d.Subtract(new Vector3d(offset, offset, offset));

            // create new point by adding offset
            Point3d max = point3d.Add(new Vector3d(offset, offset, offset));

            // zoom point by offset
            Extensions.ZoomWindow(new Extents3d(min, max));
        }

        /// <summary>
        /// Fixes the current size as the minimum, so the user can enlarge the window but never
        /// shrink it below its size at the time of the call.
        /// </summary>
        public static void ResizeWindow(Window window)
        {
            window.MinWidth = window.Width;
            window.MinHeight = window.Height;
        }

        /// <summary>
        /// Only an existing file sets the start folder and name; otherwise the dialog opens in My
        /// Documents with the raw input as file name. Cancel returns the input unchanged.
        /// </summary>
        public static string SaveXmlDialog(string file)
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string fileName = file;

            // check if file exists and change initial directory and filename
            if (System.IO.File.Exists(file))
            {
                path = Path.GetDirectoryName(file);
                fileName = Path.GetFileName(file);
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = fileName;
            saveFileDialog.DefaultExt = Extensions.XmlExtension;
            saveFileDialog.Filter = Extensions.XmlFilter;
            saveFileDialog.InitialDirectory = path;

            if (saveFileDialog.ShowDialog().Value)
            {
                return saveFileDialog.FileName;
            }

            return file;
        }

        /// <summary>
        /// The file is keyed on the static type T, so saving through a base type or object writes
        /// to a different file than saving the concrete type.
        /// </summary>
        public static void SerializeFormData<T>(this T obj)
        {
            string path = Extensions.GetFormDataPath<T>();

            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }

            System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented));
        }

        public static void EraseFormData<T>()
        {
            FileInfo file = new FileInfo(GetFormDataPath<T>());

            if (file.Exists)
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Any failure, such as a missing file or JSON that does not parse, returns false and
        /// leaves def as the caller set it; on success def is replaced.
        /// </summary>
        public static bool DeserializeFormData<T>(ref T def)
        {            
            string path = GetFormDataPath<T>();

            try
            {
                string serialized = System.IO.File.ReadAllText(path);
                def = JsonConvert.DeserializeObject<T>(serialized);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses only the short type name: for a type Foo the file is AutoCAD_C3D_Foo.json, so types
        /// with the same short name in different namespaces share one file.
        /// </summary>
        public static string GetFormDataPath <T>()
        {
            return System.IO.Path.Combine(TurningSystems.Extensions.Extensions.GetResourceDirectory().FullName, FormDataPrefix + (typeof(T).Name) + ".json");
        }

        public static void ShowIfInvalidCKMessage()
        {
            if(!TurningSystems.Extensions.Extensions.GetResourceDirectory().Exists)
            {
                MessageBox.Show(Properties.Resources.MsgInvalidCK, Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Size arguments that are not usable fall back to 500 by 350, and the capture is scaled by
        /// 1.2 with rounding, so 500 by 350 becomes a 600 by 420 pixel image.
        /// </summary>
        public static BitmapImage CreatePreviewImage(double width, uint height)
        {
            if (width <= 0 || double.IsNaN(width))
            {
                width = 500;
            }

            if (height <= 0 || height == double.NaN)
            {
                height = 350;
            }

            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            double multiplier = 1.2;
            uint w = Convert.ToUInt32(multiplier * width);
            uint h = Convert.ToUInt32(multiplier * height);

            System.Drawing.Image image = document.CapturePreviewImage(w, h);

            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            // Rewinds the stream after Save, otherwise BitmapImage would start reading at the end
            // and find no image data.
            stream.Position = 0;
            BitmapImage Bi = new BitmapImage();

            Bi.BeginInit();
            Bi.StreamSource = stream;
            Bi.EndInit();            

            return Bi;
        }

        /// <summary>
        /// Each axis is reduced on its own; for (0,0,0) and (4,2,1) with offset 1 GetMin gives
        /// (-1,-1,-1) and GetMax gives (5,3,2). An empty list throws from Min or Max.
        /// </summary>
        public static Point3d GetMin(IList<Point3d> points, double offset)
        {
            return new Point3d(points.Select(p => p.X).Min() - offset, points.Select(p => p.Y).Min() - offset, points.Select(p => p.Z).Min() - offset);
        }

        public static Point3d GetMax(IList<Point3d> points, double offset)
        {
            return new Point3d(points.Select(p => p.X).Max() + offset, points.Select(p => p.Y).Max() + offset, points.Select(p => p.Z).Max() + offset);
        }

        /// <summary>
        /// Any exception while reading the database extents or building the box is swallowed and a
        /// default Extents3d is returned.
        /// </summary>
        public static Extents3d GetExtents(Database db)
        {
            try
            {
                return new Extents3d(db.Extmin, db.Extmax);
            }
            catch
            {
                return new Extents3d();
            }
        }

        /// <summary>
        /// Passes the current database, the ids and the offset to a GetExtents overload and fits
        /// the view to the returned box.
        /// </summary>
        public static void ZoomWindow(ObjectIdCollection ids, double offset)
        {
            ZoomWindow(GetExtents(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Database, ids, offset));
        }         

        static void ZoomWindow(Extents3d extents)
        {
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor;

            ViewTableRecord view = editor.GetCurrentView();

            // SetCurrentView works in the display coordinates of the view, so world extents are
            // mapped into the current view's display coordinates first. Z is then dropped and the view is fitted to
            // the X/Y box.
            extents.TransformBy((Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) *
                Matrix3d.Displacement(view.Target - Point3d.Origin) *
                Matrix3d.PlaneToWorld(view.ViewDirection)).Inverse());

            Point3d min = extents.MinPoint;
            Point3d max = extents.MaxPoint;

            Point2d realMin = new Point2d(min.X, min.Y);
            Point2d realMax = new Point2d(max.X, max.Y);

            // For a display box from (0,0) to (10,4) the view centre is (5,2), width 10 and height
            // 4.
            view.CenterPoint = realMin + ((realMax - realMin) / 2.0);
            view.Height = realMax.Y - realMin.Y;
            view.Width = realMax.X - realMin.X;
            editor.SetCurrentView(view);
        }

        /// <summary>
        /// Dispatches on the runtime type; elements that are neither a Shape nor a TextBlock are
        /// left unchanged.
        /// </summary>
        public static void Highlight(this FrameworkElement hObject)
        {
            if (hObject is System.Windows.Shapes.Shape)
            {
                Highlight((System.Windows.Shapes.Shape)hObject);
            }

            if (hObject is TextBlock)
            {
                Highlight((TextBlock)hObject);
            }
        }

        static void Highlight(System.Windows.Shapes.Shape path)
        {
            path.Stroke = Brushes.SteelBlue;
            // Doubles the current thickness on each call, so repeated highlighting compounds (1,
            // then 2, then 4).
            path.StrokeThickness *= 2;
        }

        static void Highlight(TextBlock text)
        {
            text.FontWeight = FontWeights.Bold;
            text.Foreground = Brushes.SteelBlue;

            // Inlines are styled too because a Run or other inline can carry its own weight and
            // colour, which would override the block's values.
            foreach (var inline in text.Inlines)
            {
                inline.FontWeight = FontWeights.Bold;
                inline.Foreground = Brushes.SteelBlue;
            }
        }

        /// <summary>
        /// Recursive, case-sensitive substring match on Name; an empty name matches every T. The
        /// search descends only into a Viewbox child and Canvas children, so elements under other
        /// panels are not found. A null Viewbox child matches no case and adds nothing.
        /// </summary>
        public static List<FrameworkElement> FindXAMLElement<T>(this UIElement element, string name) where T : FrameworkElement
        {
            List<FrameworkElement> list = new List<FrameworkElement>();

            if (element is T && ((T)element).Name.Contains(name))
            {
                list.Add((FrameworkElement)element);
            }

            if (element is Viewbox)
            {
                list.AddRange(FindXAMLElement<T>(((Viewbox)element).Child, name));
            }

            if (element is Canvas)
            {
                foreach (UIElement child in ((Canvas)element).Children)
                {
                    list.AddRange(FindXAMLElement<T>(child, name));
                }
            }            

            return list;
        }
    }
}
