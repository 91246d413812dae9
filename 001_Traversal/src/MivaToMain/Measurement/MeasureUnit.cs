namespace MivaToMain.Measurement {
    public enum MeasureUnit {
        Pixel,
        Micron,
        Milimeter,
        Inch
    }
}
