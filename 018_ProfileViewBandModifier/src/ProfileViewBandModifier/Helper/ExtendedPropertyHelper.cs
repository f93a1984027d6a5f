/*
 * Keeps one custom property set definition, "BandPropertySet", which holds a single text property,
 * and uses it to attach and read a text value on sample lines. The constructor looks the
 * definition up by name in the drawing's property set definitions dictionary and creates it when
 * it is absent. It stores the id in PropertySetId, which the later calls compare against.
 * AddPropertyToSampleLine attaches the set to an object when needed and writes the value, and
 * ReadProperty returns that value or an empty string.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using DataType = Autodesk.Aec.PropertyData.DataType;
using DictionaryPropertySetDefinitions = Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions;
using PropertySet = Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;
using PropertySetDefinition = Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace  ProfileViewBandModifier.Helper
{
    public class ExtendedPropertyHelper
    {
        /// <summary>
        /// This is the definition's name in the dictionary; lookup and creation both depend on it,
        /// so changing it means a drawing holding the old name gets a new definition created
        /// alongside it.
        /// </summary>
        private const string PropertySetName = "BandPropertySet";
        /// <summary>
        /// This is the name of the one property inside the set, and it is the only property that
        /// AddPropertyToSampleLine writes and ReadProperty reads.
        /// </summary>
        private const string PropertyName = "PropertyName";

        /// <summary>
        /// Return the PropertySetDefination earlier put it in the DataBase
        /// else it will Create a new propertysetDefination and return it
        /// </summary>
        private ObjectId PropertySetId { get; set; }

        public ExtendedPropertyHelper()
        {
               // This runs at construction, so each new helper touches the active document's
               // database; SampleLineData creates a new helper for every sample line it reads.
               GetPropertySetDefinationID(PropertySetName);
        }

        private void CreatePropertySetForBand(Transaction ta)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            DictionaryPropertySetDefinitions dic = new DictionaryPropertySetDefinitions(db);
            PropertySetDefinition definition = new PropertySetDefinition();
            // SetToStandard and SubSetDatabaseDefaults prepare the new definition for this
            // database before any property is added.
            definition.SetToStandard(db);
            definition.SubSetDatabaseDefaults(db);
            definition.Description = "Property Set For Adding to Band";
            // The applies-to filter names the Civil 3D sample line class, limiting the set to
            // sample line objects.
            definition.SetAppliesToFilter(new System.Collections.Specialized.StringCollection { "AeccDbSampleLine" }, false);
            Addproperty(definition, PropertyName, db, "Text");
            // The definition is added to the dictionary, then registered with the transaction so
            // that it is saved when that transaction commits; its Id is read last.
            dic.AddNewRecord(PropertySetName, definition);
            ta.AddNewlyCreatedDBObject(definition, true);
            PropertySetId = definition.Id;
        }

        private void Addproperty(PropertySetDefinition propertyset, string Name, Database db, string datatype)
        {
            PropertyDefinition SubproP = new PropertyDefinition();
            SubproP.SetToStandard(db);
            SubproP.SubSetDatabaseDefaults(db);
            SubproP.Name = Name;
            // Only the exact string "Real" gives a real-valued property; any other value,
            // including "Text", gives a text property. The default data is an empty string.
            if (datatype == "Real")
            {
                SubproP.DataType = DataType.Real;
            }
            else
            {
                SubproP.DataType = DataType.Text;
            }
            SubproP.DefaultData = "";
            propertyset.Definitions.Add(SubproP);
        }

        public void AddPropertyToSampleLine(ObjectId samplelineId, string propertyValue)
        {
            The.Document.Use(doc=>
            doc.LockDocument().Using(d=>doc.TransactionManager.TopTransaction
            .Use(ta =>
        {
            Autodesk.AutoCAD.DatabaseServices.DBObject ent_loc = ta.GetObject(samplelineId, OpenMode.ForWrite);

            ObjectIdCollection ent_propertysetlist = PropertyDataServices.GetPropertySets(ent_loc);
            PropertySet Propertysetforent = null;
            bool isFound = false;
            // This looks for a property set already attached whose definition is this one; that
            // set is reopened for write only once it is found.
            foreach (ObjectId Id in ent_propertysetlist)
            {
                if (((PropertySet)ta.GetObject(Id, OpenMode.ForRead)).PropertySetDefinition == PropertySetId)
                {
                    isFound = true;
                    Propertysetforent = (PropertySet)ta.GetObject(Id, OpenMode.ForWrite);
                    break;
                }
            }

            // When none is attached, AddPropertySet attaches one, and the object's set list is
            // fetched again to locate the newly attached set.
            if (!isFound)
            {
                PropertyDataServices.AddPropertySet(ent_loc, PropertySetId);
                foreach (ObjectId Id in PropertyDataServices.GetPropertySets(ent_loc))
                {
                    if (((PropertySet)ta.GetObject(Id, OpenMode.ForRead)).PropertySetDefinition == PropertySetId)
                    {
                        Propertysetforent = (PropertySet)ta.GetObject(Id, OpenMode.ForWrite);
                        break;
                    }
                }
            }
            if (Propertysetforent != null)
            {
                Propertysetforent.SetAt(Propertysetforent.PropertyNameToId(PropertyName), propertyValue);
            }
        })));

        }

        public string ReadProperty(ObjectId samplelineID)
        {
            // This stays empty when the object has no set of this definition, so a missing set and
            // an empty value look the same to callers.
            string propertyvalue = string.Empty; 
            The.Document.Use(doc=>
            doc.TransactionManager
            .TopTransaction.Use(ta =>
        {
            foreach (ObjectId id in  PropertyDataServices.GetPropertySets(ta.GetObject(samplelineID, OpenMode.ForRead)))
            {
                PropertySet ps = ta.GetObject(id, OpenMode.ForRead, false, false) as PropertySet;
                // Sets from other definitions are skipped by comparing definition ids, not names.
                if (ps.PropertySetDefinition != PropertySetId)
                    continue;
                
                PropertySetDefinition psd = ta.GetObject(ps.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;
                foreach (PropertyDefinition pd in psd.Definitions)
                {
                        int valueID = ps.PropertyNameToId(pd.Name);
                        object propVal = ps.GetAt(valueID);

                        // A failure in ToString on a property value is swallowed, leaving
                        // propertyvalue as it was.
                        try
                        {
                            if (pd.Name == PropertyName)
                            {
                                propertyvalue = propVal.ToString();
                            }
                        }
                        catch { }
                }
            }
        }));

            return propertyvalue;
        }

        private void GetPropertySetDefinationID(string PropertySetName)
        {
            The.Document.Use(doc=>
            doc.TransactionManager
            .TopTransaction.Use(ta =>
            {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            DictionaryPropertySetDefinitions dic = new DictionaryPropertySetDefinitions(db);

            // Records that fail to open or to cast as a definition throw inside the try and are
            // skipped.
            foreach (ObjectId Psetdef in dic.Records)
            {
                try
                {
                        if (((PropertySetDefinition)ta.GetObject(Psetdef, OpenMode.ForRead)).Name == PropertySetName)
                        {
                            PropertySetId = Psetdef;
                            break;
                        }
                }
                catch { }
            }
            // PropertySetId starts as ObjectId.Null, so it is still Null here only when no record
            // matched the name; creation then happens in the same transaction.
            if (PropertySetId.IsNull) // If not exitisting create new one
                {
                    CreatePropertySetForBand(ta);
                }
            }));
        }
    }
}
