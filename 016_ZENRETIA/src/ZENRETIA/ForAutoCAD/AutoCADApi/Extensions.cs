/*
 * Small extension helpers: choosing an object's name property, building a display title from a
 * classification key, and summing Pricing and Quantity values with their + operators.
 */
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.WebApi;
using Fdata.Dbd.Classification;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public static class Extensions
    {
        public static string GetNameProperty(this ObjectId entityId)
        {
            // Objects whose runtime class is AeccDbCogoPoint keep their name in PointName, and all
            // others use Name.
            if (entityId.ObjectClass.Name == "AeccDbCogoPoint")
                return "PointName";

            return "Name";
        }

        public static string GetTitle(
            this ClassificationSystemService classificationSystemService,
            string key,
            ClassificationSystem classificationSystem)
        {
            var title = key;
            // Key "A" with caption "B" gives "A - B". A null caption leaves just the key.
            var caption = classificationSystemService.GetCaption(key, classificationSystem);
            if (caption is not null) 
                title += $" - {caption}";
            return title;
        }

        public static Pricing Sum(this IEnumerable<Pricing> source)
        {
            // Empty input yields a Pricing with no price parts rather than letting Aggregate
            // throw.
            if (!source.Any()) return new Pricing(Enumerable.Empty<WebApi.BIMServiceReference.BIMPricePart>());
            
            return source.Aggregate((p1, p2) => p1 + p2);
        }

        public static Quantity Sum(this IEnumerable<Quantity> source)
        {
            // Aggregate throws InvalidOperationException on an empty sequence, so at least one
            // Quantity is required.
            return source.Aggregate((q1, q2) => q1 + q2);
        }

        public static Pricing Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, Pricing> selector)
        {
            return source.Select(selector).Sum();
        }

        public static Quantity Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, Quantity> selector)
        {
            return source.Select(selector).Sum();
        }
    }
}
