/*
 * Manages AEC property set definitions in the active drawing and the property values on corridor
 * solids. CreatePropertiesSetInDB builds a definition once per name from lists of text and real
 * property names, adding each one through Addproperty, and CreateSegmentedSolidPropertiesInDB
 * feeds it the field names of SegmentedSolidProperties. UpdateCorridorSegmentationPSet matches a
 * solid to a volume file row and writes that row's values into the solid's property set of the
 * given name. Lookup and deletion by name share SearchForPropertySetDefinition. Most database
 * steps run inside TransactionHelper.ExecuteTransaction, but AssignProSetToObject relies on a
 * transaction the caller already holds.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using PropertyDataServices = Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData;
using RoadSegmentation.Model;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using NLog;

namespace RoadSegmentation
{
    public static class PSetDefinitionHelper
    {
        /// <summary>
        ///     Create the property set on the database if it is not.
        /// </summary>
        public static void CreateSegmentedSolidPropertiesInDB(ILogger logger, string propSetDefName, string propSetDefDesc)
        {
            // Fields picked with typeof(string) go to the propertiesText parameter and those
            // picked with typeof(double) go to propertiesReal. The string fields therefore become
            // Text properties and the double fields become Real ones.
            var fieldsReal = SegmentedSolidProperties.GetFields(typeof(string));
            var fieldsText = SegmentedSolidProperties.GetFields(typeof(double));
            CreatePropertiesSetInDB(logger, propSetDefName, propSetDefDesc, fieldsReal, fieldsText);
        }

        public static void UpdateCorridorSegmentationPSet(Transaction ta, List<VolumeFileElement> volumeFileData,
            CorridorSolid cooridorSolid, string type, string pSetName)
        {
            // Station is rounded to three decimals before an exact comparison with StartStation,
            // so a row at 120.0004 matches a solid starting at 120.0 while 120.0006, which rounds
            // to 120.001, does not. Position may equal either the solid's CodeName or the given
            // type, and Find returns the first such row, or null.
            var foundEntry = volumeFileData.Find(d=> Math.Round(d.Station, 3).Equals(cooridorSolid.StartStation) &&
            (d.Position == cooridorSolid.CodeName || d.Position == type));
            if (foundEntry!=null)
            {
                var solidId = CivilHelper.GetObjectID(cooridorSolid);
                // A solid with no database id is skipped, just as a solid with no matching row is.
                if (!solidId.IsNull)
                {
                    /* Update the AEC properties. */
                    var solidProp = new SegmentedSolidProperties(foundEntry);
                    TransactionHelper.ExecuteTransaction(ta =>
                    {
                        // Every property set attached to the solid is opened for write, but only
                        // the one whose definition is named pSetName is changed.
                        foreach (ObjectId item in PropertyDataServices.GetPropertySets(solidId.GetObject(OpenMode.ForRead)))
                        {
                            var pSet = item.GetObject(OpenMode.ForWrite) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
                            var pSetDef = pSet.PropertySetDefinition.GetObject(OpenMode.ForRead) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
                            if (pSetDef.Name == pSetName)
                            {
                                foreach (PropertyDefinition pDef in pSetDef.Definitions)
                                {
                                    // A null from GetValue leaves that property's current value
                                    // untouched, so definitions with no counterpart in the row
                                    // keep what they had.
                                    var value = solidProp.GetValue(pDef.Name);
                                    if (value!=null)
                                    {
                                        // Apply value is found.
                                        pSet.SetAt(pSet.PropertyNameToId(pDef.Name), value);
                                    }
                                }

                            }

                        }
                    });
                }
            }
        }

        /// <summary>
        /// Walks the dictionary records in order and returns the id of the first definition with
        /// exactly that name, or ObjectId.Null when none matches.
        /// </summary>
        private static ObjectId SearchForPropertySetDefinition(Transaction ta, Database db, DictionaryPropertySetDefinitions dictPropSetDef,
           string name)
        {            
            foreach (var item in dictPropSetDef.Records)
            {
                if (item.GetObject(OpenMode.ForRead) is PropertySetDefinition p && p.Name == name)
                {
                    return item;
                }
            }

            return ObjectId.Null;
        }

        /// <summary>
        /// GetObject opens the solid through the top transaction, so the caller must already have
        /// one running. The definition id is then attached to the solid as a new property set.
        /// </summary>
        public static void AssignProSetToObject(Transaction ta, ObjectId solidId, ObjectId pSetId)
        {
            PropertyDataServices.AddPropertySet(solidId.GetObject(OpenMode.ForWrite), pSetId);
        }

        public static void CreatePropertiesSetInDB(ILogger? logger, string propSetDefName, string propSetDefDesc, IEnumerable<string> propertiesText,
                                                    IEnumerable<string> propertiesReal)
        {
            // When a definition with this name already exists the block does nothing, so an
            // existing definition is never extended with new property names. Any exception is
            // logged and not rethrown, and with a null logger it is dropped silently.
            TransactionHelper.ExecuteTransaction((ta) => {
                try
                {
                    Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                    DictionaryPropertySetDefinitions dictPropSetDef = new DictionaryPropertySetDefinitions(db);
                    if (!dictPropSetDef.Has(propSetDefName, ta))
                    {
                        PropertySetDefinition propSetDef = new PropertySetDefinition();
                        propSetDef.SetToStandard(db);
                        propSetDef.SubSetDatabaseDefaults(db);
                        // setting a description
                        propSetDef.Description = propSetDefDesc;
                        foreach (string name in propertiesText)
                        {
                            Addproperty(db, propSetDef, name, DataType.Text);
                        }
                        foreach (string name in propertiesReal)
                        {
                            Addproperty(db, propSetDef, name, DataType.Real);
                        }
                        dictPropSetDef.AddNewRecord(propSetDefName, propSetDef);

                        // The new definition is registered with the transaction as a newly created
                        // object after it is added to the dictionary, as AutoCAD requires for
                        // objects added inside a transaction.
                        ta.AddNewlyCreatedDBObject(propSetDef, true);
                    }
                }
                catch(Exception ex)
                {
                    logger?.Error(ex);
                }

            });


        }

        /// <summary>
        /// Every property, Text or Real, gets the standard settings, the database defaults and an
        /// empty-string default value before it is added to the definition.
        /// </summary>
        public static void Addproperty(Database db, PropertySetDefinition propertyset, string Name, DataType type)
        {
            PropertyDefinition newpropertydef = new PropertyDefinition();
            newpropertydef.SetToStandard(db);
            newpropertydef.SubSetDatabaseDefaults(db);
            newpropertydef.Name = Name;
            newpropertydef.DataType = type;
            newpropertydef.DefaultData = "";
            propertyset.Definitions.Add(newpropertydef);
        }


        /// <summary>
        /// Runs the search in its own transaction against the active document's database and passes
        /// the id out through the captured local. The result is ObjectId.Null when no definition
        /// has that name.
        /// </summary>
        public static ObjectId GetPropertySetDefinitionID(string name)
        {
            ObjectId id = ObjectId.Null;
            TransactionHelper.ExecuteTransaction(ta =>
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                id = SearchForPropertySetDefinition(ta, db, new DictionaryPropertySetDefinitions(db), name);
            });
            return id;
        }

        /// <summary>
        /// A name with no definition does nothing. Otherwise the definition is looked up in one
        /// transaction and erased in a second one.
        /// </summary>
        public static void DeletePropertiesSetFromDB(string name)
        {
            var id = GetPropertySetDefinitionID(name);
            if (!id.IsNull)
            {
                Erase(id);
            }
        }

        /// <summary>
        /// Opens the given object for write in a fresh transaction and erases it. Any erasable id
        /// works here, not only a property set definition.
        /// </summary>
        public static void Erase(ObjectId pSetId)
        {
            TransactionHelper.ExecuteTransaction(ta => { pSetId.GetObject(OpenMode.ForWrite).Erase(); });
        }

    }
}
