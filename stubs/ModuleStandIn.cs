// A stand-in for one analog input module on the serial bus, for the example and the tests: it
// answers the alarm commands of AIProtocol from what was written to it before. It is no part of
// the product and simulates no input, so no alarm latches.
namespace LANNOTRA
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class ModuleStandIn : Stream
    {
        private string address;
        private float[] hiLimit;
        private float[] loLimit;
        private short[] chMode;
        private short moduleMode;
        private int outputs;
        private StringBuilder line = new StringBuilder();
        private Queue<byte> answer = new Queue<byte>();

        public ModuleStandIn(byte address, int channels)
        {
            this.address = address.ToString("X2");
            // Commands without a channel digit use channel 0's limits, even with no channels.
            this.hiLimit = new float[Math.Max(channels, 1)];
            this.loLimit = new float[Math.Max(channels, 1)];
            this.chMode = new short[channels];
            this.moduleMode = 0;
            this.outputs = 0;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        /// <summary>
        /// Collects bytes up to CR, then queues the answer to that command with its CR.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < (offset + count); i++)
            {
                if (buffer[i] != '\r')
                {
                    this.line.Append((char)buffer[i]);
                    continue;
                }
                string reply = this.Answer(this.line.ToString());
                this.line.Length = 0;
                if (reply != null)
                {
                    foreach (byte b in Encoding.ASCII.GetBytes(reply + "\r"))
                    {
                        this.answer.Enqueue(b);
                    }
                }
            }
        }

        /// <summary>
        /// Hands out the queued answer bytes; 0 when there are none.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = 0;
            while ((n < count) && (this.answer.Count > 0))
            {
                buffer[offset + n] = this.answer.Dequeue();
                n++;
            }
            return n;
        }

        /// <summary>
        /// The answer to "@AA" + command + args, or null for another address.
        /// </summary>
        private string Answer(string command)
        {
            if ((command.Length < 5) || !command.StartsWith("@" + this.address, StringComparison.Ordinal))
            {
                return null;
            }
            string ok = "!" + this.address;
            string name = command.Substring(3, 2);
            string args = command.Substring(5);
            // One hex digit names the channel; without it, channel 0's limits and the module-wide mode.
            int ch = -1;
            if ((args.Length > 0) && Uri.IsHexDigit(args[0]))
            {
                ch = Convert.ToInt32(args.Substring(0, 1), 16);
                args = args.Substring(1);
            }
            if (ch >= this.chMode.Length)
            {
                return "?" + this.address;
            }
            int limitCh = Math.Max(ch, 0);
            float data = 0f;
            switch (name)
            {
                case "HI":
                case "LO":
                    if (!float.TryParse(args, NumberStyles.Float, CultureInfo.InvariantCulture, out data))
                    {
                        break;
                    }
                    if (name == "HI")
                    {
                        this.hiLimit[limitCh] = data;
                    }
                    else
                    {
                        this.loLimit[limitCh] = data;
                    }
                    return ok;
                case "RH":
                case "RL":
                    data = (name == "RH") ? this.hiLimit[limitCh] : this.loLimit[limitCh];
                    return ok + ((data < 0f) ? string.Empty : "+") + data.ToString("R", CultureInfo.InvariantCulture);
                case "EA":
                case "DA":
                    // EA takes M (momentary, 1) or L (latch, 2); DA takes nothing and disables.
                    short mode = (short)(((name == "EA") && (args.Length == 1)) ? ("ML".IndexOf(args[0]) + 1) : 0);
                    if ((name == "EA") ? (mode == 0) : (args.Length > 0))
                    {
                        break;
                    }
                    if (ch < 0)
                    {
                        this.moduleMode = mode;
                    }
                    else
                    {
                        this.chMode[ch] = mode;
                    }
                    return ok;
                case "RA":
                    return ok + ((ch < 0) ? this.moduleMode : this.chMode[ch]).ToString();
                case "DI":
                    if (args.Length > 0)
                    {
                        break;
                    }
                    return ok + this.moduleMode.ToString() + this.outputs.ToString("X2") + "00";
            }
            return "?" + this.address;
        }
    }
}
