namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// Which BIM API the service talks to: the local one, or the dbd API that needs a sign-in.
/// </summary>
public enum ZENRETIAServiceType
{
    Local,
    Dbd
}
