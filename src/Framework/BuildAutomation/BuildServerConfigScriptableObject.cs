using UnityEngine;

namespace Pelsara.Framework.BuildAutomation
{
    /// <summary>
    /// The version of the build, as the build server writes it; shipped as the data file
    /// Resources/BuildServerConfigScriptableObject.
    /// </summary>
    public class BuildServerConfigScriptableObject : ScriptableObject
    {
        public string bundleVersion;

        public int buildNumber;
    }
}
