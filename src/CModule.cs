namespace LANNOTRA
{
    /// <summary>
    /// The record of one module on the bus, as the configuration program fills it.
    /// </summary>
    public class CModule
    {
        public string ID;
        public byte address;
        public short aiCh;
        public short doCh;
        public short diCh;
        public bool autoConfig;
    }
}
