using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using TurningSystems.Extensions;

namespace TurningSystems.Model
{
	public partial class AssemblySetModel
	{
		/// <summary>
		/// Copies the set's assemblies (with their subassemblies) from the set's drawing into the
		/// current one. An assembly of that name already in the drawing is kept and reported in
		/// assembliesNotImported. False when the drawing cannot be read.
		/// </summary>
		public bool ImportAssembly(out List<string> assembliesNotImported)
		{
			assembliesNotImported = new List<string>();
			string path = string.IsNullOrEmpty(AssemblyPath) ? Extensions.Extensions.GetResourceFileInfo(AssemeblyFileName).FullName : AssemblyPath;
			var names = new[] { AssemblyLeftEdge, AssemblyRightEdge, AssemblyAlignment, AssemblyCentralIsland }.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
			var existing = DWGObjects.Assemblies;
			var target = Application.DocumentManager.MdiActiveDocument.Database;
			try
			{
				using (var source = new Database(false, true))
				{
					source.ReadDwgFile(path, FileShare.Read, true, string.Empty);
					var ids = new ObjectIdCollection();
					using (var ta = source.TransactionManager.StartTransaction())
					{
						foreach (ObjectId id in CivilDocument.GetCivilDocument(source).AssemblyCollection)
						{
							var assembly = (Autodesk.Civil.DatabaseServices.Assembly)ta.GetObject(id, OpenMode.ForRead);
							if (!names.Contains(assembly.Name))
							{
								continue;
							}

							if (existing.ContainsKey(assembly.Name))
							{
								assembliesNotImported.Add(assembly.Name);
								continue;
							}

							ids.Add(id);
							foreach (ObjectId subassemblyId in assembly.GetSubassemblyIds())
							{
								ids.Add(subassemblyId);
							}
						}

						ta.Commit();
					}

					if (ids.Count > 0)
					{
						source.WblockCloneObjects(ids, SymbolUtilityServices.GetBlockModelSpaceId(target), new IdMapping(), DuplicateRecordCloning.Ignore, false);
					}
				}
			}
			catch (System.Exception)
			{
				return false;
			}

			DWGObjects.ClearAssemblies();
			return true;
		}

		/// <summary>
		/// Writes the set to the file, which becomes the set's file.
		/// </summary>
		public void ExportAssemblies(string path)
		{
			Serialize(path);
		}
	}
}
