using System;

using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Represents a commonly known hashkey (not exactly).
    /// This object is used as a reference (identifier) to Objects(DBObjects) in the Database.
    /// Specifying the type of Object the ObjectId represents.
    /// </summary>
    public struct ObjectId<T> : IObjectId<T>, IComparable<ObjectId<T>> where T : DBObject
    {
            #region ObjectId Properties

        /// <summary>
        /// Tests to see if the underlying ObjectId is NULL.
        /// </summary>
        public bool IsNull => TheId.IsNull;

        /// <summary>
        /// Get the NULL ObjectId<T>
        /// <remarks>
        /// The only way to get a T.IsNull == true.
        /// </remarks>
        /// </summary>
        public static ObjectId<T> Null => new ObjectId<T>( ObjectId.Null );

        /// <summary>
        /// Actual object the ObjectId represents.
        /// </summary>
        public T Object
        {
            // Opens, reads and commits in its own open-close transaction, so it works with no
            // outer transaction running.
            get
            {
                T obj = default(T);
                // A null id has no Database, so this getter must not be called when IsNull is
                // true.
                using ( OpenCloseTransaction ta = TheId.Database.TransactionManager.StartOpenCloseTransaction() )
                {
                    obj = (T)ta.GetObject( TheId, OpenMode.ForRead );
                    ta.Commit();
                }
                // The object is returned after its transaction has ended; use it only for quick
                // reads.
                return obj;
            }
        }

        /// <summary>
        /// Underlying ObjectId<T>
        /// </summary>
        public ObjectId OId
        {
            // Same storage as TheId, offered under a second name.
            get { return TheId; }
            set { TheId = value; }
        }

        /// <summary>
        /// Underlying ObjectId.
        /// </summary>
        public ObjectId TheId { get; set; }

        #endregion


        #region C'tors

        /// <summary>
        /// Constructs a STRONGLY typed ObjectId (Handle) to use in the Database (OpenCloseExtension).
        /// </summary>
        public ObjectId( ObjectId objectId )
        {
            TheId = objectId;
        }

        #endregion


        #region Operator Overloads

            #region Allow for implicit conversions

        /// <summary>
        /// Allows for to-be ObjectIds to be dereferenced implicitly to convert the ObjectId to a strongly typed ObjectId<T>.
        /// </summary>
        /// <param name="objectId"></param>
        public static implicit operator ObjectId<T>( ObjectId objectId )
        {
            // Lets a plain ObjectId be passed wherever a typed one is wanted; the type is not
            // checked here, so a bad match only shows up as a cast failure on open.
            return new ObjectId<T>( objectId );
        }

        /// <summary>
        /// Allows for to-be ObjectId<T> to be dereferenced implicitly to represent an ObjectId.
        /// </summary>
        /// <param name="objectId"></param>
        public static implicit operator ObjectId( ObjectId<T> objectId )
        {
            // Lets a typed id go straight to any API that takes a plain ObjectId.
            return objectId.TheId;
        }

            #endregion

        /// <returns>True, if ObjectIds are equal.</returns>
        public static bool operator == ( ObjectId<T> a, ObjectId<T> b )
        {
            // Compares only the underlying ids, so two Null values are equal.
            return a.TheId == b.TheId;
        }

        /// <returns>True, if ObjectIds are not equal.</returns>
        public static bool operator != ( ObjectId<T> a, ObjectId<T> b )
        {
            return a.TheId != b.TheId;
        }

        #endregion

        /// <summary>
        /// Ordering comes from the underlying ObjectId, so sorting matches the untyped ids.
        /// </summary>
        public int CompareTo( ObjectId<T> other )
        {
            return TheId.CompareTo( other.TheId );
        }

        #region Useful Functions

        public void DeleteObject()
        {
            // Null and invalid ids are skipped silently, so calling this on an id that is already
            // gone does nothing.
            if ( !IsNull )
            {
                if ( TheId.IsValid )
                {
                    using ( Transaction ta = TheId.Database.TransactionManager.StartTransaction() )
                    {
                        // Opening for write is needed before Erase; the object is disposed before
                        // the commit.
                        using ( DBObject obj = ta.GetObject( TheId, OpenMode.ForWrite ) )
                            obj.Erase( true );
                        ta.Commit();
                    }
                }
            }
        }

        /// <summary>Erases the object; false when that fails.</summary>
        public bool TryEraseObject()
        {
            try { DeleteObject(); return true; }
            catch ( System.Exception ) { return false; }
        }

        public T GetObject() => GetObject( OpenMode.ForRead );

        // For Programming Interface Consistancy.
        public T GetObject( OpenMode openMode )
        {
            // Needs a running top transaction because ObjectId.GetObject uses it.
            TransactionHelper.Check( "GetObject" );
            // A null id gives null rather than an exception.
            return IsNull ? null : (T)TheId.GetObject( openMode );
        }

        /// <summary>
        /// Open Object with the specified transaction.
        /// </summary>
        /// <param name="ta">Transaction to use.</param>
        /// <param name="openMode"></param>
        /// <returns></returns>
        public T GetObject( Transaction ta ) => GetObject( ta, OpenMode.ForRead );

        public T GetObject( Transaction ta, OpenMode openMode )
        {
            // With no transaction given, falls back to the top-transaction overload and its check.
            return !IsNull ? (ta != null ? (T)ta.GetObject( TheId, openMode ) : GetObject( openMode )) : null;
        }

        /// <summary>
        /// Opens the DBObject referred to by the ObjectId in either read or write mode.
        /// <remarks>
        /// By default this function will throw if the DBObject is erased, as it isn’t 
        /// useful in that state. You can pass true to the second argument if you wish 
        /// to open the object anyway, but note that you will only be able to open it 
        /// in ForRead mode, and most of the properties may not be very meaningful.
        /// </remarks>
        /// </summary>
        /// <param name="openMode"></param>
        /// <returns>The object being opened.</returns>
        public T GetObject( OpenMode openMode, bool openErased )
        {
            TransactionHelper.Check( "GetObject" );
            return IsNull ? null : (T)TheId.GetObject( openMode, openErased );
        }

        /// <summary>
        /// Opens the DBObject referred to by the ObjectId in either read or write mode.
        /// <remarks>
        /// This function will also throw if the DBObject is opened for write on a
        /// locked layer. You can pass true to the third argument to override this
        /// safeguard, or you can pass LayerAction.ChangeLayerStatus to this 
        /// function in either the 3rd or 4th argument to unlock the Layer of the
        /// object if it was locked. Note that options requiring write access will
        /// throw an ArgumentException if used with the ForceOpenOnLockedLayer
        /// setting in the third argument.
        /// </remarks>
        /// </summary>
        /// <param name="openMode"></param>
        /// <param name="openErased">True to open objects which have been erased.</param>
        /// <param name="forceOpenOnLockedLayer">True to open on objects on locked layers.</param>
        /// <returns>The object being opened.</returns>
        public T GetObject( OpenMode openMode, bool openErased, bool forceOpenOnLockedLayer )
        {
            TransactionHelper.Check( "GetObject" );
            return IsNull ? null : (T)TheId.GetObject( openMode, openErased, forceOpenOnLockedLayer );
        }

        #endregion

        public override string ToString()
        {
            return TheId.ToString();
        }
    }
}
