using System;

namespace Pelsara.Mirage {
    /// <summary>
    /// Attribute that tags a serialized type with a resource id string.
    /// </summary>
    public class ResourceTypeForSerializedTypeAttribute : Attribute {
        private string resourceId;

        /// <summary>
        /// The id is stored exactly as given, with no checks.
        /// </summary>
        public ResourceTypeForSerializedTypeAttribute(string resourceId) {
            this.resourceId = resourceId;
        }

        public string ResourceId {
            get {
                return this.resourceId;
            }
        }
    }
}
