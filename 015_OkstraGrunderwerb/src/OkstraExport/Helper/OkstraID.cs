namespace OkstraExport.Helper
{
    /// <summary>
    /// Numbers the objects of one OKSTRA export; a new instance starts again at 1, as LabelID does
    /// for the labels.
    /// </summary>
    public class OkstraID
    {
        private static int CurrentId = 1;

        public OkstraID()
        {
            CurrentId = 1;
        }

        public static int GetId() => CurrentId++;
    }
}
