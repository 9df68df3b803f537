namespace Scripts.Utils
{
    /// <summary>
    /// A label showing a stat difference: "+N" in green when it rises, "-N" in red when it falls,
    /// "0" in white; thousands are shortened by Utils.Formatter.
    /// </summary>
    public class UILabelColorDiffSpec : UILabel
    {
        private long mValue;

        public long Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                if (value > 0)
                {
                    text = "[00FF00]+" + global::Utils.Formatter.ToKString(value);
                }
                else if (value < 0)
                {
                    text = "[FF0000]-" + global::Utils.Formatter.ToKString(-value);
                }
                else
                {
                    text = "[FFFFFF]0";
                }
            }
        }
    }
}
