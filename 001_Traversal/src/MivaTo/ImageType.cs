namespace MivaTo {
    public enum ImageType {
        Color,
        BW,
        Gray
    }
}
