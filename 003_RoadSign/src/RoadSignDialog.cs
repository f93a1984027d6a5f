/*
 * A WPF dialog for an AutoCAD add-in that edits a list of stacked road-sign entries and places
 * them as blocks. The dialog binds to one working DialogData_RoadSign. CreateRoadSign holds the
 * list of entries (DialogListRoadSigns) and the index of the active one (ActRoadSignDataNumber).
 * Button handlers copy values between the working entry and the list entries, or prompt in the
 * drawing editor for points, angles and blocks. OnOk then builds the sign through CreateSign.
 * During bulk copies the IsAdd and IsGetVKZ flags are raised; handlers that test IsAdd return
 * early and the image handler switches branch on IsGetVKZ, so intermediate changes are not written
 * back into the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using RoadSign.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
namespace RoadSign
{
	public partial class RoadSignDialog : AddinBaseDialog
	{
		/// <summary>
		/// Shared static binding for ApplicationCommands.Stop that sets DialogResult to false on
		/// the dialog that received the command. The constructor adds it to each instance's
		/// CommandBindings.
		/// </summary>
		public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, delegate(object sender, ExecutedRoutedEventArgs _)
		{
			((RoadSignDialog)sender).DialogResult = false;
		});

		/// <summary>
		/// Divisor for the dimensions parsed from BefestigungMasse in btnChange_Befestigung_Q. It
		/// is 1000 by default and 12 when the drawing's Insunits is Feet, so an entry of 60 becomes
		/// 0.06 or 5 respectively.
		/// </summary>
		private double dChangeToUnit = 1000.0;

		public DialogData_RoadSign dialogdata_roadsign;

		public CreateRoadSign CreateRoadSign;

		/// <summary>
		/// True only while btnchange_VKZ is running; the category and image handlers then leave the
		/// last list entry's attributes alone.
		/// </summary>
		public bool IsSearchdata;

		private Window window;

		/// <summary>
		/// The first argument becomes both the DataContext and the working entry, and the second
		/// supplies the entry list and sign creation. The unit divisor is chosen from the working
		/// database before the XAML is loaded.
		/// </summary>
		public RoadSignDialog(DialogData_RoadSign dataContext1, CreateRoadSign dataContext2)
			: base((AutoCADAddin)RoadSign.Instance)
		{
			string country = AutoCAD.Extensions.Civil.ApplicationServices.ApplicationExtensions.Country.ToString();
			RoadSign roadSign = new RoadSign();
			dChangeToUnit = 1000.0;
			if (HostApplicationServices.WorkingDatabase.Insunits == UnitsValue.Feet)
			{
				dChangeToUnit = 12.0;
			}
			DataContext = dataContext1;
			dialogdata_roadsign = dataContext1;
			CreateRoadSign = dataContext2;
			InitializeComponent();
			Loaded += new RoutedEventHandler(BindWindowMinimumSize);
			CommandBindings.Add(CancelBinding);
		}

		/// <summary>
		/// Saves the working state and then hands over to the base class's OK handling, ignoring
		/// any exception it throws. Unlike the override OnOk, it creates no sign.
		/// </summary>
		public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
		{
			dialogdata_roadsign.SaveProp();
			try
			{
				base.OnOk(sender, e);
			}
			catch
			{
			}
		}

		/// <summary>
		/// OK is always executable; OnOk does its own check and shows a message instead of
		/// disabling the button.
		/// </summary>
		public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		/// <summary>
		/// Creation is refused when the sign is positioned along an axis but no secondary alignment
		/// is set. Otherwise a new block ident is taken, every list entry is marked as not placed,
		/// and the sign is created and the view regenerated.
		/// </summary>
		public override void OnOk(object sender, ExecutedRoutedEventArgs e)
		{
			dialogdata_roadsign.SaveProp();
			if (dialogdata_roadsign.Positionierung.Equals(CreateRoadSign.RoadSignFile.Selection_Achse) && dialogdata_roadsign.SecondaryAlignment.Equals(AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment>.Null))
			{
				MessageBox.Show("Erzeugung nicht möglich. Bitte Position festlegen!");
				return;
			}
			// A fresh ident is taken before CreateSign, so OK adds a new sign block;
			// btnchange_createVKZ reuses the current ident instead.
			CreateRoadSign.NewRoadSignBlockIdent();
			if (CreateRoadSign != null && CreateRoadSign.DialogListRoadSigns != null)
			{
				foreach (DialogData_RoadSign dialogListRoadSign in dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns)
				{
					dialogListRoadSign.IsPlaced = false;
				}
			}
			CreateRoadSign.CreateSign();
			dialogdata_roadsign.Visible_VKZChange = false;
			Application.DocumentManager.MdiActiveDocument.Editor
				.Regen();
		}

		/// <summary>
		/// Replaces an existing sign in place: the block under the current RoadSignBlockIdent is
		/// deleted and recreated with the same ident from the current list.
		/// </summary>
		public void btnchange_createVKZ(object sender, RoutedEventArgs e)
		{
			Autocad_Functions.Delete_IDENT_Block(CreateRoadSign.RoadSignFile, CreateRoadSign.RoadSignBlockIdent, true, false, "");
			CreateRoadSign.CreateSign();
			Application.DocumentManager.MdiActiveDocument.Editor
				.Regen();
		}

		/// <summary>
		/// Flags the fixing height as entered by hand, except while a bulk copy (IsAdd) is setting
		/// the value.
		/// </summary>
		public void btnChange_Hoehe(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign != null && !CreateRoadSign.IsAdd)
			{
				dialogdata_roadsign.BefestigunghoeheManuell = true;
			}
		}

		public void btnChange_Filter(object sender, RoutedEventArgs e)
		{
			dialogdata_roadsign.GetFilterData();
		}

		public void btnDelete_Filter(object sender, RoutedEventArgs e)
		{
			// An empty or null filter is left as is; only a non-empty filter is cleared and the
			// filter data reloaded.
			if (dialogdata_roadsign.FilterSingleDWG != null && dialogdata_roadsign.FilterSingleDWG.Length > 0)
			{
				dialogdata_roadsign.FilterSingleDWG = "";
				dialogdata_roadsign.GetFilterData();
			}
		}

		/// <summary>
		/// Merges the working entry's attributes into the active list entry by name. Each matching
		/// name has its value overwritten, and names not found are appended. For example, working
		/// {A=1, B=2} against list {A=0} gives {A=1, B=2}.
		/// </summary>
		public void btnChange_Attribute(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign.IsAdd)
			{
				return;
			}
			DialogData_RoadSign dialogData_RoadSign = CreateRoadSign.DialogListRoadSigns[CreateRoadSign.ActRoadSignDataNumber];
			for (int i = 0; i < dialogdata_roadsign.RoadSignAttributs.Count; i++)
			{
				RoadSignAttribut roadSignAttribut = dialogdata_roadsign.RoadSignAttributs[i];
				string attributvalue = roadSignAttribut.Attributvalue;
				string attributname = roadSignAttribut.Attributname;
				bool flag = false;
				foreach (RoadSignAttribut item in dialogData_RoadSign.RoadSignAttributs)
				{
					if (item.Attributname.Equals(attributname))
					{
						item.Attributvalue = attributvalue;
						flag = true;
					}
				}
				if (!flag)
				{
					dialogData_RoadSign.RoadSignAttributs.Add(new RoadSignAttribut(attributname, attributvalue));
				}
			}
		}

		/// <summary>
		/// Parses BefestigungMasse, laid out as "L1xL2;LaengexLaenge2xLaenge3;Material", and
		/// selects the first ListBefestigungClass entry that matches it. Each parsed number is
		/// divided by dChangeToUnit. With the default divisor, "60x40;3000;M" gives l=0.06,
		/// l2=0.04, num=3.0, num2=num3=0 and text "M".
		/// </summary>
		public void btnChange_Befestigung_Q(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign.IsAdd || dialogdata_roadsign.BefestigungMasse == null)
			{
				return;
			}
			double l = 0.0;
			double l2 = 0.0;
			// These defaults remain when a part is missing or fails to parse. A missing length
			// part leaves num at 1.0, which then has to match Laenge 1.0.
			double num = 1.0;
			double num2 = 0.0;
			double num3 = 0.0;
			string[] array = dialogdata_roadsign.BefestigungMasse.Split(new[] { ';' }, StringSplitOptions.None);
			try
			{
				string[] array2 = array[0].Split(new[] { 'x' }, StringSplitOptions.None);
				if (array2 != null && array2.Length != 0)
				{
					l = Autocad_Functions.ToDouble(array2[0]) / dChangeToUnit;
				}
				// Reads the second cross-section value only when the cross-section part holds one.
				// If array2 has one element, l2 stays 0,
				// which makes it a wildcard in the match below.
				if (array2.Length > 1)
				{
					l2 = Autocad_Functions.ToDouble(array2[1]) / dChangeToUnit;
				}
			}
			catch
			{
			}
			try
			{
				// A string without a ';' throws here on array[1]; the catch keeps the default
				// lengths.
				string[] array3 = array[1].Split(new[] { 'x' }, StringSplitOptions.None);
				if (array3 != null && array3.Length != 0)
				{
					num = Autocad_Functions.ToDouble(array3[0]) / dChangeToUnit;
				}
				if (array3.Length > 1)
				{
					num2 = Autocad_Functions.ToDouble(array3[1]) / dChangeToUnit;
				}
				if (array3.Length > 2)
				{
					num3 = Autocad_Functions.ToDouble(array3[2]) / dChangeToUnit;
				}
			}
			catch
			{
			}
			// A missing material part leaves text empty, so only entries with an empty Material
			// can match.
			string text = "";
			try
			{
				text = array[2];
			}
			catch
			{
			}
			// A failed conversion of the current class's Typ leaves 0, which is then compared
			// against each entry's Typ.
			int num4 = 0;
			try
			{
				num4 = Convert.ToInt32(dialogdata_roadsign.BefestigungClass.Typ);
			}
			catch
			{
			}
			_ = dialogdata_roadsign.Befestigung;
			foreach (BefestigungClass listBefestigungClass in dialogdata_roadsign.ListBefestigungClass)
			{
				// An entry is skipped unless L1 and Laenge lie within 0.001 of the parsed values,
				// Material and Typ are equal, and L2, Laenge2 and Laenge3 match where their parsed
				// value is not near zero. A zero parsed value acts as a wildcard for that field.
				if (!(Math.Abs(listBefestigungClass.L1 - l) < 0.001) || (!(l2 < 0.001) && !(Math.Abs(listBefestigungClass.L2 - l2) < 0.001)) || !(Math.Abs(listBefestigungClass.Laenge - num) < 0.001) || (!(num2 < 0.001) && !(Math.Abs(listBefestigungClass.Laenge2 - num2) < 0.001)) || (!(num3 < 0.001) && !(Math.Abs(listBefestigungClass.Laenge3 - num3) < 0.001)) || !text.Equals(listBefestigungClass.Material) || num4 != listBefestigungClass.Typ)
				{
					continue;
				}
				dialogdata_roadsign.BefestigungClass = listBefestigungClass;
				dialogdata_roadsign.Befestigunghoehe = listBefestigungClass.Laenge;
				break;
			}
			// Recalculates the height even when no entry matched, in which case BefestigungClass
			// is unchanged.
			dialogdata_roadsign.SetHoehe(false);
		}

		/// <summary>
		/// After the fixing type changes, the dependent data is refreshed in order: class,
		/// accessories, height, crossbar direction. An exception stops the remaining steps without
		/// notice.
		/// </summary>
		public void btnChange_Befestigung(object sender, RoutedEventArgs e)
		{
			if (!CreateRoadSign.IsAdd)
			{
				dialogdata_roadsign.SetBefestigung();
				try
				{
					dialogdata_roadsign.GetBefestigungClass();
					dialogdata_roadsign.GetZubehoer();
					dialogdata_roadsign.SetHoehe(false);
					dialogdata_roadsign.GetRichtungRiegel();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Opens the sign-bridge editor modally on a SignBridge built from the working entry. Only
		/// a DialogResult of true applies its data and recalculates the height.
		/// </summary>
		public void btnchange_SignBridge(object sender, RoutedEventArgs e)
		{
			SignBridge sign_2 = new SignBridge(dialogdata_roadsign, true);
			EditSignBridge val = new EditSignBridge(sign_2);
			Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow((Window)val);
			if (val.DialogResult == true)
			{
				sign_2.SetNewData();
				dialogdata_roadsign.SetHoehe(false);
			}
		}

		/// <summary>
		/// Prompts for the positioning angle and stores it in the unit of CivilAngleTyp. The
		/// previous ANGBASE is restored after the try, so it is reset even when the prompt fails.
		/// </summary>
		public void btnChange_Positionierungswinkel(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign.IsAdd)
			{
				return;
			}
			double num = Convert.ToDouble(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ANGBASE"));
			// The zero direction is placed on the X axis, or on the Y axis (π/2) for Gon. With
			// UseAngleBase the returned angle is measured from that base.
			Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("ANGBASE", 0);
			if (CreateRoadSign.CivilAngleTyp == CreateRoadSign.AngleTyp.Gon)
			{
				Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("ANGBASE", 0.5 * Math.PI);
			}
			Editor val = Application.DocumentManager.MdiActiveDocument.Editor;
			try
			{
				PromptAngleOptions val2 = new PromptAngleOptions("\nWinkel festlegen: ");
				val2.UseAngleBase = true;
				PromptDoubleResult val3 = val.GetAngle(val2);
				if (PromptStatus.OK == val3.Status)
				{
					// The radian value is stored by default. For example, π/2 becomes 100 in Gon
					// (200·v/π) or 90 in Grad (180·v/π), each rounded to four places.
					dialogdata_roadsign.Positionierungswinkel = Math.Round(val3.Value, 4);
					if (CreateRoadSign.CivilAngleTyp == CreateRoadSign.AngleTyp.Gon)
					{
						dialogdata_roadsign.Positionierungswinkel = Math.Round(200.0 * val3.Value / Math.PI, 4);
					}
					if (CreateRoadSign.CivilAngleTyp == CreateRoadSign.AngleTyp.Grad)
					{
						dialogdata_roadsign.Positionierungswinkel = Math.Round(180.0 * val3.Value / Math.PI, 4);
					}
				}
			}
			catch
			{
			}
			Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("ANGBASE", num);
		}

		/// <summary>
		/// Sets the working entry's easting and northing from a picked point, rounded to four
		/// places, and looks up the terrain height. The same coordinates are then copied to every
		/// list entry, so all signs of the stack share one position.
		/// </summary>
		public void btnchange_Position(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign.IsAdd)
			{
				return;
			}
			Editor val = Application.DocumentManager.MdiActiveDocument.Editor;
			PromptPointResult val2;
			try
			{
				val2 = val.GetPoint(new PromptPointOptions("\nPosition festlegen: "));
				if (PromptStatus.OK != val2.Status)
				{
					return;
				}
				dialogdata_roadsign.Rechtswert = Math.Round(val2.Value.X, 4);
				dialogdata_roadsign.Hochwert = Math.Round(val2.Value.Y, 4);
				dialogdata_roadsign.SetDGMHeight();
				if (CreateRoadSign == null || CreateRoadSign.DialogListRoadSigns == null)
				{
					return;
				}
				foreach (DialogData_RoadSign dialogListRoadSign in CreateRoadSign.DialogListRoadSigns)
				{
					dialogListRoadSign.Hochwert = dialogdata_roadsign.Hochwert;
					dialogListRoadSign.Rechtswert = dialogdata_roadsign.Rechtswert;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Loads an existing sign block into the dialog. Picking repeats while GetVKZ returns null
		/// for the chosen block. It stops on a cancelled prompt, a construction-site block or a
		/// null id.
		/// </summary>
		public void btnchange_VKZ(object sender, RoutedEventArgs e)
		{
			if (CreateRoadSign.IsAdd)
			{
				return;
			}
			IsSearchdata = true;
			string text = null;
			CreateRoadSign.IsGetVKZ = true;
			Editor val = Application.DocumentManager.MdiActiveDocument.Editor;
			try
			{
				while (text == null)
				{
					// Snap and object snap are switched off only for the pick and restored right
					// after it, before the result is checked.
					object systemVariable = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);
					object systemVariable2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 0);
					string verkehrszeichentippen = Properties.Resources.Verkehrszeichentippen;
					PromptEntityOptions val2 = new PromptEntityOptions("\n" + verkehrszeichentippen);
					val2.SetRejectMessage("\n" + verkehrszeichentippen);
					val2.AddAllowedClass(typeof(BlockReference), true);
					PromptEntityResult entity = Application.DocumentManager.MdiActiveDocument.Editor
						.GetEntity(val2);
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", systemVariable2);
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", systemVariable);
					if (PromptStatus.OK != entity.Status)
					{
						break;
					}
					ObjectId objectId = entity.ObjectId;
					string text2 = RoadSignFile.IsConstructionSite(entity.ObjectId);
					if (text2 != null && text2.Length > 0)
					{
						MessageBox.Show("Baustellen sind keine Einzel-Verkehrszeichen!");
						break;
					}
					if (objectId == ObjectId.Null)
					{
						break;
					}
					// On success, IsAdd is held true while the list is cleared and rebuilt with
					// RoadSignFromBlock. The last list entry then serves as the source for the
					// working entry.
					text = dialogdata_roadsign.GetVKZ(objectId);
					if (text != null)
					{
						CreateRoadSign.IsAdd = true;
						CreateRoadSign.DialogListRoadSigns.Clear();
						dialogdata_roadsign.RoadSignFromBlock(text);
						CreateRoadSign.RoadSignBlockIdent = text;
						CreateRoadSign.ActRoadSignDataNumber = CreateRoadSign.DialogListRoadSigns.Count - 1;
						dialogdata_roadsign.CreateAllImageBlocks();
						foreach (DialogData_RoadSign dialogListRoadSign in CreateRoadSign.DialogListRoadSigns)
						{
							dialogListRoadSign.AllImageBlocks = dialogdata_roadsign.AllImageBlocks;
						}
						if (CreateRoadSign.DialogListRoadSigns.Count > 0)
						{
							DialogData_RoadSign dialogData_RoadSign = CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1];
							dialogdata_roadsign.RoadSignBlockMember = dialogData_RoadSign.RoadSignBlockMember;
							dialogdata_roadsign.RoadSignFileData = dialogData_RoadSign.RoadSignFileData;
							// Easting and northing are captured before NewPositionierung runs and
							// written back afterwards, so the coordinates read from the block are
							// the ones kept.
							double hochwert = dialogData_RoadSign.Hochwert;
							double rechtswert = dialogData_RoadSign.Rechtswert;
							dialogdata_roadsign.VisibilityRichtung = dialogData_RoadSign.VisibilityRichtung;
							dialogdata_roadsign.VisibilityAchse = dialogData_RoadSign.VisibilityAchse;
							dialogdata_roadsign.VisibilityFrei = dialogData_RoadSign.VisibilityFrei;
							dialogdata_roadsign.IsVisibleNoSign = dialogData_RoadSign.IsVisibleNoSign;
							dialogdata_roadsign.IsEditableWinkel = dialogData_RoadSign.IsEditableWinkel;
							dialogdata_roadsign.Layer = dialogData_RoadSign.Layer;
							dialogdata_roadsign.LayerAttribute = dialogData_RoadSign.LayerAttribute;
							dialogdata_roadsign.LayerBeschriftung = dialogData_RoadSign.LayerBeschriftung;
							dialogdata_roadsign.TextStyle = dialogData_RoadSign.TextStyle;
							dialogdata_roadsign.Beschriftung = dialogData_RoadSign.Beschriftung;
							dialogdata_roadsign.BeschriftungshoeheVKZ = dialogData_RoadSign.BeschriftungshoeheVKZ;
							dialogdata_roadsign.BeschriftungshoeheStatus = dialogData_RoadSign.BeschriftungshoeheStatus;
							dialogdata_roadsign.Befestigung = dialogData_RoadSign.Befestigung;
							dialogdata_roadsign.BefestigungClass = dialogData_RoadSign.BefestigungClass;
							dialogdata_roadsign.Befestigunghoehe = dialogData_RoadSign.Befestigunghoehe;
							dialogdata_roadsign.BefestigunghoeheManuell = dialogData_RoadSign.BefestigunghoeheManuell;
							dialogdata_roadsign.BefestigungMasse = dialogData_RoadSign.BefestigungMasse;
							dialogdata_roadsign.Pfostenanzahl = dialogData_RoadSign.Pfostenanzahl;
							dialogdata_roadsign.Zubehoer = dialogData_RoadSign.Zubehoer;
							dialogdata_roadsign.Positionierung = dialogData_RoadSign.Positionierung;
							dialogdata_roadsign.Winkel = dialogData_RoadSign.Winkel;
							dialogdata_roadsign.NewPositionierung();
							dialogdata_roadsign.Richtung = dialogData_RoadSign.Richtung;
							dialogdata_roadsign.ListRichtungRiegel = dialogData_RoadSign.ListRichtungRiegel;
							dialogdata_roadsign.RichtungRiegel = dialogData_RoadSign.RichtungRiegel;
							dialogdata_roadsign.Drehwinkel = dialogData_RoadSign.Drehwinkel;
							dialogdata_roadsign.DrehwinkelStatus = dialogData_RoadSign.DrehwinkelStatus;
							dialogdata_roadsign.Zeichenunterkante = dialogData_RoadSign.Zeichenunterkante;
							dialogdata_roadsign.HoeheAuswahl = dialogData_RoadSign.HoeheAuswahl;
							dialogdata_roadsign.HoeheGelaende = dialogData_RoadSign.HoeheGelaende;
							dialogdata_roadsign.Positionierungswinkel = dialogData_RoadSign.Positionierungswinkel;
							dialogdata_roadsign.PositionierungswinkelRadian = dialogData_RoadSign.PositionierungswinkelRadian;
							dialogdata_roadsign.HalteStation = dialogData_RoadSign.HalteStation;
							dialogdata_roadsign.SecondaryAlignment = dialogData_RoadSign.SecondaryAlignment;
							dialogdata_roadsign.AlignmentName = dialogData_RoadSign.AlignmentName;
							dialogdata_roadsign.AbstandAchseZeichen = dialogData_RoadSign.AbstandAchseZeichen;
							dialogdata_roadsign.OriginDrawPoint = dialogData_RoadSign.OriginDrawPoint;
							dialogdata_roadsign.Hochwert = hochwert;
							dialogdata_roadsign.Rechtswert = rechtswert;
							dialogdata_roadsign.Positionierung = dialogData_RoadSign.Positionierung;
							dialogdata_roadsign.HoeheAuswahl = dialogData_RoadSign.HoeheAuswahl;
							dialogdata_roadsign.Winkel = dialogData_RoadSign.Winkel;
							dialogdata_roadsign.NewPositionierung();
							dialogdata_roadsign.Kategorie = dialogData_RoadSign.Kategorie;
							// Sign length and size are captured before GetImagesPic replaces the
							// image and are reapplied afterwards. For size 5 they are also written
							// back onto the source entry.
							double schildlaenge = dialogData_RoadSign.Schildlaenge;
							int zeichenGroesse = dialogData_RoadSign.ZeichenGroesse;
							dialogdata_roadsign.ImageBlock = dialogdata_roadsign.GetImagesPic(dialogdata_roadsign.Kategorie, dialogdata_roadsign.Images, dialogData_RoadSign.ImageBlock.Block, true);
							if (zeichenGroesse == 5)
							{
								dialogData_RoadSign.ZeichenGroesse = zeichenGroesse;
								dialogData_RoadSign.Schildlaenge = schildlaenge;
							}
							dialogdata_roadsign.Skalierung = dialogData_RoadSign.Skalierung;
							dialogdata_roadsign.Zeichenskalierung = dialogData_RoadSign.Zeichenskalierung;
							dialogdata_roadsign.ZeichenGroesse = zeichenGroesse;
							dialogdata_roadsign.Schildlaenge = schildlaenge;
							// In metre drawings, the image's Groesse5X takes the source entry's
							// sign length.
							if (HostApplicationServices.WorkingDatabase.Insunits == UnitsValue.Meters)
							{
								dialogdata_roadsign.ImageBlock.RoadSignData.Groesse5X = dialogData_RoadSign.Schildlaenge;
							}
							// A new collection of copied attributes is built, so later edits to
							// the working entry do not change the list entry's attribute objects.
							dialogdata_roadsign.RoadSignAttributs = new System.Collections.ObjectModel.ObservableCollection<RoadSignAttribut>();
							foreach (RoadSignAttribut roadSignAttribut in dialogData_RoadSign.RoadSignAttributs)
							{
								RoadSignAttribut item = new RoadSignAttribut(roadSignAttribut.Attributname, roadSignAttribut.Attributvalue);
								dialogdata_roadsign.RoadSignAttributs.Add(item);
							}
							dialogdata_roadsign.IsPlaced = true;
							dialogdata_roadsign.Visible_VKZChange = true;
							// Shows the last entry, then marks every entry as placed.
							SetIndex(CreateRoadSign.DialogListRoadSigns.Count - 1);
							foreach (DialogData_RoadSign dialogListRoadSign2 in CreateRoadSign.DialogListRoadSigns)
							{
								dialogListRoadSign2.IsPlaced = true;
							}
						}
						CreateRoadSign.IsAdd = false;
						break;
					}
				}
			}
			catch (Autodesk.AutoCAD.Runtime.Exception ex)
			{
				Application.DocumentManager.MdiActiveDocument.Editor
					.WriteMessage("\nError during copy: " + ex.Message);
			}
			// Both flags are cleared after the loop, including when an AutoCAD runtime exception
			// was caught and written to the command line.
			CreateRoadSign.IsGetVKZ = false;
			IsSearchdata = false;
		}

		/// <summary>
		/// Sets the distance between the sign and the secondary alignment from a picked point. The
		/// closest point on the alignment is found with extension allowed, and the 2D distance is
		/// rounded to four places. The coordinates and terrain height are then updated from that
		/// distance. Failures, such as a missing alignment, are ignored.
		/// </summary>
		public void btnChange_PickPoint(object sender, RoutedEventArgs e)
		{
			try
			{
				_ = dialogdata_roadsign.SecondaryAlignment;
				if (CreateRoadSign.IsAdd)
				{
					return;
				}
				Editor val = Application.DocumentManager.MdiActiveDocument.Editor;
				PromptPointOptions val2 = new PromptPointOptions("");
				val2.Message = "\nAbstand zur Achse mittels PickPunkt festlegen: ";
				PromptPointResult point = val.GetPoint(val2);
				Point3d value = point.Value;
				if (point.Status == PromptStatus.OK)
				{
					Point3d location = point.Value;
					Transaction val3 = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
					try
					{
						try
						{
							Curve obj = val3.GetObject((ObjectId)dialogdata_roadsign.SecondaryAlignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
							Point3d closestPointTo = obj.GetClosestPointTo(location, true);
							double value2 = MathFunctions.Distance2D(location, closestPointTo);
							dialogdata_roadsign.AbstandAchseZeichen = (AutoCAD.Extensions.Civil.DatabaseServices.Distance)Math.Round(value2, 4);
							dialogdata_roadsign.SetRechtsHochwert();
							dialogdata_roadsign.SetDGMHeight();
						}
						catch
						{
						}
						val3.Commit();
					}
					finally
					{
						if (val3 != null)
						{
							((IDisposable)val3).Dispose();
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Applies a new category. Unless a block search is running, the last list entry's
		/// attributes are cleared. The image is then chosen anew from the category without a
		/// preselected block, and the sign data and image list are rebuilt.
		/// </summary>
		public void btnChange_Kategories(object sender, RoutedEventArgs e)
		{
			object selectedItem = (sender as ComboBox).SelectedItem;
			if (selectedItem != null)
			{
				try
				{
					dialogdata_roadsign.Kategorie = (string)selectedItem;
				}
				catch
				{
				}
			}
			if (!IsSearchdata)
			{
				dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns.Count - 1].RoadSignAttributs.Clear();
			}
			dialogdata_roadsign.ImageBlock = dialogdata_roadsign.GetImagesPic(dialogdata_roadsign.Kategorie, dialogdata_roadsign.Images, null, false);
			dialogdata_roadsign.GetActRoadSignData();
			dialogdata_roadsign.CreateAllImageBlocks();
		}

		/// <summary>
		/// Applies the chosen image. Outside a bulk copy (IsGetVKZ false), it is also stored in the
		/// active list entry and at the same index of AllImageBlocks, which SetIndex keeps parallel
		/// to the list, and the sign length is recalculated. During a copy, the image list is
		/// rebuilt instead.
		/// </summary>
		public void btnChange_Images(object sender, RoutedEventArgs e)
		{
			try
			{
				object selectedItem = (sender as ComboBox).SelectedItem;
				PicClass picClass = null;
				if (selectedItem != null)
				{
					try
					{
						picClass = (PicClass)selectedItem;
					}
					catch
					{
					}
				}
				if (picClass == null)
				{
					return;
				}
				if (!IsSearchdata)
				{
					dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns.Count - 1].RoadSignAttributs.Clear();
				}
				dialogdata_roadsign.ImageBlock = picClass;
				dialogdata_roadsign.GetActRoadSignData();
				if (!CreateRoadSign.IsGetVKZ)
				{
					dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[dialogdata_roadsign.CreateRoadSign.ActRoadSignDataNumber].ImageBlock = dialogdata_roadsign.ImageBlock;
					dialogdata_roadsign.AllImageBlocks[dialogdata_roadsign.CreateRoadSign.ActRoadSignDataNumber] = dialogdata_roadsign.ImageBlock;
					dialogdata_roadsign.SetSchildlaenge(dialogdata_roadsign.ZeichenGroesseString);
				}
				else
				{
					dialogdata_roadsign.CreateAllImageBlocks();
				}
				dialogdata_roadsign.SetHoehe(false);
				dialogdata_roadsign.SetZeichenunterkante();
			}
			catch
			{
			}
		}

		public void listView_Click(object sender, RoutedEventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected; that case is ignored.
			int selectedIndex = (sender as ListView).SelectedIndex;
			if (selectedIndex >= 0)
			{
				SetIndex(selectedIndex);
			}
		}

		/// <summary>
		/// Loads list entry index into the working entry. IsGetVKZ stays true throughout, and IsAdd
		/// is raised around CopyClear so that handlers fired by the changes do not write back into
		/// the list.
		/// </summary>
		public void SetIndex(int index)
		{
			CreateRoadSign.IsGetVKZ = true;
			try
			{
				CreateRoadSign.IsAdd = true;
				dialogdata_roadsign.CopyClear();
				CreateRoadSign.IsAdd = false;
				CreateRoadSign.ActRoadSignDataNumber = index;
				// The last entry's attributes are saved and put back after the copy and image
				// lookup, in case these cleared them, as the category and image handlers do when
				// IsSearchdata is false.
				List<RoadSignAttribut> list = new List<RoadSignAttribut>();
				if (CreateRoadSign.DialogListRoadSigns.Count > 0)
				{
					foreach (RoadSignAttribut roadSignAttribut in CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1].RoadSignAttributs)
					{
						list.Add(roadSignAttribut);
					}
				}
				dialogdata_roadsign.CopyRoadSign(CreateRoadSign.DialogListRoadSigns[index]);
				// The position is always taken from entry 0; btnchange_Position gives all entries
				// the same coordinates.
				dialogdata_roadsign.Rechtswert = CreateRoadSign.DialogListRoadSigns[0].Rechtswert;
				dialogdata_roadsign.Hochwert = CreateRoadSign.DialogListRoadSigns[0].Hochwert;
				dialogdata_roadsign.ImageBlock = dialogdata_roadsign.GetImagesPic(dialogdata_roadsign.Kategorie, dialogdata_roadsign.Images, dialogdata_roadsign.ImageBlock.Block, false);
				if (CreateRoadSign.DialogListRoadSigns.Count > 0 && list.Count > 0)
				{
					CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1].RoadSignAttributs.Clear();
					foreach (RoadSignAttribut item in list)
					{
						CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1].RoadSignAttributs.Add(item);
					}
				}
				// Attribute values of the selected entry overwrite the working attributes with the
				// same name; names not present in the working list are not added.
				foreach (RoadSignAttribut roadSignAttribut2 in CreateRoadSign.DialogListRoadSigns[index].RoadSignAttributs)
				{
					foreach (RoadSignAttribut roadSignAttribut3 in dialogdata_roadsign.RoadSignAttributs)
					{
						if (roadSignAttribut3.Attributname.Equals(roadSignAttribut2.Attributname))
						{
							roadSignAttribut3.Attributvalue = roadSignAttribut2.Attributvalue;
						}
					}
				}
				// Rebuilds AllImageBlocks with one image per list entry, in list order, so its
				// indexes match ActRoadSignDataNumber.
				dialogdata_roadsign.AllImageBlocks.Clear();
				foreach (DialogData_RoadSign dialogListRoadSign in CreateRoadSign.DialogListRoadSigns)
				{
					dialogdata_roadsign.AllImageBlocks.Add(dialogListRoadSign.ImageBlock);
				}
			}
			catch
			{
			}
			CreateRoadSign.IsGetVKZ = false;
		}

		/// <summary>
		/// Appends a copy of the working entry as a new last list entry and makes it active. The
		/// index is set to Count before the Add, so with 2 entries it becomes 2, the new entry's
		/// position. Entry 0 must exist, because it is passed to the constructor.
		/// </summary>
		public void btnchange_Add(object sender, RoutedEventArgs e)
		{
			CreateRoadSign.ActRoadSignDataNumber = CreateRoadSign.DialogListRoadSigns.Count;
			DialogData_RoadSign dialogData_RoadSign = new DialogData_RoadSign(CreateRoadSign, CreateRoadSign.RoadSignFile, false, CreateRoadSign.DialogListRoadSigns[0]);
			dialogData_RoadSign.CopyClear();
			dialogData_RoadSign.CopyRoadSign(dialogdata_roadsign);
			CreateRoadSign.DialogListRoadSigns.Add(dialogData_RoadSign);
			dialogData_RoadSign.SetHoehe(false);
			dialogdata_roadsign.CreateAllImageBlocks();
			dialogdata_roadsign.SetVisibilityRixhtung();
			dialogdata_roadsign.SetZeichenunterkante();
		}

		public void btnchange_Delete(object sender, RoutedEventArgs e)
		{
			// Nothing is deleted during a bulk copy, when only one entry is left, or when the
			// active index is outside the list.
			if (CreateRoadSign.IsAdd || dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns.Count <= 1 || CreateRoadSign.DialogListRoadSigns.Count <= 0 || CreateRoadSign.ActRoadSignDataNumber >= CreateRoadSign.DialogListRoadSigns.Count)
			{
				return;
			}
			CreateRoadSign.DialogListRoadSigns.RemoveAt(CreateRoadSign.ActRoadSignDataNumber);
			// When the removed entry was the last one, the active index moves back. For example,
			// with 3 entries and active 2, the list shrinks to 2 and the active index becomes 1.
			if (CreateRoadSign.ActRoadSignDataNumber == CreateRoadSign.DialogListRoadSigns.Count)
			{
				CreateRoadSign.ActRoadSignDataNumber--;
			}
			CreateRoadSign.IsAdd = true;
			dialogdata_roadsign.CopyClear();
			CreateRoadSign.IsAdd = false;
			dialogdata_roadsign.CopyRoadSign(CreateRoadSign.DialogListRoadSigns[CreateRoadSign.ActRoadSignDataNumber]);
			dialogdata_roadsign.ImageBlock = dialogdata_roadsign.GetImagesPic(dialogdata_roadsign.Kategorie, dialogdata_roadsign.Images, dialogdata_roadsign.ImageBlock.Block, false);
			// Attributes of the new active entry are appended to the working entry as copies after
			// CopyClear.
			foreach (RoadSignAttribut roadSignAttribut in CreateRoadSign.DialogListRoadSigns[CreateRoadSign.ActRoadSignDataNumber].RoadSignAttributs)
			{
				RoadSignAttribut item = new RoadSignAttribut(roadSignAttribut.Attributname, roadSignAttribut.Attributvalue);
				dialogdata_roadsign.RoadSignAttributs.Add(item);
			}
			dialogdata_roadsign.CreateAllImageBlocks();
			dialogdata_roadsign.SetVisibilityRixhtung();
			dialogdata_roadsign.SetZeichenunterkante();
		}

		/// <summary>
		/// Binds the host window's minimum height and width to this control's MinHeight and
		/// MinWidth. Because the binding has a value as its Source and no path, it holds the values
		/// as they were when the control was loaded.
		/// </summary>
		private void BindWindowMinimumSize(object sender, RoutedEventArgs e)
		{
			window = Window.GetWindow(this);
			window.SetBinding(FrameworkElement.MinHeightProperty, new Binding
			{
				Source = MinHeight
			});
			window.SetBinding(FrameworkElement.MinWidthProperty, new Binding
			{
				Source = MinWidth
			});
		}
	}
}
