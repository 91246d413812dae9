namespace BelreTo.Controls
{
    /// <summary>
    /// A page view used to group controls under a titled header.
    /// </summary>
    public class TwGroupControl : TwPageView
    {
    }
}
