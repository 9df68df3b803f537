namespace Net.Galreto.Warbots.Mission
{
    /// <summary>
    /// Key byte of a diff record. X to Health are the keys 1 to 5 of the other diff decoders;
    /// LifePhase to TargetId take 11 to 15, between the impact and rig keys 6 to 10 and Shield 16.
    /// </summary>
    public enum ToBinaryKeyAttributes : byte
    {
        X = 1,
        Y = 2,
        AngleStance = 3,
        AngleBase = 4,
        Health = 5,
        LifePhase = 11,
        RateFire = 12,
        CurrentCharge = 13,
        TargetType = 14,
        TargetId = 15
    }
}
