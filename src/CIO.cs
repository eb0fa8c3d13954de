namespace LANNOTRA
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The link to one module: the port the calling program opened and the module's record.
    /// </summary>
    public class CIO
    {
        public CModule module;
        // Above 0 the module holds its limits as raw whole numbers: the engineering value times
        // Var.gMEnginSize of the channel's type.
        public int useProtocol;
        public bool isOffline;
        private Stream port;

        public CIO(Stream port, CModule module)
        {
            this.port = port;
            this.module = module;
            this.useProtocol = 0;
            this.isOffline = false;
        }

        /// <summary>
        /// Sends one command line ended by CR and reads the answer up to CR. Returns 0 with the
        /// answer, -1 when no answer comes.
        /// </summary>
        public short SendCmd(string send, ref string receive)
        {
            StringBuilder answer = new StringBuilder();
            receive = string.Empty;
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(send + "\r");
                this.port.Write(data, 0, data.Length);
                int b = this.port.ReadByte();
                while (b != '\r')
                {
                    if (b < 0)
                    {
                        return -1;
                    }
                    answer.Append((char)b);
                    b = this.port.ReadByte();
                }
            }
            catch (IOException)
            {
                return -1;
            }
            catch (TimeoutException)
            {
                return -1;
            }
            receive = answer.ToString();
            return 0;
        }
    }
}
