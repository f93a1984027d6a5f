/*
 * Extension methods that pick the category nodes of a bill-of-quantities body, or the item nodes
 * of its item list, yielding an empty sequence when that list is null.
 */
using GaebToolBox330;
using System.Collections.Generic;
using System.Linq;

namespace Gaeb.Toolbox;

public static class BoQBodyExtensions
{
    public static IEnumerable<GX_BoQCtgy> GetCategories(this GX_BoQBody body) => body.gNodes.OfType<GX_BoQCtgy>();
    
    public static IEnumerable<GX_Item> GetItems(this GX_BoQBody body) => body.Itemlist?.gNodes.OfType<GX_Item>() ?? Enumerable.Empty<GX_Item>();
}
