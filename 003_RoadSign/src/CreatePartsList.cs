/*
 * Builds temporary construction objects, shows the parts-list window over them, then deletes those
 * objects once the modal window closes.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace RoadSign;

public class CreatePartsList
{
	public PartsList_Data PartsList_Data;

	public CreatePartsList()
	{

		PartsList_Data = new PartsList_Data();

		Autocad_Functions.GetLayers();
		Autocad_Functions.GetStyle();

		// These ids must survive until after the modal window, since they are deleted only then.
		List<ObjectId> TemObjIds = CreateRoadSign3D.CreateConstructionList(new RoadSignFile(false, false));

		AcAp.ShowModalWindow(new Stueckliste(PartsList_Data));

		CreateRoadSign3D.DeleteBlockList(TemObjIds);
	}
}
