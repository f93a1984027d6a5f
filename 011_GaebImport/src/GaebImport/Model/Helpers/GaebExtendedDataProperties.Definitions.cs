using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using GaebImport.Model.Common;
using GaebImport.Model.ViewModels;
using Corridor = Autodesk.Civil.DatabaseServices.Corridor;

namespace GaebImport.Model.Helpers
{
    public static partial class GaebExtendedDataProperties
    {
        /// <summary>
        /// Labels the object with the item's position and attaches the item data to it as a GAEB
        /// property set. Corridor data goes to sets named "GaebProperties-Corridor", which also hold the
        /// corridor fields; a set holding the same values is reused, else the next free numbered
        /// name is taken.
        /// </summary>
        public static void AddPropertySetDefination(ObjectId ID, GaebProperties Properties, bool IsCorridor)
        {
            using (Transaction ta = ID.Database.TransactionManager.StartTransaction())
            {
                string PropertyNamePrefix = typeof(GaebProperties).Name + (IsCorridor ? SuffixCorridor : "");
                string PropertyName = GetPropertySetName(ta, ID, Properties, PropertyNamePrefix);
                // The label is made first: it lists the positions already attached plus the new one.
                GaebLabels.CreateLabel(ta, ta.GetObject(ID, OpenMode.ForWrite), Properties.ItemPosition);
                FillProperties(ta, ID, Properties, PropertyName);
                ta.Commit();
            }
        }

        /// <summary>
        /// Gives the item to every object on the item's layer.
        /// </summary>
        public static void AddPropertySetDefinationtoAllEntitiesOnLayer(ItemViewModel model)
        {
            foreach (ObjectId id in CivilHelper.GetIDSFromDatabaseWithLayerSeparated(model.Layer)[model.Layer.Id])
            {
                AddPropertySetDefination(id, new GaebProperties(model), false);
            }
        }

        /// <summary>
        /// Takes the item off every object on the item's layer again.
        /// </summary>
        public static void DeletePropertySetDefinationtoAllEntitiesOnLayer(ItemViewModel model)
        {
            var ids = CivilHelper.GetIDSFromDatabaseWithLayerSeparated(model.Layer)[model.Layer.Id];
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    RemoveSepecificItem(ta, id, model);
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// Removes the GAEB property sets from every object that can carry them.
        /// </summary>
        public static void RemovePropertiesFromAllEntities()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in GetAllTaggableIds())
                {
                    RemoveProperties(ta, id);
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// The objects holding a GAEB property set (of the phase, unless the phase is empty).
        /// </summary>
        public static List<ObjectId> GetAllEntitiesWithGaebItems(string Phase)
        {
            return GetAllTaggableIds().Where(id => HasGaebItems(id, Phase)).ToList();
        }

        /// <summary>
        /// The objects holding no GAEB property set (of the phase, unless the phase is empty).
        /// </summary>
        public static List<ObjectId> GetAllEntitiesWithOutGaebItems(string Phase)
        {
            return GetAllTaggableIds().Where(id => !HasGaebItems(id, Phase)).ToList();
        }

        private static bool HasGaebItems(ObjectId id, string Phase)
        {
            using (Transaction ta = id.Database.TransactionManager.StartTransaction())
            {
                return IsPropertyExistInObject(ta, ta.GetObject(id, OpenMode.ForRead), Phase);
            }
        }

        /// <summary>
        /// The objects the import tags: the drawing's points, curves, hatches, parcels, network
        /// parts and solids, and its corridors.
        /// </summary>
        internal static List<ObjectId> GetAllTaggableIds()
        {
            var ids = new List<ObjectId>();
            CivilHelper.GetIDSFromDatabase(ref ids);
            ids.AddRange(HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Corridor>().Select(id => id.OId));
            return ids;
        }

        /// <summary>
        /// The id of the property set definition of that name, made when the drawing has none yet.
        /// Its properties are the GaebProperties members (the corridor members only in corridor
        /// sets), text, named with the number of the set: "ItemPosition-2" in "GaebProperties (2)".
        /// </summary>
        public static ObjectId GetPropertySetDefinationID(string PropertyName)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var definitions = new DictionaryPropertySetDefinitions(db);
            Transaction ta = db.TransactionManager.TopTransaction;
            if (definitions.Has(PropertyName, ta))
                return definitions.GetAt(PropertyName);

            var definition = new PropertySetDefinition();
            definition.SetToStandard(db);
            definition.SubSetDatabaseDefaults(db);
            definition.Description = "GAEB";
            string suffix = GetSuffix(PropertyName);
            bool isCorridor = PropertyName.Contains(SuffixCorridor);
            foreach (var property in typeof(GaebProperties).GetProperties().Where(p => isCorridor || !p.IsCorridorProperty()))
            {
                var propertyDefinition = new PropertyDefinition();
                propertyDefinition.SetToStandard(db);
                propertyDefinition.SubSetDatabaseDefaults(db);
                propertyDefinition.Name = property.Name + suffix;
                propertyDefinition.DataType = DataType.Text;
                propertyDefinition.DefaultData = "";
                definition.Definitions.Add(propertyDefinition);
            }
            definitions.AddNewRecord(PropertyName, definition);
            ta.AddNewlyCreatedDBObject(definition, true);
            return definition.ObjectId;
        }
    }
}
