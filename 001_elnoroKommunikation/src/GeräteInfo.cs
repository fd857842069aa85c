namespace IdentifiziereGerät
{
    /// <summary>
    /// What the program knows of the connected device. variomono is set for a VARIO MONO display,
    /// whose symbols are stored bottom row first and shown in yellow.
    /// </summary>
    public class GeräteInfo
    {
        public bool variomono { get; set; }
    }
}
