namespace Symbiosis.Physics
{
    /// <summary>
    /// Defines the possible types of global effects for the PhyGlobalEffect object. This
    /// object generates a set of possible falloff values based on how the user will
    /// like the distance to be computed for the attenuation to the effect.
    /// </summary>
    public enum DistanceAttenuation
    {
        /// <summary>
        /// Names the falloff for a global effect. GlobalForce is listed apart from NoAttenuation.
        /// </summary>
        GlobalForce,
        NoAttenuation,
        InverseDistance,
        InverseSquareDistance,
        InverseSquareRootDistance,
    };
};
