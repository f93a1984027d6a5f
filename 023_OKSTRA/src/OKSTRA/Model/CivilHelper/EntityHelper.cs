/*
 * Holds an Achselement together with an IsAdded flag, which the constructor always starts at
 * false.
 */
using Oklabi.NET.Wrapper;
using System.Runtime.CompilerServices;

namespace OKSTRA.Model.CivilHelper
{
    public class EntityHelper
    {
        #region Properties

        public Achselement OkEntity { get; set; }
        public bool IsAdded { get; set; }

        #endregion

        public EntityHelper(Achselement entity)
        {
            OkEntity = entity;
            IsAdded = false;
        }
    }
}
