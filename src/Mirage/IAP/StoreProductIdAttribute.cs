/*
 * Marks a field as a store product id, passing a controlling field name and a flag to the
 * ReadOnlyAttribute base.
 */
using Pelsara.Framework.Attributes;

namespace Pelsara.Mirage.IAP {
    public class StoreProductIdAttribute : ReadOnlyAttribute {
        public StoreProductIdAttribute(string dependingOnField, bool whenTrue) : base(dependingOnField, whenTrue) { }
    }
}
