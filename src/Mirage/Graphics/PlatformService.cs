/*
 * Reports whether the game runs on a desktop-class platform, asking the window service for the
 * platform ID on each read of IsDesktop, with standalone and WebGL both counting as desktop.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.Graphics
{
    public class PlatformService
    {
        protected ServiceReference<IWindowService> windowService;

        public bool IsDesktop
        {
            get
            {
                PlatformID platformId = windowService.Reference.GetPlatformID();
                return (platformId == PlatformID.Standalone || platformId == PlatformID.WebGL);
            }
        }
    }
}
