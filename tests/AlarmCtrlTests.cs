namespace LANNOTRA
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class AlarmCtrlTests
    {
        // A link to a module with doCh channels; the stand-in always sits at address 1.
        private static CIO Link(string id, short doCh, byte address)
        {
            CModule module = new CModule();
            module.ID = id;
            module.aiCh = doCh;
            module.doCh = doCh;
            module.address = address;
            return new CIO(new ModuleStandIn(1, doCh), module);
        }

        private static byte[] Types(int count)
        {
            // Type 0x08 spans -10 to 10, so its scale is 1000 (10 × 10000 exceeds 32767, 10 × 1000
            // does not) and limits go out with three decimals.
            return Enumerable.Repeat((byte)0x08, count).ToArray();
        }

        private static string Box(aiAlarmCtrl ctrl, string name, int ch)
        {
            return ctrl.Controls[name + ch.ToString()].Text;
        }

        private static ComboBox[] Modes(aiAlarmCtrl ctrl)
        {
            return ctrl.Controls.OfType<ComboBox>().ToArray();
        }

        private static float Limit(CIO io, short ch, short hiLo)
        {
            CmdDebug cmd = new CmdDebug("");
            float data = float.NaN;
            Assert.Equal(0, AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, ch, hiLo, ref data));
            return data;
        }

        private static void SetLimits(CIO io, short ch, float hi, float lo)
        {
            CmdDebug cmd = new CmdDebug("");
            // hiLo 1 sends HI and 0 sends LO; with type 0x08, 2.5 goes out as "+2.500", which
            // parses back exactly.
            Assert.Equal(0, AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 0x08, 1, hi));
            Assert.Equal(0, AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 0x08, 0, lo));
        }

        /// <summary>
        /// The first three IDs expect one mode box per channel, the others a single module-wide
        /// box.
        /// </summary>
        [Theory]
        [InlineData("7026", 6, true)]
        [InlineData("87002", 4, true)]
        [InlineData("tAD4P2C2", 4, true)]
        [InlineData("7002", 4, false)]
        [InlineData("7012", 1, false)]
        public void Open_shows_the_module_limits_and_modes(string id, short doCh, bool modePerChannel)
        {
            CIO io = Link(id, doCh, 1);
            CmdDebug cmd = new CmdDebug("");
            for (short ch = 0; ch < doCh; ch++)
            {
                SetLimits(io, ch, ch + 1.5f, -ch - 1);
                // L stores mode 2 and M stores mode 1, so even channels expect index 2 and odd
                // ones index 1. The module-wide M set next expects index 1 on a single box.
                AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, ch, ((ch % 2) == 0) ? "L" : "M");
            }
            AIProtocol.EnableSimpleAI_Alarm(io, ref cmd, "M");
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(doCh));
            ComboBox[] modes = Modes(ctrl);
            Assert.Equal(modePerChannel ? doCh : 1, modes.Length);
            for (int ch = 0; ch < doCh; ch++)
            {
                // Expected text comes from float.ToString in the current culture, so the check
                // also holds where the decimal separator is a comma.
                Assert.Equal((ch + 1.5f).ToString(), Box(ctrl, "txtHiLimit", ch));
                Assert.Equal((-ch - 1f).ToString(), Box(ctrl, "txtLoLimit", ch));
            }
            for (int i = 0; i < modes.Length; i++)
            {
                Assert.Equal(modePerChannel ? (((i % 2) == 0) ? 2 : 1) : 1, modes[i].SelectedIndex);
            }
        }

        /// <summary>
        /// chosen holds one SelectedIndex per mode box, in box order.
        /// </summary>
        [Theory]
        [InlineData("87002", 2, new int[] { 0, 2 })]
        [InlineData("7002", 2, new int[] { 0 })]
        [InlineData("7012", 1, new int[] { 2 })]
        // -1: a box left with nothing chosen keeps the module's mode.
        [InlineData("87002", 2, new int[] { -1, 2 })]
        [InlineData("7002", 2, new int[] { -1 })]
        public void SetAlarm_writes_modes_and_limits_then_shows_the_module(string id, short doCh, int[] chosen)
        {
            CIO io = Link(id, doCh, 1);
            CmdDebug cmd = new CmdDebug("");
            // Everything starts at M (1), which is what a box left at -1 must read back.
            AIProtocol.EnableSimpleAI_Alarm(io, ref cmd, "M");
            for (short ch = 0; ch < doCh; ch++)
            {
                AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, ch, "M");
            }
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(doCh));
            using (Form form = new Form())
            {
                form.Controls.Add(ctrl);
                // Button.PerformClick raises Click only when the button can be selected, which
                // needs the form shown.
                form.Show();
                ComboBox[] modes = Modes(ctrl);
                for (int i = 0; i < chosen.Length; i++)
                {
                    modes[i].SelectedIndex = chosen[i];
                }
                for (int ch = 0; ch < doCh; ch++)
                {
                    ctrl.Controls["txtHiLimit" + ch.ToString()].Text = (ch + 2.5f).ToString();
                    // An empty box writes 0.
                    ctrl.Controls["txtLoLimit" + ch.ToString()].Text = (ch == 0) ? string.Empty : (-ch - 0.25f).ToString();
                }
                ((Button)ctrl.Controls["btnSetAlarm"]).PerformClick();
                for (short ch = 0; ch < doCh; ch++)
                {
                    // Channel 0's low box was left empty, so its limit and its redisplayed box are
                    // 0.
                    float lo = (ch == 0) ? 0f : (-ch - 0.25f);
                    Assert.Equal(ch + 2.5f, Limit(io, ch, 1));
                    Assert.Equal(lo, Limit(io, ch, 0));
                    Assert.Equal(lo.ToString(), Box(ctrl, "txtLoLimit", ch));
                }
            }
            short mode = -1;
            short hiLatch = 0;
            short loLatch = 0;
            for (short i = 0; i < chosen.Length; i++)
            {
                // Two chosen values mean per-channel boxes, read with RA. One value means the
                // module-wide mode, which is the first digit of the DI answer.
                if (chosen.Length > 1)
                {
                    AIProtocol.GetAI_ChAlarmMode(io, ref cmd, i, ref mode);
                }
                else
                {
                    AIProtocol.GetSimpleAI_AlarmStatus_DIO(io, ref cmd, ref mode, ref hiLatch, ref loLatch);
                }
                Assert.Equal((chosen[i] < 0) ? 1 : chosen[i], mode);
            }
        }

        [Fact]
        public void UseProtocol_shows_raw_limits_divided_by_the_type_scale_and_writes_them_raw()
        {
            CIO io = Link("7002", 2, 1);
            // With useProtocol above 0 the module holds engineering × scale. Type 0x08 has scale
            // 1000, so 5000 shows 5 and -2500 shows -2.5. Type 0x0F reaches 1372, so its scale is
            // 10 (1372 × 100 exceeds 32767) and 13720 shows 1372.
            io.useProtocol = 1;
            SetLimits(io, 0, 5000f, -2500f);
            SetLimits(io, 1, 13720f, 0f);
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, new byte[] { 0x08, 0x0F });
            Assert.Equal(5f.ToString(), Box(ctrl, "txtHiLimit", 0));
            Assert.Equal((-2.5f).ToString(), Box(ctrl, "txtLoLimit", 0));
            Assert.Equal(1372f.ToString(), Box(ctrl, "txtHiLimit", 1));
            using (Form form = new Form())
            {
                form.Controls.Add(ctrl);
                form.Show();
                ctrl.Controls["txtHiLimit0"].Text = 7.5f.ToString();
                ((Button)ctrl.Controls["btnSetAlarm"]).PerformClick();
                Assert.Equal(7.5f.ToString(), Box(ctrl, "txtHiLimit", 0));
            }
            // Typing 7.5 on a scale of 1000 writes 7500; the other limits are written back raw and
            // unchanged.
            Assert.Equal(7500f, Limit(io, 0, 1));
            Assert.Equal(-2500f, Limit(io, 0, 0));
            Assert.Equal(13720f, Limit(io, 1, 1));
        }

        [Fact]
        public void UpdateUseTypeCode_resets_changed_channels_to_the_new_range_and_writes_once()
        {
            CIO io = Link("87002", 2, 1);
            CmdDebug cmd = new CmdDebug("");
            SetLimits(io, 0, 3f, -3f);
            AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, 0, "L");
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(2));
            Assert.Equal(new short[] { 2, 0 }, ctrl.UpdateUseTypeCode(new byte[] { 0x08, 0x0F }));
            // Channel 0 keeps type 0x08 and its limit of 3. Channel 1 moves to 0x0F and gets that
            // type's range, -270 to 1372.
            Assert.Equal(3f, Limit(io, 0, 1));
            Assert.Equal(1372f, Limit(io, 1, 1));
            Assert.Equal(-270f, Limit(io, 1, 0));
            Assert.Equal(1372f.ToString(), Box(ctrl, "txtHiLimit", 1));
            // The same types again write nothing.
            SetLimits(io, 1, 7f, 1f);
            ctrl.UpdateUseTypeCode(new byte[] { 0x08, 0x0F });
            Assert.Equal(7f, Limit(io, 1, 1));
        }

        [Fact]
        public void UpdateUseTypeCode_on_one_limit_pair_writes_on_the_first_call_and_on_a_change()
        {
            CIO io = Link("7012", 1, 1);
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(1));
            ctrl.UpdateUseTypeCode(Types(1));
            // The first call writes type 0x08's full range even though the types did not change.
            Assert.Equal(10f, Limit(io, -1, 1));
            Assert.Equal(-10f, Limit(io, -1, 0));
            SetLimits(io, -1, 7f, 1f);
            // The same types again leave the 7 written just before.
            ctrl.UpdateUseTypeCode(Types(1));
            Assert.Equal(7f, Limit(io, -1, 1));
            ctrl.UpdateUseTypeCode(new byte[] { 0x0F });
            Assert.Equal(1372f, Limit(io, -1, 1));
            Assert.Equal(-270f, Limit(io, -1, 0));
        }

        [Theory]
        [InlineData(true, false, false)]
        [InlineData(true, true, true)]
        [InlineData(false, false, true)]
        public void SetAlarm_is_locked_while_auto_configured_and_online(bool autoConfig, bool offline, bool enabled)
        {
            CIO io = Link("7002", 2, 1);
            io.module.autoConfig = autoConfig;
            io.isOffline = offline;
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(2));
            // Only auto-configured and online disables the button; either condition alone leaves
            // it enabled.
            Assert.Equal(enabled, ctrl.Controls["btnSetAlarm"].Enabled);
        }

        [Fact]
        public void A_module_that_does_not_answer_leaves_the_boxes_as_they_were()
        {
            CIO io = Link("87002", 2, 2);
            aiAlarmCtrl ctrl = new aiAlarmCtrl(io, false, Types(2));
            ctrl.Controls["txtHiLimit1"].Text = "9";
            Assert.NotEqual(0, ctrl.GetAlarmConfig());
            Assert.Equal("9", Box(ctrl, "txtHiLimit", 1));
            // The low box still shows "0", because nothing from the module replaced it.
            Assert.Equal("0", Box(ctrl, "txtLoLimit", 0));
        }

        [Theory]
        [InlineData(1, 0x08, 1, 5f, "@01HI1+5.000")]
        [InlineData(-1, 0x0F, 0, -270f, "@01LO-270.0")]
        [InlineData(10, 0x04, 1, 0.5f, "@01HIA+0.5000")]
        public void Limit_commands_carry_the_channel_and_the_type_decimals(short ch, short type, short hiLo, float data, string sent)
        {
            // Sixteen channels let channel 10 through as the digit A.
            CIO io = Link("7002", 16, 1);
            CmdDebug cmd = new CmdDebug("");
            // 0x08 has scale 1000, giving three decimals. 0x0F has scale 10, giving one decimal,
            // and channel -1 adds no digit. 0x04 spans -1 to 1, so its scale is 10000 and it gets
            // four decimals.
            Assert.Equal(0, AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, type, hiLo, data));
            Assert.Equal(sent, cmd.send);
            Assert.Equal("!01", cmd.receive);
        }

        [Fact]
        public void A_refused_command_is_an_error()
        {
            CIO io = Link("7002", 2, 1);
            CmdDebug cmd = new CmdDebug("");
            short mode = 0;
            Assert.NotEqual(0, AIProtocol.GetAI_ChAlarmMode(io, ref cmd, 2, ref mode));
            Assert.Equal("?01", cmd.receive);
        }
    }
}
