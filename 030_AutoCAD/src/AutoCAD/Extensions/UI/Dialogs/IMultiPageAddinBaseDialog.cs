using System.Windows.Input;

namespace AutoCAD.Extensions.UI.Dialogs {

	/// <summary>
	/// WPF Interface implementing Next/Back booleans for MultiPage-Addin functionality
	/// </summary>
	public interface IMultiPageAddinBaseDialog {

		/// <summary>
		/// Content to be displayed in the Next Button
		/// </summary>
		[System.ComponentModel.Category("Common")]
		[System.ComponentModel.Description("Label of the Next-Button")]
		object NextContent { get; set; }

		/// <summary>
		/// Content to be displayed in the Back Button
		/// </summary>
		[System.ComponentModel.Category("Common")]
		[System.ComponentModel.Description("Label of the Back-Button")]
		object BackContent { get; set; }

		/// <summary>
		/// Handles the click on the next-Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnNext(object sender, ExecutedRoutedEventArgs e);

		/// <summary>
		/// Handles the request for the enabled state of the next-Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void CanNext(object sender, CanExecuteRoutedEventArgs e);

		/// <summary>
		/// Handles the click on the back-Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnBack(object sender, ExecutedRoutedEventArgs e);

		/// <summary>
		/// Handles the request for the enabled state of the back-Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void CanBack(object sender, CanExecuteRoutedEventArgs e);
	}
}
