/*
 * Adds entities to a database, erases them, reads property values by reflection and assigns
 * linetypes. Create builds an entity with database defaults, applies the caller's setup and layer,
 * then hands it to AddToDatabase, which appends it to the current space inside a wrapped
 * transaction. GetValue splits a dotted expression and walks it one segment at a time through the
 * private object-level GetValue, opening any ObjectId met on the way in the same transaction.
 * GetProperty is the single-property form built on GetReadProperty.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class EntityExtensions
    {
        public static ObjectId<T> AddToDatabase<T>(this T entity) where T : Entity
        {
            // HostApplicationServices.WorkingDatabase is used, so the entity goes into whichever
            // drawing is the working one.
            return entity.AddToDatabase(HostApplicationServices.WorkingDatabase);
        }

        public static ObjectId<T> AddToDatabase<T>(this T entity, Database db) where T : Entity
        {
            // The ObjectId returned by the lambda becomes ObjectId<T> through that struct's
            // conversion operator.
            return (ObjectId<T>)TransactionHelper.Wrap(db, ta =>
            {
                // The entity goes into the current space, which is model or paper space depending
                // on which is active, not always model space.
                var btr = db.CurrentSpaceId
                    .GetObject(OpenMode.ForWrite) as BlockTableRecord;
                ObjectId objId = btr.AppendEntity(entity);
                // The object id is only known after AppendEntity, and AddNewlyCreatedDBObject then
                // registers the new entity with the transaction.
                ta.AddNewlyCreatedDBObject(entity, true);

                return objId;
            });
        }

        public static ObjectId<T> Create<T>(Action<T> action = null, string layerName = "") where T : Entity, new()
        {
            var entity = new T();
            // SetDatabaseDefaults runs before the action, so any property the action sets
            // overrides the default.
            entity.SetDatabaseDefaults();

            if(action != null)
                action(entity);

            // The layer is applied after the action, so a non-empty layerName overrides any layer
            // the action set, while null or empty leaves it unchanged.
            if (!string.IsNullOrEmpty(layerName))
                entity.Layer = layerName;

            return entity.AddToDatabase();
        }

        public static void DeleteFromDatabase(this Entity entity)
        {
            TransactionHelper.Check("DeleteFromDatabase");

            if (entity == null) 
                return;

            // An entity whose ObjectId is null is not in a database, so nothing is erased and it
            // is left undisposed.
            if (entity.ObjectId == ObjectId.Null)
                return;

            // Erase marks the entity erased in its database, and Dispose then releases the managed
            // wrapper, so the entity must not be used after this call.
            entity.Erase();
            entity.Dispose();
        }

        [Obsolete("Use GetValue instead, for propertyName is also an expression. Obsolete since 04.90.2020.")]
        public static T GetProperty<T>(this ObjectId objectId, string propertyName)
        {
            return TransactionHelper.Wrap(ta =>
            {
                using (var obj = ta.GetObject(objectId, OpenMode.ForRead))
                {
                    return obj.GetProperty<T>(propertyName);
                }
            }, false, true);
        }

        [Obsolete("Use GetValue instead, for propertyName is also an expression. Obsolete since 04.09.2020")]
        public static T GetProperty<T>(this DBObject obj, string propertyName)
        {
            // Returns default(T) when no readable property of that name exists or its getter
            // throws; a value of another type still fails the cast with InvalidCastException.
            PropertyInfo property = obj.GetType().GetReadProperty(propertyName);

            if (property != null)
            {
                try
                {
                    return (T)property.GetValue(obj);
                }
                catch (TargetInvocationException)
                {
                    return default(T);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Looks up a public property by name; when it is missing or write-only the search repeats
        /// on the base type, and null is returned after passing the top of the hierarchy.
        /// </summary>
        private static PropertyInfo GetReadProperty(this Type type, string propertyName)
        {
            if (type == null)
            {
                return null;
            }

            PropertyInfo propertyInfo = type.GetProperty(propertyName);

            if (propertyInfo != null && propertyInfo.CanRead)
            {
                return propertyInfo;
            }

            return GetReadProperty(type.BaseType, propertyName);
        }

        public static Type GetUnderlyingType(this ObjectId objectId)
        {
            return TransactionHelper.Wrap(ta =>
            {
                // The object is opened only to read its runtime type and is disposed before the
                // type is returned.
                using (var obj = objectId.GetObject(OpenMode.ForRead))
                {
                    return obj.GetType();
                }
            });
        }

        /// <summary>
        /// Returns object's value by apply expression recursivly.
        /// E.g.: "BorderPolyline.StartParam" 
        /// </summary>
        public static T GetValue<T>(this ObjectId objectId, string expression)
        {
            return TransactionHelper.Wrap(ta =>
            {
                using (var obj = ta.GetObject(objectId, OpenMode.ForRead))
                {
                    return obj.GetValue<T>(expression, ta);
                }
            }, false, true);
        }

        /// <summary>
        /// Returns object's value by apply expression recursivly.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="expression">E.g.: "BorderPolyline.StartParam"</param>
        /// <param name="ta"></param>
        /// <returns></returns>
        public static T GetValue<T>(this DBObject obj, string expression, Transaction ta)
        {
            try
            {
                // Example: "BorderPolyline.StartParam" splits into ["BorderPolyline",
                // "StartParam"]; BorderPolyline is read from obj, and if it yields an ObjectId
                // that object is opened and StartParam is read from it, then the final value is
                // cast to T.
                return (T)obj.GetValue(expression.Split('.'), ta);
            }
            catch (TargetInvocationException)
            {
                return default(T);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(
                    string.Format("Error evaluationg Expression {0} on {1}", expression, obj), 
                    ex);
            }
        }

        private static object GetValue(this object obj, IEnumerable<string> subexpressions, Transaction ta)
        {
            // An empty segment list returns obj unchanged, so an ObjectId at the end of the chain
            // is returned as an id rather than opened.
            if (!subexpressions.Any())
                return obj;

            // An ObjectId in mid-chain is opened for read in the same transaction and the same,
            // unconsumed segments are applied to the opened object, which is disposed once the
            // remaining value has been read.
            if(obj is ObjectId objId)
            {
                using (var dbObj = ta.GetObject(objId, OpenMode.ForRead))
                {
                    return dbObj.GetValue(subexpressions, ta);
                }                    
            }

            string propertyName = subexpressions.First();
            // A segment ending in "()" names a public parameterless method: "GetLength()" invokes
            // GetLength and continues with its result.
            if(propertyName.EndsWith("()"))
            {
                string method = propertyName.Replace("()", "");

                var methodInfo = obj.GetType().GetMethod(method);
                object value = methodInfo.Invoke(obj, null);
                return value.GetValue(subexpressions.Skip(1), ta);
            }
            
            PropertyInfo property = obj.GetType().GetReadProperty(propertyName);
            // An unknown name leaves property null and throws here, which the public GetValue
            // reports together with the expression.
            return property.GetValue(obj).GetValue(subexpressions.Skip(1), ta);
        }

        /// <summary>
        /// Attempts to set the entity's linetype to LType.
        /// First it tries to load it if not yet loaded.
        /// If loading has failed, the method return false. On success it returns true.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="lineType"></param>
        /// <returns></returns>
        public static bool SetLineType(this Entity entity, string lineType)
        {
            // The working database is used, not the database the entity belongs to.
            Database db = HostApplicationServices.WorkingDatabase;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LinetypeTable table =
                    (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
               
                // A linetype missing from the table is first loaded from acadiso.lin.
                if (!table.Has(lineType))
                {
                    try
                    {
                        db.LoadLineTypeFile(lineType, "acadiso.lin");
                    }
                    catch (Exception ex)
                    {
                        // An undefined linetype name commits the transaction and reports false
                        // instead of throwing, while any other load error aborts and is rethrown.
                        if (ex.ErrorStatus == ErrorStatus.UndefinedLineType)
                        {
                            tr.Commit();
                            return false;
                        }

                        tr.Abort();
                        throw;
                    }
                }

                // The indexer looks the linetype up by name after any load has run.
                entity.LinetypeId = table[lineType];
                tr.Commit();
                return true;
            }
        }  
    }
}
