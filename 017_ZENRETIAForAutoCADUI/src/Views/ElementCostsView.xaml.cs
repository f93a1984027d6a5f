/*
 * Shows the costs of BIM elements in one of four groupings (component description, DIN 276,
 * OmniClass or STLB work category) and zooms the AutoCAD view to whichever element the user
 * selects. The constructor builds four CollectionViewSource objects, and each one is bound to a
 * property of this control. When Elements is replaced or GroupDetailsBy changes,
 * UpdateGroupBySource runs. It raises change notification for the matching derived sequence and
 * then swaps which view source GroupBySource exposes to the XAML.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AutoCAD.Extensions.EditorInput;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.Converters;
using Fdata.Dbd.Classification;
using JalveTo.WPF.Converters;

namespace ZENRETIA.ForAutoCAD.UI.Views;

/// <summary>
/// Interaction logic for ElementCostsView.xaml
/// </summary>
public partial class ElementCostsView : UserControl, INotifyPropertyChanged
{
	/// <summary>
	/// Groups and sorts the raw Elements by Information.Description, with no aggregation.
	/// </summary>
	private readonly CollectionViewSource _groupByDinspecType;
	private readonly CollectionViewSource _groupByDIN276;
	private readonly CollectionViewSource _groupByOmniClass;
	private readonly CollectionViewSource _groupBySTLB;
	/// <summary>
	/// Picks which view source UpdateGroupBySource exposes; a value outside the four handled cases
	/// leaves GroupBySource null.
	/// </summary>
	private GroupDetailsBy groupDetailsBy;
	private IBIMElementPricing _selectedElement;

	public IEnumerable<BIMElement> Elements
	{
		get => (IEnumerable<BIMElement>)GetValue(ElementsProperty);
		set => SetValue(ElementsProperty, value);
	}

	public static readonly DependencyProperty ElementsProperty =
		DependencyProperty.Register(nameof(Elements), typeof(IEnumerable<BIMElement>), typeof(ElementCostsView),
			new PropertyMetadata(Enumerable.Empty<BIMElement>(), elementsChanged));

	/// <summary>
	/// Runs only when a different Elements value is assigned, not when the existing collection
	/// changes in place, so callers must assign a new sequence to refresh the grouping.
	/// </summary>
	private static void elementsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var me = d as ElementCostsView;
		if (me is not null) me.UpdateGroupBySource();
	}

	/// <summary>
	/// BIM Elemente gruppiert nach DIN 276
	/// </summary>
	public IOrderedEnumerable<AggregatedBIMElements> DIN276Elements
		=> Elements.Aggregate().OrderBy(bimElement => bimElement.Information.Taxonomy.DIN276)
		.ThenBy(bimElement => bimElement.Information.ShortDescription);

	/// <summary>
	/// BIM Elemente gruppiert nach OmniClass
	/// </summary>
	public IOrderedEnumerable<AggregatedBIMElements> OmniClassElements
		=> Elements.Aggregate().OrderBy(bimElement => bimElement.Information.Taxonomy.OmniClass)
		.ThenBy(bimElement => bimElement.Information.ShortDescription);

	/// <summary>
	/// BIM Elemente gruppiert nach Stlb Leistungsart
	/// </summary>
	public IOrderedEnumerable<BIMElementWorkItem> StlbGroups
		=> CostsService.GroupByStlb(Elements).SelectMany(group => group.WorkItemsAggregated)
		.OrderBy(item => item.Group.WorkCategory)
		.ThenBy(item => item.ShortDescription);

	/// <summary>
	/// This is an auto-property, so it raises no notification by itself; UpdateGroupBySource raises
	/// it after every assignment.
	/// </summary>
	public CollectionViewSource GroupBySource { get; private set; }


	public GroupDetailsBy GroupDetailsBy
	{
		get => this.groupDetailsBy;
		set
		{
			// The equality guard skips both the notification and the regrouping when the same
			// grouping is set again.
			if (this.groupDetailsBy != value)
			{
				this.groupDetailsBy = value;
				this.NotifyPropertyChanged();
				this.UpdateGroupBySource();
			}
		}
	}

	public IBIMElementPricing SelectedElement
	{
		get => _selectedElement;
		set
		{
			// Compares by reference, so selecting the same object again does not zoom a second
			// time; null falls through to the default case without zooming.
			if (!ReferenceEquals(_selectedElement, value))
			{
				this._selectedElement = value;

				Autodesk.AutoCAD.EditorInput.Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor;
				switch (this._selectedElement)
				{
					case BIMElement bimElement:
						editor.ZoomTo( bimElement.ObjectId);
						break;
					// Zooms to the ObjectIds of every BIMElement inside the aggregate; members of
					// any other type are skipped.
					case AggregatedBIMElements aggregatedBIMElement:
						editor.ZoomTo(aggregatedBIMElement.Elements.OfType<BIMElement>()
							.Select(e => e.ObjectId).ToArray());
						break;
					default:
						break;
				}
			}
		}
	}

	#region converter
	/// <summary>
	/// Static, so the XAML can reach it as a static resource; Reverse inverts how the enum match
	/// maps to Visibility.
	/// </summary>
	public static EnumVisibilityConverter EnumVisibilityConverter { get; } = new()
	{
		Reverse = true
	};
	#endregion

	public ElementCostsView()
	{
		InitializeComponent();
		// C# allows readonly fields to be passed by ref only inside a constructor, so this call
		// has to stay here.
		this.InitializeCollectionViewSources(ref this._groupByDinspecType, ref this._groupByDIN276,
			ref this._groupByOmniClass, ref this._groupBySTLB);
	}

	/// <summary>
	/// Initializes the collection view sources with a new classification system service.
	/// </summary>
	/// <param name="groupByDinspecType">Reference to store the initialized group by dinspec type view source.</param>
	/// <param name="groupByDIN276">Reference to store the initialized group by din276 view source.</param>
	private void InitializeCollectionViewSources(
		ref CollectionViewSource groupByDinspecType,
		ref CollectionViewSource groupByDIN276,
		ref CollectionViewSource groupByOmniClass,
		ref CollectionViewSource groupBySTLB)
	{
		// One service instance is shared by the DIN 276, OmniClass and STLB converters.
		ClassificationSystemService service = new();

		groupByDinspecType = new CollectionViewSource();
		groupByDinspecType.GroupDescriptions.Add(new PropertyGroupDescription("Information.Description"));
		groupByDinspecType.SortDescriptions.Add(new SortDescription("Information.Description",
			ListSortDirection.Ascending));
		// The binding targets the Elements dependency property, so this view follows reassignment
		// without any explicit notification.
		BindingOperations.SetBinding(groupByDinspecType,
			CollectionViewSource.SourceProperty,
			new Binding(nameof(Elements))
			{
				Source = this
			});

		groupByDIN276 = new CollectionViewSource();
		groupByDIN276.GroupDescriptions.Add(
			new PropertyGroupDescription("Information",
				new DIN276Converter(service)));
		// DIN276Elements builds a new sorted aggregate on every get, and the binding re-reads it
		// only when PropertyChanged is raised for that name.
		BindingOperations.SetBinding(groupByDIN276,
			CollectionViewSource.SourceProperty,
			new Binding(nameof(DIN276Elements))
			{
				Source = this
			});

		groupByOmniClass = new CollectionViewSource();
		groupByOmniClass.GroupDescriptions.Add(
			new PropertyGroupDescription("Information",
				new OmniClassConverter(service)));
		BindingOperations.SetBinding(groupByOmniClass,
			CollectionViewSource.SourceProperty,
			new Binding(nameof(OmniClassElements))
			{
				Source = this
			});

		groupBySTLB = new CollectionViewSource();
		// STLB items are grouped by their Group object, which StlbConverter turns into the group
		// key.
		groupBySTLB.GroupDescriptions.Add(
			new PropertyGroupDescription("Group",
				new StlbConverter(service)));
		BindingOperations.SetBinding(groupBySTLB,
			CollectionViewSource.SourceProperty,
			new Binding(nameof(StlbGroups))
			{
				Source = this
			});
	}

	private void UpdateGroupBySource()
	{
		switch (this.groupDetailsBy)
		{
			case GroupDetailsBy.ComponentGroups:
				GroupBySource = _groupByDinspecType;
				break;
			case GroupDetailsBy.DIN276:
				// Raising this before swapping the source makes the binding fetch a fresh
				// aggregate from the current Elements; the ComponentGroups case needs no such step
				// because its source is bound to the dependency property.
				this.NotifyPropertyChanged(nameof(this.DIN276Elements));
				GroupBySource = _groupByDIN276;
				break;
			case GroupDetailsBy.OmniClass:
				this.NotifyPropertyChanged(nameof(this.OmniClassElements));
				GroupBySource = _groupByOmniClass;
				break;
			case GroupDetailsBy.STLB:
				this.NotifyPropertyChanged(nameof(this.StlbGroups));
				GroupBySource = _groupBySTLB;
				break;
			default:
				GroupBySource = null;
				break;
		}

		// Raised in every case, including null, so the XAML always picks up the current source.
		this.NotifyPropertyChanged(nameof(this.GroupBySource));
	}

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// CallerMemberName fills in the calling property's name when no argument is given.
	/// </summary>
	private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
