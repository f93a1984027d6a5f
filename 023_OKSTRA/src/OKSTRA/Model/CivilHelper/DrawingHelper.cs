namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Layers of the drawing (by name, by id, from an OKSTRA communication object).
    /// </summary>
    public partial class DrawingHelper
    {
        #region Public Constructors
        public DrawingHelper() {
        }
        #endregion Public Constructors

    }
}
