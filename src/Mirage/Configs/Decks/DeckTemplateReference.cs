/*
 * Serializable wrapper around a JSON TextAsset that converts implicitly to a DeckTemplate by
 * parsing the asset text.
 */
using Pelsara.Framework.External;
using UnityEngine;

namespace Pelsara.Mirage.Configs.Decks
{
    [System.Serializable]
    public class DeckTemplateReference
    {
        [SerializeField]
        TextAsset asset;

        DeckTemplate deckTemplateInstance;

        DeckTemplate deckTemplate 
        { 
            get
            {
                // Parses on every access, passing the cached instance by ref. A failed parse
                // yields null rather than any earlier instance.
                if (!asset.text.FromJson(ref deckTemplateInstance))
                {
                    return null;
                }

                return deckTemplateInstance;
            } 
        }

        public static implicit operator DeckTemplate(DeckTemplateReference reference)
        {
            return reference.deckTemplate;
        }
    }
}
