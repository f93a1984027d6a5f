using System.Collections.ObjectModel;
using System.IO;

namespace RoadMarkings;

/// <summary>
/// One optional property listed in Zusatzdateien.txt: its name, the value list read from its file and the chosen value
/// (written as an attribute of the same name).
/// </summary>
public class Zusatzdateien
{
    public string Name { get; set; }
    public string Dateiname { get; set; }
    public string Data { get; set; }
    public ObservableCollection<string> DataList { get; set; } = [];

    public Zusatzdateien(string name, string dir, string file, int index)
    {
        Name = name;
        Dateiname = Path.Combine(dir, file);
        if (File.Exists(Dateiname))
        {
            foreach (var line in File.ReadAllLines(Dateiname))
            {
                if (line.Trim().Length > 0) DataList.Add(line.Trim());
            }
        }
        if (DataList.Count > 0) Data = DataList[0];
    }
}
