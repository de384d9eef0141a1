/*
 * Closes Dropbox over CardVisuals as a concrete type with no members of its own.
 */
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class CardVisualsDropbox : Dropbox<CardVisuals>
    {

    }
}
