using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// One value of a data-driven enum: an asset with a fixed GUID, its asset name and its order
    /// in the enum.
    /// </summary>
    public class EnumItem : ScriptableObject
    {
        [SerializeField]
        private string guid;

        [SerializeField]
        protected int order;

        public string Guid
        {
            get { return guid; }
        }
    }
}
