using System;

namespace Pelsara.Framework.Core.Validation
{
    /// <summary>
    /// Serialized slot for the messages the editor's validation of an object writes; a build
    /// without the editor keeps it empty.
    /// </summary>
    [Serializable]
    public class ValidationMessages
    {
    }
}
