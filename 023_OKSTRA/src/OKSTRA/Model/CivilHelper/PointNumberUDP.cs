/*
 * Stores and reads an OKSTRA point number on Civil 3D COGO points through a user-defined string
 * property. The classification and the property share one name, UDPClassName. The four-argument
 * constructor first makes sure both exist in the active document and then writes the value.
 * GetPointNumber falls back to the Civil point number whenever no value is stored.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using Autodesk.Civil.DatabaseServices.Styles;
using Oklabi.NET.Types;

namespace OKSTRA.Model.CivilHelper;

public class PointNumberUDP
{
    private const string UDPClassName = "OKSTRA_Punknummer";

    public PointNumberUDP(CogoPoint point, string okstraPointNumber, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        CreatePointNumberUDP(ta);
        AddUDP(ta, point, okstraPointNumber);
    }

    public PointNumberUDP()
    {

    }

    private void CreatePointNumberUDP(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        CivilDocument doc = CivilApplication.ActiveDocument;
        // Returning here keeps repeated constructions from adding the classification a second
        // time.
        if (doc.PointUDPClassifications.Contains(UDPClassName))
        {
            return;
        }

        UDPClassification udpC = doc.PointUDPClassifications.Add(UDPClassName);

        // UDP für Punkte anlegen
        AttributeTypeInfoString udpInfo = new(UDPClassName);
        _ = udpC.CreateUDP(udpInfo);
    }

    private void AddUDP(Autodesk.AutoCAD.DatabaseServices.Transaction ta, CogoPoint point, string pointnummer)
    {
        UDP udp = CivilApplication.ActiveDocument.PointUDPs.Where(u => u is not null && u.Name == UDPClassName).FirstOrDefault()!;
        point.SetUDPValue((UDPString)udp, pointnummer);
    }

    public string GetPointNumber(CogoPoint cogopoint, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        UDP udp = CivilApplication.ActiveDocument.PointUDPs.Where(u => u is not null && u.Name == UDPClassName).FirstOrDefault()!;
        // Example: if the property does not exist, or it holds an empty value on a point numbered
        // 17, the result is "17".
        if (udp == null)
        {
            return cogopoint.PointNumber.ToString();
        }

        string pointnummer = cogopoint.GetUDPValue((UDPString)udp);
        if (!string.IsNullOrEmpty(pointnummer))
        {
            return pointnummer;
        }

        return cogopoint.PointNumber.ToString();
    }
}
