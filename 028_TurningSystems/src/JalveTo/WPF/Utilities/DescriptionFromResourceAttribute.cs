using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    ///     Позволяет получать локализованное описание объекта
    /// </summary>
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        /// <summary>
        ///     Менеджер ресурсов с локализованной строкой
        /// </summary>
        private readonly Lazy<ResourceManager> _resources;

        /// <summary>
        ///     Ключ к локализованной строке в менеджере ресурсов
        /// </summary>
        public string DescriptionKey { get; set; }

        public override string Description
        {
            get
            {
                // An empty or null key is returned as it is without querying resources.
                if (string.IsNullOrEmpty(DescriptionKey))
                    return DescriptionKey;

                return _resources.Value.GetString(DescriptionKey);
            }
        }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="DescriptionFromResourceAttribute" />
        /// </summary>
        /// <param name="resources">Тип, описывающий менеджер ресурсов</param>
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty) { }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="DescriptionFromResourceAttribute" />
        /// </summary>
        /// <param name="resources">Тип, описывающий менеджер ресурсов</param>
        /// <param name="descriptionKey">Ключ к локализованной строке
        ///     в менеджере ресурсов</param>
        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            // The ResourceManager is created only on first lookup.
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
