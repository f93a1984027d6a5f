/*
 * Reads DataToStore records from the extension dictionary named ModifyPipeNetwork on a drawing
 * object. The basic overload reads the data unconditionally. The other two first check
 * IsObjectCreatedFromModifyPipeNetwork, then return the record only if its settings name, or its
 * network and structure names, match; the result is a (found, data) tuple. The filtering overloads
 * call the basic one, which starts its own transaction inside theirs.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Autodesk.Aec.DatabaseServices;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;


namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class ExtensionDataHelper
    {
        /// <summary>
        /// Name of the extension dictionary that every overload reads from.
        /// </summary>
        private const string ExtensionName = "ModifyPipeNetwork";

        /// <summary>
        /// Reads without checking that the object carries the dictionary; the overloads below make
        /// that check first.
        /// </summary>
        public static DataToStore GetExtensionData(ObjectId id)
        {

            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {

                var extData = new DataToStore(id.Get(ExtensionName, OpenMode.ForRead));

                ta.Commit();
                return extData;
            }
        }

        /// <summary>
        /// Returns (true, data) only when the object carries the data and its SettingsName equals
        /// settingsName, compared case-sensitively; otherwise returns (false, null).
        /// </summary>
        public static Tuple<bool, DataToStore> GetExtensionData(ObjectId id, string settingsName)
        {


            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (!IsObjectCreatedFromModifyPipeNetwork(id))
                {
                    ta.Commit();
                    return new Tuple<bool, DataToStore>(false, null);
                }
                else
                {
                    var extData = GetExtensionData(id);
                    if (settingsName == extData.SettingsName)
                    {
                        ta.Commit();
                        return new Tuple<bool, DataToStore>(true, extData);
                    }
                }
                ta.Commit();
                return new Tuple<bool, DataToStore>(false, null);
            }
        }
        /// <summary>
        /// Same pattern, but both NetworkName and the stored Name must equal the given network and
        /// structure names.
        /// </summary>
        public static Tuple<bool, DataToStore> GetExtensionData(ObjectId id, string networkName, string structureName)
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (!IsObjectCreatedFromModifyPipeNetwork(id))
                {
                    ta.Commit();
                    return new Tuple<bool, DataToStore>(false, null);
                }
                else
                {
                    var extData = GetExtensionData(id);
                    if (networkName == extData.NetworkName && structureName == extData.Name)
                    {
                        ta.Commit();
                        return new Tuple<bool, DataToStore>(true, extData);
                    }
                }
                ta.Commit();
                return new Tuple<bool, DataToStore>(false, null);
            }
        }
    }
}
