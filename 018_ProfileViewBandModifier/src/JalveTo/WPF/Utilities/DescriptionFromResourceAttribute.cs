/*
 * A description attribute whose text is looked up by DescriptionKey in a ResourceManager built
 * from the given resource type. The manager is created lazily, on the first Description read that
 * has a non-empty key.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Text;

namespace JalveTo.WPF.Utilities
{
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    { 
        private readonly Lazy<ResourceManager> _resources;

        public string DescriptionKey { get; set; }

        public override string Description
        {
            get
            {
                // A null or empty key is returned as it is, so the one-argument constructor gives
                // an empty description and never creates the manager.
                if (string.IsNullOrEmpty( DescriptionKey))
                    return DescriptionKey;
                else return _resources.Value.GetString(DescriptionKey);
            }
        }
       
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        {
        }

        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            this.DescriptionKey = descriptionKey;
        }
    }
}
