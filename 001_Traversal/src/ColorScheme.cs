namespace f
{
    public class ColorScheme : BelreTo.Styles.TwDefaultStyle
    {
    }
}
