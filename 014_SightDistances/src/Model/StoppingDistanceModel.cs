/*
 * Loads and saves the table of required stopping distances by category, speed and gradient, and
 * answers lookups from it. The constructor tries the path stored in user settings, then the
 * configured name passed through AddResourceDirectory, then the result of CopyDefaultResources. It
 * stops at the first of these that yields rows. A successful read or write stores the path in user
 * settings, so the next construction starts from that path.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using SightDistances.Properties;
using User = SightDistances.Properties.User;

namespace SightDistances.Model
{
    public class StoppingDistanceModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Recognised header lines from the last read, joined with line breaks; WriteFile puts them
        /// back at the top.
        /// </summary>
        private string _header;

        private ObservableCollection<StoppingDistanceRow> _rows;

        public ObservableCollection<StoppingDistanceRow> Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                NotifyPropertyChanged("Rows");
            }
        }

        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                NotifyPropertyChanged();
            }
        }

        private string _fileName = Resources.TxtNoFileSelected;

        private static readonly char[] _comma = {','};

        private static readonly IEnumerable<string> _headerTexts = new[] {"date,", "Column,", "Unit,"};

        #region Constructors

        public StoppingDistanceModel()
        {
            var fileNameUser = User.Default.FileNameStoppingDistance;
            if (this.ReadFromFile(fileNameUser))
            {
                return;
            }

            var fileNameSettings = Settings.Default.FileNameStoppingDistance.AddResourceDirectory();
            if (this.ReadFromFile(fileNameSettings))
            {
                return;
            }

            this.ReadFromFile(Settings.Default.FileNameStoppingDistance.CopyDefaultResources());
        }

        #endregion

        /// <summary>
        /// First throws when no row has the category.
        /// </summary>
        public double GetSpeed(string category)
        {
            return this.Rows.First(r => r.Category == category).Speed;
        }

        /// <summary>
        /// Searches rows of exactly this speed, sorted by gradient. For gradient ≤ 0 it takes the
        /// first row with a strictly larger gradient; above 0, the first row with an equal or
        /// larger one. With rows at −4, 0 and 4: −2 gives the 0 row, 0 and 3 give the 4 row, and 5
        /// gives NaN. An unknown speed also gives NaN.
        /// </summary>
        public double GetStoppingDistance(double speed, double gradient)
        {
            if (this.Rows.Count == 0)
            {
                return double.NaN;
            }

            var selection = this.Rows.Where(r => r.Speed == speed);
            if (selection == null)
            {
                return double.NaN;
            }

            selection = selection.OrderBy(r => r.Gradient);
            if (gradient <= 0)
            {
                return selection.FirstOrDefault(r => r.Gradient > gradient)?.StoppingDistance ?? double.NaN;
            }

            return selection.FirstOrDefault(r => r.Gradient >= gradient)?.StoppingDistance ?? double.NaN;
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

            var inputFile = new FileInfo(fileName);
            if (!inputFile.Exists)
            {
                return false;
            }

            var newRows = new ObservableCollection<StoppingDistanceRow>();
            using (var reader = new StreamReader(inputFile.FullName))
            {
                // The header is cleared before reading, so even a read that finds no rows discards
                // the previous header.
                _header = string.Empty;
                string csvLine;
                while ((csvLine = reader.ReadLine()) != null)
                {
                    //Texte überspringen
                    if (_headerTexts.Any(h => csvLine.Contains(h)))
                    {
                        _header += csvLine + "\n";
                        continue;
                    }

                    var fields = csvLine.Split(_comma);
                    // Only lines with exactly four comma fields become rows. A category containing
                    // a comma, or a line with extra fields, is skipped.
                    if (fields.Length == 4)
                    {
                        var category = fields[0];
                        // A field that fails to parse leaves its value at 0; the row is still
                        // kept.
                        double.TryParse(fields[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double speed);
                        double.TryParse(fields[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double gradient);
                        double.TryParse(fields[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double ld);
                        var row = new StoppingDistanceRow(category, speed, gradient, ld);
                        newRows.Add(row);
                    }
                }
            }

            // Rows and the stored path change only when at least one row was read; otherwise the
            // current table stays.
            if (newRows.Any())
            {
                FileName = inputFile.FullName;
                Rows = newRows;
                User.Default.FileNameStoppingDistance = FileName;
                User.Default.Save();
                return true;
            }
            return false;
        }

        public bool WriteFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // FileName is updated before writing, so it shows the new path even when the write
            // fails.
            FileName = fileName;

            try
            {
                using (var writer = new StreamWriter(FileName))
                {
                    writer.WriteLine(this._header);
                    var last = string.Empty;
                    foreach (var row in this.Rows)
                    {
                        // A blank line precedes each change of category, including the first row
                        // unless its category is empty.
                        if (row.Category != last)
                        {
                            writer.WriteLine(string.Empty);
                        }

                        writer.WriteLine(row);
                        last = row.Category;
                    }
                }

                User.Default.FileNameStoppingDistance = fileName;
                User.Default.Save();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public void ResetFile()
        {
            // Only the displayed name is reset; Rows are not reloaded.
            this.FileName = User.Default.FileNameStoppingDistance;            
        }

        #region IPropertyNotify

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
