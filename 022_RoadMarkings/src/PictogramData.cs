/*
 * Holds a string identifier together with its road pictogram dialog data, both stored as given by
 * the constructor.
 */
namespace RoadMarkings
{
    public class PictogramData
    {
      public string ident;
      public DialogData_RoadPictogram data;

      public PictogramData(string st, DialogData_RoadPictogram dat)
      {
        ident = st;
        data = dat;
      }
    }
}
