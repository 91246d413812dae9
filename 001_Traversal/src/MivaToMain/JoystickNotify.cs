namespace MivaToMain {
    public delegate void  JoystickNotify();
}
