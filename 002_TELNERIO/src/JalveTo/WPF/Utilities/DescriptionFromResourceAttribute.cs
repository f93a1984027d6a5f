/*
 * Gives a member description text that is read from resources at runtime. DescriptionKey names a
 * string in the ResourceManager for the given resource type, and that manager is only built on the
 * first read with a key.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Resources;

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
				// A null or empty key is returned as it is, so no ResourceManager is created for
				// it.
				if (string.IsNullOrEmpty(DescriptionKey))
				{
					return DescriptionKey;
				}
				return _resources.Value.GetString(DescriptionKey);
			}
		}

		public DescriptionFromResourceAttribute(Type resources)
			: this(resources, string.Empty)
		{
		}

		public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
		{
			// Lazy builds the manager on the first read of Description and then reuses it.
			_resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
			DescriptionKey = descriptionKey;
		}
	}
}
