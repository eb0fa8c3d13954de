/*
 * A WinForms control that shows and edits the analog-input alarm settings of one I/O module: the
 * alarm mode, either module-wide or per channel, and the high and low limits. The constructor uses
 * the module ID to choose how many limit rows and mode combo boxes to allocate. InitUI then builds
 * those controls, and GetAlarmDIOStatus and GetAlarmConfig fill them from the module through
 * AIProtocol calls on the shared CIO object. Clicking Set Alarm writes the modes and then the
 * limits, and reads everything back. UpdateUseTypeCode pushes new channel type codes and, when any
 * code changes, resets the limits to that type's range and writes them.
 */
namespace LANNOTRA
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// The control arrays are sized per module family in the constructor, and InitUI fills them, so
    /// their lengths set how many rows exist.
    /// </summary>
    public class aiAlarmCtrl : UserControl
    {
        #region Private Designer generated code
        private IContainer components;
        #endregion

        // Fields
        private bool OffLineFlag;
        /// <summary>
        /// Both assembly fields are filled from the executing assembly's name and version in the
        /// constructor.
        /// </summary>
        public string assemName;
        public string assemVer;
        /// <summary>
        /// The module link: the ID, channel counts, protocol flag and autoConfig/offline state all
        /// come from this object.
        /// </summary>
        private CIO gIO;
        private Label lbAlarmMode;
        private Label lbHighAlarm;
        private Label lbLowAlarm;
        /// <summary>
        /// Sized to the alarm channel count in the constructor.
        /// </summary>
        public float[] alarmHiLimit;
        public float[] alarmLoLimit;
        /// <summary>
        /// Holds one entry for a module-wide mode, or one per channel for 7026, 87002, tAD4P2C2,
        /// XV308 and XV310.
        /// </summary>
        private ComboBox[] cboAlarmMode;
        private Button btnSetAlarm;
        /// <summary>
        /// Number of limit rows InitUI builds; stays 0 for IDs the switch does not list.
        /// </summary>
        private int AlarmChCount;
        /// <summary>
        /// Last type code applied on single-channel modules. It starts at -1, which no byte can
        /// equal, so the first UpdateUseTypeCode call always applies its type.
        /// </summary>
        private short moduleTypeCode;
        private TextBox[] txtHLimit;
        private TextBox[] txtLLimit;
        public string protoVer;
        /// <summary>
        /// Indexed by channel; selects the scale in Var.gMEnginSize and the range in
        /// Var.gTypeMax/gTypeMin.
        /// </summary>
        private byte[] channelTypeCode;
        /// <summary>
        /// Last alarm mode read for each channel (0 Disable, 1 Momentary, 2 Latch);
        /// UpdateUseTypeCode returns this array.
        /// </summary>
        private short[] alarmArr;

        // Methods
        public aiAlarmCtrl(CIO io, bool ifOffline, byte[] chTypeCode)
        {
            this.OffLineFlag = false;
            this.AlarmChCount = 0;
            this.moduleTypeCode = -1;
            this.assemName = string.Empty;
            this.assemVer = string.Empty;
            this.protoVer = string.Empty;
            AssemblyName assemName = Assembly.GetExecutingAssembly().GetName();
            this.assemName = assemName.Name;
            this.assemVer = assemName.Version.ToString();
            this.InitializeComponent();
            this.gIO = io;
            this.OffLineFlag = ifOffline;
            this.channelTypeCode = chTypeCode;
            string moduleId = string.Empty;
            // IDs starting with "87" drop the leading 8 and keep four characters, so "87002"
            // becomes "7002" and takes that case.
            if (this.ID.Substring(0, 2) == "87")
            {
                moduleId = this.ID.Substring(1, 4);
            }
            else if ((((this.ID == "7026") || (this.ID == "tAD4P2C2")) || (this.ID == "XV308")) || (this.ID == "XV310"))
            {
                moduleId = this.ID;
            }
            else
            {
                // Other IDs keep only their first four characters, e.g. "7013P" becomes "7013"; an
                // ID shorter than four characters makes Substring throw.
                moduleId = this.ID.Substring(0, 4);
            }
            // For IDs not listed here, every array stays null and AlarmChCount stays 0.
            switch (moduleId)
            {
                case "7002":
                case "2002":
                case "87002":
                case "tAD4P2C2":
                case "7003":
                case "XV308":
                case "XV310":
                    // Multi-channel family: one limit row per DO channel.
                    this.txtHLimit = new TextBox[this.DOCh];
                    this.txtLLimit = new TextBox[this.DOCh];
                    this.alarmHiLimit = new float[this.DOCh];
                    this.alarmLoLimit = new float[this.DOCh];
                    // Only the per-channel-mode IDs get one combo per channel; the rest share a
                    // single module-wide combo.
                    if (!(((this.ID == "87002") || (this.ID == "tAD4P2C2")) || (this.ID == "XV308")) && (this.ID != "XV310"))
                    {
                        this.cboAlarmMode = new ComboBox[1];
                    }
                    else
                    {
                        this.cboAlarmMode = new ComboBox[this.DOCh];
                    }
                    this.AlarmChCount = this.DOCh;
                    this.alarmArr = new short[this.DOCh];
                    break;

                // Single-channel modules: one row and one module-wide mode.
                case "7011":
                case "7012":
                case "7013":
                case "7014":
                case "7016":
                    this.txtHLimit = new TextBox[1];
                    this.txtLLimit = new TextBox[1];
                    this.alarmHiLimit = new float[1];
                    this.alarmLoLimit = new float[1];
                    this.cboAlarmMode = new ComboBox[1];
                    this.AlarmChCount = 1;
                    this.alarmArr = new short[1];
                    break;

                case "7026":
                    this.txtHLimit = new TextBox[this.DOCh];
                    this.txtLLimit = new TextBox[this.DOCh];
                    this.alarmHiLimit = new float[this.DOCh];
                    this.alarmLoLimit = new float[this.DOCh];
                    this.cboAlarmMode = new ComboBox[this.DOCh];
                    this.AlarmChCount = this.DOCh;
                    this.alarmArr = new short[this.DOCh];
                    break;
            }
            // InitUI must run after the arrays exist and before any read, because the reads write
            // into the text boxes and combos it creates.
            this.InitUI();
            // Modules without per-channel modes get their single mode from the DIO alarm status
            // call.
            if ((((this.ID != "7026") && (this.ID != "87002")) && ((this.ID != "tAD4P2C2") && (this.ID != "XV308"))) && (this.ID != "XV310"))
            {
                this.GetAlarmDIOStatus();
            }
            this.GetAlarmConfig();
        }

        private void btnSetAlarm_Click(object sender, EventArgs e)
        {
            this.UpdateAlarmConfig();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies the module's limits into the text boxes and, for per-channel-mode IDs, the modes
        /// into the combos. It returns the code of the last call made, so an earlier failure can be
        /// hidden by a later success. A failed read leaves that box unchanged.
        /// </summary>
        public short GetAlarmConfig()
        {
            short errCode = 0;
            float hdata = 0f;
            float ldata = 0f;
            short alarmType = 0;
            CmdDebug cmd = new CmdDebug("");
            // The multi-channel family reads each channel by index; every other module reads with
            // channel -1 on the path below.
            if ((((this.ID == "7002") || (this.ID == "2002")) || ((this.ID == "7003") || (this.ID == "7026"))) || ((this.ID == "87002") || (this.ID == "tAD4P2C2")) || ((this.ID == "XV308") || (this.ID == "XV310")))
            {
                for (short ch = 0; ch < this.DOCh; ch++)
                {
                    // Type 0 is the low limit and 1 is the high limit, as the command names show.
                    cmd = new CmdDebug("Get_Low_AlarmLimit_" + ch.ToString());
                    errCode = AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cmd, ch, 0, ref ldata);
                    if (errCode == 0)
                    {
                        // With useProtocol above 0, the raw value is divided by the channel type's
                        // scale. For example, a raw 5000 with a scale of 1000 shows as "5".
                        if (this.gIO.useProtocol > 0)
                        {
                            this.txtLLimit[ch].Text = (ldata / Var.gMEnginSize[this.channelTypeCode[ch]]).ToString();
                        }
                        else
                        {
                            this.txtLLimit[ch].Text = ldata.ToString();
                        }
                    }
                    cmd = new CmdDebug("Get_High_AlarmLimit_" + ch.ToString());
                    errCode = AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cmd, ch, 1, ref hdata);
                    if (errCode == 0)
                    {
                        if (this.gIO.useProtocol > 0)
                        {
                            this.txtHLimit[ch].Text = (hdata / Var.gMEnginSize[this.channelTypeCode[ch]]).ToString();
                        }
                        else
                        {
                            this.txtHLimit[ch].Text = hdata.ToString();
                        }
                    }
                    // The mode index returned is used directly as the combo index, matching the
                    // Disable/Momentary/Latch item order.
                    if ((((this.ID == "7026") || (this.ID == "87002")) || (this.ID == "tAD4P2C2")) || ((this.ID == "XV308") || (this.ID == "XV310")))
                    {
                        cmd = new CmdDebug("GetAI_ChAlarmMode_" + ch.ToString());
                        errCode = AIProtocol.GetAI_ChAlarmMode(this.gIO, ref cmd, ch, ref alarmType);
                        if (errCode == 0)
                        {
                            this.alarmArr[ch] = alarmType;
                            this.cboAlarmMode[ch].SelectedIndex = alarmType;
                        }
                    }
                }
                return errCode;
            }
            // Single-channel path: the value is shown as read, with no scaling at all.
            cmd = new CmdDebug("Get_Low_AlarmLimit");
            errCode = AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, 0, ref ldata);
            if (errCode == 0)
            {
                this.txtLLimit[0].Text = ldata.ToString();
            }
            cmd = new CmdDebug("Get_High_AlarmLimit");
            errCode = AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, 1, ref hdata);
            if (errCode == 0)
            {
                this.txtHLimit[0].Text = hdata.ToString();
            }
            return errCode;
        }

        /// <summary>
        /// Reads the module-wide alarm enable type into cboAlarmMode[0] and alarmArr; the latch
        /// flags are read but not shown.
        /// </summary>
        public short GetAlarmDIOStatus()
        {
            short errCode = 0;
            short enableType = 0;
            short hiLimitLatch = 0;
            short loLimitLatch = 0;
            CmdDebug cmd = new CmdDebug("GetAlarmStatus_DIO");
            errCode = AIProtocol.GetSimpleAI_AlarmStatus_DIO(this.gIO, ref cmd, ref enableType, ref hiLimitLatch, ref loLimitLatch);
            if (errCode == 0)
            {
                // Setting SelectedIndex outside the three items throws, so enableType must be 0, 1
                // or 2 here.
                this.cboAlarmMode[0].SelectedIndex = enableType;
                // The mode is module-wide, so it is every channel's mode.
                for (int i = 0; i < this.alarmArr.Length; i++)
                {
                    this.alarmArr[i] = enableType;
                }
            }
            return errCode;
        }

        /// <summary>
        /// Designer layout. The header labels' left edges and widths define the column positions
        /// and box widths that InitUI uses for every row.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbAlarmMode = new Label();
            this.lbLowAlarm = new Label();
            this.lbHighAlarm = new Label();
            this.btnSetAlarm = new Button();
            base.SuspendLayout();
            this.lbAlarmMode.Location = new Point(10, 4);
            this.lbAlarmMode.Name = "lbAlarmMode";
            this.lbAlarmMode.Size = new Size(83, 18);
            this.lbAlarmMode.Text = "Alarm Mode";
            this.lbLowAlarm.Location = new Point(230, 4);
            this.lbLowAlarm.Name = "lbLowAlarm";
            this.lbLowAlarm.Size = new Size(104, 18);
            this.lbLowAlarm.Text = "Low Alarm Limit";
            this.lbHighAlarm.Location = new Point(113, 4);
            this.lbHighAlarm.Name = "lbHighAlarm";
            this.lbHighAlarm.Size = new Size(108, 18);
            this.lbHighAlarm.Text = "High Alarm Limit";
            this.btnSetAlarm.Location = new Point(10, 131);
            this.btnSetAlarm.Name = "btnSetAlarm";
            this.btnSetAlarm.Size = new Size(79, 23);
            this.btnSetAlarm.TabIndex = 66;
            this.btnSetAlarm.Text = "Set Alarm";
            this.btnSetAlarm.Click += new EventHandler(this.btnSetAlarm_Click);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Controls.Add(this.lbAlarmMode);
            base.Controls.Add(this.lbLowAlarm);
            base.Controls.Add(this.lbHighAlarm);
            base.Controls.Add(this.btnSetAlarm);
            base.Name = "aiAlarmCtrl";
            base.Size = new Size(358, 178);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the limit rows top to bottom, then places the mode combo and the Set Alarm button
        /// according to the module family, and sizes the control to fit.
        /// </summary>
        private void InitUI()
        {
            int height = 18;
            // The first row starts 2 px below the header labels.
            int top = this.lbHighAlarm.Top + this.lbHighAlarm.Height + 2;
            int space = 5;
            int chGap = this.AICh / 2;
            int left = 20;
            if (this.AICh > 10)
            {
                chGap = this.AICh / 2;
            }
            else
            {
                chGap = this.AICh;
            }
            if ((this.AICh == 10) || (this.AICh == 20))
            {
                space = 30;
            }
            else
            {
                space = 10;
            }
            // Each row puts the high box under the high header, the low box under the low header,
            // and, for per-channel-mode IDs, a combo under the mode header.
            for (int i = 0; i < this.AlarmChCount; i++)
            {
                left = this.lbHighAlarm.Left;
                this.txtHLimit[i] = new TextBox();
                this.txtHLimit[i].Width = this.lbHighAlarm.Width - 5;
                this.txtHLimit[i].Height = height;
                this.txtHLimit[i].Name = "txtHiLimit" + i.ToString();
                this.txtHLimit[i].Text = "0";
                this.txtHLimit[i].ForeColor = Color.Black;
                this.txtHLimit[i].BackColor = Color.White;
                this.txtHLimit[i].Location = new Point(left, top);
                base.Controls.Add(this.txtHLimit[i]);
                left = this.lbLowAlarm.Left;
                this.txtLLimit[i] = new TextBox();
                this.txtLLimit[i].Width = this.lbLowAlarm.Width - 5;
                this.txtLLimit[i].Height = height;
                this.txtLLimit[i].Name = "txtLoLimit" + i.ToString();
                this.txtLLimit[i].Text = "0";
                this.txtLLimit[i].ForeColor = Color.Black;
                this.txtLLimit[i].BackColor = Color.White;
                this.txtLLimit[i].Location = new Point(left, top);
                base.Controls.Add(this.txtLLimit[i]);
                left = this.lbAlarmMode.Left;
                if ((((this.ID == "7026") || (this.ID == "87002")) || ((this.ID == "tAD4P2C2") || (this.ID == "XV308"))) || (this.ID == "XV310"))
                {
                    this.cboAlarmMode[i] = new ComboBox();
                    this.cboAlarmMode[i].Width = this.lbAlarmMode.Width - 5;
                    this.cboAlarmMode[i].Location = new Point(left, top);
                    base.Controls.Add(this.cboAlarmMode[i]);
                    this.cboAlarmMode[i].Items.Add("Disable");
                    this.cboAlarmMode[i].Items.Add("Momentary");
                    this.cboAlarmMode[i].Items.Add("Latch");
                }
                // The next row starts 2 px below this row's high box, so rows stack with no
                // overlap.
                top = this.txtHLimit[i].Top + this.txtHLimit[i].Height + 2;
            }
            // Button placement depends on the family. For single-channel modules, the shared combo
            // is created here.
            if (this.ID != "7026")
            {
                if ((this.ID == "87002") || (this.ID == "tAD4P2C2") || (this.ID == "XV308") || (this.ID == "XV310"))
                {
                    // Button goes 10 px under the last channel's combo, in the low-limit column.
                    this.btnSetAlarm.Location = new Point(this.txtLLimit[this.DOCh - 1].Left, (this.cboAlarmMode[this.DOCh - 1].Top + this.cboAlarmMode[this.DOCh - 1].Height) + 10);
                }
                else
                {
                    // The module-wide combo sits on the first row's line in the mode column.
                    this.cboAlarmMode[0] = new ComboBox();
                    this.cboAlarmMode[0].Width = this.lbAlarmMode.Width - 5;
                    base.Controls.Add(this.cboAlarmMode[0]);
                    if (((this.ID == "7002") || (this.ID == "2002")) || (this.ID == "7003"))
                    {
                        this.cboAlarmMode[0].Location = new Point(this.lbAlarmMode.Left + 5, this.txtLLimit[0].Top);
                        // For the multi-row 7002/2002/7003 layout, the button sits in the mode
                        // column on the last row's line, below the shared combo.
                        this.btnSetAlarm.Location = new Point(this.lbAlarmMode.Left, this.txtLLimit[this.AlarmChCount - 1].Top);
                    }
                    else
                    {
                        this.cboAlarmMode[0].Location = new Point(this.lbAlarmMode.Left, this.txtLLimit[0].Top);
                        // Single-channel layout: button 5 px under the combo, in the low-limit
                        // column.
                        this.btnSetAlarm.Location = new Point(this.txtLLimit[0].Left, (this.cboAlarmMode[0].Top + this.cboAlarmMode[0].Height) + 5);
                    }
                    this.cboAlarmMode[0].Items.Add("Disable");
                    this.cboAlarmMode[0].Items.Add("Momentary");
                    this.cboAlarmMode[0].Items.Add("Latch");
                }
            }
            else
            {
                // For 7026 the button goes 5 px under the last row, in the mode column.
                this.btnSetAlarm.Location = new Point(this.lbAlarmMode.Left, (this.txtLLimit[this.AlarmChCount - 1].Top + this.txtLLimit[this.AlarmChCount - 1].Height) + 5);
            }
            // Width reaches the low-limit column's right edge plus 10 px; height ends 10 px below
            // the button.
            base.Width = this.lbLowAlarm.Left + this.lbLowAlarm.Width + 10;
            base.Height = (this.btnSetAlarm.Top + this.btnSetAlarm.Height) + 10;
            // While the module is online and auto-configured, writing from this control is
            // disabled.
            if (this.gIO.module.autoConfig && !this.gIO.isOffline)
            {
                this.btnSetAlarm.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the modes first and then the limits, and finally reads both back, so the boxes
        /// show what the module accepted. Any text that Str2Float parses is sent as it is, with no
        /// range check here.
        /// </summary>
        private void UpdateAlarmConfig()
        {
            float hdata = 0f;
            float ldata = 0f;
            short chAlarmMode = 0;
            // Combo index 1 or 2 picks "M" or "L"; index 0 disables instead of sending "D".
            string[] alarmType = new string[] { "D", "M", "L" };
            short errCode = -1;
            CmdDebug cmd = new CmdDebug("");
            if ((((this.ID == "7026") || (this.ID == "87002")) || (this.ID == "tAD4P2C2")) || ((this.ID == "XV308") || (this.ID == "XV310")))
            {
                for (int ch = 0; ch < this.DOCh; ch++)
                {
                    // SelectedIndex is -1 when nothing is chosen; then no mode is sent and the
                    // module keeps its own.
                    chAlarmMode = (short)this.cboAlarmMode[ch].SelectedIndex;
                    if (chAlarmMode == 0)
                    {
                        cmd = new CmdDebug("DisableAI_ChAlarm_" + ch.ToString());
                        errCode = AIProtocol.DisableAI_ChAlarm(this.gIO, ref cmd, (short)ch);
                    }
                    else if (chAlarmMode > 0)
                    {
                        cmd = new CmdDebug("EnableAI_ChAlarmMode_" + ch.ToString());
                        errCode = AIProtocol.EnableAI_ChAlarmMode(this.gIO, ref cmd, (short)ch, alarmType[chAlarmMode]);
                    }
                }
            }
            else
            {
                // Module-wide mode: one disable or enable call for the whole module.
                chAlarmMode = (short)this.cboAlarmMode[0].SelectedIndex;
                if (chAlarmMode == 0)
                {
                    cmd = new CmdDebug("DisableAI_Alarm");
                    // Channel arguments of -1 address the module as a whole, not a single channel.
                    errCode = AIProtocol.DisableAI_Alarm(this.gIO, ref cmd, -1, -1);
                }
                else if (chAlarmMode > 0)
                {
                    cmd = new CmdDebug("EnableSimpleAI_Alarm");
                    errCode = AIProtocol.EnableSimpleAI_Alarm(this.gIO, ref cmd, alarmType[chAlarmMode]);
                }
            }
            // These are the same multi-channel IDs that GetAlarmConfig reads per channel; the
            // writes here mirror those reads.
            if ((((this.ID == "7002") || (this.ID == "2002")) || (this.ID == "7003")) || ((this.ID == "7026") || (this.ID == "87002")) || (this.ID == "tAD4P2C2") || (this.ID == "XV308") || (this.ID == "XV310"))
            {
                for (short i = 0; i < this.DOCh; i++)
                {
                    if (this.gIO.useProtocol > 0)
                    {
                        // Multiplying by the scale reverses the division done on read, e.g. "5"
                        // with a scale of 1000 sends 5000.
                        hdata = Utility.Str2Float(this.txtHLimit[i].Text) * Var.gMEnginSize[this.channelTypeCode[i]];
                        ldata = Utility.Str2Float(this.txtLLimit[i].Text) * Var.gMEnginSize[this.channelTypeCode[i]];
                    }
                    else
                    {
                        hdata = Utility.Str2Float(this.txtHLimit[i].Text);
                        ldata = Utility.Str2Float(this.txtLLimit[i].Text);
                    }
                    // For each channel the high limit is written before the low one; the
                    // single-channel path below writes low first.
                    cmd = new CmdDebug("Set_High_AlarmLimit_" + i.ToString());
                    errCode = AIProtocol.SetSimpleAI_AlarmLimit(this.gIO, ref cmd, i, this.channelTypeCode[i], 1, hdata);
                    cmd = new CmdDebug("Set_Low_AlarmLimit_" + i.ToString());
                    errCode = AIProtocol.SetSimpleAI_AlarmLimit(this.gIO, ref cmd, i, this.channelTypeCode[i], 0, ldata);
                }
            }
            else
            {
                // Single-channel values are sent unscaled, but the write still passes channel 0's
                // type code.
                hdata = Utility.Str2Float(this.txtHLimit[0].Text);
                ldata = Utility.Str2Float(this.txtLLimit[0].Text);
                cmd = new CmdDebug("Set_Low_AlarmLimit");
                errCode = AIProtocol.SetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, this.channelTypeCode[0], 0, ldata);
                cmd = new CmdDebug("Set_High_AlarmLimit");
                errCode = AIProtocol.SetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, this.channelTypeCode[0], 1, hdata);
            }
            // Read back in the same order as the constructor, so the display matches the module.
            if ((((this.ID != "7026") && (this.ID != "87002")) && ((this.ID != "tAD4P2C2") && (this.ID != "XV308"))) && (this.ID != "XV310"))
            {
                this.GetAlarmDIOStatus();
            }
            this.GetAlarmConfig();
        }

        /// <summary>
        /// Every per-family branch in this control compares against this value.
        /// </summary>
        public string ID
        {
            get
            {
                return this.gIO.module.ID;
            }
        }

        /// <summary>
        /// 87016 and 7016 always report one AI channel, whatever the module says.
        /// </summary>
        public short AICh
        {
            get
            {
                if ((this.ID == "87016") || (this.ID == "7016"))
                {
                    return 1;
                }
                return this.gIO.module.aiCh;
            }
        }

        /// <summary>
        /// The multi-channel family uses this count as its number of alarm rows.
        /// </summary>
        public short DOCh
        {
            get
            {
                return this.gIO.module.doCh;
            }
        }

        public short DICh
        {
            get
            {
                return this.gIO.module.diCh;
            }
        }

        /// <summary>
        /// Applies new channel type codes and returns the current mode per channel. When a code
        /// changes, that channel's limits are reset to the full range of the new type and written
        /// to the module.
        /// </summary>
        public short[] UpdateUseTypeCode(byte[] chType)
        {
            bool ifUpdate = false;
            // This is a substring match, so "87016" also matches "7016". These modules have one
            // alarm row, driven by channel 0's type.
            if (((((this.gIO.module.ID.IndexOf("7011") >= 0) || (this.gIO.module.ID.IndexOf("7013P") >= 0)) || (this.gIO.module.ID.IndexOf("7012") >= 0)) || (this.gIO.module.ID.IndexOf("7014") >= 0)) || (this.gIO.module.ID.IndexOf("7016") >= 0))
            {
                // Only chType[0] is compared, and an unchanged code writes nothing.
                if (this.moduleTypeCode != chType[0])
                {
                    this.moduleTypeCode = chType[0];
                    this.txtHLimit[0].Text = Var.gTypeMax[chType[0]].ToString();
                    this.txtLLimit[0].Text = Var.gTypeMin[chType[0]].ToString();
                    // All codes are copied, so every later scale lookup sees the new types.
                    for (int i = 0; i < chType.Length; i++)
                    {
                        this.channelTypeCode[i] = chType[i];
                    }
                    this.UpdateAlarmConfig();
                }
                return this.alarmArr;
            }
            // Per-channel path: each changed code is stored, and only channels below DOCh have
            // limit boxes to reset.
            for (int i = 0; i < chType.Length; i++)
            {
                if (this.channelTypeCode[i] != chType[i])
                {
                    ifUpdate = true;
                    this.channelTypeCode[i] = chType[i];
                    if (i < this.DOCh)
                    {
                        this.txtHLimit[i].Text = Var.gTypeMax[chType[i]].ToString();
                        this.txtLLimit[i].Text = Var.gTypeMin[chType[i]].ToString();
                    }
                }
            }
            // A single write covers every change, e.g. [3,3] becoming [3,5] resets only channel
            // 1's boxes, then writes once.
            if (ifUpdate)
            {
                this.UpdateAlarmConfig();
            }
            return this.alarmArr;
        }
    }
}
