using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Type safe wrapper of object ids.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public struct ObjectId<T> : IObjectId<T>, IComparable<ObjectId<T>> where T : DBObject
    {
        /// <summary>
        /// Wrapped up object id.
        /// </summary>
        public ObjectId OId { get; set; }

        /// <summary>
        /// Whether <see cref="OId"/> is null. 
        /// </summary>
        public bool IsNull
        {
            get { return OId.IsNull; }
        }

        /// <summary>
        /// Returns <see cref="ObjectId.Null"/> as type safe <see cref="ObjectId{T}"/>.
        /// </summary>
        public static ObjectId<T> Null
        {
            get { return new ObjectId<T>(ObjectId.Null); }
        }

        /// <summary>
        /// Gets the <see cref="DBObject"/> associate with
        /// this <see cref="ObjectId"/>, throws an exception when 
        /// is called outside a transaction.
        /// </summary>
        public T Object
        {
            // Opens the object for read in the caller's transaction, which keeps it open.
            // Throws InvalidCastException if the object is not a T.
            get
            {
                return GetObject(OpenMode.ForRead);
            }
        }

        /// <summary>
        /// Creates a typesafe <see cref="ObjectId"/> wrapper.
        /// </summary>
        /// <param name="objectId"></param>
        public ObjectId(ObjectId objectId)
        {
            OId = objectId;
        }

        /// <summary>
        /// Allows converting a raw Objectid to an <see cref="ObjectId{T}"/>.
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static implicit operator ObjectId<T>(ObjectId objectId)
        {
            return new ObjectId<T>(objectId);
        }

        /// <summary>
        /// Allows converting an <see cref="ObjectId{T}"/> to a raw ObjectId.
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static implicit operator ObjectId(ObjectId<T> objectId)
        {
            return objectId.OId;
        }

        public static bool operator ==(ObjectId<T> a, ObjectId<T> b)
        {
            // Compares only the wrapped ids, so two wrappers of the same id are equal.
            return a.OId == b.OId;
        }

        public static bool operator !=(ObjectId<T> a, ObjectId<T> b)
        {
            return a.OId != b.OId;
        }

        public int CompareTo(ObjectId<T> other)
        {
            // Ordering is the order of the raw ObjectIds.
            return OId.CompareTo(other.OId);
        }

        /// <summary>
        /// Deletes the object.
        /// </summary>
        public void DeleteObject()
        {
            // Null or invalid ids are ignored. Otherwise the method uses its own transaction, so
            // the erase is committed independently of any transaction the caller has open.
            if (!IsNull && OId.IsValid)
            {
                using (var trans = OId.Database.TransactionManager.StartTransaction())
                {
                    using (var obj = trans.GetObject(OId, OpenMode.ForWrite))
                    {
                        obj.Erase(true);
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="DBObject"/> associate with
        /// this <see cref="ObjectId"/>, throws an exception when 
        /// is called outside a transaction.
        /// </summary>
        /// <param name="openMode">Determines what OpenMode is used to get the object.</param>
        /// <returns></returns>
        public T GetObject(OpenMode openMode)
        {
            TransactionHelper.Check("GetObject");

            if (IsNull)
                return null;

            return (T)OId.GetObject(openMode);
        }

        /// <summary>
        /// Gets the <see cref="DBObject"/> associate with
        /// this <see cref="ObjectId"/>. If the transaction is null the object is opened without it.
        /// Throws an exception when is called outside a transaction.
        /// </summary>
        /// <param name="ta">Transaction used to get the object.</param>
        /// <param name="openMode">Determines what OpenMode is used to get the object.</param>
        /// <returns></returns>
        public T GetObject(Transaction ta, OpenMode openMode)
        {
            if (!IsNull)
            {
                // With a transaction, the object is opened through it. Without one, this falls
                // back to GetObject(openMode), which runs Check first.
                if (ta != null)
                {
                    return (T)ta.GetObject(OId, openMode);
                }

                return GetObject(openMode);
            }

            return null;
        }

        /// <summary>
        /// Gets the <see cref="DBObject"/> associated with the <see cref="ObjectId"/>. 
        /// Throws an exception when is called outside a transaction.
        /// </summary>
        /// <param name="openMode">Determines whether the object is opened for read or write.</param>
        /// <param name="openErased">Determines whether the object is opened if it is Erased.</param>
        /// <returns></returns>
        /// <exception cref="Autodesk.AutoCAD.Runtime.Exception">Thrown when the addin is not running
        /// under a transaction.</exception>
        public T GetObject(OpenMode openMode, bool openErased)
        {
            TransactionHelper.Check("GetObject");
            
            if (IsNull)
                return null;

            // openErased allows an erased object to be opened instead of failing.
            return (T)OId.GetObject(openMode, openErased);
        }

        /// <summary>
        /// Gets the <see cref="DBObject"/> associated with the <see cref="ObjectId"/>. 
        /// Throws an exception when is called outside a transaction.
        /// </summary>
        /// <param name="openMode">Determines whether the object is opened for read or write.</param>
        /// <param name="openErased">Determines whether the object is opened if it is Erased.</param>
        /// <param name="forceOpenOnLockedLayer"></param>
        /// <returns></returns>
        /// <exception cref="Autodesk.AutoCAD.Runtime.Exception">Thrown when the addin is not running
        /// under a transaction.</exception>
        public T GetObject(OpenMode openMode, bool openErased, bool forceOpenOnLockedLayer)
        {
            TransactionHelper.Check("GetObject");

            if (IsNull)
                return null;

            // forceOpenOnLockedLayer allows opening an entity that lies on a locked layer.
            return (T) OId.GetObject(openMode, openErased, forceOpenOnLockedLayer);
        }

        public override string ToString()
        {
            return OId.ToString();
        }
    }
}
