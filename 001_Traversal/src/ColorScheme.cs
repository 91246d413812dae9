namespace f
{
    /// <summary>
    /// The program's colour scheme: the library's default colours and font.
    /// </summary>
    public class ColorScheme : BelreTo.Styles.TwDefaultStyle
    {
    }
}
