/*
 * Collects road-sign dialog entries that share one Ident, starting with an empty list.
 */
using System.Collections.Generic;
namespace RoadSign;
public class PartListIdent
{
	public List<DialogData_RoadSign> SignListForIdent;
	public string Ident;
	public PartListIdent(string ident) { 
		Ident = ident;
		SignListForIdent = new List<DialogData_RoadSign>();
	}
}
