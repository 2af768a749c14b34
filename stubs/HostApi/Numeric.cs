// Stand-in of the host CAD system's API: display units.
namespace SpaceClaim.Numeric
{
    public enum UnitsType { Metric, English }

    public class LengthProperties
    {
        public int DecimalPlaces { get; set; } = 3;
        public int LargestDenominator { get; set; } = 64;
    }

    public interface IUnits
    {
        UnitsType UnitsType { get; }
        LengthProperties LengthProperties { get; }
    }

    public class Units : IUnits
    {
        public UnitsType UnitsType { get; set; }
        public LengthProperties LengthProperties { get; } = new LengthProperties();

        /// <summary>
        /// The units that the session displays dimensions in.
        /// </summary>
        public static Units Display { get; set; } = new Units();
    }
}
