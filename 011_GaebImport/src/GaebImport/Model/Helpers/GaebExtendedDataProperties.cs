/*
 * Attaches, compares, looks up and removes AutoCAD Architecture property sets that carry GAEB item
 * data on drawing objects. The import tree of trade, type and phase categories is walked, and each
 * item that has a layer is passed on to add or delete property sets for the entities on that
 * layer. On a single object, a set counts as GAEB data when its definition name starts with the
 * GaebProperties type name. A name for a new set is found by reusing an existing set whose values
 * all equal the item's values, or else by appending " (n)" to a prefix until the object has no set
 * with that name. FillProperties then writes each definition from the GaebProperties member whose
 * name begins that definition's name.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using GaebImport.Model.Common;
using GaebImport.Model.ViewModels;
using GaebImport.ReportHelper.Model;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GaebImport.Model.Helpers
{
    public static partial class GaebExtendedDataProperties
    {
        /// <summary>
        /// Walks three levels, but only type nodes and the phase nodes under them are processed;
        /// items held directly by a trade node are never passed on.
        /// </summary>
        public static void AssignProperties(ImportViewModel importViewModel)
        {
            foreach (var TradeNode in importViewModel.Categories)
            {
                foreach (var TypeNode in TradeNode.Categories)
                {
                    AddPropertiesToItems(TypeNode);
                    foreach (var PhaseNode in TypeNode.Categories)
                    {
                        AddPropertiesToItems(PhaseNode);
                    }
                }
            }

        }
        public const string SuffixCorridor = "-Corridor";
        /// <summary>
        /// Returns at once for a category with no items, and skips items whose Layer id is null,
        /// since there is no layer to collect entities from.
        /// </summary>
        private static void AddPropertiesToItems(CategoryViewModel ItemCatogry)
        {
            if (ItemCatogry.ItemViewModels.Count() == 0)
                return;
            foreach (ItemViewModel model in ItemCatogry.ItemViewModels.Where(i => !i.Layer.IsNull))
            {
                AddPropertySetDefinationtoAllEntitiesOnLayer(model);
            }
        }

        /// <summary>
        /// Takes the text between the first "(" and the first ")" and prefixes it with "-". For
        /// example, "GaebProperties (2)" has "(" at index 15 and ")" at 17, so the substring is "2"
        /// and the result is "-2". A name without "(" gives "".
        /// </summary>
        private static string GetSuffix(string PropertyName)
        {
            var suffix = "";
            if (PropertyName.Contains("("))
            {

                var startIndex = PropertyName.IndexOf("(") + "(".Length;
                var endIndex = PropertyName.IndexOf(")");
                var result = PropertyName.Substring(startIndex, endIndex - startIndex);
                suffix = "-"+result;
            }

            return suffix;
        }
        /// <summary>
        /// An object with no GAEB sets gets the prefix unchanged. An object that already has GAEB
        /// sets reuses the name of the first set whose values all equal Properties; when none
        /// matches, GetName picks the first numbered name that is still free.
        /// </summary>
        private static string GetPropertySetName(Transaction ta,ObjectId ID,GaebProperties Properties,string PropertyNamePrefix)
        {
            string name = "";
            Tuple<bool, ObjectIdCollection> Result = IsObjectHasGaebProperties(ta, ID);
            if (Result.Item1)
            {
                name = NameOfPropertySetWithSameProperties(ta, Result.Item2, Properties);
                if (name == "")
                {
                     name = GetName(ta,ID,PropertyNamePrefix);
                }
            }
            else
            {
                name = PropertyNamePrefix;
            }

            return name;
        }

        /// <summary>
        /// Number starts at 1 and grows by one each pass. For example, if the object already has
        /// "GaebProperties" and "GaebProperties (1)", the loop tries "(1)" and then returns
        /// "GaebProperties (2)".
        /// </summary>
        private static string GetName(Transaction ta, ObjectId ID, string PropertyNamePreFix)
        {
            string PropertyName = PropertyNamePreFix;
            int Number = 1;
            while (ObjectHasPropertySet(ta, ID, PropertyName))
            {
                PropertyName = PropertyNamePreFix + " (" + Number + ")";
                Number += 1; 
            }
            return PropertyName;
        }

        /// <summary>
        /// Opens the object for write, looks up the definition id by name, attaches the set and
        /// reads it back before writing values. Any exception, including one from the lookup or
        /// attach, is swallowed, so the object is left in whatever state it had reached.
        /// </summary>
        private static void FillProperties(Transaction ta, ObjectId ID, GaebProperties Properties,string PropertyName)
        {
            try
            {
                DBObject Obj = ta.GetObject(ID, OpenMode.ForWrite);
                ObjectId PropDefID = GetPropertySetDefinationID(PropertyName);

                PropertyDataServices.AddPropertySet(Obj, PropDefID);
                ObjectId Item2 = PropertyDataServices.GetPropertySet(Obj, PropDefID);
                PropertySet Obj2 = ta.GetObject(Item2, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;

                // Values are written only when the definition behind the attached set has exactly
                // the requested name.
                if (Obj1.Name == PropertyName)
                {
                    foreach (PropertyDefinition pd in Obj1.Definitions)
                    {
                        // Each definition is tried on its own, so one failing value does not stop
                        // the others.
                        try
                        {
                            var index = Obj2.PropertyNameToId(pd.Name);
                            var propFromSet = Obj2.GetAt(index);
                            // Each definition is filled from the GaebProperties member whose name it
                            // starts with (the set's number suffix follows it).
                            PropertyInfo pr = Properties.GetType().GetProperties().FirstOrDefault(p => pd.Name.StartsWith(p.Name));
                            // When no member name matches, pr is null, GetValue throws, and the
                            // catch leaves that definition unset.
                            Obj2.SetAt(index, pr.GetValue(Properties));
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Receives the GAEB set ids found by IsObjectHasGaebProperties and returns the definition
        /// name of the first set whose every value equals Properties. It returns "" when no set
        /// matches or when the collection is empty.
        /// </summary>
        private static string NameOfPropertySetWithSameProperties(Transaction ta, ObjectIdCollection psIds, GaebProperties Properties)
        {
            string NameOfPropertySet = "";
            foreach (ObjectId idObje in psIds)
            {
                try
                {
                    PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                    PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
           
                    //Check if All Properties Are Same ...... if they are same then take name of property set
                    bool SameProperties = true;
                    // Iterates with an explicit enumerator so the loop can stop at the first
                    // differing value.
                    IEnumerator PropertyDefinitions = Obj1.Definitions.GetEnumerator();
                    while (PropertyDefinitions.MoveNext())
                    {
                        PropertyDefinition pd = (PropertyDefinition)PropertyDefinitions.Current; 
                        var index = Obj2.PropertyNameToId(pd.Name);
                        var propFromSet = Obj2.GetAt(index);
                        // Matches on the name's start, so SubAssemblyName is not taken for
                        // AssemblyName; a name matching none leaves pr null and the exception skips
                        // this set.
                        PropertyInfo pr = Properties.GetType().GetProperties().FirstOrDefault(p => pd.Name.StartsWith(p.Name));

                        // Compares the text of both values, so a stored 5 and a member value "5"
                        // count as equal. A null member value throws here, and that set is
                        // skipped.
                        if (propFromSet.ToString() != pr.GetValue(Properties).ToString())
                        {
                            SameProperties = false;
                            break;
                        }
                    }
                    if(SameProperties)
                    {
                        NameOfPropertySet = Obj1.Name;
                        break;
                    }
                }
                catch { }
            }
            return NameOfPropertySet;
        }
        /// <summary>
        /// Returns the distinct ItemPosition values found across the object's GAEB sets, with at
        /// most one value taken from each set. The list is empty when the object has none.
        /// </summary>
        public static List<string> IsAnyGaebPropertyAlreadyAttachToObject(Transaction ta, ObjectId ID)
        {
            GaebProperties Properties = new GaebProperties();
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(ta.GetObject(ID, OpenMode.ForWrite));
            List<String> NameOfPropertySet = new List<String>();
            foreach (ObjectId idObje in psIds)
            {
                PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (Obj1.Name.StartsWith(typeof(GaebProperties).Name))
                {

                    foreach (PropertyDefinition pd in Obj1.Definitions)
                    {
                        var index = Obj2.PropertyNameToId(pd.Name);
                        var propFromSet = Obj2.GetAt(index);
                        //then check if it does not added 
                        if (pd.Name.Contains("ItemPosition") && NameOfPropertySet.Contains(propFromSet.ToString()) == false)
                        {
                            NameOfPropertySet.Add(propFromSet.ToString());
                            break;
                        }

                    }
                }
            }
            return NameOfPropertySet;
        }

        /// <summary>
        /// Removes every GAEB set from the object, keyed by its definition id. Other property sets
        /// stay attached.
        /// </summary>
        public static void RemoveProperties(Transaction ta, ObjectId ID)
        {

            DBObject Obj = ta.GetObject(ID, OpenMode.ForWrite);
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(Obj);
            foreach (ObjectId idObje in psIds)
            {
                PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (Obj1.Name.StartsWith(typeof(GaebProperties).Name))
                {
                    PropertyDataServices.RemovePropertySet(Obj, Obj2.PropertySetDefinition);
                   
                }
            }
        }

        /// <summary>
        /// Removes the first GAEB set whose ItemPosition, ItemOutLineText and GaebProjectName
        /// values equal the model's Position, LabelText and project name. It then calls CreateLabel
        /// with an empty string and stops, so at most one set is removed per call.
        /// </summary>
        public static void RemoveSepecificItem(Transaction ta, ObjectId ID, ItemViewModel model)
        {
            GaebProperties Properties = new GaebProperties();
            DBObject Obj = ta.GetObject(ID, OpenMode.ForWrite);
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(Obj);
            foreach (ObjectId idObje in psIds)
            {
                PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (Obj1.Name.StartsWith(typeof(GaebProperties).Name))
                {

                    bool isThirdParameter = false;
                    bool isFoutHparameter = false;
                    bool isFifthParameter = false;
                    foreach (PropertyDefinition pd in Obj1.Definitions)
                    {
                        var index = Obj2.PropertyNameToId(pd.Name);
                        var propFromSet = Obj2.GetAt(index);

                        //check if Position number is same
                        if (pd.Name.Contains("ItemPosition") && propFromSet.ToString() == model.Position)
                        {
                            isThirdParameter = true;
                        }
                        else if (pd.Name.Contains("ItemOutLineText") && model.LabelText == propFromSet.ToString())
                        {
                            isFoutHparameter = true;
                        }
                        else if (pd.Name.Contains("GaebProjectName") && model.GAEB.PrjInfo.NamePrj == propFromSet.ToString())
                        {
                            isFifthParameter = true;
                        }

                    }
                    // A set lacking any one of the three definitions, or differing in any one of
                    // them, is kept.
                    if (isFoutHparameter && isThirdParameter && isFifthParameter)
                    {
                        PropertyDataServices.RemovePropertySet(Obj, Obj2.PropertySetDefinition);
                        GaebLabels.CreateLabel(ta, Obj, "");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// With a null or empty Phase, the result is true as soon as any GAEB set exists. Otherwise
        /// it is true only when some GAEB set has a ConstructionPhase definition whose text equals
        /// Phase exactly.
        /// </summary>
        public static bool IsPropertyExistInObject(Transaction ta, DBObject _object, string Phase)
        {
            GaebProperties Properties = new GaebProperties();
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(_object);
            bool IsParameterExist = false;

            foreach (ObjectId idObje in psIds)
            {
                PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (Obj1.Name.StartsWith(typeof(GaebProperties).Name))
                {
                    if (string.IsNullOrEmpty(Phase))
                    {
                        IsParameterExist = true;
                        break;

                    }

                    foreach (PropertyDefinition pd in Obj1.Definitions)
                    {
                        var index = Obj2.PropertyNameToId(pd.Name);
                        var propFromSet = Obj2.GetAt(index);
                        if (pd.Name.Contains("ConstructionPhase") && Phase == propFromSet.ToString())
                        {
                            IsParameterExist = true;

                            // This break leaves only the definition loop. The outer loop keeps
                            // going, but the result stays true.
                            break;
                        }

                    }
                }
            }
            return IsParameterExist;
        }
        /// <summary>
        /// Walks the same trade, type and phase levels as AssignProperties and skips the same
        /// nodes.
        /// </summary>
        public static void DeleteProperties(ImportViewModel importViewModel)
        {
            foreach (var TradeNode in importViewModel.Categories)
            {
                foreach (var TypeNode in TradeNode.Categories)
                {
                    DeletePropertiesToItems(TypeNode);
                    foreach (var PhaseNode in TypeNode.Categories)
                    {
                        DeletePropertiesToItems(PhaseNode);
                    }
                }
            }

        }
        /// <summary>
        /// Uses the same filtering as AddPropertiesToItems: empty categories and items without a
        /// layer are skipped.
        /// </summary>
        private static void DeletePropertiesToItems(CategoryViewModel ItemCatogry)
        {
            if (ItemCatogry.ItemViewModels.Count() == 0)
                return;
            foreach (ItemViewModel model in ItemCatogry.ItemViewModels.Where(i => !i.Layer.IsNull))
            {
                DeletePropertySetDefinationtoAllEntitiesOnLayer(model);
            }
        }

        /// <summary>
        /// The flag is true exactly when the collection is non-empty. Any exception ends the scan
        /// and returns what was gathered up to that point, so the collection may be partial.
        /// </summary>
        public static Tuple<bool, ObjectIdCollection> IsObjectHasGaebProperties(Transaction ta, ObjectId ID)
        {
            bool ObjectHasGAEBData = false;
            ObjectIdCollection Coll = new ObjectIdCollection();
            try
            {
                ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(ta.GetObject(ID, OpenMode.ForWrite));
                foreach (ObjectId idObje in psIds)
                {
                    PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                    PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                    if (Obj1.Name.StartsWith(typeof(GaebProperties).Name))
                    {
                        ObjectHasGAEBData = true;
                        Coll.Add(idObje);
                    }
                }

            }
            catch { }
            return new Tuple<bool, ObjectIdCollection>(ObjectHasGAEBData, Coll);
        }
        /// <summary>
        /// Matches the definition name exactly, unlike the prefix test used elsewhere, so
        /// "GaebProperties" does not match "GaebProperties (1)". There is no catch here, so
        /// failures reach the caller, including the loop in GetName.
        /// </summary>
        public static bool ObjectHasPropertySet(Transaction ta, ObjectId ID, string PropertyName)
        {
            bool ObjectHasGAEBData = false;
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(ta.GetObject(ID, OpenMode.ForWrite));
            foreach (ObjectId idObje in psIds)
            {
                PropertySet Obj2 = ta.GetObject(idObje, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition Obj1 = ta.GetObject(Obj2.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (Obj1.Name == PropertyName)
                {
                    ObjectHasGAEBData = true;
                    break;
                }
            }
            return ObjectHasGAEBData;
        }
    }
}
