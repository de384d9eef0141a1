using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Options
{
    /// <summary>
    ///     The options our players use to customize game settings
    /// </summary>
    public class OptionsData : DataStorage<OptionsDataKey>
    {
        /// <summary>
        /// Registers the storage key when the game loads, before scene objects wake, so options can
        /// be read early.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            DataStorage<OptionsDataKey>.Initialize("MIRAGE_OPTIONS_DATA");
        }
    }
}
