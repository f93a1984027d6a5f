/*
 * Records a counted part: Count comes from the first constructor argument, Part from the second,
 * with its type and sign data.
 */
namespace RoadSign
{
    public class PartsCount
    {
        public int Count;
        public string Part;
        public string Typ;
        public DialogData_RoadSign Data;

        public PartsCount(int i,string s, string typ, DialogData_RoadSign data)
        {
            Count = i;
            Typ = typ;
            Part = s;
            Data = data;
        }
    }
}
