/*
 * Holds one road sign entry as a bindable object. It carries descriptive text, a drawing file and
 * block name with a preview image, five attribute strings and five integer size flags, each with
 * an X/Y pair, plus an origin, a sign length and five visibility strings. Every property setter
 * stores its value and raises PropertyChanged under its own name, even when the value is
 * unchanged. The long constructor fills the fields from its arguments and derives Visibility1 to
 * Visibility5 from the size flags through SetVisibility. Later changes to the flags leave the
 * visibility strings as they are until SetVisibility runs again, and Copy yields a second instance
 * with the same values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace RoadSign;

public class RoadSignData : INotifyPropertyChanged
{
    /// <summary>
    /// Backing fields for the notifying properties below; after the parameterless constructor the
    /// strings and the image are null and the numbers are 0.
    /// </summary>
    private string _Kategorie;
    private string _Form;
    private string _TextForm;
    private string _Nummer;
    private string _Beschreibung;
    private string _Darstellung;
    private string _DWG;
    private string _Block;
    private ImageSource? _BlockImage;
    private string _Bemerkung;
    private string _Attribut1;
    private string _Attribut2;
    private string _Attribut3;
    private string _Attribut4;
    private string _Attribut5;
    /// <summary>
    /// Size flags: SetVisibility treats exactly 1 as shown and any other value, such as 0, 2 or -1,
    /// as hidden.
    /// </summary>
    private int _Groesse1;
    private int _Groesse2;
    private int _Groesse3;
    private int _Groesse4;
    private int _Groesse5;
    /// <summary>
    /// Per-size X/Y values; the constructor stores them as given except the fifth pair, which falls
    /// back to the second pair when the fifth flag is 0.
    /// </summary>
    private double _OriginX;
    private double _Groesse1X;
    private double _Groesse1Y;
    private double _Groesse2X;
    private double _Groesse2Y;
    private double _Groesse3X;
    private double _Groesse3Y;
    private double _Groesse4X;
    private double _Groesse4Y;
    private double _Groesse5X;
    private double _Groesse5Y;
    private double _Schildlaenge;
    /// <summary>
    /// Hold the literal text "Visible" or "Collapsed", which are the names of members of WPF's
    /// Visibility enum, and are written by SetVisibility.
    /// </summary>
    private string _Visibility1;
    private string _Visibility2;
    private string _Visibility3;
    private string _Visibility4;
    private string _Visibility5;

    /// <summary>
    /// Plain auto-property: setting it raises no PropertyChanged, neither constructor sets it and
    /// Copy does not carry it over, so a copy has null here.
    /// </summary>
    public string Sortname { get; set; }

    public string Kategorie
    {
        // Like every notifying property in this class, the setter calls NotifyPropertyChanged with
        // no argument, and the CallerMemberName attribute supplies "Kategorie" as the event's
        // property name.
        get => _Kategorie;
        set
        {
            _Kategorie = value;
            NotifyPropertyChanged();
        }
    }

    public string Form
    {
        get => _Form;
        set
        {
            _Form = value;
            NotifyPropertyChanged();
        }
    }

    public string TextForm
    {
        get => _TextForm;
        set
        {
            _TextForm = value;
            NotifyPropertyChanged();
        }
    }

    public string Nummer
    {
        get => _Nummer;
        set
        {
            _Nummer = value;
            NotifyPropertyChanged();
        }
    }

    public string Beschreibung
    {
        get => _Beschreibung;
        set
        {
            _Beschreibung = value;
            NotifyPropertyChanged();
        }
    }

    public string Darstellung
    {
        get => _Darstellung;
        set
        {
            _Darstellung = value;
            NotifyPropertyChanged();
        }
    }

    public string DWG
    {
        get => _DWG;
        set
        {
            _DWG = value;
            NotifyPropertyChanged();
        }
    }

    public string Block
    {
        get => _Block;
        set
        {
            _Block = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// The backing field is nullable, so the getter returns null on an instance made with the
    /// parameterless constructor that was never given an image.
    /// </summary>
    public ImageSource BlockImage
    {
        get => _BlockImage;
        set
        {
            _BlockImage = value;
            NotifyPropertyChanged();
        }
    }

    public string Bemerkung
    {
        get => _Bemerkung;
        set
        {
            _Bemerkung = value;
            NotifyPropertyChanged();
        }
    }

    public string Attribut1
    {
        get => _Attribut1;
        set
        {
            _Attribut1 = value;
            NotifyPropertyChanged();
        }
    }

    public string Attribut2
    {
        get => _Attribut2;
        set
        {
            _Attribut2 = value;
            NotifyPropertyChanged();
        }
    }

    public string Attribut3
    {
        get => _Attribut3;
        set
        {
            _Attribut3 = value;
            NotifyPropertyChanged();
        }
    }

    public string Attribut4
    {
        get => _Attribut4;
        set
        {
            _Attribut4 = value;
            NotifyPropertyChanged();
        }
    }

    public string Attribut5
    {
        get => _Attribut5;
        set
        {
            _Attribut5 = value;
            NotifyPropertyChanged();
        }
    }

    public int Groesse1
    {
        // Changing a flag here leaves Visibility1 as it was; SetVisibility must be called
        // afterward to bring the visibility strings in line.
        get => _Groesse1;
        set
        {
            _Groesse1 = value;
            NotifyPropertyChanged();
        }
    }

    public int Groesse2
    {
        get => _Groesse2;
        set
        {
            _Groesse2 = value;
            NotifyPropertyChanged();
        }
    }

    public int Groesse3
    {
        get => _Groesse3;
        set
        {
            _Groesse3 = value;
            NotifyPropertyChanged();
        }
    }

    public int Groesse4
    {
        get => _Groesse4;
        set
        {
            _Groesse4 = value;
            NotifyPropertyChanged();
        }
    }

    public int Groesse5
    {
        get => _Groesse5;
        set
        {
            _Groesse5 = value;
            NotifyPropertyChanged();
        }
    }

    public double OriginX
    {
        get => _OriginX;
        set
        {
            _OriginX = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse1X
    {
        get => _Groesse1X;
        set
        {
            _Groesse1X = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse1Y
    {
        get => _Groesse1Y;
        set
        {
            _Groesse1Y = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse2X
    {
        get => _Groesse2X;
        set
        {
            _Groesse2X = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse2Y
    {
        get => _Groesse2Y;
        set
        {
            _Groesse2Y = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse3X
    {
        get => _Groesse3X;
        set
        {
            _Groesse3X = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse3Y
    {
        get => _Groesse3Y;
        set
        {
            _Groesse3Y = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse4X
    {
        get => _Groesse4X;
        set
        {
            _Groesse4X = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse4Y
    {
        get => _Groesse4Y;
        set
        {
            _Groesse4Y = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse5X
    {
        get => _Groesse5X;
        set
        {
            _Groesse5X = value;
            NotifyPropertyChanged();
        }
    }

    public double Groesse5Y
    {
        get => _Groesse5Y;
        set
        {
            _Groesse5Y = value;
            NotifyPropertyChanged();
        }
    }

    public double Schildlaenge
    {
        // Neither constructor assigns Schildlaenge, so it stays 0 unless set later or carried over
        // by Copy.
        get => _Schildlaenge;
        set
        {
            _Schildlaenge = value;
            NotifyPropertyChanged();
        }
    }

    public string Visibility1
    {
        get => _Visibility1;
        set
        {
            _Visibility1 = value;
            NotifyPropertyChanged();
        }
    }

    public string Visibility2
    {
        get => _Visibility2;
        set
        {
            _Visibility2 = value;
            NotifyPropertyChanged();
        }
    }

    public string Visibility3
    {
        get => _Visibility3;
        set
        {
            _Visibility3 = value;
            NotifyPropertyChanged();
        }
    }

    public string Visibility4
    {
        get => _Visibility4;
        set
        {
            _Visibility4 = value;
            NotifyPropertyChanged();
        }
    }

    public string Visibility5
    {
        get => _Visibility5;
        set
        {
            _Visibility5 = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Builds the new instance with an object initializer, so every value passes through its
    /// setter; the new object has no subscribers yet, so those events reach nobody. Strings are
    /// immutable and numbers are values, while BlockImage is assigned by reference, so both objects
    /// share one image. The visibility strings are copied as they stand, not recomputed from the
    /// flags.
    /// </summary>
    public RoadSignData Copy()
    {
        RoadSignData sChild = new RoadSignData
        {
            Kategorie   = Kategorie,
            Form        = Form,
            TextForm    = TextForm,
            Nummer      = Nummer,
            Beschreibung= Beschreibung,
            Darstellung = Darstellung,
            DWG         = DWG,
            Block       = Block,
            BlockImage  = BlockImage!,
            Bemerkung   = Bemerkung,
            Attribut1   = Attribut1,
            Attribut2   = Attribut2,
            Attribut3   = Attribut3,
            Attribut4   = Attribut4,
            Attribut5   = Attribut5,
            Groesse1    = Groesse1,
            Groesse2    = Groesse2,
            Groesse3    = Groesse3,
            Groesse4    = Groesse4,
            Groesse5    = Groesse5,
            Groesse1X   = Groesse1X,
            Groesse2X   = Groesse2X,
            Groesse3X   = Groesse3X,
            Groesse4X   = Groesse4X,
            Groesse5X   = Groesse5X,
            Groesse1Y   = Groesse1Y,
            Groesse2Y   = Groesse2Y,
            Groesse3Y   = Groesse3Y,
            Groesse4Y   = Groesse4Y,
            Groesse5Y   = Groesse5Y,
            OriginX     = OriginX,
            Schildlaenge= Schildlaenge,
            Visibility1 = Visibility1,
            Visibility2 = Visibility2,
            Visibility3 = Visibility3,
            Visibility4 = Visibility4,
            Visibility5 = Visibility5
        };

        return sChild;
    }

    /// <summary>
    /// Leaves every field at its default, and SetVisibility does not run, so the visibility strings
    /// are null rather than "Visible" or "Collapsed".
    /// </summary>
    public RoadSignData()
    {
    }

    /// <summary>
    /// The default flags make sizes 1 to 3 visible and sizes 4 and 5 collapsed; every offset
    /// defaults to 0, and the attributes and the remark default to empty strings.
    /// </summary>
    public RoadSignData(
        string      sKategorie,
        string      sNummer,
        string      sBeschreibung,
        string      sDarstellung,
        string      sDWG,
        string      sBlock,
        ImageSource sBlockImages,
        string      sForm,
        double      origin = 0,
        int         b1     = 1,
        double      dx1    = 0,
        double      dy1    = 0,
        int         b2     = 1,
        double      dx2    = 0,
        double      dy2    = 0,
        int         b3     = 1,
        double      dx3    = 0,
        double      dy3    = 0,
        int         b4     = 0,
        double      dx4    = 0,
        double      dy4    = 0,
        int         b5     = 0,
        double      dx5    = 0,
        double      dy5    = 0,
        string      sAttribut1  = "",
        string      sAttribut2  = "",
        string      sAttribut3  = "",
        string      sAttribut4  = "",
        string      sAttribut5  = "",
        string      sBemerkung  = "")
    {
        Kategorie    = sKategorie;
        Nummer       = sNummer;
        Beschreibung = sBeschreibung;
        Darstellung  = sDarstellung;
        DWG          = sDWG;

        Block      = sBlock;
        BlockImage = sBlockImages;

        Form     = sForm;
        // TextForm starts with the same text as Form; a null sForm makes this ToString call throw
        // NullReferenceException.
        TextForm = sForm.ToString();

        // Convert.ToInt32 on an int returns it unchanged.
        Groesse1 = Convert.ToInt32(b1);
        Groesse2 = Convert.ToInt32(b2);
        Groesse3 = Convert.ToInt32(b3);
        Groesse4 = Convert.ToInt32(b4);
        Groesse5 = Convert.ToInt32(b5);
        // Must come after the five flag assignments above, since SetVisibility reads Groesse1 to
        // Groesse5; with the defaults b1=b2=b3=1 and b4=b5=0 it yields Visible, Visible, Visible,
        // Collapsed, Collapsed.
        SetVisibility();

        OriginX = origin;

        Groesse1X = dx1;
        Groesse1Y = dy1;
        Groesse2X = dx2;
        Groesse2Y = dy2;
        Groesse3X = dx3;
        Groesse3Y = dy3;
        Groesse4X = dx4;
        Groesse4Y = dy4;

        // When the fifth size is off, its X/Y come from the second size instead of dx5/dy5: b5=0,
        // dx2=3.5, dy2=1.2 and dx5=9 give Groesse5X=3.5 and Groesse5Y=1.2. Any nonzero b5 uses
        // dx5/dy5, even a value such as 2 that SetVisibility treats as collapsed.
        if (b5 == 0)
        {
            Groesse5X = dx2;
            Groesse5Y = dy2;
        }
        else
        {
            Groesse5X = dx5;
            Groesse5Y = dy5;
        }

        Attribut1 = sAttribut1;
        Attribut2 = sAttribut2;
        Attribut3 = sAttribut3;
        Attribut4 = sAttribut4;
        Attribut5 = sAttribut5;

        Bemerkung = sBemerkung;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged with the calling property's name and does nothing when no handler is
    /// attached.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Maps each flag to its string independently; each assignment goes through a notifying setter,
    /// so one call raises five PropertyChanged events whether or not any value changed.
    /// </summary>
    public void SetVisibility()
    {
        if (Groesse1 == 1)
        {
            Visibility1 = "Visible";
        }
        else
        {
            Visibility1 = "Collapsed";
        }

        if (Groesse2 == 1)
        {
            Visibility2 = "Visible";
        }
        else
        {
            Visibility2 = "Collapsed";
        }

        if (Groesse3 == 1)
        {
            Visibility3 = "Visible";
        }
        else
        {
            Visibility3 = "Collapsed";
        }

        if (Groesse4 == 1)
        {
            Visibility4 = "Visible";
        }
        else
        {
            Visibility4 = "Collapsed";
        }

        if (Groesse5 == 1)
        {
            Visibility5 = "Visible";
        }
        else
        {
            Visibility5 = "Collapsed";
        }
    }
}
