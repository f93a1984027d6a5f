/*
 * Two WPF dialogs edit road-sign data held in a shared RoadSignFile that is also each dialog's
 * DataContext. EditFileData reads a comma-separated text file into ListStringData, keeps a
 * separate copy for undo, and rewrites the file on save using the column layout chosen by Typ.
 * EditPictogramFile hands loading, saving and restoring to RoadSignFile methods, lets the user
 * toggle sign sizes, and stores directory and country settings on OK. Both add a static Stop
 * command binding that closes the dialog with a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;

namespace RoadSign
{
    /// <summary>
    /// EditFileData.xaml 的交互逻辑
    /// </summary>
    public partial class EditFileData : AddinBaseDialog, IComponentConnector
	{
		/// <summary>
		/// Same object as DataContext, so changes to its lists show up in the bound views.
		/// </summary>
		private RoadSignFile TrafficSignFile;

		private string Fullname;

		private string Dateiname;

		/// <summary>
		/// Rows as read from the file; btnchange_back restores ListStringData from these. At load
		/// time they are separate instances from the displayed rows.
		/// </summary>
		private List<Zusatzdaten> copydata;

		/// <summary>
		/// Splits data lines into columns.
		/// </summary>
		private char[] cSplit = new char[1] { ',' };

		/// <summary>
		/// Splits only the header (first) line.
		/// </summary>
		private char[] dSplit = new char[1] { ':' };

		/// <summary>
		/// Selects the row layout: 1 is name plus one value, 6 is six columns, 8 is up to eight
		/// columns, and any other value is name only.
		/// </summary>
		private int Typ;

		/// <summary>
		/// Static and shared by all instances; the sender is cast to EditFileData, and setting
		/// DialogResult to false closes the dialog.
		/// </summary>
		public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, delegate(object sender, ExecutedRoutedEventArgs _)
		{
			((EditFileData)sender).DialogResult = false;
		});

		public RoadSignFile GetDialogData => (RoadSignFile)base.DataContext;

		public EditFileData(RoadSignFile dataContext, string datei, string datei2 = "", int typ = 0)
			: base(RoadSign.Instance)
		{
			InitializeComponent();
			base.Loaded += delegate(object a, RoutedEventArgs b)
			{
				Window.GetWindow(this);
			};
			base.DataContext = dataContext;
			TrafficSignFile = GetDialogData;
			base.CommandBindings.Add(CancelBinding);
			Dateiname = datei;
			Typ = typ;
			// If datei is missing, datei2 is used instead, without checking it. Example: with
			// a.txt missing and datei2 "b.txt", RoadSignDirectory plus separator plus b.txt is
			// read. If neither file exists, the StreamReader in CreateData throws.
			Fullname = $"{TrafficSignFile.RoadSignDirectory}{Path.DirectorySeparatorChar}{Dateiname}";
			if (!File.Exists(Fullname))
			{
				Fullname = $"{TrafficSignFile.RoadSignDirectory}{Path.DirectorySeparatorChar}{datei2}";
				Dateiname = datei2;
			}
			copydata = new List<Zusatzdaten>();
			CreateData();
		}

		private void CreateData()
		{
			// Clears both lists and hides every column set, then shows exactly one set based on
			// Typ, so reloading never mixes layouts.
			copydata.Clear();
			TrafficSignFile.ListStringData.Clear();
			TrafficSignFile.VisibleWert1 = "Collapsed";
			TrafficSignFile.VisibleWert6 = "Collapsed";
			TrafficSignFile.VisibleWert8 = "Collapsed";
			TrafficSignFile.VisibleName = "Collapsed";
			switch (Typ)
			{
			case 1:
				TrafficSignFile.VisibleWert1 = "Visible";
				break;
			case 6:
				TrafficSignFile.VisibleWert6 = "Visible";
				break;
			case 8:
				TrafficSignFile.VisibleWert8 = "Visible";
				break;
			default:
				TrafficSignFile.VisibleName = "Visible";
				break;
			}
			using (StreamReader streamReader = new StreamReader(Fullname, Encoding.UTF8))
			{
				// The first line is a header. Only the text between the first and second colon is
				// kept: "X:Title:More" gives "Title". With no colon or an empty file, the
				// exception is swallowed and header1 stays "".
				string text = streamReader.ReadLine();
				TrafficSignFile.header1 = "";
				try
				{
					string[] array = text!.Split(dSplit);
					TrafficSignFile.header1 = array[1];
				}
				catch
				{
				}
				while (streamReader.Peek() >= 0)
				{
					text = streamReader.ReadLine();
					string[] array = text!.Split(cSplit);
					try
					{
						// Skips blank lines and lines whose first column is empty, such as ",abc".
						if (array == null || array[0].Length <= 0)
						{
							continue;
						}
						switch (Typ)
						{
						case 1:
							// Extra columns beyond the second are dropped.
							if (array.Length < 2)
							{
								break;
							}
							copydata.Add(new Zusatzdaten(array[0], array[1]));
							TrafficSignFile.ListStringData.Add(new Zusatzdaten(array[0], array[1]));
							break;
						case 6:
							if (array.Length < 6)
							{
								break;
							}
							copydata.Add(new Zusatzdaten(array[0], array[1], array[2], array[3], array[4], array[5]));
							TrafficSignFile.ListStringData.Add(new Zusatzdaten(array[0], array[1], array[2], array[3], array[4], array[5]));
							break;
						case 8:
							if (array.Length < 1)
							{
								break;
							}
							// Lines containing "##" become name-only rows with empty values,
							// whatever columns follow.
							if (array[0].Contains("##"))
							{
								copydata.Add(new Zusatzdaten(array[0], "", "", "", "", "", "", ""));
								TrafficSignFile.ListStringData.Add(new Zusatzdaten(array[0], "", "", "", "", "", "", ""));
								break;
							}
							string text2 = "";
							string wert = "";
							// Columns 6 and 7 are optional. With seven columns, text2 is set and
							// wert stays "". Fewer than six columns makes the constructor call
							// below throw, and the line is dropped.
							try
							{
								text2 = array[6];
								wert = array[7];
							}
							catch
							{
							}
							copydata.Add(new Zusatzdaten(array[0], array[1], array[2], array[3], array[4], array[5], text2, wert));
							TrafficSignFile.ListStringData.Add(new Zusatzdaten(array[0], array[1], array[2], array[3], array[4], array[5], text2, wert));
							break;
						default:
							if (array.Length < 1)
							{
								break;
							}
							copydata.Add(new Zusatzdaten(array[0]));
							TrafficSignFile.ListStringData.Add(new Zusatzdaten(array[0]));
							break;
						}
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Only closes the dialog; the file is written by btnchange_save alone.
		/// </summary>
		public override void OnOk(object sender, ExecutedRoutedEventArgs e)
		{
			base.OnOk(sender, e);
		}

		public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
		{
			base.OnCancel(sender, e);
		}

		/// <summary>
		/// Rewrites Fullname from scratch: the delete makes the append-mode writer start an empty
		/// file. A value that contains a comma becomes extra columns on the next load.
		/// </summary>
		public void btnchange_save(object sender, RoutedEventArgs e)
		{
			if (File.Exists(Fullname))
			{
				File.Delete(Fullname);
			}
			bool flag = false;
			using (StreamWriter streamWriter = new StreamWriter(Fullname, append: true, Encoding.UTF8))
			{
				// Today's date in the current culture's long format, then a colon and header1,
				// which CreateData reads back as the second colon field.
				streamWriter.WriteLine(DateTime.Today.ToString("D") + ":" + TrafficSignFile.header1);
				foreach (Zusatzdaten listStringDatum in TrafficSignFile.ListStringData)
				{
					if (Typ == 1)
					{
						flag = true;
						streamWriter.WriteLine(listStringDatum.Name + "," + listStringDatum.Wert1);
						// For Typ 1 the value names another file in RoadSignDirectory. If that
						// file is missing, it is created with a header line that ends in the row's
						// name.
						string text = $"{TrafficSignFile.RoadSignDirectory}{Path.DirectorySeparatorChar}{listStringDatum.Wert1}";
						if (!string.IsNullOrEmpty(listStringDatum.Wert1) && !File.Exists(text))
						{
							using StreamWriter streamWriter2 = new StreamWriter(text, append: true, Encoding.UTF8);
							streamWriter2.WriteLine(DateTime.Today.ToString("D") + ":" + listStringDatum.Name);
						}
					}
					else if (Typ == 6)
					{
						streamWriter.WriteLine(listStringDatum.Name + "," + listStringDatum.Wert1 + "," + listStringDatum.Wert2 + "," + listStringDatum.Wert3 + "," + listStringDatum.Wert4 + "," + listStringDatum.Wert5);
					}
					else if (Typ == 8)
					{
						streamWriter.WriteLine(listStringDatum.Name + "," + listStringDatum.Wert1 + "," + listStringDatum.Wert2 + "," + listStringDatum.Wert3 + "," + listStringDatum.Wert4 + "," + listStringDatum.Wert5 + "," + listStringDatum.Wert6 + "," + listStringDatum.Wert7);
					}
					else
					{
						streamWriter.WriteLine(listStringDatum.Name);
					}
				}
			}
			// True only for Typ 1 with at least one row; then the RoadSignFile's additional-file
			// list is refreshed.
			if (flag)
			{
				TrafficSignFile.GetZusatzdateien(TrafficSignFile.ListZusatzdateien, TrafficSignFile.Zusatzdateien);
			}
		}

		/// <summary>
		/// Reverts the in-memory list to the loaded rows; the file on disk is not touched.
		/// </summary>
		public void btnchange_back(object sender, RoutedEventArgs e)
		{
			TrafficSignFile.ListStringData.Clear();
			foreach (Zusatzdaten item in copydata)
			{
				TrafficSignFile.ListStringData.Add(item);
			}
		}

		public void btnchange_new(object sender, RoutedEventArgs e)
		{
			// A row left with an empty name is written as "" (or "," for Typ 1) and is skipped on
			// the next load.
			TrafficSignFile.ListStringData.Add(new Zusatzdaten(""));
		}

		public void btnchange_delete(object sender, RoutedEventArgs e)
		{
			Zusatzdaten element;
			// Takes the first of listView1, listView2, listView6 and listView8 that has a
			// selection; only that view's items are removed.
			ListView listView = listView1;
			if (listView.SelectedItems.Count <= 0)
			{
				listView = listView2;
			}
			if (listView.SelectedItems.Count <= 0)
			{
				listView = listView6;
			}
			if (listView.SelectedItems.Count <= 0)
			{
				listView = listView8;
			}
			try
			{
				if (listView.SelectedItems.Count <= 0)
				{
					return;
				}
				// For each selected item, only the first row that Equals it is removed; any
				// exception ends the loop silently.
				for (int num = listView.SelectedItems.Count - 1; num >= 0; num--)
				{
					element = (Zusatzdaten)listView.SelectedItems[num];
					for (int i = 0; i < TrafficSignFile.ListStringData.Count; i++)
					{
						Zusatzdaten zusatzdaten = TrafficSignFile.ListStringData[i];
						if (zusatzdaten.Equals(element))
						{
							TrafficSignFile.ListStringData.Remove(zusatzdaten);
							break;
						}
					}
				}
			}
			catch
			{
			}
		}
	}
	/// <summary>
	/// EditPictogramFile.xaml 的交互逻辑
	/// </summary>
	public partial class EditPictogramFile : AddinBaseDialog, IComponentConnector, IStyleConnector
    {
		private RoadSignFile TrafficSignFile;

		private char[] cSplit = new char[1] { ',' };

		public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, delegate(object sender, ExecutedRoutedEventArgs _)
		{
			((EditPictogramFile)sender).DialogResult = false;
		});

		public RoadSignFile GetDialogData => (RoadSignFile)base.DataContext;

		/// <summary>
		/// CopyFile, AllKategoriesFile and SetKategories run once, in this order, on the shared
		/// data context when the dialog opens.
		/// </summary>
		public EditPictogramFile(RoadSignFile dataContext)
			: base(RoadSign.Instance)
		{
			InitializeComponent();
			base.Loaded += delegate(object a, RoutedEventArgs b)
			{
				Window.GetWindow(this);
			};
			base.DataContext = dataContext;
			TrafficSignFile = GetDialogData;
			base.CommandBindings.Add(CancelBinding);
			TrafficSignFile.CopyFile();
			TrafficSignFile.AllKategoriesFile();
			TrafficSignFile.SetKategories();
		}

		/// <summary>
		/// Settings are saved only on OK; Cancel leaves them unchanged.
		/// </summary>
		public override void OnOk(object sender, ExecutedRoutedEventArgs e)
		{
			global::RoadSign.Properties.Settings.Default.RoadSignDirectory = TrafficSignFile.RoadSignDirectory;
			global::RoadSign.Properties.Settings.Default.Resourcenverzeichnis = TrafficSignFile.ResourcenDirectory;
			global::RoadSign.Properties.Settings.Default.Country = TrafficSignFile.Country;
			global::RoadSign.Properties.Settings.Default.CountryPart = TrafficSignFile.CountryPart;
			global::RoadSign.Properties.Settings.Default.Save();
			base.OnOk(sender, e);
		}

		public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
		{
			base.OnCancel(sender, e);
		}

		/// <summary>
		/// Deletes RoadSigndatei before Write. When AlleDWG is false, SetActDWGToAllKategories runs
		/// first, and the category lists are refreshed after writing.
		/// </summary>
		public void btnchange_save(object sender, RoutedEventArgs e)
		{
			if (File.Exists(TrafficSignFile.RoadSigndatei))
			{
				File.Delete(TrafficSignFile.RoadSigndatei);
			}
			if (!TrafficSignFile.AlleDWG)
			{
				TrafficSignFile.SetActDWGToAllKategories();
			}
			TrafficSignFile.Write();
			TrafficSignFile.SetNew();
			TrafficSignFile.SetKategories();
		}

		public void btnchange_back(object sender, RoutedEventArgs e)
		{
			TrafficSignFile.BackFile();
		}

		/// <summary>
		/// When AlleDWG is set, AllKategories is rebuilt to hold the same RoadSignData objects as
		/// ListRoadSignData.
		/// </summary>
		public void btnchange_new(object sender, RoutedEventArgs e)
		{
			TrafficSignFile.CreateDataFromDWG();
			if (TrafficSignFile.AlleDWG)
			{
				TrafficSignFile.AllKategories.Clear();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					TrafficSignFile.AllKategories.Add(TrafficSignFile.ListRoadSignData[i]);
				}
			}
		}

		/// <summary>
		/// The checkbox ToolTip carries the sign's Nummer; only the first match is toggled. A
		/// missing ToolTip throws, and the exception is swallowed. The handlers for sizes 1, 2, 4
		/// and 5 work the same way.
		/// </summary>
		public void btn_Groessen1_click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = ((CheckBox)sender).ToolTip!.ToString();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					RoadSignData roadSignData = TrafficSignFile.ListRoadSignData[i];
					if (text.Equals(roadSignData.Nummer))
					{
						roadSignData.SetVisibility();
						break;
					}
				}
			}
			catch
			{
			}
		}

		public void btn_Groessen2_click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = ((CheckBox)sender).ToolTip!.ToString();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					RoadSignData roadSignData = TrafficSignFile.ListRoadSignData[i];
					if (text.Equals(roadSignData.Nummer))
					{
						roadSignData.SetVisibility();
						break;
					}
				}
			}
			catch
			{
			}
		}

		public void btn_Groessen3_click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = ((CheckBox)sender).ToolTip!.ToString();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					RoadSignData roadSignData = TrafficSignFile.ListRoadSignData[i];
					if (!text.Equals(roadSignData.Nummer))
					{
						continue;
					}
					// When size 3 is set, it is derived from a smaller size at a factor of 1.4 per
					// step. Size 1 at 600 gives 600 × 1.96 = 1176; size 2 is checked second and
					// wins when both are set, so 840 gives 840 × 1.4 = 1176.
					if (roadSignData.Groesse3 == 1)
					{
						if (roadSignData.Groesse1 == 1)
						{
							roadSignData.Groesse3X = roadSignData.Groesse1X * 1.4 * 1.4;
							roadSignData.Groesse3Y = roadSignData.Groesse1Y * 1.4 * 1.4;
						}
						if (roadSignData.Groesse2 == 1)
						{
							roadSignData.Groesse3X = roadSignData.Groesse2X * 1.4;
							roadSignData.Groesse3Y = roadSignData.Groesse2Y * 1.4;
						}
					}
					roadSignData.SetVisibility();
					break;
				}
			}
			catch
			{
			}
		}

		public void btn_Groessen4_click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = ((CheckBox)sender).ToolTip!.ToString();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					RoadSignData roadSignData = TrafficSignFile.ListRoadSignData[i];
					if (text.Equals(roadSignData.Nummer))
					{
						roadSignData.SetVisibility();
						break;
					}
				}
			}
			catch
			{
			}
		}

		public void btn_Groessen5_click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = ((CheckBox)sender).ToolTip!.ToString();
				for (int i = 0; i < TrafficSignFile.ListRoadSignData.Count; i++)
				{
					RoadSignData roadSignData = TrafficSignFile.ListRoadSignData[i];
					if (text.Equals(roadSignData.Nummer))
					{
						roadSignData.SetVisibility();
						break;
					}
				}
			}
			catch
			{
			}
		}

        public void btnchange_delete(object sender, RoutedEventArgs e)
        {
            try
            {
                // For each selected sign, the last entry with the same Nummer is removed from
                // ListRoadSignData and from AllKategories (if present), one entry per list; errors
                // are swallowed.
                for (var i = listView1.SelectedItems.Count - 1; i >= 0; i--)
                {
                    var data = (RoadSignData)listView1.SelectedItems[i]!;
                    for (var j = TrafficSignFile.ListRoadSignData.Count - 1; j >= 0; j--)
                    {
                        var rsd = TrafficSignFile.ListRoadSignData[j];
                        if (rsd.Nummer.Equals(data.Nummer))
                        {
                            TrafficSignFile.ListRoadSignData.Remove(rsd);
                            break;
                        }
                    }

                    if (TrafficSignFile.AllKategories == null) continue;

                    for (var j = TrafficSignFile.AllKategories.Count - 1; j >= 0; j--)
                    {
                        var rsd = TrafficSignFile.AllKategories[j];
                        if (rsd.Nummer.Equals(data.Nummer))
                        {
                            TrafficSignFile.AllKategories.Remove(rsd);
                            break;
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
	}
}
