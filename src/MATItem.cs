// Покупка.
public struct MATItem
{
    /// <summary>
    /// MATItem is a struct, so assigning it copies every field, and edits to the copy leave the
    /// original unchanged.
    /// </summary>
    public string name;
    public double unitPrice;
    public int quantity;
    public double revenue;
    public string attribute1;
    public string attribute2;
    public string attribute3;
    public string attribute4;
    public string attribute5;
}
