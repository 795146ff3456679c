/*
 * xUnit tests that each start the form through Gui, act on it as a user or the adapter would, and
 * check the grid, the controls, the activity log and the chip memory read back with Gui.ChipRead.
 * The chip memory is shared by every adapter object and persists from test to test, so a test that
 * depends on a register's starting value writes it with Gui.ChipWrite before creating the form.
 * Log entries have the form W I=48 A=0C D=05 C=1: direction, I2C address, register, data and a
 * count that restarts after each clear.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EVTARIX.obvoDex.EVM.Tests
{
    // One test a job of shared/jobs.md, each through Form1 as Program starts it
    public class JobTests
    {
        /// <summary>
        /// Delivers the form's private connect message number through WndProc directly. The adapter
        /// test shows wParam 0 closing the adapter and 1 connecting it.
        /// </summary>
        private static void SendConnectMessage(Gui gui, int wParam)
        {
            int number = (int)typeof(Form1).GetField("CONNECT_MSG_NUMBER", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object[] args = { Message.Create(gui.Form.Handle, number, (IntPtr)wParam, IntPtr.Zero) };
            typeof(Form1).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gui.Form, args);
        }

        [Fact]
        public void Start_ShowsTheMapsRowsAndSettingsAndReadsTheChipOnce()
        {
            // Written before startup, so the startup read must bring 0x05 into the grid and the
            // power-save box.
            Gui.ChipWrite(0x0C, 0x05);
            using (Gui gui = new Gui())
            {
                DataGridView view = gui.GridView;
                // Rows 0x00..0x18, 25 registers, remain visible, and every other row is hidden.
                Assert.Equal(Enumerable.Range(0, 0x19), view.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => r.Index));
                Assert.Equal("DCDC1_CTRL", view.Rows[0x0C].Cells[1].Value);
                Assert.Equal("AD_OUT2", view.Rows[0x18].Cells[1].Value);
                Assert.Equal(" 48", gui.Get<ToolStripComboBox>("comboBox_I2C_Address").Text);
                Assert.Equal("On", gui.Get<ToolStripComboBox>("comboBox_AutoWrite").Text);
                Assert.Equal("Off", gui.Get<ToolStripComboBox>("comboBox_AutoRead").Text);
                Assert.Equal(" USB2ANY Detected ", gui.Get<ToolStripStatusLabel>("toolStripStatusLabel7").Text);

                TabControl tabs = gui.Get<TabControl>("tabControl1");
                Assert.DoesNotContain(gui.Get<TabPage>("tabPage5"), tabs.TabPages.Cast<TabPage>());
                Assert.Same(gui.Get<TabPage>("tabPage1"), tabs.SelectedTab);

                // One read entry for each shown register.
                Assert.Equal(25, gui.Log.Count);
                Assert.All(gui.Log, entry => Assert.StartsWith("R I=48", entry));
                Assert.Equal("05", view.Rows[0x0C].Cells[2].Value);
                Assert.True(gui.Get<CheckBox>("checkBox_DCDC1_EnPowerSaveMode").Checked);
            }
        }

        [Fact]
        public void CustomerWarning_ShowsTheThreeLinesWithBoldWords()
        {
            using (Gui gui = new Gui())
            {
                // The warning box opens along with the form, so exactly one frmMessageBox exists.
                frmMessageBox box = Application.OpenForms.OfType<frmMessageBox>().Single();
                Assert.Equal(frmMessageBox.WindowsIcon.Warning, box.MessageIcon);

                RichTextBox text = box.Controls.OfType<RichTextBox>().Single();
                // The <BR> markers split the message into three lines.
                Assert.Equal(3, text.Lines.Length);
                Assert.Equal("Danger : In this GUI, some registers do not exist in TPS65090", text.Lines[0]);
                Assert.StartsWith("Caution : ", text.Lines[2]);

                int caution = text.Text.IndexOf("Caution");
                text.Select(caution, "Caution".Length);
                Assert.True(text.SelectionFont.Bold);
                // Skips "Caution" and the three characters after it, then checks that the next two
                // characters are not bold.
                text.Select(caution + "Caution".Length + 3, 2);
                Assert.False(text.SelectionFont.Bold);
            }
        }

        [Fact]
        public void AdapterUnpluggedAndPlugged_ClosesAndConnects()
        {
            using (Gui gui = new Gui())
            {
                ToolStripStatusLabel status = gui.Get<ToolStripStatusLabel>("toolStripStatusLabel7");
                string serial = null;

                // wParam 0 closes the adapter, so the serial number comes back empty.
                SendConnectMessage(gui, 0);
                Assert.Equal(" USB2ANY Not Detected ", status.Text);
                gui.Get<U2A>("u2a").GetSerialNumber(-1, ref serial);
                Assert.Equal("", serial);

                SendConnectMessage(gui, 1);
                Assert.Equal(" USB2ANY Detected ", status.Text);
                gui.Get<U2A>("u2a").GetSerialNumber(-1, ref serial);
                Assert.NotEqual("", serial);
            }
        }

        [Fact]
        public void ControlChange_SetsItsBitsAndWritesOnlyWithAutoWrite()
        {
            // Both registers start at 0 on the chip.
            Gui.ChipWrite(0x0D, 0x00);
            Gui.ChipWrite(0x11, 0x00);
            using (Gui gui = new Gui())
            {
                gui.ClearLog();
                // AutoWrite is on at start, so checking the box sets bit 0 of 0x0D and writes it
                // at once, making one log entry.
                gui.Get<CheckBox>("checkBox_DCDC2_Enable").Checked = true;
                Assert.Equal(0x01, gui.Grid.GetRegValue(0x0D, false));
                Assert.Equal(0x01, Gui.ChipRead(0x0D, 1)[0]);
                Assert.Equal(new[] { "W I=48 A=0D D=01 C=1" }, gui.Log);

                // Index 0 turns AutoWrite off. Wait-time index 3 then gives 0x0C, which is 3
                // shifted left by 2, in the grid only, and the log gains nothing.
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Get<ComboBox>("comboBox_FET3_WaitTime").SelectedIndex = 3;
                Assert.Equal(0x0C, gui.Grid.GetRegValue(0x11, false));
                Assert.Equal(0x00, Gui.ChipRead(0x11, 1)[0]);
                Assert.Single(gui.Log);
            }
        }

        [Fact]
        public void ReadShownAndReadAll_TakeTheChipsValuesWithoutWritingBack()
        {
            using (Gui gui = new Gui())
            {
                // Written after the startup read, so only the Read Shown click can bring these
                // values into the grid.
                Gui.ChipWrite(0x0F, 0x91);
                Gui.ChipWrite(0x16, 0x2A);
                gui.ClearLog();
                gui.Click("button_ReadShownRegisters_Click");

                Assert.Equal("91", gui.GridView.Rows[0x0F].Cells[2].Value);
                Assert.True(gui.Get<CheckBox>("checkBox_FET1_Enable").Checked);
                Assert.True(gui.Get<CheckBox>("checkBox_FET1_PowerGood").Checked);
                Assert.True(gui.Get<CheckBox>("checkBox_FET1_TimeOut").Checked);
                Assert.Equal(10, gui.Get<ComboBox>("comboBox_ADC_MUX").SelectedIndex);
                Assert.Equal(1, gui.Get<ComboBox>("comboBox_ADC_ConvStatus").SelectedIndex);
                // Read Shown reads the 25 shown registers and writes nothing.
                Assert.Equal(25, gui.Log.Count);

                Gui.ChipWrite(0x0F, 0x00);
                gui.Click("button_ReadAllRegisters_Click");
                Assert.False(gui.Get<CheckBox>("checkBox_FET1_Enable").Checked);
                // Read All adds another 25 entries, and every entry is still a read.
                Assert.Equal(50, gui.Log.Count);
                Assert.All(gui.Log, entry => Assert.StartsWith("R ", entry));
            }
        }

        [Fact]
        public void WriteShownAndWriteAll_SendTheGridWithWriteDisabledBitsAsZero()
        {
            // Clears 0x0C..0x0F on the chip.
            Gui.ChipWrite(0x0C, 0x00, 0x00, 0x00, 0x00);
            using (Gui gui = new Gui())
            {
                // AutoWrite is off, so the SetRegValue calls below stay in the grid.
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x00, 0xFF, Editor.Code);
                gui.Grid.SetRegValue(0x0C, 0xFF, Editor.Code);
                gui.Grid.SetRegValue(0x0F, 0xA5, Editor.Code);
                gui.ClearLog();

                gui.Click("button_WriteShownRegisters_Click");
                // Only write-enabled bits go out: 0xFF at 0x0C becomes 0x0F and 0xA5 at 0x0F
                // becomes 0x05. Register 0x00 sends 0x00 although the grid holds 0xFF.
                Assert.Equal(new byte[] { 0x0F, 0x00, 0x00, 0x05 }, Gui.ChipRead(0x0C, 4));
                Assert.Equal(0x00, Gui.ChipRead(0x00, 1)[0]);
                Assert.Equal(25, gui.Log.Count);
                // 0x0C is the 13th shown register counting from 0x00, so its write is entry 13.
                Assert.Contains("W I=48 A=0C D=0F C=13", gui.Log);
                Assert.Contains("W I=48 A=00 D=00 C=1", gui.Log);

                gui.Grid.SetRegValue(0x0D, 0x06, Editor.Code);
                gui.Click("button_WriteAllRegisters_Click");
                // Write All also sends 25 registers, which brings the log to 50.
                Assert.Equal(0x06, Gui.ChipRead(0x0D, 1)[0]);
                Assert.Equal(50, gui.Log.Count);
            }
        }

        [Fact]
        public void WriteShown_WaitsForATransferInProgress()
        {
            Gui.ChipWrite(0x0C, 0x00);
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x0C, 0x01, Editor.Code);
                gui.ClearLog();
                // Sets the private busy flag, so the click finds a transfer in progress and
                // neither writes nor logs anything.
                typeof(Form1).GetField("ReadOrWriteInProgress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gui.Form, true);

                gui.Click("button_WriteShownRegisters_Click");
                Assert.Equal(0x00, Gui.ChipRead(0x0C, 1)[0]);
                Assert.Empty(gui.Log);
            }
        }

        [Fact]
        public void GridValueEdit_StoresAHexByteAndRefusesOtherText()
        {
            Gui.ChipWrite(0x0C, 0x00);
            using (Gui gui = new Gui())
            {
                gui.ClearLog();
                DataGridViewCell cell = gui.GridView.Rows[0x0C].Cells[2];

                // The 0x prefix is accepted, and the cell is redrawn as two hex digits.
                cell.Value = "0x05";
                gui.GridEvent("OnCellEndEdit", 2, 0x0C);
                Assert.Equal("05", cell.Value);
                Assert.True(gui.Get<CheckBox>("checkBox_DCDC1_Enable").Checked);
                Assert.True(gui.Get<CheckBox>("checkBox_DCDC1_EnPowerSaveMode").Checked);
                Assert.Equal(0x05, Gui.ChipRead(0x0C, 1)[0]);
                Assert.Equal(new[] { "W I=48 A=0C D=05 C=1" }, gui.Log);

                // G1 isn't hex, so the value stays 05 and nothing more is logged.
                cell.Value = "G1";
                gui.GridEvent("OnCellEndEdit", 2, 0x0C);
                Assert.Equal("05", cell.Value);
                Assert.Equal(0x05, gui.Grid.GetRegValue(0x0C, false));
                Assert.Single(gui.Log);
            }
        }

        [Fact]
        public void GridBitClick_TogglesAWritableBitAndItsControl()
        {
            Gui.ChipWrite(0x0E, 0x00);
            using (Gui gui = new Gui())
            {
                // A click on b2 of 0x0E turns it from 0 to 1, giving 0x04. AutoWrite is on, so the
                // new value reaches the chip.
                gui.GridEvent("OnCellClick", Gui.BitColumn(2), 0x0E);
                Assert.Equal(0x04, gui.Grid.GetRegValue(0x0E, false));
                Assert.True(gui.Get<CheckBox>("checkBox_DCDC3_EnPowerSaveMode").Checked);
                Assert.Equal(0x04, Gui.ChipRead(0x0E, 1)[0]);

                // Over current is read-only
                gui.GridEvent("OnCellClick", Gui.BitColumn(5), 0x0E);
                // The value is unchanged and the over-current box stays unchecked.
                Assert.Equal(0x04, gui.Grid.GetRegValue(0x0E, false));
                Assert.False(gui.Get<CheckBox>("checkBox_DCDC3_OverCurrent").Checked);
            }
        }

        [Fact]
        public void GridWAndRButtons_WriteAndReadOneRegister()
        {
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x12, 0x03, Editor.Code);
                gui.ClearLog();
                // Column 11 is the W button and column 12 is the R button.
                gui.GridEvent("OnCellClick", 11, 0x12);
                Assert.Equal(0x03, Gui.ChipRead(0x12, 1)[0]);
                Assert.Equal(new[] { "W I=48 A=12 D=03 C=1" }, gui.Log);

                Gui.ChipWrite(0x13, 0x01);
                gui.GridEvent("OnCellClick", 12, 0x13);
                Assert.Equal(0x01, gui.Grid.GetRegValue(0x13, false));
                Assert.True(gui.Get<CheckBox>("checkBox_FET5_Enable").Checked);

                // Auto-read now polls only that register
                gui.ClearLog();
                gui.Call("timerAutoRead_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "R I=48 A=13 D=01 C=1" }, gui.Log);
            }
        }

        [Fact]
        public void AutoRead_SetsTheTimerAndRepeatsTheLastRead()
        {
            using (Gui gui = new Gui())
            {
                ToolStripComboBox autoRead = gui.Get<ToolStripComboBox>("comboBox_AutoRead");
                Timer timer = gui.Get<Timer>("timerAutoRead");
                gui.ClearLog();

                // Index 2 starts the timer at 5000 ms and reads once at once, 25 entries.
                autoRead.SelectedIndex = 2;
                Assert.True(timer.Enabled);
                Assert.Equal(5000, timer.Interval);
                Assert.Equal(25, gui.Log.Count);

                gui.Call("timerAutoRead_Tick", null, EventArgs.Empty);
                Assert.Equal(50, gui.Log.Count);

                // Clicking the combo box stops the timer. Index 4 then sets 20000 ms, and index 0
                // leaves the timer off.
                gui.Click("comboBox_AutoRead_Click");
                Assert.False(timer.Enabled);
                autoRead.SelectedIndex = 4;
                Assert.Equal(20000, timer.Interval);
                autoRead.SelectedIndex = 0;
                Assert.False(timer.Enabled);
            }
        }

        [Fact]
        public void AutoWrite_DecidesWhetherAGridEditReachesTheChip()
        {
            Gui.ChipWrite(0x0C, 0x00);
            using (Gui gui = new Gui())
            {
                ToolStripComboBox autoWrite = gui.Get<ToolStripComboBox>("comboBox_AutoWrite");
                DataGridViewCell cell = gui.GridView.Rows[0x0C].Cells[2];

                autoWrite.SelectedIndex = 0;
                cell.Value = "08";
                // With AutoWrite off, the typed 08 stays in the grid only.
                gui.GridEvent("OnCellEndEdit", 2, 0x0C);
                Assert.Equal(0x00, Gui.ChipRead(0x0C, 1)[0]);

                autoWrite.SelectedIndex = 1;
                // With AutoWrite on, a click on bit 0 writes the whole register: 0x08 with bit 0
                // set is 0x09.
                gui.GridEvent("OnCellClick", Gui.BitColumn(0), 0x0C);
                Assert.Equal(0x09, Gui.ChipRead(0x0C, 1)[0]);
            }
        }

        [Fact]
        public void I2CAddress_SendsTheFollowingTransfersThere()
        {
            using (Gui gui = new Gui())
            {
                // Index 0x49 selects I2C address 0x49, so the writes that follow go there.
                gui.Get<ToolStripComboBox>("comboBox_I2C_Address").SelectedIndex = 0x49;
                gui.ClearLog();
                gui.Grid.SetRegValue(0x0C, 0x01, Editor.Code);
                Assert.Equal(0x01, Gui.ChipRead(0x0C, 1, 0x49)[0]);
                Assert.Equal(new[] { "W I=49 A=0C D=01 C=1" }, gui.Log);
            }
        }

        [Fact]
        public void ActivityLog_KeepsTwoHundredEntriesAndRestartsAfterClear()
        {
            using (Gui gui = new Gui())
            {
                gui.ClearLog();
                // Nine Read All passes make 225 entries. The log keeps only the last 200, so the
                // first one left is entry 26 and the last is register 0x18 of the ninth pass.
                for (int i = 0; i < 9; i++)
                    gui.Click("button_ReadAllRegisters_Click");
                Assert.Equal(200, gui.Log.Count);
                Assert.EndsWith("C=26", gui.Log.First());
                Assert.EndsWith("A=18 D=00 C=225", gui.Log.Last());
                Assert.Equal("I2C: 100kHz", gui.Get<ToolStripStatusLabel>("toolStripStatusLabel2").Text);

                gui.ClearLog();
                Assert.Empty(gui.Log);
                // After a clear the count restarts at 1.
                gui.GridEvent("OnCellClick", 12, 0x0C);
                Assert.EndsWith("C=1", gui.Log.Single());
            }
        }

        [Fact]
        public void SaveShownAndSaveAll_WriteOneLinePerRegister()
        {
            string shownFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string allFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x0C, 0x3F, Editor.Code);
                SaveFileDialog dialog = gui.Get<SaveFileDialog>("saveFileDialog1");

                // The sender decides between Save Shown and Save All. All 25 map rows are shown,
                // so both files come out equal.
                gui.AnswerFileDialog(dialog, shownFile, () => gui.Call("button_SaveRegisters_Click", gui.Get<ToolStripButton>("button_SaveShownRegisters"), EventArgs.Empty));
                string[] lines = File.ReadAllLines(shownFile);
                Assert.Equal(25, lines.Length);
                // Each line holds the address, three spaces and the value.
                Assert.Equal("0C   3F", lines[0x0C]);

                gui.AnswerFileDialog(dialog, allFile, () => gui.Call("button_SaveRegisters_Click", gui.Get<ToolStripButton>("button_SaveAllRegisters"), EventArgs.Empty));
                Assert.Equal(lines, File.ReadAllLines(allFile));
            }
            File.Delete(shownFile);
            File.Delete(allFile);
        }

        [Fact]
        public void Load_SetsEachValidLineAndSkipsTheRest()
        {
            Gui.ChipWrite(0x0C, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00);
            string file = Path.GetTempFileName();
            // The lines are a comment, a colon separator, a comma followed by a tab, a value that
            // isn't hex and a missing value. Only 0C and 0F are taken.
            File.WriteAllLines(file, new[] { "// registers", "0C:05", "0F,\t03", "10 ZZ", "11" });
            using (Gui gui = new Gui())
            {
                string title = gui.AnswerFileDialog(gui.Get<OpenFileDialog>("openFileDialog1"), file, () => gui.Click("button_LoadRegisters_Click"));
                Assert.Equal("Load Registers", title);
                Assert.Equal(0x05, gui.Grid.GetRegValue(0x0C, false));
                Assert.True(gui.Get<CheckBox>("checkBox_DCDC1_EnPowerSaveMode").Checked);
                // Loading also writes the accepted values to the chip: 0x05 at 0x0C and 0x03 at
                // 0x0F, while the others stay 0.
                Assert.Equal(new byte[] { 0x05, 0x00, 0x00, 0x03, 0x00, 0x00 }, Gui.ChipRead(0x0C, 6));
            }
            File.Delete(file);
        }

        [Fact]
        public void AllRegistersRW_MakesEveryBitWritableAndTheFirstEntryRestoresTheMap()
        {
            using (Gui gui = new Gui())
            {
                ToolStripComboBox allRW = gui.Get<ToolStripComboBox>("comboBox_All_Registers_RW");
                // The box is hidden at start, but its selection still takes effect.
                Assert.False(allRW.Visible);
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x0C, 0xFF, Editor.Code);

                allRW.SelectedIndex = 1;
                // Index 1 makes every bit writable, so the full 0xFF goes out and the value cell
                // of register 0x00 becomes editable.
                Assert.Equal(0xFF, gui.Grid.GetRegValue(0x0C, true));
                Assert.False(gui.GridView.Rows[0x00].Cells[2].ReadOnly);

                allRW.SelectedIndex = 0;
                // Index 0 restores the map: 0x0C sends 0x0F again and 0x00 is read-only.
                Assert.Equal(0x0F, gui.Grid.GetRegValue(0x0C, true));
                Assert.True(gui.GridView.Rows[0x00].Cells[2].ReadOnly);
            }
        }

        [Fact]
        public void Hover_HighlightsTheControlOfABitAndTheBitsOfAControl()
        {
            using (Gui gui = new Gui())
            {
                ComboBox waitTime = gui.Get<ComboBox>("comboBox_FET3_WaitTime");
                // Hovering bit 3 of 0x11 highlights the wait-time box in cyan, and leaving the
                // cell turns it white.
                gui.GridEvent("OnCellMouseEnter", Gui.BitColumn(3), 0x11);
                Assert.Equal(Color.Cyan, waitTime.BackColor);
                gui.GridEvent("OnCellMouseLeave", Gui.BitColumn(3), 0x11);
                Assert.Equal(Color.White, waitTime.BackColor);

                CheckBox enExPin = gui.Get<CheckBox>("checkBox_DCDC1_EnExPin");
                DataGridViewCell bit = gui.GridView.Rows[0x0C].Cells[Gui.BitColumn(1)];
                // Works the other way too: hovering the EnExPin box highlights b1 of 0x0C, and
                // leaving it clears the cyan.
                typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(enExPin, new object[] { EventArgs.Empty });
                Assert.Equal(Color.Cyan, bit.Style.BackColor);
                typeof(Control).GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(enExPin, new object[] { EventArgs.Empty });
                Assert.NotEqual(Color.Cyan, bit.Style.BackColor);
            }
        }

        [Fact]
        public void WindowResize_TheGridsHeightFollows()
        {
            using (Gui gui = new Gui())
            {
                int height = gui.Grid.Height;
                // After messages are pumped, a window that grows by 100 pixels gives a grid that
                // grows by the same amount.
                gui.Form.Height += 100;
                Application.DoEvents();
                Assert.Equal(height + 100, gui.Grid.Height);
            }
        }
    }
}
