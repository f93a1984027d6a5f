namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Has no members beyond an empty constructor.
    /// </summary>
    public class DrawingHelper
    {
        #region Public Constructors
        public DrawingHelper() {
        }
        #endregion Public Constructors

    }
}
