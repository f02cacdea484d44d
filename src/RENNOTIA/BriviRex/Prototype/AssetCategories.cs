namespace RENNOTIA.BriviRex.Prototype
{
    /// <summary>
    /// Categories of the BriviRex asset Index (IndexEntry.AssetCategory holds the int value);
    /// BriviRexIndexPickerAttribute filters pickers by them.
    /// </summary>
    public enum AssetCategories
    {
        None = 0,
        Model = 1,
        Brick = 2,
        Sculpture = 3,
        Texture = 4,
        Audio = 5,
        Vignette = 6
    }
}
