/*
 * Fills NetWorkData's lists from the drawing for the dialogs: the chain of structures between two
 * structures, the rows for one pipe, the pipes and rotation at each row, the other networks, the
 * parts lists and the profile options. The chain walk fills ListNetworkPipIds, which GetPipeList
 * then reads. StructureList is what the chain walk and GetHeightList build, and what GetPipeList
 * reads. GetListForProfile fills AllSurfaces before it picks the two stored surfaces from it. Each
 * database read runs inside one transaction that is committed before the method returns.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Civil.ApplicationServices;
    using Autodesk.Civil.DatabaseServices;
    using Autodesk.Civil.DatabaseServices.Styles;

    using TELNERIO.ModifyPipeNetwork.Helpers;
    using TELNERIO.ModifyPipeNetwork.Properties;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Reads the chain of structures and pipes from the structure "from" to the structure "to" of the selected
        /// network (inside the selected area) into StructureList, ordered from "to" back to "from": the first row is
        /// that structure alone, every further row a structure with the pipe towards the row before it. Branches and
        /// connection networks are added when asked for. False, with StructureList left as it was, when the two are
        /// not connected.
        /// </summary>
        public bool ReadAllStructuresBetweenStartAndEnd(ObjectId from, ObjectId to)
        {
            // Returns false before any transaction opens; the database is taken from "from", so
            // that id must be valid.
            if (from.IsNull || to.IsNull || this.SelectedNetworkId.Key.IsNull)
            {
                return false;
            }

            using (Transaction ta = from.Database.TransactionManager.StartTransaction())
            {
                Network network = (Network)ta.GetObject(this.SelectedNetworkId.Key, OpenMode.ForRead);
                // Both id lists are rebuilt on every call, before the walk is known to succeed, so
                // after a false result they still hold this call's ids filtered by area.
                this.ListNetworkStructureIds = new List<ObjectId>();
                this.ListNetworkPipIds = new List<ObjectId>();
                var rows = new ObservableCollection<StructureData>();
                foreach (ObjectId id in network.GetStructureIds())
                {
                    Structure structure = (Structure)ta.GetObject(id, OpenMode.ForRead);
                    // A structure has a single position, so it goes in as both ends; whether
                    // SelectedArea is null is passed alongside it.
                    if (!NetworkHelper.IsAddAble(this.SelectedArea, this.SelectedArea == null, structure.Position, structure.Position, true))
                    {
                        continue;
                    }

                    this.ListNetworkStructureIds.Add(id);
                    rows.Add(new StructureData(this) { StructureDataName = structure.Name, StructureId = id, StructurePoint = structure.Position });
                }

                foreach (ObjectId id in network.GetPipeIds())
                {
                    Pipe pipe = (Pipe)ta.GetObject(id, OpenMode.ForRead);
                    // A pipe is tested with both of its end points.
                    if (NetworkHelper.IsAddAble(this.SelectedArea, this.SelectedArea == null, pipe.StartPoint, pipe.EndPoint, false))
                    {
                        this.ListNetworkPipIds.Add(id);
                    }
                }

                // Walk from "from" to "to"; each structure keeps the pipe towards the next one.
                var chain = new List<KeyValuePair<Structure, Pipe>>();
                Structure current = (Structure)ta.GetObject(from, OpenMode.ForRead);
                Structure end = (Structure)ta.GetObject(to, OpenMode.ForRead);
                // SearchConnection returns the neighbour to step to and hands back the pipe
                // between the two through the ref argument.
                while (current.ObjectId != end.ObjectId)
                {
                    Pipe pipe = null;
                    Structure next = this.SearchConnection(ta, current, end, ref pipe);
                    // The walk stops when there is no neighbour or pipe, or when the neighbour is
                    // already in the chain, so a loop in the network cannot make it run forever.
                    if (next == null || pipe == null || chain.Any(c => c.Key.ObjectId == next.ObjectId))
                    {
                        // Nothing was opened for writing, so committing here changes nothing, and
                        // StructureList has not yet been touched.
                        ta.Commit();
                        return false;
                    }

                    chain.Add(new KeyValuePair<Structure, Pipe>(current, pipe));
                    current = next;
                }

                chain.Add(new KeyValuePair<Structure, Pipe>(end, null));
                // While the chain rows are built, StructureList holds a row for every structure in
                // the area. It is replaced further down by the built list.
                this.StructureList = rows;
                var list = new List<StructureData>();
                // The chain is read backwards. From A to C over A–B–C, the chain is
                // (A,p1),(B,p2),(C,null), so the rows come out as C alone, then B with p2, then A
                // with p1.
                for (int i = chain.Count - 1; i >= 0; i--)
                {
                    this.CreateStructureData(ta, chain[i].Key, chain[i].Value, list);
                }

                // Branches are added only when that option is set; CreateConnectingNetworks is
                // called every time.
                if (this.Abzweigeeinbeziehen)
                {
                    this.Createbranches(ta, list);
                }

                this.CreateConnectingNetworks(ta, list);
                this.StructureList = new ObservableCollection<StructureData>(list);
                // Runs on the final list, after branches and connection networks have been added.
                this.SetDescription();
                ta.Commit();
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick a structure of the selected network in the drawing as start or end.
        /// </summary>
        public void PickStructureFromDrawing(bool isStart)
        {
            // The prompt runs in the active document, whatever database the selected network
            // belongs to.
            Editor editor = AcApp.DocumentManager.MdiActiveDocument.Editor;
            var options = new PromptEntityOptions("\n" + (isStart ? Resources.Startschacht : Resources.Endschacht));
            options.SetRejectMessage("\n" + Resources.Select);
            options.AddAllowedClass(typeof(Structure), true);
            PromptEntityResult result = editor.GetEntity(options);
            if (result.Status != PromptStatus.OK || this.AllStructures == null)
            {
                return;
            }

            // When no entry matches, FirstOrDefault gives a default pair whose key is the null id.
            // Wrapped in the nullable, that is still non-null, so the key test below is what
            // rejects structures missing from AllStructures.
            KeyValuePair<ObjectId, string>? picked = this.AllStructures.FirstOrDefault(s => s.Key == result.ObjectId);
            if (picked.Value.Key.IsNull)
            {
                return;
            }

            if (isStart)
            {
                this.StartStructureId = picked;
            }
            else
            {
                this.EndStructureId = picked;
            }
        }

        /// <summary>
        /// The two structures of the selected pipe with the pipe: the far one first, then the one it runs into.
        /// </summary>
        public void GetHeightList()
        {
            // All three selections must be set; otherwise nothing changes.
            if (this.SelectedPipeId == null || this.StartStructureId == null || this.EndStructureId == null)
            {
                return;
            }

            using (Transaction ta = this.SelectedPipeId.Value.Key.Database.TransactionManager.StartTransaction())
            {
                Pipe pipe = (Pipe)ta.GetObject(this.SelectedPipeId.Value.Key, OpenMode.ForRead);
                var rows = new ObservableCollection<StructureData>();
                // The start structure becomes the first row and the end structure the second.
                foreach (ObjectId id in new[] { this.StartStructureId.Value.Key, this.EndStructureId.Value.Key })
                {
                    Structure structure = (Structure)ta.GetObject(id, OpenMode.ForRead);
                    var row = new StructureData(this) { StructureDataName = structure.Name, StructureId = id, StructurePoint = structure.Position };
                    rows.Add(row);
                }

                // The rows are published first; each row is then filled from its own structure and
                // the shared pipe. After that, SetDescription and StructureListForHeight run on
                // the filled rows.
                this.StructureList = rows;
                foreach (StructureData row in rows)
                {
                    row.SetData((Structure)ta.GetObject(row.StructureId, OpenMode.ForRead), pipe);
                }

                this.SetDescription();
                this.StructureListForHeight();
                ta.Commit();
            }
        }

        /// <summary>
        /// The pipes at each structure of the list, with the cover's rotation in degrees.
        /// </summary>
        public void GetPipeList()
        {
            // Uses the working database, not the database of the selected network.
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in this.StructureList)
                {
                    Structure structure = (Structure)ta.GetObject(row.StructureId, OpenMode.ForRead);
                    string[] names = structure.GetConnectedPipeNames();
                    // Pipes are matched by name against ListNetworkPipIds, so a connected pipe
                    // left out of that list (for example, outside the area) is not listed. Each
                    // candidate pipe is opened again for every structure.
                    row.PipeList = this.ListNetworkPipIds.Where(id => names.Contains(((Pipe)ta.GetObject(id, OpenMode.ForRead)).Name)).ToList();
                    // Radians are turned into degrees and rounded to three places: π/2 gives 90,
                    // and 1 rad gives 57.296.
                    double degrees = System.Math.Round(structure.Rotation * 180.0 / System.Math.PI, 3);
                    // Convert.ToString uses the current culture, so 57.296 is written "57,296"
                    // under a German culture, while Newrotation keeps the number.
                    row.StringRotation = System.Convert.ToString(degrees);
                    row.Newrotation = degrees;
                }

                ta.Commit();
            }
        }

        /// <summary>
        /// The other networks of the drawing, one of which can be joined as connection network.
        /// </summary>
        public void GetAnschlussnetz(bool include)
        {
            // The list is rebuilt on each call and holds names; the selected network is excluded
            // by id, not by name.
            this.ListAnschlussnetz.Clear();
            foreach (var network in NetworkHelper.GetAllNetworks())
            {
                if (network.Key != this.SelectedNetworkId.Key)
                {
                    this.ListAnschlussnetz.Add(network.Value);
                }
            }

            // GetAnschluss is called with the stored connection network name only when it is asked
            // for and there is at least one other network.
            if (include && this.ListAnschlussnetz.Count > 0)
            {
                this.GetAnschluss(this.Anschlussnetz);
            }
        }

        /// <summary>
        /// The parts lists of the drawing, offered as catalogues for pipes and structures.
        /// </summary>
        public void CreateKatalog()
        {
            // Both lists are cleared first, so repeated calls do not duplicate entries, and both
            // receive the same names in the same order.
            this.Katalogs.Clear();
            this.Katalogs_Schacht.Clear();
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.Styles.PartsListSet)
                {
                    string name = ((PartsList)ta.GetObject(id, OpenMode.ForRead)).Name;
                    this.Katalogs.Add(name);
                    this.Katalogs_Schacht.Add(name);
                }

                ta.Commit();
            }
        }

        /// <summary>
        /// The styles, layers, assemblies and surfaces the profile dialog offers, each chosen as stored in the
        /// settings. False when the drawing has no assembly.
        /// </summary>
        public bool GetListForProfile()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            StylesRoot styles = CivilApplication.ActiveDocument.Styles;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                // The local function reads every style kind through its StyleBase name inside this
                // transaction.
                List<string> Names(IEnumerable<ObjectId> ids) => ids.Select(id => ((StyleBase)ta.GetObject(id, OpenMode.ForRead)).Name).ToList();
                this.List_AlignmentStyles = Names(styles.AlignmentStyles);
                this.List_ProfileStyles = Names(styles.ProfileStyles);
                this.List_Codestilsatz = Names(styles.CodeSetStyles);
                this.List_LabelStylesAlignment = Names(styles.LabelSetStyles.AlignmentLabelSetStyles);
                this.List_LabelStylesProfile = Names(styles.LabelSetStyles.ProfileLabelSetStyles);
                var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                // Takes every record of the layer table, in table order.
                this.List_Layer = layers.Cast<ObjectId>().Select(id => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name).ToList();
                // List_Assembly is cleared and refilled in place, while the other name lists are
                // replaced by new lists.
                this.List_Assembly.Clear();
                foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    this.List_Assembly.Add(((Assembly)ta.GetObject(id, OpenMode.ForRead)).Name);
                }

                // Assignment through the indexer means that a repeated id keeps only its last
                // name.
                this.AllSurfaces = new Dictionary<ObjectId, string>();
                foreach (ObjectId id in CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    this.AllSurfaces[id] = ((Autodesk.Civil.DatabaseServices.Surface)ta.GetObject(id, OpenMode.ForRead)).Name;
                }

                ta.Commit();
            }

            // Each choice is made after the commit and uses only the name lists: a stored name
            // missing from the list falls back to the list's first entry.
            this.AlignmentStyle = Chosen(this.List_AlignmentStyles, Settings.Default.AlignmentStyle);
            this.ProfileStyle = Chosen(this.List_ProfileStyles, Settings.Default.ProfileStyle);
            this.Codestilsatz = Chosen(this.List_Codestilsatz, Settings.Default.Codestil);
            this.AlignmentLabelStyle = Chosen(this.List_LabelStylesAlignment, Settings.Default.AlignmentLabelStyle);
            this.ProfileLabelStyle = Chosen(this.List_LabelStylesProfile, Settings.Default.ProfileLabelStyle);
            // The layers come straight from the settings and are not checked against List_Layer.
            this.Layer = Settings.Default.Layer;
            this.SolidLayer = Settings.Default.SolidLayer;
            this.Arbeitsraumbreite = Settings.Default.Arbeitsraumbreite;
            this.Arbeitsraumhoehe = Settings.Default.Arbeitsraumhoehe;
            // When no surface has the stored name, the default pair gives the null id. When
            // several share the name, the first one enumerated wins.
            this.DGM_BestandID = this.AllSurfaces.FirstOrDefault(s => s.Value == Settings.Default.DGM_Bestand).Key;
            this.DGM_PlanungID = this.AllSurfaces.FirstOrDefault(s => s.Value == Settings.Default.DGM_Planung).Key;
            // All lists are filled either way; only the presence of an assembly decides the
            // result.
            return this.List_Assembly.Count > 0;
        }

        /// <summary>The stored name when the list holds it, else the list's first entry (empty for an empty list).</summary>
        private static string Chosen(List<string> names, string stored)
            => names.Contains(stored) ? stored : names.FirstOrDefault() ?? string.Empty;
    }
}
