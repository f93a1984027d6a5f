/*
 * Extension methods that pull outline and detail text from an item by trying one description path,
 * then a second one, and returning an empty string when both throw.
 */
using GaebToolBox330;

namespace Gaeb.Toolbox
{
	public static class ItemExtensions
	{
		public static string GetOutlineTxt(this GX_Item item)
		{
			try
			{
				return item.Description.CompleteText.OutlineText.OutlTxt.gText;
			}
			catch
			{
				// Reached on any exception from the first chain, such as a null member along
				// CompleteText.
				try
				{
					return item.Description.OutlineText.OutlTxt.gText;
				}
				catch
				{
					return "";
				}
			}
		}
		public static string GetDetailTxt(this GX_Item item)
		{
			try
			{
				return item.Description.CompleteText.DetailTxt.gText;
			}
			catch
			{
				// The second try reads the outline text, the same path GetOutlineTxt tries second.
				try
				{
					return item.Description.OutlineText.OutlTxt.gText;
				}
				catch
				{
					return "";
				}
			}
		}
	}
}
