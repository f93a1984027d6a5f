/*
 * Reads and writes property-set values on drawing objects, and creates the property-set
 * definitions those values belong to. Each routine starts from the property sets attached to an
 * object and opens each set and its definition through the caller's transaction. It identifies the
 * kind of set by the definition's name, then walks that definition's properties, turning each
 * property name into the index that GetAt and SetAt need. The readers match set and property names
 * against German/English pairs from the settings, while the create and write methods use the
 * resource names. The setters write only into sets whose definition name matches, so an object
 * with no such set attached is left unchanged.
 */
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using TELNERIO.ModifyPipeNetwork.Helpers;
using TELNERIO.ModifyPipeNetwork.Properties;
using System;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class PsetHelper
    {
        /// <summary>
        /// Returns, as text, the value of the first property whose name equals comparede or
        /// compareen. It looks only in sets named by the ProfilData or ModelInformation settings
        /// pairs. Sets are visited in the order GetPropertySets returns them, so if two sets carry
        /// a matching name, the earlier set wins. A property matches under either spelling, and the
        /// result is String.Empty rather than null when nothing matches.
        /// </summary>
        public static String GetPropertie(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.DBObject solid, String comparede, String compareen)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idCol = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(solid);
            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = ta.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in idCol)
            {
                // The definition's Name, not the set itself, is what tells the code which kind of
                // set this is.
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = ta.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = ta.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                // The comparison uses ==, so set names must match exactly, case included.
                if (psdef.Name == Properties.Settings.Default.PropSet_ProfilData_DE || psdef.Name == Properties.Settings.Default.PropSet_ProfilData_EN)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);
                        // The name test uses the definition's property name, and the index from
                        // PropertyNameToId is what GetAt needs to read the value.
                        if (pd.Name.Equals(comparede) || pd.Name.Equals(compareen))
                        {
                            return ps.GetAt(ind).ToString();
                        }
                    }
                }
                // This is a separate if rather than an else, so the same set is also tested
                // against the ModelInformation names, and the same property-name matching applies.
                if (psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_EN || psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_DE)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);
                        if (pd.Name.Equals(comparede) || pd.Name.Equals(compareen))
                        {
                            return ps.GetAt(ind).ToString();
                        }
                    }
                }
            }
            // Reached when no attached set of either kind has a property with either name,
            // including when the object has no property sets at all.
            return String.Empty;
        }
        /// <summary>
        /// Returns true when a ModelInformation set on the entity (settings spellings) has a
        /// corridor-name property whose value equals comparename, and false otherwise. The value is
        /// read with `as String`, so a value that is not text becomes null.
        /// </summary>
        public static Boolean IsInWendeanlage(Autodesk.AutoCAD.DatabaseServices.DBObject entity, Autodesk.AutoCAD.DatabaseServices.Transaction trans, String comparename)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection col = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(entity);
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in col)
            {
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = trans.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = trans.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;

                // Only sets with a ModelInformation name are inspected; all other attached sets
                // are skipped.
                if (psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_DE || psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_EN)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        String val = ps.GetAt(ind) as String;
                        // Of all the properties, only the corridor-name property under either
                        // spelling takes part in the comparison.
                        if (pd.Name == Properties.Settings.Default.Prop_CorridorName_EN || pd.Name == Properties.Settings.Default.Prop_CorridorName_DE)
                        {
                            // String.Equals with a string argument is ordinal and case-sensitive,
                            // so "Main" and "main" do not match.
                            if (val.Equals(comparename))
                            {
                                foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd2 in psdef.Definitions)
                                {
                                    ind = ps.PropertyNameToId(pd2.Name);
                                    ps.GetAt(ind);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when there is no ModelInformation set, no corridor-name property, or no
            // value equal to comparename.
            return false;
        }
        /// <summary>
        /// Returns the corridor-name value from the first ModelInformation set (settings spellings)
        /// that defines that property. Because the value passes through `as String`, a value that
        /// is not text yields null rather than "". When no such property exists, the initial "" is
        /// returned.
        /// </summary>
        public static String Getname(Autodesk.AutoCAD.DatabaseServices.DBObject poly, Autodesk.AutoCAD.DatabaseServices.Transaction trans)
        {
            String bname = "";
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection col = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(poly);
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in col)
            {
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = trans.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = trans.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                if (psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_DE || psdef.Name == Properties.Settings.Default.PropSet_ModelInformation_EN)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        Object val=ps.GetAt(ind);
                        if (pd.Name == Properties.Settings.Default.Prop_CorridorName_EN || pd.Name == Properties.Settings.Default.Prop_CorridorName_DE)
                        {
                            bname = val as String;
                            return bname;
                        }
                    }
                }
            }
            return bname;
        }
        /// <summary>
        /// Writes code and area into the properties named Pset_CodeName and Pset_Area of each set
        /// whose definition is named PropSet_SolidData, the definition created by
        /// Create_PropertySetDefinitions_Flaeche. Other attached sets are left alone.
        /// </summary>
        public static void SetPropertieSets(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.DBObject solid, String code, Double area)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idCol = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(solid);
            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = ta.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in idCol)
            {
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = ta.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = ta.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                // Only sets with the resource name are written; the settings names used by the
                // readers are not consulted here.
                if (psdef.Name == Properties.Resources.PropSet_SolidData)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);
                        // The two name checks are separate ifs, so each property is tested against
                        // both names.
                        if (pd.Name == Properties.Resources.Pset_CodeName)
                            ps.SetAt(ind, code);
                        if (pd.Name == Properties.Resources.Pset_Area)
                            ps.SetAt(ind, area);
                    }
                }
            }
        }
        /// <summary>
        /// Makes sure the ModelInformation and ProfilData definitions exist in the active
        /// document's database, creating each one with its properties on first use. After each
        /// check it passes Solidid and the definition name to ApplyPropertySetDefination.
        /// ModelInformation is handled completely before ProfilData, and ta is used both for the
        /// existence checks and to register new definitions.
        /// </summary>
        public static void Create_PropertySetDefinitions(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.ObjectId Solidid)
        {
            Autodesk.AutoCAD.DatabaseServices.Database m_db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database as Autodesk.AutoCAD.DatabaseServices.Database;
            // The empty catch below discards any exception from these steps, so the method returns
            // normally even when a later step never ran. For example, if the ModelInformation step
            // throws, ProfilData is not created.
            try
            {
                String newpropsetdefName = Properties.Resources.PropSet_ModelInformation;

                DictionaryPropertySetDefinitions dictPropSetDef = new DictionaryPropertySetDefinitions(m_db);

                // Existence is tested by name, so repeated calls reuse the definition already in
                // the dictionary, skip creation, and only repeat the apply step.
                if (!dictPropSetDef.Has(newpropsetdefName, ta))
                {
                    PropertySetDefinition oPropertySetDef = new PropertySetDefinition();
                    // SetToStandard and SubSetDatabaseDefaults initialise the new definition
                    // against m_db before it is stored.
                    oPropertySetDef.SetToStandard(m_db);
                    oPropertySetDef.SubSetDatabaseDefaults(m_db);
                    oPropertySetDef.Description = Properties.Resources.PropSet_ModelInformation;
                    // The definition is stored in the dictionary under its name and then
                    // registered with ta, so it is committed or rolled back together with the rest
                    // of the transaction.
                    dictPropSetDef.AddNewRecord(newpropsetdefName, oPropertySetDef);
                    ta.AddNewlyCreatedDBObject(oPropertySetDef, true);


                    // Each SetProp call appends one text property to the definition, which is
                    // already in the database at this point.
                    SetProp(Properties.Resources.Pset_CorridorDesc, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_CorridorName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_BaselineName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_RegionName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_HorizontalBaseline, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_VerticalBaseline, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                }
                // Runs whether or not the definition was just created.
                ApplyPropertySetDefination(Solidid, newpropsetdefName);
                // The variable is reused, so the second apply call receives the ProfilData name.
                newpropsetdefName = Properties.Resources.PropSet_ProfilData;
                if (!dictPropSetDef.Has(newpropsetdefName, ta))
                {
                    PropertySetDefinition oPropertySetDef = new PropertySetDefinition();
                    oPropertySetDef.SetToStandard(m_db);
                    oPropertySetDef.SubSetDatabaseDefaults(m_db);
                    oPropertySetDef.Description = Properties.Resources.PropSet_ProfilData;
                    dictPropSetDef.AddNewRecord(newpropsetdefName, oPropertySetDef);
                    ta.AddNewlyCreatedDBObject(oPropertySetDef, true);
                    SetProp(Properties.Resources.Pset_CodeName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_ClassificationCode, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_PayItem, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_AssemblyStartStation, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_AssemblyEndStation, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_AssemblyName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    SetProp(Properties.Resources.Pset_Side, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);                    
                    // Volume is the only Real property in this definition; SetPropertieSets and
                    // SetVolume write a Double into it.
                    SetProp(Properties.Resources.Pset_Volume, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Real);
                }
                PsetHelper.ApplyPropertySetDefination(Solidid, newpropsetdefName);
            }
            catch 
            {  }
        }
        /// <summary>
        /// Follows the same pattern as Create_PropertySetDefinitions for a single definition named
        /// PropSet_SolidData, holding a text code and a Real area that the four-argument
        /// SetPropertieSets fills in. Exceptions are discarded here as well, so the caller gets no
        /// sign that a step failed.
        /// </summary>
        public static void Create_PropertySetDefinitions_Flaeche(Autodesk.AutoCAD.DatabaseServices.Transaction ta,Autodesk.AutoCAD.DatabaseServices.ObjectId Solidid)
        {
            Autodesk.AutoCAD.DatabaseServices.Database m_db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database as Autodesk.AutoCAD.DatabaseServices.Database;
            try
            {
                Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions dictPropSetDef = new Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions(m_db);
                String newpropsetdefName = Properties.Resources.PropSet_SolidData;
                if (!dictPropSetDef.Has(newpropsetdefName, ta))
                {
                    Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition oPropertySetDef = new Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition();
                    oPropertySetDef.SetToStandard(m_db);
                    oPropertySetDef.SubSetDatabaseDefaults(m_db);
                    // The description is set to the definition name itself.
                    oPropertySetDef.Description = newpropsetdefName;
                    dictPropSetDef.AddNewRecord(newpropsetdefName, oPropertySetDef);
                    ta.AddNewlyCreatedDBObject(oPropertySetDef, true);
                    SetProp(Properties.Resources.Pset_CodeName, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Text);
                    SetProp(Properties.Resources.Pset_Area, m_db, oPropertySetDef, Autodesk.Aec.PropertyData.DataType.Real);
                }
                // Applied on every call, including when the definition already existed.
                ApplyPropertySetDefination(Solidid, newpropsetdefName);
            }
            catch { }
           
        }
        /// <summary>
        /// Creates one property definition with the given name and data type, appends it to
        /// propSetDef.Definitions and returns it. DefaultData is "" for every type, including Real.
        /// Names are not checked for duplicates here; every call in this class is made on a
        /// definition that was just created.
        /// </summary>
        public static PropertyDefinition SetProp(String name, Autodesk.AutoCAD.DatabaseServices.Database db, PropertySetDefinition propSetDef, Autodesk.Aec.PropertyData.DataType datatype = Autodesk.Aec.PropertyData.DataType.Text)
        {
            PropertyDefinition t_propDef = new PropertyDefinition();
            t_propDef.SetToStandard(db);
            t_propDef.SubSetDatabaseDefaults(db);
            t_propDef.Name = name;
            t_propDef.DataType = datatype;
            t_propDef.DefaultData = "";
            propSetDef.Definitions.Add(t_propDef);
            return t_propDef;
        }
        /// <summary>
        /// Fills the ProfilData and ModelInformation sets (resource names) of solid from the
        /// corridor objects passed in. region, Baseline and schachtid may each be null; a property
        /// whose source is missing keeps its previous value. The structure, assembly, alignment and
        /// profile are all opened read-only through ta.
        /// </summary>
        public static void SetPropertieSets(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.DBObject solid, BaselineRegion region, Baseline Baseline,Autodesk.AutoCAD.DatabaseServices.ObjectId schachtid, String code, String corridor, Double volume, double start, double end)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idCol = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(solid);
            
            Autodesk.Civil.DatabaseServices.Structure schacht =null;
            // The structure is opened only for a non-null id; its name is later used for the
            // region-name property.
            if (schachtid != Autodesk.AutoCAD.DatabaseServices.ObjectId.Null)
            {
                schacht = ta.GetObject(schachtid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Structure;
            }

            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = ta.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in idCol)
            {
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = ta.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = ta.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                // Each kind of set is recognised by its resource name and filled by its own block
                // below.
                if (psdef.Name == Properties.Resources.PropSet_ProfilData)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);
                        // The else-if chain means each property receives at most one value, chosen
                        // by its name.
                        if (pd.Name == Properties.Resources.Pset_CodeName)
                            ps.SetAt(ind, code);
                        else if (pd.Name == Properties.Resources.Pset_Volume)
                        {
                            // A failure while writing the volume is swallowed, so the remaining
                            // properties of the set are still written.
                            try
                            {
                                ps.SetAt(ind, volume);
                            }
                            catch { }
                        }
                        else if (pd.Name == Properties.Resources.Pset_AssemblyName)
                        {
                            // The assembly name comes from region.AssemblyId; with no region, the
                            // property is left untouched.
                            if (region != null)
                            {
                                Autodesk.Civil.DatabaseServices.Assembly assembly = ta.GetObject(region.AssemblyId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.Civil.DatabaseServices.Assembly;                           
                                ps.SetAt(ind, assembly.Name);
                            }
                        }
                        else if (pd.Name == Properties.Resources.Pset_AssemblyStartStation)
                        {
                            // Stations are stored as text through Double.ToString, which follows
                            // the current culture, so 12.5 becomes "12.5" or "12,5" depending on
                            // the decimal separator.
                            ps.SetAt(ind, start.ToString());
                        }
                        else if (pd.Name == Properties.Resources.Pset_AssemblyEndStation)
                        {
                            ps.SetAt(ind, end.ToString());
                        }
                    }
                }
                // This is a separate if, so this block is tested for each set even after the
                // ProfilData block has run.
                if (psdef.Name == Properties.Resources.PropSet_ModelInformation)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);
                        if (pd.Name == Properties.Resources.Pset_CorridorName)
                            ps.SetAt(ind, corridor);
                        else if (pd.Name == Properties.Resources.Pset_BaselineName && Baseline != null)
                            ps.SetAt(ind, Baseline.Name);

                        else if (pd.Name == Properties.Resources.Pset_RegionName )
                        {
                            // When both region and schacht are given, the schacht name is written
                            // second and overwrites the region name. For example, region "R1" and
                            // structure "S1" leave "S1"; when both are null, the property is not
                            // changed.
                            if (region != null)
                            {
                                ps.SetAt(ind, region.Name);
                            }
                            if (schacht != null)
                            {
                                ps.SetAt(ind, schacht.Name);
                            }
                        }
                           

                        else if (pd.Name == Properties.Resources.Pset_HorizontalBaseline && Baseline != null)
                        {
                            // The horizontal and vertical baseline values are the names of the
                            // alignment and profile that Baseline references.
                            Autodesk.Civil.DatabaseServices.Alignment b = ta.GetObject(Baseline.AlignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.Civil.DatabaseServices.Alignment;
                            ps.SetAt(ind, b.Name);                           
                        }
                        else if (pd.Name == Properties.Resources.Pset_VerticalBaseline && Baseline != null)
                        {
                            Autodesk.Civil.DatabaseServices.Profile b =ta.GetObject(Baseline.ProfileId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.Civil.DatabaseServices.Profile;
                            ps.SetAt(ind, b.Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes volume into the Pset_Volume property of each ProfilData set (resource name) on
        /// solid, leaving every other property untouched.
        /// </summary>
        public static void SetVolume(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.DBObject solid, Double volume)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idCol = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(solid);
            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = ta.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in idCol)
            {
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = ta.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, false) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psdef = ta.GetObject(ps.PropertySetDefinition, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                if (psdef.Name == Properties.Resources.PropSet_ProfilData)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition pd in psdef.Definitions)
                    {
                        int ind = ps.PropertyNameToId(pd.Name);
                        ps.GetAt(ind);                       
                        if (pd.Name == Properties.Resources.Pset_Volume)
                        {
                            try
                            {
                                ps.SetAt(ind, volume);
                                // Stops scanning this set's properties after a successful write.
                                // If SetAt throws, the error is ignored and the loop moves on to
                                // the next property.
                                break;
                            }
                            catch { }
                        }
                    }
                }
            }
        }
    }
}
