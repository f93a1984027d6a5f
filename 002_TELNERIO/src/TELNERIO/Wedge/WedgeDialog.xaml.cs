using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using TELNERIO.Wedge.Properties;

namespace TELNERIO.Wedge
{
	public partial class WedgeDialog : AddinBaseDialog, IComponentConnector
	{
		public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, delegate(object sender, ExecutedRoutedEventArgs _)
		{
			Properties.Settings.Default.Save();
			((WedgeDialog)sender).DialogResult = false;
		});

		private bool _contentLoaded;

		public WedgeDialog(DialogData dataContext, string text)
			: base((AutoCADAddin)Wedge.Instance)
		{
			InitializeComponent();
			base.Loaded += delegate
			{
				((FrameworkElement)Window.GetWindow(this)).SetBinding(FrameworkElement.MinHeightProperty, new Binding
				{
					Source = base.MinHeight
				});
				((FrameworkElement)Window.GetWindow(this)).SetBinding(FrameworkElement.MinWidthProperty, new Binding
				{
					Source = base.MinWidth
				});
			};
			OkContent = text;
			base.DataContext = dataContext;
			base.CommandBindings.Add(CancelBinding);
		}

		public override void OnOk(object sender, ExecutedRoutedEventArgs e)
		{
			Settings.Default.Save();
			base.OnOk(sender, e);
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "10.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/C3D.SuperelevationLabels;component/wedgedialog.xaml", UriKind.Relative));
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "10.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				pickerAlignment = (AlignmentPicker)target;
				break;
			case 2:
				selectLayer = (LayerComboBox)target;
				break;
			case 3:
				selectTextStyle = (TextStyleComboBox)target;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}
	}
}
