namespace BelreTo.Controls
{
    /// <summary>
    /// Numeric input box with decimal Value, Minimum and Maximum and a ValueChanged event.
    /// </summary>
    public class TwNumInputBoxNew : System.Windows.Forms.NumericUpDown
    {
    }
}
