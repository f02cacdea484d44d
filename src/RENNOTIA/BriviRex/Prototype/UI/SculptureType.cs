namespace RENNOTIA.BriviRex.Prototype.UI
{
    /// <summary>
    /// The sculptures that can be built; the value indexes PictureTaker's sculpture materials.
    /// </summary>
    public enum SculptureType { MINIBUILD, HEAD, BODY }
}
