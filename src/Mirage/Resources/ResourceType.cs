/*
 * A Unity-serialized reference to a resource by id. The Resource property asks the registered
 * IResourceService for it on every access instead of caching it.
 */
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    [System.Serializable]
    public class ResourceType
    {
        public Resource Resource
        {
            get { return Service<IResourceService>.Instance.GetResource(resourceId); }
        }

        [SerializeField]
        private string resourceId;

        private ServiceReference<IResourceService> resourceService;
    }
}
