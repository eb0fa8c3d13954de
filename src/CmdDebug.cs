namespace LANNOTRA
{
    /// <summary>
    /// The record of one exchange with a module: the command sent and the answer received.
    /// </summary>
    public class CmdDebug
    {
        public string name;
        public string send;
        public string receive;

        public CmdDebug(string name)
        {
            this.name = name;
            this.send = string.Empty;
            this.receive = string.Empty;
        }
    }
}
