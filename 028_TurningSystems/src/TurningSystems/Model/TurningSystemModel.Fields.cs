using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;

namespace TurningSystems.Model
{
	public partial class TurningSystemModel
	{
		private ObjectId<Alignment> _idAlignment;
		private ObjectId<Profile> _idProfile;
		private ObjectIdCollection _previewIds;

		/// <summary>
		/// Everything the last creation added to the drawing (alignments, profiles, restricted area,
		/// new corridor); deleted before the next creation and on undo.
		/// </summary>
		[JsonIgnore]
		public ObjectIdCollection TempObjects;

		/// <summary>
		/// The corridor that already runs through the alignment at the station, or Null.
		/// </summary>
		[JsonIgnore]
		public ObjectId<Corridor> OldCorridorId;

		/// <summary>
		/// Keeps the station on the chosen alignment.
		/// </summary>
		private void ValidateStation()
		{
			if (IdAlignment.IsNull)
			{
				return;
			}

			IdAlignment.TransactWith(ta => { ValidateStation(ta); return true; });
		}
	}
}
