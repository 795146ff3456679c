/*
 * Tests drive a Gui through named controls and grid events. They check that masked reads keep only
 * writable register bits, that cell edits accept one hex byte and revert otherwise, and that combo
 * boxes map to register bit fields. Each test first sets the auto-write combo to index 0.
 */
using System.Windows.Forms;
using Xunit;

namespace EVTARIX.obvoDex.EVM.Tests
{
    // The rules the jobs rest on: the grid's write mask and hex parsing, the control-to-bits mapping
    public class RuleTests
    {
        [Fact]
        public void GridWriteMask_SendsOnlyTheMapsWritableBits()
        {
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                gui.Grid.SetRegValue(0x0C, 0xFF, Editor.Code);
                gui.Grid.SetRegValue(0x0A, 0xFF, Editor.Code);
                gui.Grid.SetRegValue(0x16, 0xFF, Editor.Code);

                // Bits 4..6 are read-only and bit 7 is not in the map
                Assert.Equal(0x0F, gui.Grid.GetRegValue(0x0C, true));
                // Passing false returns the stored 0xFF unmasked, so the mask affects only what is
                // sent.
                Assert.Equal(0xFF, gui.Grid.GetRegValue(0x0C, false));
                // A read-only register
                Assert.Equal(0x00, gui.Grid.GetRegValue(0x0A, true));
                // 0x1F means only bits 0..4 of 0x16 are writable.
                Assert.Equal(0x1F, gui.Grid.GetRegValue(0x16, true));
            }
        }

        [Fact]
        public void GridValueEdit_TakesOneHexByteWithOrWithoutPrefix()
        {
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;
                DataGridViewCell cell = gui.GridView.Rows[0x04].Cells[2];

                foreach (string good in new[] { "3f", "0X3F", " a " })
                {
                    cell.Value = good;
                    gui.GridEvent("OnCellEndEdit", 2, 0x04);
                    // The expected byte comes from the same trimmed text. Convert.ToByte with base
                    // 16 accepts a 0x or 0X prefix, so "3f" and "0X3F" give 0x3F and " a " gives
                    // 0x0A.
                    Assert.Equal(System.Convert.ToByte(good.Trim(), 16), gui.Grid.GetRegValue(0x04, false));
                }
                foreach (string bad in new[] { "", "0x", "100", "-1", "3G" })
                {
                    cell.Value = bad;
                    gui.GridEvent("OnCellEndEdit", 2, 0x04);
                    // Each rejected text keeps 0x0A, the last good value. The cell is then
                    // rewritten as two upper-case hex digits.
                    Assert.Equal(0x0A, gui.Grid.GetRegValue(0x04, false));
                    Assert.Equal("0A", cell.Value);
                }
            }
        }

        [Fact]
        public void ControlMapping_AListSetsOnlyItsBitsAndEachFieldIsReadFromItsBits()
        {
            using (Gui gui = new Gui())
            {
                gui.Get<ToolStripComboBox>("comboBox_AutoWrite").SelectedIndex = 0;

                // 0x05: TempThresh b0..b2 = 3, ChargeTermVolt b3..b4 = 2, MaxFastChrgCurr b5..b7 = 5
                gui.Grid.SetRegValue(0x05, 0xB3, Editor.File);
                Assert.Equal(3, gui.Get<ComboBox>("comboBox_T1_TempThresh").SelectedIndex);
                Assert.Equal(2, gui.Get<ComboBox>("comboBox_T1_ChargeTermVolt").SelectedIndex);
                Assert.Equal(5, gui.Get<ComboBox>("comboBox_T1_MaxFastChrgCurr").SelectedIndex);

                gui.Get<ComboBox>("comboBox_T1_ChargeTermVolt").SelectedIndex = 1;
                // 0xB3 with bits 3..4 cleared is 0xA3. Setting 1 in that field adds 0x08, giving
                // 0xAB, and the other fields are unchanged.
                Assert.Equal(0xAB, gui.Grid.GetRegValue(0x05, false));
            }
        }
    }
}
