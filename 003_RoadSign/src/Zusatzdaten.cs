/*
 * Holds a named row of up to eight string values, raising PropertyChanged only when a setter
 * receives a value different from the current one. The four constructors fill Name and then the
 * first value, the first five or the first seven; Wert8 can be set only through its property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign;

public class Zusatzdaten : INotifyPropertyChanged
{
    /// <summary>
    /// Values that a constructor does not set stay null, except Wert1 in the name-only constructor,
    /// which becomes an empty string.
    /// </summary>
    private string _Name;
    private string _Wert1;
    private string _Wert2;
    private string _Wert3;
    private string _Wert4;
    private string _Wert5;
    private string _Wert6;
    private string _Wert7;
    private string _Wert8;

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

    public string Wert1
    {
        get => _Wert1;
        set
        {
            // String != compares contents, so assigning an equal string raises no event, and
            // setting null onto a null field raises none either.
            if (value != _Wert1)
            {
                _Wert1 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert2
    {
        get => _Wert2;
        set
        {
            if (value != _Wert2)
            {
                _Wert2 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert3
    {
        get => _Wert3;
        set
        {
            if (value != _Wert3)
            {
                _Wert3 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert4
    {
        get => _Wert4;
        set
        {
            if (value != _Wert4)
            {
                _Wert4 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert5
    {
        get => _Wert5;
        set
        {
            if (value != _Wert5)
            {
                _Wert5 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert6
    {
        get => _Wert6;
        set
        {
            if (value != _Wert6)
            {
                _Wert6 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert7
    {
        get => _Wert7;
        set
        {
            if (value != _Wert7)
            {
                _Wert7 = value;
                OnPropertyChanged();
            }
        }
    }

    public string Wert8
    {
        get => _Wert8;
        set
        {
            if (value != _Wert8)
            {
                _Wert8 = value;
                OnPropertyChanged();
            }
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Wert1 becomes an empty string rather than null, so bindings show blank text while the other
    /// values stay null.
    /// </summary>
    public Zusatzdaten(string name)
    {
        Name = name;
        Wert1 = "";
    }

    public Zusatzdaten(string name, string wert)
    {
        Name = name;
        Wert1 = wert;
    }

    /// <summary>
    /// Fills Wert1 to Wert5, so Wert6 to Wert8 stay null.
    /// </summary>
    public Zusatzdaten(string name, string wert1, string wert2, string wert3, string wert4, string wert5)
    {
        Name = name;
        Wert1 = wert1;
        Wert2 = wert2;
        Wert3 = wert3;
        Wert4 = wert4;
        Wert5 = wert5;
    }

    /// <summary>
    /// Fills Wert1 to Wert7, so Wert8 stays null.
    /// </summary>
    public Zusatzdaten(string name, string wert1, string wert2, string wert3, string wert4, string wert5, string wert6, string wert7)
    {
        Name = name;
        Wert1 = wert1;
        Wert2 = wert2;
        Wert3 = wert3;
        Wert4 = wert4;
        Wert5 = wert5;
        Wert6 = wert6;
        Wert7 = wert7;
    }
}
