// Stand-in for ZetaLib (the maker's library, which can't be had here): the attributes that give a
// property grid its localized category, name and description.
using System;
using System.ComponentModel;
using System.Resources;

namespace ZetaLib.Windows.Common
{
    /// <summary>
    /// A category whose text is the named string of the resource type.
    /// </summary>
    public sealed class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly Type resourceType;

        public LocalizableCategoryAttribute(string resourceName, Type resourceType)
            : base(resourceName)
        {
            this.resourceType = resourceType;
        }

        protected override string GetLocalizedString(string value)
        {
            return GetResourceString(value, resourceType);
        }

        internal static string GetResourceString(string resourceName, Type resourceType)
        {
            return new ResourceManager(resourceType).GetString(resourceName);
        }
    }

    public sealed class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceName, Type resourceType)
            : base(LocalizableCategoryAttribute.GetResourceString(resourceName, resourceType))
        {
        }
    }

    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceName, Type resourceType)
            : base(LocalizableCategoryAttribute.GetResourceString(resourceName, resourceType))
        {
        }
    }
}
