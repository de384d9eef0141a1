namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// The screen orientation a window is made for; Generic windows fit every orientation.
    /// </summary>
    public sealed class OrientationID
    {
        public static readonly OrientationID Generic = new OrientationID("Generic");
        public static readonly OrientationID Portrait = new OrientationID("Portrait");
        public static readonly OrientationID Landscape = new OrientationID("Landscape");

        private readonly string name;

        private OrientationID(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
