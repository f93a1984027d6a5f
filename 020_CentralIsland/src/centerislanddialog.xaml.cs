/*
 * A multi-page wizard dialog for central islands, bound to one SettingsData object that holds its
 * values and actions. Back and Next step a tab control through indices 0 to 2. The view buttons
 * forward a fixed number to SettingsData, and the file buttons choose and read an assembly
 * definition XML. The export step writes an XML index of sixteen named assemblies. Each listed
 * assembly gets its own DWG, cut from a copy of the active drawing by erasing every other assembly
 * and every entity outside that assembly's extents.
 */
using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using CentralIsland;
using CentralIsland.Properties;
using NLog;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using WinForm = System.Windows.Forms;

namespace CentralIsland
{
	/// <summary>
	/// Interaction logic for CenterIslandDialog.xaml
	/// </summary>
	public partial class CenterIslandDialog : MultiPageAddinBaseDialog
	{
		/// <summary>
		/// Holds the same instance as DataContext, so XAML bindings and the handlers below read and
		/// write the same state.
		/// </summary>
		private SettingsData DialogData;

		///<summary>Constructor for the CenterIslandDialog class.</summary>
		///<param name="dialogData">A SettingsData object containing the parameters used for the dialog.</param>
		public CenterIslandDialog(SettingsData dialogData) : base((CentralIslandCommands.Instance))
		{
			InitializeComponent();
			// Bindings resolve against dialogData; DialogData keeps a typed reference for the
			// code-behind.
			DataContext = dialogData;
			DialogData = dialogData;
		}

		public override void CanBack(object sender, CanExecuteRoutedEventArgs e)
		{
			// Back is enabled only when the tab index is above 0, so on the first tab it is greyed
			// out.
			e.CanExecute = (((CenterIslandDialog)sender).tabControl.SelectedIndex > 0);
		}

		public override void CanNext(object sender, CanExecuteRoutedEventArgs e)
		{
			// Next stays enabled while the index is below 2, so with tabs 0, 1 and 2 the third tab
			// is the last one reachable.
			e.CanExecute = (((CenterIslandDialog)sender).tabControl.SelectedIndex < 2);
		}

		/// <summary>
		/// Decrements without a bound check; the command system asks CanBack first and does not run
		/// this while it is false.
		/// </summary>
		public override void OnBack(object sender, ExecutedRoutedEventArgs e)
		{
			((CenterIslandDialog)sender).tabControl.SelectedIndex--;
		}

		/// <summary>
		/// Increments without a bound check; CanNext keeps the index from passing 2.
		/// </summary>
		public override void OnNext(object sender, ExecutedRoutedEventArgs e)
		{
			((CenterIslandDialog)sender).tabControl.SelectedIndex++;
		}

		/// <summary>
		/// Each view handler forwards to DialogData with a hard-coded value; the number in a
		/// handler's name equals the argument it passes (1–16 for cross sections, 1–12 for
		/// dimensions).
		/// </summary>
		public void View_Click_Ende(object sender, RoutedEventArgs e) => DialogData.GetIMGEnde();
		public void View_Click_Auf(object sender, RoutedEventArgs e) => DialogData.GetIMGAuf();
		public void View_Click_1(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(1);
		public void View_Click_2(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(2);
		public void View_Click_3(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(3);
		public void View_Click_4(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(4);
		public void View_Click_5(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(5);
		public void View_Click_6(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(6);
		public void View_Click_7(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(7);
		public void View_Click_8(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(8);
		public void View_Click_9(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(9);
		public void View_Click_10(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(10);
		public void View_Click_11(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(11);
		public void View_Click_12(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(12);
		public void View_Click_13(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(13);
		public void View_Click_14(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(14);
		public void View_Click_15(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(15);
		public void View_Click_16(object sender, RoutedEventArgs e) => DialogData.GetIMGRegelquerschnitte(16);
		public void View_Click_Mass1(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(1);
		public void View_Click_Mass2(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(2);
		public void View_Click_Mass3(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(3);
		public void View_Click_Mass4(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(4);
		public void View_Click_Mass5(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(5);
		public void View_Click_Mass6(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(6);
		public void View_Click_Mass7(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(7);
		public void View_Click_Mass8(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(8);
		public void View_Click_Mass9(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(9);
		public void View_Click_Mass10(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(10);
		public void View_Click_Mass11(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(11);
		public void View_Click_Mass12(object sender, RoutedEventArgs e) => DialogData.GetIMGMass(12);

		/// <summary>
		/// Lets the user pick the assembly definition XML, starting from the current file name and
		/// the folder of AssembliesPath.
		/// </summary>
		public void btnOpenFiles(object sender, RoutedEventArgs e)
		{
			// Configure open file dialog box
			WinForm.OpenFileDialog dlg = new WinForm.OpenFileDialog
			{
				Multiselect = false,
				FileName = Path.GetFileName(DialogData.AssemblyDefinitionFile),
				InitialDirectory = Path.GetDirectoryName(DialogData.AssembliesPath) + Path.DirectorySeparatorChar,
				DefaultExt = ".xml", // Default file extension
				Filter = "Text files (.xml)|*.xml" // Filter files by extension
			};
			// If the stored definition file does not exist, the dialog starts at C:\ with no
			// preset name rather than pointing at a missing file.
			if (!File.Exists(DialogData.AssemblyDefinitionFile))
			{
				dlg.InitialDirectory = @"C:\";
				dlg.FileName = "";
			}
			// Show open file dialog box
			dlg.ShowDialog();
			// Process open file dialog box results
			if (dlg.FileName != null)
			{
				// Only a path that exists on disk replaces the stored definition file.
				if (File.Exists(dlg.FileName))
				{
					DialogData.AssemblyDefinitionFile = dlg.FileName;
				}
			}
		}

		public void btnReadXml(object sender, RoutedEventArgs e)
		{
			// Parsing and applying the XML happens inside SettingsData.
			DialogData.ReadXmlAssemblies();
		}

		public void btnWriteXml(object sender, RoutedEventArgs e)
		{
			ExportAssemblies();
		}
		/// <summary>
		/// Asks for a target XML path, then for each of the sixteen assembly names writes an
		/// element with its name and DWG path, creating any DWG that does not exist yet.
		/// </summary>
		public void ExportAssemblies()
		{
			WinForm.SaveFileDialog dlg = new WinForm.SaveFileDialog();
			// The save dialog opens in AssembliesPath's folder only when that file exists,
			// otherwise at C:\.
			if (File.Exists(DialogData.AssembliesPath))
			{
				dlg.InitialDirectory = Path.GetDirectoryName(DialogData.AssembliesPath);
			}
			else
			{
				dlg.InitialDirectory = @"C:\";
			}
			dlg.Filter = "(*.xml)|*.xml";

			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			dlg.ShowDialog();
			// After Cancel the file name is empty, so nothing is written.
			if (dlg.FileName.Length > 0)
			{
				WinForm.Cursor.Current = WinForm.Cursors.WaitCursor;
				string fileName = dlg.FileName;
				// The writer stays open across the whole loop and is closed explicitly after the
				// end elements are written.
				System.Xml.XmlWriter xmlWrt = System.Xml.XmlWriter.Create(fileName);
				xmlWrt.WriteStartDocument();
				// Output shape: AssemblySet > Mittelinseln > one Insel_* element per assembly,
				// each usually holding an AssemblyName and an AssemblyPath setting.
				xmlWrt.WriteStartElement("AssemblySet");
				xmlWrt.WriteStartElement("Mittelinseln");
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
				string currentDocPathName = Path.GetDirectoryName(fileName);
				Document doc = Application.DocumentManager.MdiActiveDocument;
				// Scratch copy next to the XML, e.g. C:\out\set.xml gives C:\out\set_copy.dwg; any
				// leftover one is deleted first and again after the loop.
				string tempfile = currentDocPathName + Path.DirectorySeparatorChar + fileNameWithoutExtension + "_copy.dwg";
				if (File.Exists(tempfile))
				{
					File.Delete(tempfile);
				}
				string xmlAssemblyName = "";
				// i runs 0 to 15 and every value has a case, so each DialogData name property is
				// visited once in this fixed order.
				for (int i = 0; i < 16; i++)
				{
					List<string> Subassemblies = new List<string>();

					switch (i)
					{
						case 0:
							xmlAssemblyName = DialogData.NameInselLinks;
							xmlWrt.WriteStartElement("Insel_InselLinks");
							break;
						case 1:
							xmlAssemblyName = DialogData.NameInselRechts;
							xmlWrt.WriteStartElement("Insel_InselRechts");
							break;
						case 2:
							xmlAssemblyName = DialogData.NameUebergangLinks;
							xmlWrt.WriteStartElement("Insel_UebergangLinks");
							break;
						case 3:
							xmlAssemblyName = DialogData.NameUebergangRechts;
							xmlWrt.WriteStartElement("Insel_UebergangRechts");
							break;
						case 4:
							xmlAssemblyName = DialogData.NameStraßenrandRechts;
							xmlWrt.WriteStartElement("Insel_StraßenrandRechts");
							break;
						case 5:
							xmlAssemblyName = DialogData.NameStraßeLinks;
							xmlWrt.WriteStartElement("Insel_StraßeLinks");
							break;
						case 6:
							xmlAssemblyName = DialogData.NameStraßeRechts;
							xmlWrt.WriteStartElement("Insel_StraßeRechts");
							break;
						case 7:
							xmlAssemblyName = DialogData.NameStraßenrandLinks;
							xmlWrt.WriteStartElement("Insel_StraßenrandLinks");
							break;
						case 8:
							xmlAssemblyName = DialogData.NameBordsteinUebergang;
							xmlWrt.WriteStartElement("Insel_BordsteinUebergang");
							break;
						case 9:
							xmlAssemblyName = DialogData.NameBordsteinInsel;
							xmlWrt.WriteStartElement("Insel_BordsteinInsel");
							break;
						case 10:
							xmlAssemblyName = DialogData.NameFahrbahnLinks;
							xmlWrt.WriteStartElement("Insel_FahrbahnLinks");
							break;
						case 11:
							xmlAssemblyName = DialogData.NameFahrbahnRechts;
							xmlWrt.WriteStartElement("Insel_FahrbahnRechts");
							break;
						case 12:
							xmlAssemblyName = DialogData.NameBordsteinabgesenkt_links;
							xmlWrt.WriteStartElement("Insel_Bordsteinabgesenkt_links");
							break;
						case 13:
							xmlAssemblyName = DialogData.NameBordsteinabgesenkt_rechts;
							xmlWrt.WriteStartElement("Insel_Bordsteinabgesenkt_rechts");
							break;
						case 14:
							xmlAssemblyName = DialogData.NameBordsteinabgesenkt_Strasse_links;
							xmlWrt.WriteStartElement("Insel_Bordsteinabgesenkt_Strasse_links");
							break;
						case 15:
							xmlAssemblyName = DialogData.NameBordsteinabgesenkt_Strasse_rechts;
							xmlWrt.WriteStartElement("Insel_Bordsteinabgesenkt_Strasse_rechts");
							break;
						default:
							continue;
					}
					// For C:\out\set.xml and name "A" this gives C:\out\set_A.dwg; if that file
					// already exists it is reused unchanged but still listed in the XML.
					string assemblyPathName = currentDocPathName + Path.DirectorySeparatorChar + fileNameWithoutExtension + "_" + xmlAssemblyName + ".dwg";

					if (!File.Exists(assemblyPathName))
					{
						// Wblock copies the whole active drawing, and the copy is saved over the
						// temp file, so each generated assembly starts from an unmodified copy.
						using (Database copy = doc.Database.Wblock())
						{
							copy.SaveAs(tempfile, DwgVersion.Current);
						}
						// A missing template only shows a message; processing continues.
						if (!File.Exists(CentralIslandCommands.InstallDir + @"\..\Assemblies\Template.dwg"))
						{
							WinForm.MessageBox.Show(Properties.Resources.Template);
						}
						using Database db = new Database(false, false);
						db.ReadDwgFile(tempfile, FileOpenMode.OpenForReadAndWriteNoShare, false, "");
						using (Transaction trx = db.TransactionManager.StartTransaction())
						{
							BlockTable bt = trx.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;
							BlockTableRecord btr = trx.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
							// First pass: collects the names of all subassemblies in model space,
							// matching by runtime type name.
							foreach (ObjectId objId in btr)
							{
								Entity ent = (Entity)trx.GetObject(objId, OpenMode.ForRead);
								if (ent.GetType().Name.ToUpper().Equals("SUBASSEMBLY"))
								{
									Subassembly sa = ent as Subassembly;
									Subassemblies.Add(sa.Name);
								}
							}
							// Second pass: erases every assembly whose name differs from the
							// target and records the bounding box of the match; if several match,
							// the last one's extents are kept.
							Extents3d ext3d = new Extents3d();
							bool isAssembly = false;
							foreach (ObjectId objId in btr)
							{
								Entity ent = (Entity)trx.GetObject(objId, OpenMode.ForWrite);
								if (ent.GetType().Name.ToUpper().Equals("ASSEMBLY"))
								{
									Assembly asm = ent as Assembly;
									if (!xmlAssemblyName.Equals(asm.Name))
									{
										ent.Erase();
										ent.Dispose();
									}
									else
									{
										isAssembly = true;
										ext3d = asm.GeometricExtents;
									}
								}
							}
							// Without a matching assembly the erasures are committed but no DWG is
							// saved and no settings are written; the element is closed so the XML
							// stays balanced.
							if (isAssembly == false)
							{
								trx.Commit();
								xmlWrt.WriteEndElement();
								continue;
							}
							// Third pass: keeps a subassembly only if the centre of its extents
							// lies inside the assembly's box, e.g. box X 0–10, Y 0–5 and a
							// subassembly spanning X 8–14 has centre X 11 and is erased; all other
							// non-assembly entities are erased, with errors swallowed.
							foreach (ObjectId objId in btr)
							{
								Entity ent = (Entity)trx.GetObject(objId, OpenMode.ForWrite);
								if (!ent.GetType().Name.ToUpper().Equals("ASSEMBLY"))
								{
									if (ent.GetType().Name.ToUpper().Equals("SUBASSEMBLY"))
									{
										Subassembly ba = ent as Subassembly;
										Extents3d ext32 = ba.GeometricExtents;
										double xCopy = (ext32.MinPoint.X + ext32.MaxPoint.X) / 2;
										double yCopy = (ext32.MinPoint.Y + ext32.MaxPoint.Y) / 2;
										if (xCopy <= ext3d.MaxPoint.X && xCopy >= ext3d.MinPoint.X && yCopy <= ext3d.MaxPoint.Y && yCopy >= ext3d.MinPoint.Y)
										{
										}
										else
										{
											ent.Erase();
											ent.Dispose();
										}
									}
									else
									{
										try
										{
											ent.Erase();
											ent.Dispose();
										}
										catch
										{
										}

									}
								}
							}
							trx.Commit();
						}
						// Saved after the commit so the erasures are part of the written file.
						db.SaveAs(assemblyPathName, DwgVersion.Current);
					}
					// Two setting children follow, each with a name attribute and a value element;
					// the final WriteEndElement closes this assembly's Insel_* element.
					xmlWrt.WriteStartElement("setting");
					xmlWrt.WriteAttributeString("name", "AssemblyName");
					xmlWrt.WriteStartElement("value");
					xmlWrt.WriteString(xmlAssemblyName);
					xmlWrt.WriteEndElement();
					xmlWrt.WriteEndElement();
					xmlWrt.WriteStartElement("setting");
					xmlWrt.WriteAttributeString("name", "AssemblyPath");
					xmlWrt.WriteStartElement("value");
					xmlWrt.WriteString(assemblyPathName);
					xmlWrt.WriteEndElement();
					xmlWrt.WriteEndElement();
					xmlWrt.WriteEndElement();
				}
				// Closes Mittelinseln and then AssemblySet before the document ends.
				xmlWrt.WriteEndElement();
				xmlWrt.WriteEndElement();
				xmlWrt.WriteEndDocument();
				xmlWrt.Close();
				// Removes the scratch copy once all assemblies are processed.
				if (File.Exists(tempfile))
				{
					File.Delete(tempfile);
				}
				// Restores the normal cursor after the wait cursor set before the export.
				WinForm.Cursor.Current = WinForm.Cursors.Default;
			}
		}
	}
}
