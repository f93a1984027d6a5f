/*
 * Loads a GAEB file into a toolbox document after setting its serial number, and returns null
 * instead of the document when the read reports failure.
 */
using GaebToolBox330;
using System.IO;

namespace Gaeb.Toolbox;

public class GAEB
{
    public static GX_GAEB? Read(FileInfo gaebFile)
    {
        var gaeb = new GX_GAEB();
        gaeb.gSetSerialNumber("YOUR-GAEB-TOOLBOX-SERIAL");
        var isValid = gaeb.gRead(gaebFile.FullName);
        return isValid ? gaeb : null;
    }
}
