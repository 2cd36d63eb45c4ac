/// <summary>
/// Holds four unsigned 32-bit fields, A to D, together as one internal value type.
/// </summary>
internal struct SwrveABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
