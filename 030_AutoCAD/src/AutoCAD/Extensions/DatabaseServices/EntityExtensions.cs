/*
 * Adds new entities to a block table record inside a transaction, erases them, reads values by
 * reflection and assigns line types. The AddToDatabase overloads funnel into the block-id version.
 * With no database given, they use the working database, and a database resolves to its current
 * space. Create builds and configures an entity, then takes that same path. The value readers open
 * objects ForRead and walk a dotted expression one segment at a time, opening any ObjectId they
 * meet on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class EntityExtensions
    {
        public static ObjectId<T> AddToDatabase<T>(this T entity)
            where T : Entity
        {
            return AddToDatabase(entity, HostApplicationServices.WorkingDatabase);
        }

        public static ObjectId<T> AddToDatabase<T>(this T entity, ObjectId<BlockTableRecord> blockId) where T : Entity
        {
            // AppendEntity returns a plain ObjectId, which is converted to ObjectId<T> for the
            // caller. The block is opened ForWrite because appending changes it.
            return (ObjectId<T>)TransactionHelper.Wrap(blockId.TheId.Database, ta =>
            {
                using BlockTableRecord blocktable = ta.GetObject(blockId, OpenMode.ForWrite) as BlockTableRecord;
                var objId = blocktable.AppendEntity(entity);
                // Registers the new entity with the transaction so it is committed or rolled back
                // together with it.
                ta.AddNewlyCreatedDBObject(entity, true);

                return objId;
            });
        }

        public static ObjectId<T> AddToDatabase<T>(this T entity, Database db) where T : Entity
        {
            return AddToDatabase(entity, db.CurrentSpaceId);
        }

        public static ObjectId<T> Create<T>(Action<T> action = null, string layerName = "")
            where T : Entity, new()
        {
            var entity = new T();

            // Defaults are set first so the action can override any of them, such as color or
            // layer.
            entity.SetDatabaseDefaults();

            action?.Invoke(entity);

            // The layer name is applied after the action, so a non-empty name wins over any layer
            // the action set. A null or empty name keeps that layer.
            if (!string.IsNullOrEmpty(layerName))
            {
                entity.Layer = layerName;
            }

            return AddToDatabase(entity);
        }

        public static void DeleteFromDatabase(this Entity entity)
        {
            TransactionHelper.Check($"{nameof(DeleteFromDatabase)}");

            // A null entity, or one that has not been added to a database and so has a null
            // ObjectId, is ignored.
            if (entity == null || entity.ObjectId == ObjectId.Null)
            {
                return;
            }

            entity.Erase();
            // The entity is disposed after erasing, so callers must not use their reference
            // afterwards.
            entity.Dispose();
        }

        /// <summary>
        /// Use <see cref="GetValue{T}(ObjectId, string)"/> instead, for <paramref name="propertyName"/> is also an expression. 
        /// <remarks>Obsolete since 04.90.2020.</remarks>
        /// </summary>
        [Obsolete("Use GetValue instead, for propertyName is also an expression. Obsolete since 04.90.2020.")]
        public static T GetProperty<T>(this ObjectId objectId, string propertyName)
        {
            return TransactionHelper.Wrap(ta =>
            {
                using DBObject obj = ta.GetObject(objectId, OpenMode.ForRead);
                return obj.GetProperty<T>(propertyName);
            }, mustBeInTransaction: true);
        }

        [Obsolete("Use GetValue instead, for propertyName is also an expression. Obsolete since 04.09.2020")]
        public static T GetProperty<T>(this DBObject obj, string propertyName)
        {
            // A missing readable property gives default(T). So does a throwing getter, which
            // reflection reports as TargetInvocationException. A wrong T still throws.
            var propInfo = GetReadProperty(obj.GetType(), propertyName);
            var value = default(T);
            if (propInfo != null)
            {
                try
                {
                    value = (T)propInfo.GetValue(obj);
                }
                catch (TargetInvocationException)
                {
                    return value;
                }
            }
            else
            {
                return default;
            }

            return value;
        }

        /// <summary>
        /// Searches the runtime type first, then each base type in turn, and returns the first
        /// readable property. It returns null once the chain runs past its root.
        /// </summary>
        private static PropertyInfo GetReadProperty(this Type type, string propertyName)
        {
            if (type == null)
            {
                return null;
            }

            var propInfo = type.GetProperty(propertyName);
            if (propInfo != null && propInfo.CanRead)
            {
                return propInfo;
            }

            return GetReadProperty(type.BaseType, propertyName);
        }

        public static Type GetUnderlyingType(this ObjectId objectId)
        {
            return TransactionHelper.Wrap(_ =>
            {
                using var item = objectId.GetObject(OpenMode.ForRead);
                return item.GetType();
            }, mustBeInTransaction: false);
        }

        public static T GetValue<T>(this ObjectId objectId, string expression)
        {
            return TransactionHelper.Wrap(ta =>
            {
                using var dbObject = ta.GetObject(objectId, OpenMode.ForRead);
                return dbObject.GetValue<T>(expression, ta);
            }, mustBeInTransaction: true);
        }

        /// <summary>
        /// Example: on an entity, "LayerId.Name" reads LayerId, opens that layer record because the
        /// value is an ObjectId, then reads Name. A throwing getter gives default(T). Any other
        /// failure, such as an unknown segment or the wrong T, is rethrown wrapped with the
        /// expression.
        /// </summary>
        public static T GetValue<T>(this DBObject obj, string expression, Transaction ta)
        {
            try
            {
                return (T)obj.GetValue(expression.Split('.'), ta);
            }
            catch (TargetInvocationException)
            {
                return default;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception($"Error evaluationg Expression {expression} on {obj}", ex);
            }
        }

        private static object GetValue(this object obj, IEnumerable<string> subexpressions, Transaction ta)
        {
            // The empty check comes before the ObjectId check, so an expression ending on an id
            // property returns the ObjectId itself rather than the opened object.
            if (!subexpressions.Any())
            {
                return obj;
            }

            if (obj is ObjectId objectId)
            {
                using var entity = ta.GetObject(objectId, OpenMode.ForRead);
                return entity.GetValue(subexpressions, ta);
            }

            var propertyName = subexpressions.First();
            if (propertyName.EndsWith("()"))
            {
                return GetValue(obj.GetType().GetMethod(propertyName.Replace("()", "")).Invoke(obj, null), subexpressions.Skip(1), ta);
            }

            // For an unknown name GetReadProperty returns null, so this line throws and the public
            // GetValue wraps the error.
            return GetValue(GetReadProperty(obj.GetType(), propertyName).GetValue(obj), subexpressions.Skip(1), ta);
        }

        /// <summary>
        /// Set the line style for the specified object.
        /// </summary>
        /// <remarks>
        /// If the line style is not yet loaded into the database, load it from "acadiso.lin" in default search path.
        /// </remarks>
        /// <param name="entity">The object.</param>
        /// <param name="lineType">The line style.</param>
        /// <returns>Return true if the line type was succussfuly set; otherwise false.</returns>
        public static bool SetLineType(this Entity entity, string lineType)
        {
            //【1】 获取当前图形数据库 
            Database db = HostApplicationServices.WorkingDatabase;
            //【2】 开启事务处理（开始工作） 
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                var linetypetable = (LinetypeTable)db.LinetypeTableId.GetObject(OpenMode.ForRead);
                if (!linetypetable.Has(lineType))
                {
                    try
                    {
                        db.LoadLineTypeFile(lineType, "acadiso.lin");
                    }
                    catch (Exception ex)
                    {
                        // A name missing from the file is reported only as false: the transaction
                        // is committed and the entity is left unchanged. Any other failure aborts
                        // the transaction and rethrows.
                        if (ex.ErrorStatus == ErrorStatus.UndefinedLinetype)
                        {
                            trans.Commit();
                            return false;
                        }
                        else
                        {
                            trans.Abort();
                            throw;
                        }
                    }
                }

                // Assigning LinetypeId requires the entity to be open for write.
                entity.LinetypeId = linetypetable[lineType];
                trans.Commit();
                return true;
            }
        }
    }
}
