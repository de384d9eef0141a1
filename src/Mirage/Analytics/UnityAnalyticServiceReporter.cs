/*
 * Registers one UnityAnalyticService with the service locator. Unity calls Initialize
 * automatically before the first scene loads, and RegisterServices can also be called directly.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Analytics 
{
    public static class UnityAnalyticServiceReporter 
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize() 
        {
            RegisterServices();
        }

        public static void RegisterServices() 
        {
            ServiceLocator.Service<UnityAnalyticService>.Register(new UnityAnalyticService(), true);                                
        }        
    }
}
