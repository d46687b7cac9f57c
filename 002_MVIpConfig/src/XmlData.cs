namespace MVIpConfig
{
    /// <summary>
    /// One parameter of a user-set XML file. value holds the number read from the camera on
    /// export, and the file's text on import.
    /// </summary>
    public class XmlData
    {
        public string name { get; set; }
        public string type { get; set; }
        public uint address { get; set; }
        public object value { get; set; }
        public int length { get; set; }
        public int option { get; set; }
    }
}
