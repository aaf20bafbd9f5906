/// <summary>
/// A mutable value type holding an integer X and Y pair; assigning it copies both fields.
/// </summary>
internal struct Coordinates
{
    public int X;
    public int Y;
}
