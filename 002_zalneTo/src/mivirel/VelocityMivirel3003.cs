namespace zalneTo.mivirel
{
    /// <summary>
    /// One row of the speed distribution: the count for one speed value.
    /// </summary>
    public class VelocityMivirel3003
    {
        public int geschwindigkeit { get; set; }
        public double anzahl { get; set; }
    }
}
