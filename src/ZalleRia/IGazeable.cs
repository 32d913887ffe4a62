namespace ZalleRia
{
    /// <summary>
    /// Something that reacts to being looked at; GazeCaster calls Gazed on every frame it is hit.
    /// </summary>
    public interface IGazeable
    {
        void Gazed();
    }
}
