/*
 * Specializes the generic EnumExtensions helper for BoardLayout, without adding any members of its
 * own.
 */
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.Client.Board
{
    public class BoardLayoutExtensions : EnumExtensions<BoardLayout>
    {
    }
}
