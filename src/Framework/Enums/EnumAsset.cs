using UnityEngine;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// An enum registry asset as EnumRegistry finds it: by its fixed GUID.
    /// </summary>
    public abstract class EnumAsset : ScriptableObject
    {
        [SerializeField]
        private string guid;

        public string Guid
        {
            get { return guid; }
        }
    }
}
