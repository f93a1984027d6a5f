/*
 * Holds one exported cell's MText string and hatch colour, with flags that tell BuildingTable
 * which of the two are set.
 */
namespace TableExport
{
   public class TableItem
   {
      public string Text { get; set; }
      public System.Drawing.Color Colorvalue { get; set; }
      public bool HasColor { get; set; }
        public bool HasText { get; set; }
        public TableItem(System.Drawing.Color color)
      {
         Colorvalue = color;
         HasColor = true;
         HasText = false;
      }

      public TableItem(string text)
      {
         Text = text;
         HasColor = false;
         HasText = true;
      }

      /// <summary>
      /// Adds a colour to an existing item and leaves HasText unchanged.
      /// </summary>
      public void SetColor(System.Drawing.Color color)
      {
         Colorvalue = color;
         HasColor = true;
      }
   }
}
