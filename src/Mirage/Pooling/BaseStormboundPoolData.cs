using Pelsara.Framework.Enums;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
    ///<summary>
    /// This class is used as a base class for data to be used for the BaseStormboundPoolController class.
    ///</summary>
    public abstract class BaseStormboundPoolData : EnumItem, IPoolData
    {
        /// <summary>
        /// Assigned in the inspector. PreloadAmount sets how many copies Register places into the
        /// pool at startup.
        /// </summary>
        [SerializeField] private GameObject prefab;
        [SerializeField] private int preloadAmount;
        public GameObject Prefab { get { return prefab; } set { prefab = value; }}
        public int PreloadAmount { get { return preloadAmount; } set { preloadAmount = value; }}
    }

    public abstract class BaseStormboundPoolData<T> : BaseStormboundPoolData, IPoolData<T>
        where T : struct, System.IConvertible
    {
        /// <summary>
        /// A serialized enum value that the controller uses as the dictionary key; each one must be
        /// unique within a single controller.
        /// </summary>
        [SerializeField]  private T type;
        public T Type { get { return type; } }
    }
}
