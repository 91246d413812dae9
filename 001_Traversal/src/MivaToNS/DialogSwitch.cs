namespace MivaToNS {
    public enum DialogSwitch {
        None,
        Camera,
        XRay,
        XRayTemplate,
        XRaySingleMode
    }
}
