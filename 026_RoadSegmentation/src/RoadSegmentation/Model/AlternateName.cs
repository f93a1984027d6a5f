/*
 * Attribute that gives a field an extra name, and a field may carry several of them.
 */
using System;

namespace RoadSegmentation.Model
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AlternateName : Attribute
    {
        public readonly string AlternativeName;

        public AlternateName(string alternativeName)
        {
            this.AlternativeName = alternativeName;
        }
    }
}
