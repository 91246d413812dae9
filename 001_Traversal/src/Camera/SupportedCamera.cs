namespace Camera
{
    /// <summary>
    /// One entry of the supported-camera list: "name;USB id;default resolution", e.g.
    /// "Cam 1;VID_046D&amp;PID_0825;640x480". Missing fields are empty.
    /// </summary>
    internal class SupportedCamera
    {
        public SupportedCamera(string line)
        {
            string[] fields = line.Split(';');
            Name = fields[0].Trim();
            ID = fields.Length > 1 ? fields[1].Trim() : "";
        }

        public string Name { get; private set; }

        public string ID { get; private set; }
    }
}
