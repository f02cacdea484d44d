/*
 * Ties the index picker attribute to one fixed index-definition GUID, converting each given asset
 * category to an int and passing null and false for the remaining base arguments.
 */
using System;
using System.Linq;
using RENNOTIA.AssetManagement;

namespace RENNOTIA.BriviRex.Prototype
{
    public class BriviRexIndexPickerAttribute : IndexPickerAttribute
    {
        public const string INDEX_DEFINITION_GUID = "dfa70c37d32751143a28bf0fc78001e9";

        /// <summary>
        /// A call with one category binds here, not to the params overload, since C# prefers the
        /// non-expanded form.
        /// </summary>
        public BriviRexIndexPickerAttribute(AssetCategories category) : base(INDEX_DEFINITION_GUID, (int)category, null, null, false) { }
        public BriviRexIndexPickerAttribute(AssetCategories category, Type typeOverride) : base(INDEX_DEFINITION_GUID, (int)category, typeOverride, null, false) { }

        public BriviRexIndexPickerAttribute(params AssetCategories[] categories) : base(INDEX_DEFINITION_GUID, categories.Cast<int>().ToArray(), null, null, false) { }
        /// <summary>
        /// The type override comes first because a params array must be the final parameter.
        /// </summary>
        public BriviRexIndexPickerAttribute(Type typeOverride, params AssetCategories[] categories) : base(INDEX_DEFINITION_GUID, categories.Cast<int>().ToArray(), typeOverride, null, false) { }
    }
}
