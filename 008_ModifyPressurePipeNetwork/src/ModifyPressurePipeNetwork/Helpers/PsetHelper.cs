/*
 * Looks up one property value on an object from its attached AEC property sets, accepting either
 * of two names, comparede or compareen. It searches only sets whose definition name equals one of
 * four configured names: a German and English pair for profile data and another for model
 * information. The first matching property's value is returned as text, and an empty string means
 * none was found.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using ModifyPressurePipeNetwork.Properties;

namespace ModifyPressurePipeNetwork.Helpers
{
    public class PsetHelper
    {
        //Methode, womit man über die Psetdefinition und der definiertennamen eine Eigenschaft abfragt
        public static string GetPropertie(Transaction ta, DBObject solid, string comparede, string compareen)
        {
            ObjectIdCollection ids = PropertyDataServices.GetPropertySets(solid);
            ta.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId id in ids)
            {
                // Property sets are visited in the order GetPropertySets returns them, so the
                // first set holding a matching name decides the result.
                PropertySet propSet = ta.GetObject(id, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition propSetDef =
                    ta.GetObject(propSet.PropertySetDefinition, OpenMode.ForWrite) as
                        PropertySetDefinition;
                if (propSetDef.Name == Properties.SettingsCorridor.Default.PropSet_ProfilData_DE || propSetDef.Name == Properties.SettingsCorridor.Default.PropSet_ProfilData_EN)
                {
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition def in propSetDef.Definitions)
                    {
                        int key = propSet.PropertyNameToId(def.Name);
                        object value = propSet.GetAt(key);
                        // Matching is exact and case-sensitive, and either language's name counts.
                        if (def.Name.Equals(comparede) || def.Name.Equals(compareen))
                        {
                            return value.ToString();
                        }
                        
                    }
                }
                // This runs the same search over the model-information sets; a set matching
                // neither pair is skipped.
                if (propSetDef.Name == Properties.SettingsCorridor.Default.PropSet_ModelInformation_EN || propSetDef.Name == Properties.SettingsCorridor.Default.PropSet_ModelInformation_DE)
                {
                    // Loop through the property definitions, getting
                    // definitions, ids, and values
                    foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition def in propSetDef.Definitions)

                    {

                        int key = propSet.PropertyNameToId(def.Name);
                        object value = propSet.GetAt(key);
                        if (def.Name.Equals(comparede) || def.Name.Equals(compareen))
                        {
                            
                            return value.ToString();
                        }

                    }
                }
            }
            // This is also the result when the object has no property sets at all.
            return string.Empty;

        }
    }
}
