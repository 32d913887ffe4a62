namespace ZalleRia
{
    /// <summary>
    /// Sizes a ParticleShape spawns within: range and radius for the cone and sphere, Xrange by
    /// Yrange for the plane.
    /// </summary>
    [System.Serializable]
    public struct SO_ParticleShapeValues
    {
        public float range;
        public float radius;
        public float Xrange;
        public float Yrange;
    }
}
