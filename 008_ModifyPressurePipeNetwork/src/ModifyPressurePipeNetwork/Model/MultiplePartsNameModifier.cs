/*
 * Holds an editable naming template for pressure parts, with a start value, a step and a counter
 * number style, and turns it into part names. Each property setter on TemplateData raises a change
 * notification, so bound views refresh. Update copies another template's values and saves them to
 * the application settings under the pipe, fitting or appurtenance keys, chosen by part type.
 * Render fills the non-counter tokens from a value map first and the counter last. TemplateModel
 * wraps a private copy of a TemplateData together with the token currently picked for insertion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using ModifyPressurePipeNetwork.Properties;
using ModifyPressurePipeNetwork.Renaming;


namespace ModifyPressurePipeNetwork.Model
{
    public class TemplateData : INotifyPropertyChanged
    {
        private string _templateText;
        private int _startValue;
        private int _steps;
        private NumberStyle _selectedCounterStyle;

        public string TemplateText
        {
            get => _templateText;
            set
            {
                _templateText = value;
                NotifyPropertyChanged(nameof(TemplateText));
            }
        }

        public int StartValue
        {
            get => _startValue;
            set
            {
                _startValue = value;
                NotifyPropertyChanged(nameof(StartValue));
            }
        }

        public int Steps
        {
            get => _steps;
            set
            {
                _steps = value;
                NotifyPropertyChanged(nameof(Steps));
            }
        }

        public NumberStyle SelectedCounterStyle
        {
            get => _selectedCounterStyle;
            set
            {
                _selectedCounterStyle = value;
                NotifyPropertyChanged(nameof(SelectedCounterStyle));
            }
        }

        public TemplateData(string templateText, int startValue, int steps, NumberStyle numberStyle)
        {
            TemplateText = templateText;
            StartValue = startValue;
            Steps = steps;
            SelectedCounterStyle = numberStyle;
        }

        /// <summary>
        /// Copy constructor: the four values are strings, ints and an enum, so later edits to
        /// either instance don't change the other's fields.
        /// </summary>
        public TemplateData(TemplateData data)
        {
            TemplateText = data.TemplateText;
            StartValue = data.StartValue;
            Steps = data.Steps;
            SelectedCounterStyle = data.SelectedCounterStyle;
        }

        /// <summary>
        /// Settings are written only for Pipe, Fitting and Appurtenance. Any other part type still
        /// updates this instance but leaves the stored values as they were. The counter style is
        /// stored as its enum name, so D3 is saved as "D3".
        /// </summary>
        public void Update(TemplateData tdata, PressurePartType partType)
        {
            TemplateText = tdata.TemplateText;
            StartValue = tdata.StartValue;
            Steps = tdata.Steps;
            SelectedCounterStyle = tdata.SelectedCounterStyle;

            if (partType == PressurePartType.Pipe)
            {
                Settings.Default.PipeNameTemplate = TemplateText;
                Settings.Default.PipeStartingValue = StartValue;
                Settings.Default.PipeIncrement = Steps;
                Settings.Default.PipeCounterStyle = SelectedCounterStyle.ToString();
        
            }
            else if (partType == PressurePartType.Fitting)
            {
                Settings.Default.FittingNameTemplate = TemplateText;
                Settings.Default.FittingStartingValue = StartValue;
                Settings.Default.FittingIncrement = Steps;
                Settings.Default.FittingCounterStyle = SelectedCounterStyle.ToString();
            }
            else if (partType == PressurePartType.Appurtenance)
            {
                Settings.Default.AppurtenancesNameTemplate = TemplateText;
                Settings.Default.AppurtenancesStartingValue = StartValue;
                Settings.Default.AppurtenancesIncrement = Steps;
                Settings.Default.AppurtenancesCounterStyle = SelectedCounterStyle.ToString();
            }
            

            // Save runs for every part type, including when no branch matched.
            Settings.Default.Save();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Inserts the placeholder text at the caret and moves the caret past it. For example,
        /// caret 4 with Counter gives "{Counter}", which is 9 characters, so the caret ends at 13.
        /// caretIndex must lie between 0 and TemplateText.Length, or Insert throws.
        /// </summary>
        public void InsertToken(NamingToken token, ref int caretIndex)
        {
            var tokenStr = GetTokenString(token);
            TemplateText = TemplateText.Insert(caretIndex, tokenStr);
            caretIndex += tokenStr.Length;
        }

        /// <summary>
        /// The loop skips Counter entries in the map, so the counter always comes from the counter
        /// argument via ReplaceCounter. Each token is replaced at every occurrence. Tokens missing
        /// from the map stay as literal placeholders. StartValue, Steps and SelectedCounterStyle
        /// are not read here. Example: "{NetworkName}-{Counter}" with NetworkName "W1", counter 7
        /// and style D3 gives "W1-007".
        /// </summary>
        public string Render(Dictionary<NamingToken, string> values, int counter, NumberStyle style)
        {
            var result = TemplateText;
            
            //sets names without number
            foreach (var kv in values)
            {
                if (kv.Key != NamingToken.Counter)
                {
                    var token = GetTokenString(kv.Key);
                    result = result.Replace(token, kv.Value);
                }
            }

            result = ReplaceCounter(result, counter, style);
            return result;
        }

        /// <summary>
        /// The D formats pad with leading zeros up to a minimum width and never truncate, so 12345
        /// with D3 stays "12345". Unlisted styles use plain ToString.
        /// </summary>
        private static string ReplaceCounter(string input, int counter, NumberStyle style)
        {
            var formatted = style switch
            {
                NumberStyle.D2 => counter.ToString("D2"),
                NumberStyle.D3 => counter.ToString("D3"),
                NumberStyle.D4 => counter.ToString("D4"),
                NumberStyle.D5 => counter.ToString("D5"),
                _ => counter.ToString()
            };
            return input.Replace("{Counter}", formatted);
        }

        /// <summary>
        /// An enum value not listed here throws ArgumentOutOfRangeException, which reaches callers
        /// of InsertToken and Render.
        /// </summary>
        public static string GetTokenString(NamingToken token)
        {
            return token switch
            {
                NamingToken.NetworkName => "{NetworkName}",
                NamingToken.PipeRun => "{PipeRun}",
                NamingToken.Counter => "{Counter}",
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
    
    public class TemplateModel : INotifyPropertyChanged
    {
        private NamingToken _selectedToken;
        private TemplateData _template;

        public NamingToken SelectedToken
        {
            get => _selectedToken;
            set
            {
                _selectedToken = value;
                NotifyPropertyChanged(nameof(SelectedToken));
            }
        }

        public TemplateData Template
        {
            get => _template;
            set
            {
                _template = value;
                NotifyPropertyChanged(nameof(Template));
            }
        }

        public TemplateModel(TemplateData data)
        {
            // Keeps its own copy, so edits made through this model reach the passed instance only
            // if they are copied back, as Update does.
            Template = new TemplateData(data);
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
}
