namespace VerificaNormativa.My.Resources
{
    /// <summary>
    /// The project's My.Resources module. The icons and help texts are read as embedded manifest resources
    /// (GetIcon, GetRTFfile), so the module has no members.
    /// </summary>
    internal static class Resources
    {
    }
}
