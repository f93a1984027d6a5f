/*
 * Loads a table of speed categories and intersection sight distances from a comma-separated file.
 * The constructor tries the path saved in user settings, then the default file in the resource
 * directory, then a copied default, and stops at the first one that reads. Header lines are kept
 * verbatim so WriteFile can write them back ahead of the rows. Each successful read or write
 * stores its path in user settings.
 */
using SightDistances.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SightDistances.Model
{
	public class IntersectionSDModel : INotifyPropertyChanged
	{
		private static readonly char[] _comma = new char[] { ',' };
		/// <summary>
		/// Any line containing one of these substrings counts as header text rather than data.
		/// </summary>
		private static readonly IEnumerable<string> _headerTexts = new string[] { "date,", "Column,", "Unit," };
		private string _header;
		private ObservableCollection<IntersectionSDRow> _intersectionSDRows;
		public ObservableCollection<IntersectionSDRow> IntersectionSDRows
		{
			get => _intersectionSDRows;
			set
			{
				_intersectionSDRows = value;
				NotifyPropertyChanged(nameof(IntersectionSDRows));
			}
		}
		public string FileName
		{
			get => _fileName;
			set
			{
				_fileName = value;
				NotifyPropertyChanged(nameof(FileName));
			}
		}
		/// <summary>
		/// ReadFromFile rejects this placeholder text as a path.
		/// </summary>
		private string _fileName = Resources.TxtNoFileSelected;
		public IntersectionSDModel()
		{
			var fileNameUser = Properties.User.Default.FileNameIntersectionSD;
			if (ReadFromFile(fileNameUser))
			{
				return;
			}

			var fileNameInitial = Extensions.AddResourceDirectory(Properties.Settings.Default.FileNameIntersectionSD);
			if (ReadFromFile(fileNameInitial))
			{
				return;
			}

			var fileNameCopied = Extensions.CopyDefaultResources(Properties.Settings.Default.FileNameIntersectionSD);
			ReadFromFile(fileNameCopied);
		}
		/// <summary>
		/// Returns NaN both for an empty table and for an unknown category.
		/// </summary>
		public double GetIntersectionSightDistance(string category)
		{
			if (IntersectionSDRows.Count == 0)
			{
				return double.NaN;
			}

			var intersectionSDRow = IntersectionSDRows.FirstOrDefault(r => r.Category == category);
			if (intersectionSDRow != null)
			{
				return intersectionSDRow.IntersectionSD;
			}

			return double.NaN;
		}
		public event PropertyChangedEventHandler? PropertyChanged;
		private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public bool ReadFromFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}
			if (fileName.Equals(Resources.TxtNoFileSelected))
			{
				return false;
			}

			var fileInfo = new FileInfo(fileName);
			if (!fileInfo.Exists)
			{
				return false;
			}

			var intersectionSDRows = new ObservableCollection<IntersectionSDRow>();
			using (var reader = new StreamReader(fileInfo.FullName))
			{
				// The header is reset even if the file later proves to have no data rows.
				_header = string.Empty;
				string csvLine;
				while ((csvLine = reader.ReadLine()) != null)
				{
					if (_headerTexts.Any(h => csvLine.Contains(h)))
					{
						_header += csvLine + "\n";
						continue;
					}

					var row = csvLine.Split(_comma);
					// Only lines with exactly two fields become rows, and a value that fails to
					// parse becomes 0; "80,110" gives category "80" and 110.
					if (row.Length == 2)
					{
						var category = row[0];
						double.TryParse(row[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var intersectionSD);
						var intersection = new IntersectionSDRow(category, intersectionSD);
						intersectionSDRows.Add(intersection);
					}
				}
				// Without data rows, the previous rows and file name are kept and false is
				// returned.
				if (intersectionSDRows.Any())
				{
					FileName = fileInfo.FullName;
					IntersectionSDRows = intersectionSDRows;

					Properties.User.Default.FileNameIntersectionSD = FileName;
					Properties.User.Default.Save();

					return true;
				}

			}
			return false;
		}
		/// <summary>
		/// Only the displayed name is restored; the rows already loaded stay as they are.
		/// </summary>
		public void ResetFile()
		{
			FileName = Properties.User.Default.FileNameIntersectionSD;
		}
		public bool WriteFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			// FileName changes before writing, so it shows the new path even when the write fails
			// and false is returned.
			FileName = fileName;
			try
			{
				using (var writer = new StreamWriter(FileName))
				{
					writer.WriteLine(_header);
					foreach (var intersectionSDRow in IntersectionSDRows)
					{
						writer.WriteLine(intersectionSDRow.ToString());
					}
				}

				Properties.User.Default.FileNameIntersectionSD = fileName;
				Properties.User.Default.Save();

				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
