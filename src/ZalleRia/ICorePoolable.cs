namespace ZalleRia
{
    /// <summary>
    /// An object kept by PoolingService: PoolObjectSetup runs once when the object is made,
    /// PoolObjectEnable and PoolObjectDisable as it is taken from and given back to the pool.
    /// </summary>
    public interface ICorePoolable
    {
        void PoolObjectSetup();
        void PoolObjectEnable();
        void PoolObjectDisable();
    }
}
