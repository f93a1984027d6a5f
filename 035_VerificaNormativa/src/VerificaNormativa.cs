/*
 * Implements an AutoCAD/Civil 3D extension class that tests points against a fixed polygon by
 * summing signed angles, tags entities with XDATA under the application name C3DCKIT, formats
 * stations as km+m text and maps road category strings to numeric values. A results palette is
 * shared through static fields: FormRisultatiAnalisi_Prepara builds it once and clears its tree on
 * later calls, and FormRisultatiAnalisi_Mostra then shows and centres it. Tree nodes of that
 * palette carry Point2d tags that ZoomToSegment turns into a view window. GetCivilObject fills the
 * document, editor and database fields from the active drawing. m_Alignment must be set before the
 * palette is first prepared.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;

using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Microsoft.VisualBasic;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using Microsoft.VisualBasic.CompilerServices;
using Civil = Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

//Il namespace VerificweNormativa implementa i metodi e le funzioni per il controllo normativo del 
//PROGETTO STRADALE.

namespace VerificaNormativa
{
    public partial class VerificaNormativa : IExtensionApplication
    {

        /// <summary>
        /// Filled by GetCivilObject from the active drawing, together with m_doc and m_Database;
        /// they stay null until that call succeeds.
        /// </summary>
        private DocumentCollection docCol;
        private CivilDocument m_doc = null;
        private Database m_Database = null;
        public String Input_tipo_strada = null;
        public Double Input_max_speed = 0;
        public double m_LargCorsia;
        public Double m_DistAsseCiglio;
        public Double m_RMax;

        // Shared utility variables for the Form
        ImageList myImages = null;


        /// <summary>
        /// Called by AutoCAD when the assembly is loaded; the body is empty, so no state is set up
        /// at load time.
        /// </summary>
        public void Initialize()
        {
        }
        /// <summary>
        /// Called by AutoCAD when the application unloads; nothing is released here.
        /// </summary>
        public void Terminate()
        {
        }

        //ENTI AUTOCAD - INIZIO
        public void GetCivilObject()
        {
            // Any failure, such as no active document, is reported with a message box and not
            // rethrown, so fields assigned before the failing line keep their new values and the
            // rest stay as they were.
            try
            {
                docCol = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
                m_Editor = docCol.MdiActiveDocument.Editor;
                m_doc = CivilApplication.ActiveDocument;
                m_Database = docCol.MdiActiveDocument.Database;

            }
            catch (System.Exception ex)
            {
                Microsoft.VisualBasic.Interaction.MsgBox("Error getting Civil 3D objects", MsgBoxStyle.OkOnly);
            }

        }
        //ENTI AUTOCAD - FINE


        #region DA CANCELLARE

        public void test(double X, double Y)
        {
            bool z;

            // Uses the angle-sum variant, which returns a bool rather than the 0/1 of
            // InZonaEvitare.
            z = InZonaEvitare_v2(X, Y);

            // Debug.Print is conditional on the DEBUG symbol, so release builds print nothing
            // here.
            if (z) Debug.Print("Il punto (" + Conversions.ToString(X) + "," + Conversions.ToString(Y) + ") è interno!!!");
            else
            {
                Debug.Print("Il punto (" + Conversions.ToString(X) + "," + Conversions.ToString(Y) + ") *NON* è interno.");
            }

        }
        #endregion

        /// <summary>
        /// Polygon vertices as rows of {X, Y}: 29 rows, so GetUpperBound(0) is 28. The last row is
        /// not a copy of the first; the closing edge comes from the modulo in the test loops.
        /// </summary>
        private double[,] PolygonZonaEvitare = {
                                                   {11.970094,0},
                                                   {12.549140,0.540012},
                                                   {13.203733,1.144929},
                                                   {15.207928,3.004634},
                                                   {17.659319,5.266858},
                                                   {20.363310,7.764897},
                                                   {22.226334,9.518006},
                                                   {22.954591,10.195485},
                                                   {24.949310,11.839216},
                                                   {27.787250,14.125694},
                                                   {28.501475,14.692205},
                                                   {29.619608,15.534583},
                                                   {31.096629,16.521714},
                                                   {32.778033,17.631187},
                                                   {34.171273,18.542474},
                                                   {36.324107,19.892565},
                                                   {42.669924,23.271384},
                                                   {52.757211,29.253119},
                                                   {56.278785,31.529376},
                                                   {61.100273,35.117909},
                                                   {66.651453,39.206879},
                                                   {73.593216,43.417990},
                                                   {76.112426,44.728713},
                                                   {81.035756,47.080432},
                                                   {82.228499,47.607749},
                                                   {85.517539,48.998266},
                                                   {93.205709,51.534071},
                                                   {100,53.179788},
                                                   {100,0}};




        /// <summary>
        /// Point-in-polygon test by angle summation: for each edge, the signed angle swept from the
        /// point to its start vertex and then to its end vertex is added up. The total is about ±2π
        /// for an inside point and about 0 for an outside one, so π splits the two. For example
        /// (0,0) lies left of every vertex, the angles cancel and the result is false.
        /// </summary>
        public bool InZonaEvitare_v2(Double ptX, Double ptY)
        {
            Int32 i;
            Int32 upperbound;
            double Sum_angoli = 0.0;
            SimplePoint V1;
            SimplePoint V2;
            SimplePoint pnt;
            pnt.X = ptX;
            pnt.Y = ptY;
            upperbound = PolygonZonaEvitare.GetUpperBound(0);   //estraggo la dimensione della matrice per identificare il numero di punti del poligono - 1
            for (i = 0; i <= upperbound; i++)
            {
                V1.X = PolygonZonaEvitare[i, 0] - pnt.X;
                V1.Y = PolygonZonaEvitare[i, 1] - pnt.Y;
                // With 29 vertices, i = 28 gives (28 + 1) % 29 = 0, so the last edge joins the
                // last vertex back to the first.
                V2.X = PolygonZonaEvitare[(i + 1) % (upperbound + 1), 0] - pnt.X;  //l'uso del modulo MOD dopo la prima volta dà 0. In questo modo sfrutto il resto il quale indica invece il vertice successivo
                V2.Y = PolygonZonaEvitare[(i + 1) % (upperbound + 1), 1] - pnt.Y;
                Sum_angoli += Angle2D_v2(V1.X, V1.Y, V2.X, V2.Y);
            }
            // The absolute value makes the test independent of whether the vertices run clockwise
            // or counter-clockwise.
            if (Math.Abs(Sum_angoli) < Math.PI)
                return false;
            else
                return true;
        }

        // return angle between [-PI,+PI]. Angle from (x1,y1 to x2,y2)
        // note that it is not the angle between two vectors!
        public double Angle2D_v2(double x1, double y1, double x2, double y2)
        {
            // Returns the signed turn from direction (x1,y1) to direction (x2,y2), wrapped into
            // [-π, +π] so each edge adds its short-way angle. Example: (-1, 0.1) gives about 3.042
            // and (-1, -0.1) about -3.042; the raw difference -6.084 is lifted by 2π to about
            // +0.199.
            double dtheta;
            double theta1;
            double theta2;
            theta1 = Math.Atan2(y1, x1);
            theta2 = Math.Atan2(y2, x2);
            dtheta = theta2 - theta1;

            // Atan2 results lie in [-π, π], so the raw difference lies in [-2π, 2π] and each while
            // loop runs at most once.
            while (dtheta > Math.PI)
                dtheta -= (2 * Math.PI);
            while (dtheta < -Math.PI)
                dtheta += (2 * Math.PI);
            return dtheta;
        }

        /// <summary>
        /// Integer-returning variant of the polygon test on a local copy of the same vertex table:
        /// 1 means inside or on a vertex, 0 means outside.
        /// </summary>
        public int InZonaEvitare(Double pt_X, Double pt_Y)
        {

            Int32 i;
            Int32 upperbound;
            Double angle_sum;
            Double[,] myPoly = { {11.970094,0},
                                {12.549140,0.540012},
                                {13.203733,1.144929},
                                {15.207928,3.004634},
                                {17.659319,5.266858},
                                {20.363310,7.764897},
                                {22.226334,9.518006},
                                {22.954591,10.195485},
                                {24.949310,11.839216},
                                {27.787250,14.125694},
                                {28.501475,14.692205},
                                {29.619608,15.534583},
                                {31.096629,16.521714},
                                {32.778033,17.631187},
                                {34.171273,18.542474},
                                {36.324107,19.892565},
                                {42.669924,23.271384},
                                {52.757211,29.253119},
                                {56.278785,31.529376},
                                {61.100273,35.117909},
                                {66.651453,39.206879},
                                {73.593216,43.417990},
                                {76.112426,44.728713},
                                {81.035756,47.080432},
                                {82.228499,47.607749},
                                {85.517539,48.998266},
                                {93.205709,51.534071},
                                {100,53.179788},
                                {100,0}
                               };

            upperbound = myPoly.GetUpperBound(0);
            angle_sum = 0.0;
            Double V1_x;
            Double V1_y;
            Double V2_x;
            Double V2_y;
            Double temp;
            // When Y is greater than X, the two coordinates are swapped, so the point is tested as
            // its reflection across the line Y = X. (3, 8) is tested as (8, 3).
            if (pt_Y > pt_X)
            {
                temp = pt_X;
                pt_X = pt_Y;
                pt_Y = temp;
            }
            for (i = 0; i <= upperbound; i++)
            {
                V1_x = myPoly[i, 0] - pt_X;
                V1_y = myPoly[i, 1] - pt_Y;
                V2_x = myPoly[(i + 1) % (upperbound + 1), 0] - pt_X;  //l'uso del modulo MOD dopo la prima volta dà 0. In questo modo sfrutto il resto il quale indica invece il vertice successivo
                V2_y = myPoly[(i + 1) % (upperbound + 1), 1] - pt_Y;

                // When the point lies on the vertical line through a vertex, a quarter turn is
                // added with the sign of the vertical offset, on top of the Angle2D term below.
                if (V1_x == 0)
                {
                    if (V1_y > 0) angle_sum += Math.PI / 2;
                    else
                    {
                        if (V1_y < 0) angle_sum -= Math.PI / 2;
                        else
                        {
                            // A zero vector means the point coincides with a vertex, and the
                            // method returns 1 at once without finishing the sum.
                            return 1;
                        }
                    }
                }
                if (V2_x == 0)
                {
                    if (V2_y > 0) angle_sum += Math.PI / 2;
                    else
                    {
                        if (V2_y < 0) angle_sum -= Math.PI / 2;
                        else
                        {
                            return 1;
                        }
                    }
                }
                angle_sum += Angle2D((V1_x), (V1_y), (V2_x), (V2_y));
            }





            // Same threshold as InZonaEvitare_v2, but the result is 0 or 1.
            if (Math.Abs(angle_sum) < Math.PI)
                return 0;
            else
                return 1;
        }



        // return angle between [-PI,+PI]. Angle from (x1,y1 to x2,y2)
        // note that it is not the angle between two vectors!
        public double Angle2D(double x1, double y1, double x2, double y2)
        {
            // Same computation as Angle2D_v2: signed turn between two directions from Atan2,
            // wrapped into [-π, +π].
            double dtheta;
            double theta1;
            double theta2;
            theta1 = Math.Atan2(y1, x1);
            theta2 = Math.Atan2(y2, x2);
            dtheta = theta2 - theta1;

            while (dtheta > Math.PI)
                dtheta -= (2 * Math.PI);
            while (dtheta < -Math.PI)
                dtheta += (2 * Math.PI);
            return dtheta;
        }


        //Questa funzione scrive il metodo della testata all'interno dell'oggetto.
        //Il metodo della testata è poi utile per le funzioni di lettura dell'XDATA
        public bool WriteObjectXDATA(ObjectId id, String tipo, Double vel)
        {
            // Works on the active document's database, not on m_Database, so GetCivilObject is not
            // required before this call.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                // AutoCAD only accepts XDATA for an application name registered in the
                // RegAppTable, so C3DCKIT is added there in the same transaction if it is missing.
                RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite);

                Autodesk.AutoCAD.DatabaseServices.Entity entity;
                ResultBuffer rb;
                TypedValue[] tvs;

                if (rat.Has("C3DCKIT") == false)
                {
                    RegAppTableRecord ratr = new RegAppTableRecord();
                    ratr.Name = "C3DCKIT";
                    rat.Add(ratr);
                    tr.AddNewlyCreatedDBObject(ratr, true);
                }
                entity = (Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(id, OpenMode.ForWrite);

                //now we check for XDATA
                rb = entity.GetXDataForApplication("C3DCKIT");
                // Group code 1001 names the application and 1000 codes hold strings. F0 rounds the
                // speed to a whole number, so tipo "C" and vel 72.6 give the strings "T=C" and
                // "V=73".
                tvs =
                    new TypedValue[3] {
                                    new TypedValue(1001,"C3DCKIT"),
                                    new TypedValue(1000,"T=" + tipo),
                                    new TypedValue(1000,"V=" + vel.ToString("F0"))
                                  };
                // Assigning XData replaces whatever is stored for C3DCKIT with these three values,
                // so calling again overwrites rather than appends.
                entity.XData = new ResultBuffer(tvs);

                //Close the transaction
                tr.Commit();

                // Returns true once the commit succeeds; an exception from the lookups or from the
                // commit propagates to the caller instead of returning false.
                return true;
            }
        }

        //TOOL GENERICI - INIZIO

        // Write messages out to the message history
        private void ScriviMsgRigaComando(string msg)
        {
            // The document is locked before writing, and "\r\n" starts each message on its own
            // line in the command history.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                ed.WriteMessage("\r\n" + msg);
            }
        }

        public string ScriviProgressiva(Double p)
        {
            // Converts a distance in metres into a station string "km+mmm.cc". For p = 1250: s =
            // 1.25, the fraction 0.25 prints as "0.25", removing "0." and padding gives "2500000",
            // and the result is "1+250.00".
            Double s = p / 1000;

            // The five zeros of padding keep Substring(0,3) and Substring(3,2) in range when the
            // fraction has few digits. A whole kilometre such as 2000 gives "0" + "00000" and so
            // "2+000.00".
            string m = Math.Abs(s - Math.Truncate(s)).ToString(CultureInfo.InvariantCulture).Replace("0.", "") + "00000";
            // The integer and fractional parts both use absolute values, so the sign is added only
            // in front: -1250 gives "-1+250.00".
            if (p >= 0)
                return Convert.ToString(Math.Abs(Math.Truncate(s))) + "+" + m.Substring(0, 3) + "." + m.Substring(3, 2);
            else
                return "-" + Convert.ToString(Math.Abs(Math.Truncate(s))) + "+" + m.Substring(0, 3) + "." + m.Substring(3, 2);

        }


        // Used to determine image resource names.
        private static string resourceNamePrefix = null;
        /// <summary>
        /// Static, so all instances share the editor found by the most recent GetCivilObject call.
        /// </summary>
        private static Editor m_Editor = null;
        /// <summary>
        /// Static and null at load. Its Name is read when the palette is first built, so it must be
        /// set before that.
        /// </summary>
        private static Alignment m_Alignment = null;
        private const int N_Rettilineo_No_Curva_Prec = 1;
        private const int N_Rettilineo_No_Curva_Succ = 2;
        private const int N_Rettilineo_No_Curva_2_Prec = 3;
        private const int N_Rettilineo_No_Curva_2_Succ = 4;
        private const int N_Rettilineo_Connesso_direttamente_a_Curva = 5;
        private const int Entita_Prec = -1;
        private const int Entita_Succ = 1;
        private const int TrovataSpirale = 1;
        private const int NonTrovataSpirale = 0;
        private const int NonSoCosaHoTrovato = -1;
        /// <summary>
        /// Sixteen entries, with -1 in the first four and the last slot.
        /// </summary>
        public int[] l_min =
        {
            -1/*non usato*/,-1,-1,-1,30,40,50,65,90,115,150,190,250,300,360,-1/*non usato*/            
        };
        /// <summary>
        /// Sixteen values from 0 to 150 in steps of 10.
        /// </summary>
        public int[] l_min_vel = 
        { 
            0,10,20,30,40,50,60,70,80,90,100,110,120,130,140,150
        };
        public Autodesk.Civil.DatabaseServices.Profile m_ProfiloVel = null;
        /// <summary>
        /// The palette content size. It is used as size and as minimum size, and
        /// FormRisultatiAnalisi_Mostra uses it when centring.
        /// </summary>
        private const Int32 FormRisultatiAnalisiSizeX = 415;
        private const Int32 FormRisultatiAnalisiSizeY = 725;
        #region PaletteManager

        // Instantiate and initialize the Palette Manager
        private static FormMostraRisultatiAnalisi myPalette = new FormMostraRisultatiAnalisi();
        /// <summary>
        /// Starts as null and is only read in the shown code, through ReportFileName.
        /// </summary>
        private static string fs = null;

        /// <summary>
        /// Created once when the class is first used and shared by every instance, so the palette
        /// and its contents survive between commands.
        /// </summary>
        private static PaletteSet m_PaletteSet_ProfileCheck = new PaletteSet("CK Italia - Verifica Normativa");
        /// <summary>
        /// Builds the palette on the first call and, on later calls, only clears the result tree so
        /// it can be refilled. Returns true when the palette already existed.
        /// </summary>
        public bool FormRisultatiAnalisi_Prepara()
        {
            // Set-up the palette

            bool esiste = false;
            // A palette count above zero means the Add below has already run; this is how a first
            // call is told apart from a later one.
            if (m_PaletteSet_ProfileCheck.Count > 0) esiste = true;

            if (!esiste)
            {
                myPalette.Size = new System.Drawing.Size(FormRisultatiAnalisiSizeX, FormRisultatiAnalisiSizeY);
                myPalette.MinimumSize = new System.Drawing.Size(FormRisultatiAnalisiSizeX, FormRisultatiAnalisiSizeY);
                // Each image is stored under a key, such as "OK" or "STOP", that tree nodes can
                // use to choose their icon. GetIcon returns null when an .ico resource is missing.
                myImages = new ImageList();
                myImages.Images.Add("DOC", GetIcon("doc.ico"));
                myImages.Images.Add("STOP", GetIcon("NO.ico"));
                myImages.Images.Add("OK", GetIcon("OK.ico"));
                myImages.Images.Add("BOOK", GetIcon("book.ico"));
                myImages.Images.Add("BUG", GetIcon("bug_error.ico"));
                myImages.Images.Add("FOLDER", GetIcon("folder.ico"));
                myImages.Images.Add("BUBBLE", GetIcon("fumetto.ico"));
                myImages.Images.Add("LENS", GetIcon("lente.ico"));
                myImages.Images.Add("PIN_BK", GetIcon("pin_black.ico"));
                myImages.Images.Add("PIN_BL", GetIcon("pin_blue.ico"));
                myImages.Images.Add("PIN_GR", GetIcon("pin_green.ico"));
                myImages.Images.Add("PIN_YE", GetIcon("pin_yellow.ico"));
                myImages.Images.Add("RED_WARNING", GetIcon("red_warning.ico"));
                myImages.Images.Add("WARNING", GetIcon("warning.ico"));
                myImages.Images.Add("BLUE_WARNING", GetIcon("blue_warning.ico"));
                myImages.Images.Add("GREEN_WARNING", GetIcon("green_warning.ico"));

                // The image list is attached before any nodes are added, so nodes that name these
                // keys show their icons.
                myPalette.TreeView1.ImageList = myImages;
                myPalette.TextBoxNomeTracciato.Text = m_Alignment.Name;

                m_PaletteSet_ProfileCheck.Icon = GetIcon("italia.ico");
                m_PaletteSet_ProfileCheck.Dock = DockSides.None;
                m_PaletteSet_ProfileCheck.DockEnabled = DockSides.Left | DockSides.Right;
                m_PaletteSet_ProfileCheck.Size = new System.Drawing.Size(600, 550);
                m_PaletteSet_ProfileCheck.Style = PaletteSetStyles.Snappable
                                              | PaletteSetStyles.ShowCloseButton
                                              | PaletteSetStyles.ShowPropertiesMenu;
                m_PaletteSet_ProfileCheck.Opacity = 100;
                m_PaletteSet_ProfileCheck.MinimumSize = new System.Drawing.Size(FormRisultatiAnalisiSizeX, FormRisultatiAnalisiSizeY);
                m_PaletteSet_ProfileCheck.Add("Verifica Normativa", myPalette);
            }
            else
            {
                // Only the tree is reset; the images, name text box and palette settings from the
                // first call are kept.
                myPalette.TreeView1.Nodes.Clear();
            }
            return esiste;

        }

        /// <summary>
        /// Should follow FormRisultatiAnalisi_Prepara, since a palette that is still empty would
        /// show nothing.
        /// </summary>
        public void FormRisultatiAnalisi_Mostra()
        {
            m_PaletteSet_ProfileCheck.Visible = true;
            m_PaletteSet_ProfileCheck.Dock = DockSides.None;
            Point2d apnt = (Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SCREENSIZE") as Point2d?) ?? new Point2d();
            // Centres the palette on the primary screen using the fixed form size. Math.Round
            // rounds halves to even, so a 1920x1080 screen gives X = round(752.5) = 752 and Y =
            // round(177.5) = 178.
            m_PaletteSet_ProfileCheck.Location = new System.Drawing.Point(Convert.ToInt32(Math.Round((Screen.PrimaryScreen.Bounds.Width - FormRisultatiAnalisiSizeX) / 2d)), Convert.ToInt32(Math.Round((Screen.PrimaryScreen.Bounds.Height - FormRisultatiAnalisiSizeY) / 2d)));
            m_PaletteSet_ProfileCheck.Visible = true;
        }
        public static string ReportFileName()  //PaletteManager
        {
            return fs;


        }



        #endregion

        // Used to determine image resource names.
        public static string AssemblyName()
        {
            // Computed once and cached, for example "MyAssembly.", and then used as the prefix of
            // embedded resource names.
            if (resourceNamePrefix == null) resourceNamePrefix = Assembly.GetExecutingAssembly().GetName().Name + ".";
            return resourceNamePrefix;
        }

        // Load an embedded icon, given its filename
        public Icon GetIcon(string IconName)
        {
            // Gets a reference to the current assembly
            Assembly objAssembly = Assembly.GetExecutingAssembly();

            // Builds the icon name (which is the same of the embedded icon) and appends the prerequisite string

            string iconName = IconName;
            // InStr returns a 1-based position, or 0 when ".ico" is absent, so "OK" becomes
            // "OK.ico" while "doc.ico" is left as it is.
            if (Strings.InStr(iconName.ToLower(), ".ico", CompareMethod.Binary) <= 0) iconName = iconName + ".ico";
            string Icon = AssemblyName() + iconName;

            // Checks if there is an icon with the given name
            System.IO.Stream l_Stream = objAssembly.GetManifestResourceStream(Icon);

            // A missing resource gives a null stream, and the method returns null rather than
            // throwing.
            if (l_Stream != null)
                return new Icon(l_Stream);
            else
                return null;

        }
        //TOOL GENERICI - FINE

        // The method to zoom to the selected segment.
        public static void ZoomToSegment(TreeNode nodo)
        {
            // Climbs to the root node of the clicked branch, so a click on any child zooms to the
            // segment that the whole branch describes.
            TreeNode node = nodo;
            while (node.Level > 0)
            {
                node = node.Parent;
            }

            // Nodes keyed "P1" and "P2" are searched in all descendants of the root. First()
            // throws if either key is absent, and a tag that is not a Point2d falls back to the
            // origin.
            Point2d siPartenza = (node.Nodes.Find("P1", true).First().Tag as Point2d?) ?? new Point2d();
            Point2d siArrivo = (node.Nodes.Find("P2", true).First().Tag as Point2d?) ?? new Point2d();
            ZoomToWindow(siPartenza, siArrivo);
        }
        // And the internal method to actually zoom
        private static void ZoomToWindow(Point2d PointA, Point2d PointB)
        {
            // Only AutoCAD runtime exceptions are caught and shown in a message box; other
            // exception types reach the caller.
            try
            {
                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                // Get the current view
                ViewTableRecord view = ed.GetCurrentView();

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The view size is the bounding box of the two points and the view centre is
                    // its midpoint. For A(10,20) and B(30,60): width 20, height 40, centre
                    // (20,40).
                    view.Target = new Point3d(0, 0, 0);
                    view.Width = Math.Abs(PointB.X - PointA.X);
                    view.Height = Math.Abs(PointB.Y - PointA.Y);
                    // Set the size and center of the view

                    view.CenterPoint = new Point2d(
                        Math.Min(PointA.X, PointB.X) + view.Width / 2,
                        Math.Min(PointA.Y, PointB.Y) + view.Height / 2

                        );

                    // And finally update the current view
                    ed.SetCurrentView(view);

                    // The view is already set through the editor; the transaction is committed
                    // only to close it cleanly.
                    tr.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                Microsoft.VisualBasic.Interaction.MsgBox(
                    ex.Message,
                    MsgBoxStyle.Exclamation,
                    "ZOOMTO");
            }
        }
        //*********************************************************************************************************
        //*********************************************************************************************************
        //METODI UTILIZZATI PER DETERMINARE I LIMITI DI VELOCITA'
        #region VELOCITA'

        private double RaggioMinimo(string TipoStrada)
        {
            // Matching is exact and case-sensitive on the full category text. Any string not
            // listed, including null, falls to the default and gives -1.
            switch (TipoStrada)
            {
                case "Cat. A (Autostrada Extraurbana)":
                    return 339;
                case "Cat. A (Autostrada Extraurbana di Servizio)":
                    return 45;
                case "Cat. A (Autostrada Urbana)":
                    return 252;
                case "Cat. A (Autostrada Urbana di Servizio)":
                    return 51;
                case "Cat. B (Extraurbana Principale)":
                    return 178;
                case "Cat. B (Extraurbana di Servizio)":
                    return 45;
                case "Cat. C (Extraurbana Secondaria)":
                    return 118;
                case "Cat. D (Urbana Scorrimento)":
                    return 77;
                case "Cat. D (Urbana di Servizio)":
                    return 19;
                case "Cat. E (Urbana di Quartiere)":
                    return 51;
                case "Cat. F (Locale Extraurbana)":
                    return 45;
                case "Cat. F (Locale Urbana)":
                    return 19;
                default:
                    return -1;
            }
            
        }

        #endregion
    }

}
