// Declared in Pelsara, enclosing every user, so that files importing both System and
// Pelsara.Framework.UserInterface find it before System.PlatformID.
namespace Pelsara
{
    /// <summary>
    /// The kind of platform the interface runs on.
    /// </summary>
    public sealed class PlatformID
    {
        public static readonly PlatformID Mobile = new PlatformID("Mobile");
        public static readonly PlatformID Standalone = new PlatformID("Standalone");
        public static readonly PlatformID WebGL = new PlatformID("WebGL");

        private readonly string name;

        private PlatformID(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
