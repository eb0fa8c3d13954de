namespace LANNOTRA
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The module's alarm commands. Each call sends one command for io.module.address, stores it
    /// and the answer in cmd, and returns 0 when the module answers "!AA", -1 when it does not
    /// answer, -2 when it refuses and -3 when its data does not parse.
    /// </summary>
    public class AIProtocol
    {
        public static short SetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short typeCode, short hiLo, float data)
        {
            string digits = "0";
            // As many decimals as the type's scale has zeros: 1000 gives +5.000.
            int decimals = Var.gMEnginSize[typeCode].ToString().Length - 1;
            if (decimals > 0)
            {
                digits = "0." + new string('0', decimals);
            }
            string text = data.ToString("+" + digits + ";-" + digits + ";+" + digits, CultureInfo.InvariantCulture);
            string answer = string.Empty;
            return AIProtocol.Exchange(io, ref cmd, ((hiLo == 1) ? "HI" : "LO") + AIProtocol.Channel(ch) + text, ref answer);
        }

        public static short GetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short hiLo, ref float data)
        {
            string answer = string.Empty;
            short errCode = AIProtocol.Exchange(io, ref cmd, ((hiLo == 1) ? "RH" : "RL") + AIProtocol.Channel(ch), ref answer);
            if (errCode != 0)
            {
                return errCode;
            }
            if (!float.TryParse(answer, NumberStyles.Float, CultureInfo.InvariantCulture, out data))
            {
                return -3;
            }
            return 0;
        }

        public static short EnableSimpleAI_Alarm(CIO io, ref CmdDebug cmd, string mode)
        {
            return AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, -1, mode);
        }

        public static short EnableAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, string mode)
        {
            string answer = string.Empty;
            return AIProtocol.Exchange(io, ref cmd, "EA" + AIProtocol.Channel(ch) + mode, ref answer);
        }

        public static short DisableAI_Alarm(CIO io, ref CmdDebug cmd, short ch, short hiLo)
        {
            string answer = string.Empty;
            return AIProtocol.Exchange(io, ref cmd, "DA" + AIProtocol.Channel(ch), ref answer);
        }

        public static short DisableAI_ChAlarm(CIO io, ref CmdDebug cmd, short ch)
        {
            return AIProtocol.DisableAI_Alarm(io, ref cmd, ch, -1);
        }

        public static short GetAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, ref short mode)
        {
            string answer = string.Empty;
            short errCode = AIProtocol.Exchange(io, ref cmd, "RA" + AIProtocol.Channel(ch), ref answer);
            if (errCode != 0)
            {
                return errCode;
            }
            if (!short.TryParse(answer, NumberStyles.None, CultureInfo.InvariantCulture, out mode))
            {
                return -3;
            }
            return 0;
        }

        /// <summary>
        /// "!AASOOII": S the module-wide mode, OO the digital outputs in hex (bit 1 the high-limit
        /// latch, bit 0 the low-limit latch), II the digital inputs.
        /// </summary>
        public static short GetSimpleAI_AlarmStatus_DIO(CIO io, ref CmdDebug cmd, ref short enableType, ref short hiLimitLatch, ref short loLimitLatch)
        {
            string answer = string.Empty;
            int outputs = 0;
            short errCode = AIProtocol.Exchange(io, ref cmd, "DI", ref answer);
            if (errCode != 0)
            {
                return errCode;
            }
            if ((answer.Length != 5) || !short.TryParse(answer.Substring(0, 1), NumberStyles.None, CultureInfo.InvariantCulture, out enableType) || !int.TryParse(answer.Substring(1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out outputs))
            {
                return -3;
            }
            hiLimitLatch = (short)((outputs >> 1) & 1);
            loLimitLatch = (short)(outputs & 1);
            return 0;
        }

        /// <summary>
        /// The channel as one hex digit; nothing for -1, the whole module.
        /// </summary>
        private static string Channel(short ch)
        {
            if (ch < 0)
            {
                return string.Empty;
            }
            return ch.ToString("X");
        }

        /// <summary>
        /// Sends "@AA" + body through io, stores the exchange in cmd and hands out what follows
        /// "!AA" in the answer.
        /// </summary>
        private static short Exchange(CIO io, ref CmdDebug cmd, string body, ref string data)
        {
            string address = io.module.address.ToString("X2");
            string answer = string.Empty;
            cmd.send = "@" + address + body;
            short errCode = io.SendCmd(cmd.send, ref answer);
            cmd.receive = answer;
            if (errCode != 0)
            {
                return errCode;
            }
            if (!answer.StartsWith("!" + address, StringComparison.Ordinal))
            {
                return -2;
            }
            data = answer.Substring(3);
            return 0;
        }
    }
}
