/*
 * Writes the build label into a text field on Awake as v, bundle version, a dot, build number, a
 * colon and the upper-cased environment name, so bundle 1.4, build 27 and environment dev show
 * "v1.4.27: DEV".
 */
using TMPro;
using Pelsara.Framework.BuildAutomation;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    public class VersionInfo : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI version;
        [SerializeField] BuildServerConfigScriptableObject buildserverConfig;

        protected ServiceReference<IPangaeaClient> pangeaService;

        void Awake()
        {
            version.text = string.Format("v{0}.{1}: {2}", buildserverConfig.bundleVersion, buildserverConfig.buildNumber, pangeaService.Reference.Settings.CurrentEnvironment.ToUpper());
        }
    }
}
