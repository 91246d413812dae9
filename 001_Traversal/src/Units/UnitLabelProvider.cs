/*
 * Maps each MeasureUnit value to a Korean display label that carries the unit symbol in
 * parentheses.
 */
using MivaToMain.Measurement;

namespace Units
{
    

    internal class UnitLabelProvider
    {
        internal static string GetUnitLabel(MeasureUnit unit)
        {
            switch (unit)
            {
                case MeasureUnit.Micron:
                    return "마이크로(㎛)";
                case MeasureUnit.Pixel:
                    return "픽셀(px)";
                case MeasureUnit.Inch:
                    return "인치(inch)";
                case MeasureUnit.Milimeter:
                    return "밀리미터(mm)";
                // Any unlisted value, including an undefined cast integer, gets the same label as
                // Pixel.
                default:
                    return "픽셀(px)";
            }
        }
    }
}
