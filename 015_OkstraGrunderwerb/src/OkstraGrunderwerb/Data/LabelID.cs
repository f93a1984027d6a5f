/*
 * Issues increasing ids from one static counter shared by all code; creating any instance resets
 * it to 1.
 */
namespace OkstraGrunderwerb.Data
{
    public class LabelID
    {

        private static int CurrentId = 1;

        public LabelID()
        {
            CurrentId = 1;
        }

        public static int GetId() => CurrentId++;
    }
}
