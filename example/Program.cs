namespace LANNOTRA
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Plays the calling program's part: a module on the stand-in, every channel at ±10 V (0x08),
    /// and the alarm panel in a window. Arguments: module ID, aiCh, doCh (7002 4 4 by default).
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            CModule module = new CModule();
            module.ID = (args.Length > 0) ? args[0] : "7002";
            module.aiCh = (args.Length > 1) ? short.Parse(args[1]) : (short)4;
            module.doCh = (args.Length > 2) ? short.Parse(args[2]) : (short)4;
            module.address = 1;
            module.autoConfig = false;
            CIO io = new CIO(new ModuleStandIn(1, module.doCh), module);
            byte[] types = new byte[Math.Max(module.aiCh, module.doCh)];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = 0x08;
            }
            Form form = new Form();
            form.Text = "Alarm " + module.ID;
            form.AutoSize = true;
            form.Controls.Add(new aiAlarmCtrl(io, false, types));
            Application.Run(form);
        }
    }
}
