namespace MivaToMain.Camera {
    public enum CameraManagerType {
        DirectShow,
        DirectX
    }
}
