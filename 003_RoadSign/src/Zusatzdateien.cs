/*
 * Represents one additional data file: its display name, file name, a string result and a list of
 * strings, each raising PropertyChanged only when its setter receives a different value. The
 * constructor picks one of six optional property names from the application settings by slot
 * number and seeds an empty setting with the given name. It then builds the full path and hands
 * that path, the property name and a new empty list to the RoadSignFile object, storing the
 * returned string in Data.
 */
using RoadSign.Properties;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign;

public class Zusatzdateien : INotifyPropertyChanged
{
    private string _Name;
    private string _Dateiname;
    private string _Data;
    private ObservableCollection<string> _DataList;

    public string Name
    {
        get => _Name;
        set
        {
            if (value != _Name)
            {
                _Name = value;
                OnPropertyChanged();
            }
        }
    }

    public string Dateiname
    {
        get => _Dateiname;
        set
        {
            if (value != _Dateiname)
            {
                _Dateiname = value;
                OnPropertyChanged();
            }
        }
    }

    public string Data
    {
        get => _Data;
        set
        {
            if (value != _Data)
            {
                _Data = value;
                OnPropertyChanged();
            }
        }
    }

    public ObservableCollection<string> DataList
    {
        get => _DataList;
        set
        {
            // The inequality check compares collections by reference, so assigning the same
            // instance raises nothing, while a different collection with equal contents does raise
            // the event.
            if (value != _DataList)
            {
                _DataList = value;
                OnPropertyChanged();
            }
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public Zusatzdateien(RoadSignFile roadsign, string name,string dir, string file, int number)
    {
        Name = name;
        Dateiname = file;

        // Created before the GetOberflaeche call below so that the callee receives this instance's
        // list rather than null.
        DataList         = [];

        var eigenschaft = "";

        // A number outside 1 to 6 matches no case, which leaves eigenschaft as the empty string.
        switch (number)
        {
            case 1:
                // Length is never negative, so this branch runs only for an empty setting, which
                // then takes this file's name and is read back below; the constructor itself does
                // not call Save.
                if (Settings.Default.OptionaleEigenschaft1.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft1 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft1;
                break;

            case 2:
                if (Settings.Default.OptionaleEigenschaft2.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft2 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft2;
                break;

            case 3:
                if (Settings.Default.OptionaleEigenschaft3.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft3 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft3;
                break;

            case 4:
                if (Settings.Default.OptionaleEigenschaft4.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft4 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft4;
                break;

            case 5:
                if (Settings.Default.OptionaleEigenschaft5.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft5 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft5;
                break;

            case 6:
                if (Settings.Default.OptionaleEigenschaft6.Length <= 0)
                {
                    Settings.Default.OptionaleEigenschaft6 = name;
                }

                eigenschaft = Settings.Default.OptionaleEigenschaft6;
                break;
        }

        // Joins with the platform separator, so dir "Daten" and file "liste.txt" give
        // "Daten\liste.txt" on Windows; a trailing separator already on dir is kept, which doubles
        // it.
        var dateiname = dir + System.IO.Path.DirectorySeparatorChar + file;
        Data = roadsign.GetOberflaeche(DataList, dateiname, eigenschaft);
    }
}
