/*
 * Holds a block's display name and an optional icon. The file-based constructor takes the name
 * from the file name without its extension and loads the file itself as a bitmap.
 */
namespace ConstructionSite.BlocksHelpers
{
    using System;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class BlockEntity
    {
        public string Name { get; set; }

        public ImageSource BlockIcon { get; set; }

        public BlockEntity()
        {
            this.Name = "";
        }

        public BlockEntity(FileInfo file)
        {
            this.Name = Path.GetFileNameWithoutExtension(file.Name);
            this.BlockIcon = new BitmapImage(new Uri(file.FullName));
        }

        public BlockEntity(string name)
        {
            this.Name = name;
        }
    }
}
