using System.ComponentModel;
using System.Windows.Input;

namespace AutoCAD.Extensions.UI.Dialogs
{
	/// <summary>
	/// Interface for dialogs with multiple pages. Use it in combination with <see cref="AutoCAD.Extensions.UI.Controls.MultiPage"/>
	/// </summary>
	public interface IMultiPageAddinBaseDialog
	{
		/// <summary>
		/// Label of the Next-Button
		/// </summary>
		[Category("Common")]
		[Description("Label of the Next-Button")]
		object NextContent
		{
			// Set by the dialog so the Next button label can change, for example on the last page.
			get;
			set;
		}

		/// <summary>
		/// Label of the Back-Button
		/// </summary>
		[Category("Common")]
		[Description("Label of the Back-Button")]
		object BackContent
		{
			// Set by the dialog so the Back button label can change per page.
			get;
			set;
		}

		/// <summary>
		/// Handles the Next-Button: Go to Next Page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnNext(object sender, ExecutedRoutedEventArgs e);

		/// <summary>
		/// Handles the Next-Button: Check if Next Command is valid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void CanNext(object sender, CanExecuteRoutedEventArgs e);

		/// <summary>
		/// Handles the Back-Button: Go to Previouse Page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnBack(object sender, ExecutedRoutedEventArgs e);

		/// <summary>
		/// Handles the <see cref="OnBack(object, ExecutedRoutedEventArgs)"/>-Button: Check if Back Command is valid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void CanBack(object sender, CanExecuteRoutedEventArgs e);
	}
}
