namespace Assets.Scripts.UI._3DGUI
{
    public static class WBConstants
    {
        /// <summary>
        /// Speeds and distances below this count as zero.
        /// </summary>
        public const float EPSILON = 0.0001f;
    }
}
