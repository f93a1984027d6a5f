/*
 * Validation attribute that passes any value that is not an enumerable, null included, and any
 * enumerable that yields at least one element.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace EmbankmentHatches.Core
{
    public class AnyAttribute : ValidationAttribute
    {
        public override bool IsValid(object value) => value is not IEnumerable e || e.GetEnumerator().MoveNext();
    }
}
