/*
 * Holds a byte value and read and write permissions for each of the 256 register addresses, and
 * shows them in a grid with one row per address. Values arrive through SetRegValue, SetBitValue, a
 * hex value typed in the Value cell, or a click on a writable bit cell. Each of these paths stores
 * into RegValue, redraws the row with ShowRow and then raises Notify with a WhatHappened saying
 * what changed. GetRegValue with write true masks the stored byte by the write permissions, so the
 * bytes to send hold zeros wherever writing is disabled. The write permissions and the bit read
 * permissions redraw the row at once; the register read permission only gates the R button.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace EVTARIX.obvoDex.EVM
{
    // What a Notify from the register grid tells
    public enum WhatHappened
    {
        NullProcess,            // a value typed in the grid
        W1,                     // one bit changed
        /// <summary>
        /// SetRegValue raises this for both the File and the Code editor, so the state alone can't
        /// tell those two apart.
        /// </summary>
        W8,                     // a whole value set by a file or by code
        FromHardwareToGrid,     // a value read from the chip
        /// <summary>
        /// Raised for a click on the W button of any row, with no permission check.
        /// </summary>
        Write_Button,
        /// <summary>
        /// Raised only when that row's register read permission is enabled.
        /// </summary>
        Read_Button,
        HighLight,              // the mouse entered a bit cell
        DarkLight               // the mouse left a bit cell
    }

    // Who set a register's value
    public enum Editor
    {
        /// <summary>
        /// Only Hardware changes what SetRegValue reports: it raises FromHardwareToGrid instead of
        /// W8.
        /// </summary>
        Hardware,
        File,
        Code
    }

    /// <summary>
    /// The payload of one Notify. BitPosition is 0 for events about a whole register, so 0 alone
    /// doesn't mean that bit 0 was touched.
    /// </summary>
    public class StatusObject
    {
        public WhatHappened State;
        public byte RegisterNumber;
        public byte BitPosition;
    }

    /// <summary>
    /// The register grid: one row per address 0x00..0xFF with its name, its value in hex, its
    /// bits b7..b0 and a W and an R button.
    /// </summary>
    public class Registers : UserControl
    {
        /// <summary>
        /// Handlers run synchronously inside RaiseNotify, before the setter or grid handler that
        /// raised them returns.
        /// </summary>
        public delegate void onNotify(StatusObject obj);

        public event onNotify Notify;

        /// <summary>
        /// These indexes must match the order in which the constructor adds the columns, and
        /// BitColumn assumes that b7..b0 are contiguous.
        /// </summary>
        private const int ColAddress = 0;
        private const int ColName = 1;
        private const int ColValue = 2;
        private const int ColBit7 = 3;     // b7..b0 in columns 3..10
        private const int ColWrite = 11;
        private const int ColRead = 12;

        /// <summary>
        /// The background for value and bit cells that can't be written. Writable cells get
        /// Color.Empty, which leaves the grid's default.
        /// </summary>
        private Color ColorReadOnly = Color.LightGray;

        /// <summary>
        /// The hover background set by HighLightBits. Clearing it falls back to BitColor, not to
        /// whatever color the cell had before.
        /// </summary>
        private Color ColorHighLight = Color.Cyan;

        private DataGridView dataGridView_Registers = new DataGridView();

        /// <summary>
        /// Indexed by address. A byte address can't exceed 255, so every method taking a byte
        /// address stays within these arrays.
        /// </summary>
        private byte[] RegValue = new byte[256];

        private bool[] RegReadEnabled = new bool[256];

        /// <summary>
        /// When false, this overrides every BitWriteEnabled entry of that row.
        /// </summary>
        private bool[] RegWriteEnabled = new bool[256];

        /// <summary>
        /// The second index is the bit, with 0 as the least significant. A bit is displayed if it
        /// is readable or writable.
        /// </summary>
        private bool[,] BitReadEnabled = new bool[256, 8];

        private bool[,] BitWriteEnabled = new bool[256, 8];

        /// <summary>
        /// Builds 13 columns, makes only the Value column editable, then adds all 256 rows and
        /// fills each one. Every permission array starts false, so at first each row shows 00,
        /// blank bit cells and grey, read-only value cells until the map setters enable them.
        /// </summary>
        public Registers()
        {
            DataGridView grid = dataGridView_Registers;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.MultiSelect = false;

            grid.Columns.Add("Address", "Addr");
            grid.Columns.Add("RegName", "Name");
            grid.Columns.Add("Value", "Value");
            for (int bit = 7; bit >= 0; bit--)
            {
                grid.Columns.Add("b" + bit, "b" + bit);
            }
            grid.Columns.Add(new DataGridViewButtonColumn() { Name = "W", HeaderText = "W", Text = "W", UseColumnTextForButtonValue = true });
            grid.Columns.Add(new DataGridViewButtonColumn() { Name = "R", HeaderText = "R", Text = "R", UseColumnTextForButtonValue = true });
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the Value column accepts typing. ShowRow also marks each row's value cell
                // read-only when that register's write is disabled.
                column.ReadOnly = column.Index != ColValue;
            }

            // The rows must exist before the loop fills them, and each row index is its register
            // address.
            grid.Rows.Add(256);
            for (int address = 0; address < 256; address++)
            {
                grid.Rows[address].Cells[ColAddress].Value = address.ToString("X2");
                ShowRow((byte)address);
            }

            grid.CellEndEdit += new DataGridViewCellEventHandler(dataGridView_Registers_CellEndEdit);
            grid.CellClick += new DataGridViewCellEventHandler(dataGridView_Registers_CellClick);
            grid.CellMouseEnter += new DataGridViewCellEventHandler(dataGridView_Registers_CellMouseEnter);
            grid.CellMouseLeave += new DataGridViewCellEventHandler(dataGridView_Registers_CellMouseLeave);

            this.Controls.Add(grid);
        }

        #region Map settings

        public void SetRegName(byte address, string name)
        {
            dataGridView_Registers.Rows[address].Cells[ColName].Value = name;
        }

        /// <summary>
        /// The description becomes a tooltip on both the address cell and the name cell.
        /// </summary>
        public void SetRegDescription(byte address, string description)
        {
            dataGridView_Registers.Rows[address].Cells[ColAddress].ToolTipText = description;
            dataGridView_Registers.Rows[address].Cells[ColName].ToolTipText = description;
        }

        /// <summary>
        /// Unlike the other permission setters, this doesn't redraw the row. It only decides
        /// whether the R button raises Read_Button.
        /// </summary>
        public void SetRegReadEnabled(byte address, bool enabled)
        {
            RegReadEnabled[address] = enabled;
        }

        public void SetRegWriteEnabled(byte address, bool enabled)
        {
            RegWriteEnabled[address] = enabled;
            ShowRow(address);
        }

        /// <summary>
        /// The name is only a tooltip on the bit's cell. Bit 0 lands in column b0.
        /// </summary>
        public void SetBitName(byte address, byte bit, string name)
        {
            dataGridView_Registers.Rows[address].Cells[BitColumn(bit)].ToolTipText = name;
        }

        public void SetBitReadEnabled(byte address, byte bit, bool enabled)
        {
            BitReadEnabled[address, bit] = enabled;
            ShowRow(address);
        }

        public void SetBitWriteEnabled(byte address, byte bit, bool enabled)
        {
            BitWriteEnabled[address, bit] = enabled;
            ShowRow(address);
        }

        #endregion

        #region Values

        /// <summary>
        /// With write false, the value shown. With write true, the value to send to the chip:
        /// bits whose write is disabled are 0, and so is a register whose write is disabled.
        /// </summary>
        public byte GetRegValue(byte address, bool write)
        {
            if (!write)
                return RegValue[address];

            // A disabled register sends 0 whatever its bit permissions are.
            if (!RegWriteEnabled[address])
                return 0;

            // Example: the register is write-enabled, only bits 0..3 are writable and the stored
            // value is 0xFF. The mask becomes 0x0F and the result is 0x0F.
            byte mask = 0;
            for (int bit = 0; bit < 8; bit++)
            {
                if (BitWriteEnabled[address, bit])
                    mask |= (byte)(1 << bit);
            }
            return (byte)(RegValue[address] & mask);
        }

        /// <summary>
        /// Stores the value without any permission check, so code and files can set read-only
        /// registers. The row is redrawn before Notify, so handlers see the grid already showing
        /// the new value.
        /// </summary>
        public void SetRegValue(byte address, byte value, Editor editor)
        {
            RegValue[address] = value;
            ShowRow(address);

            RaiseNotify(editor == Editor.Hardware ? WhatHappened.FromHardwareToGrid : WhatHappened.W8, address, 0);
        }

        /// <summary>
        /// Any nonzero value sets the bit. The state is W1 whatever the editor is. Example: 0x05
        /// with bit 1 and value 1 becomes 0x07.
        /// </summary>
        public void SetBitValue(byte address, byte bit, byte value, Editor editor)
        {
            if (value == 0)
                RegValue[address] &= (byte)~(1 << bit);
            else
                RegValue[address] |= (byte)(1 << bit);
            ShowRow(address);

            RaiseNotify(WhatHappened.W1, address, bit);
        }

        #endregion

        #region Display

        /// <summary>
        /// Clearing CurrentCell first keeps the current cell out of the rows being hidden. Both
        /// ends of the range are inclusive.
        /// </summary>
        public void RowsHide(int first, int last)
        {
            dataGridView_Registers.CurrentCell = null;
            for (int address = first; address <= last; address++)
            {
                dataGridView_Registers.Rows[address].Visible = false;
            }
        }

        public void RowsShow(int first, int last)
        {
            for (int address = first; address <= last; address++)
            {
                dataGridView_Registers.Rows[address].Visible = true;
            }
        }

        /// <summary>
        /// Widths are in pixels. Each of the eight bit columns, 3..10, gets 28.
        /// </summary>
        public void setColumnWidthToMedium()
        {
            dataGridView_Registers.Columns[ColAddress].Width = 40;
            dataGridView_Registers.Columns[ColName].Width = 110;
            dataGridView_Registers.Columns[ColValue].Width = 45;
            for (int column = ColBit7; column < ColWrite; column++)
            {
                dataGridView_Registers.Columns[column].Width = 28;
            }
            dataGridView_Registers.Columns[ColWrite].Width = 30;
            dataGridView_Registers.Columns[ColRead].Width = 30;
        }

        public void SetHeight_InPixels(int height)
        {
            this.Height = height;
        }

        /// <summary>
        /// Highlights (on) or clears the cells of bits firstBit..firstBit + width - 1.
        /// </summary>
        public void HighLightBits(byte address, byte firstBit, byte width, bool on)
        {
            // Example: firstBit 2 and width 3 cover bits 2, 3 and 4. Clearing restores either the
            // read-only grey or the default color.
            for (int bit = firstBit; bit < firstBit + width; bit++)
            {
                dataGridView_Registers.Rows[address].Cells[BitColumn(bit)].Style.BackColor = on ? ColorHighLight : BitColor(address, bit);
                // Only the style changed, so the cell is repainted explicitly.
                dataGridView_Registers.InvalidateCell(BitColumn(bit), address);
            }
        }

        private static int BitColumn(int bit)
        {
            // Bit 7 maps to column 3 and bit 0 to column 10, which puts b7 on the left.
            return ColBit7 + 7 - bit;
        }

        private static bool IsBitCell(DataGridViewCellEventArgs e)
        {
            // Excludes the header row (index -1) and the W and R button columns.
            return e.RowIndex >= 0 && e.ColumnIndex >= ColBit7 && e.ColumnIndex < ColWrite;
        }

        private static byte BitOfColumn(int column)
        {
            // The same formula inverts itself: column 3 gives bit 7 and column 10 gives bit 0.
            return (byte)(ColBit7 + 7 - column);
        }

        private bool BitWritable(int address, int bit)
        {
            // A bit is writable only when both its register and the bit itself are write-enabled.
            return RegWriteEnabled[address] && BitWriteEnabled[address, bit];
        }

        private Color BitColor(int address, int bit)
        {
            return BitWritable(address, bit) ? Color.Empty : ColorReadOnly;
        }

        // Shows the row's value and bits, with the cells that can't be written greyed
        private void ShowRow(byte address)
        {
            DataGridViewCellCollection cells = dataGridView_Registers.Rows[address].Cells;

            cells[ColValue].Value = RegValue[address].ToString("X2");
            cells[ColValue].ReadOnly = !RegWriteEnabled[address];
            cells[ColValue].Style.BackColor = RegWriteEnabled[address] ? Color.Empty : ColorReadOnly;

            for (int bit = 0; bit < 8; bit++)
            {
                // A bit that is neither readable nor writable shows an empty cell instead of 0 or
                // 1.
                bool shown = BitReadEnabled[address, bit] || BitWritable(address, bit);
                // Example: for the value 0x05, b0 and b2 show 1 and the other shown bits show 0.
                cells[BitColumn(bit)].Value = shown ? ((RegValue[address] >> bit) & 1).ToString() : "";
                cells[BitColumn(bit)].Style.BackColor = BitColor(address, bit);
            }
        }

        #endregion

        #region Grid events

        /// <summary>
        /// Does nothing when no handler is attached. Each event gets a new StatusObject.
        /// </summary>
        private void RaiseNotify(WhatHappened state, byte address, byte bit)
        {
            if (Notify != null)
                Notify(new StatusObject() { State = state, RegisterNumber = address, BitPosition = bit });
        }

        // A value typed in the value cell: a hex byte, with or without 0x, or the old value stays
        private void dataGridView_Registers_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != ColValue || e.RowIndex < 0)
                return;

            byte address = (byte)e.RowIndex;
            // Convert.ToString turns a null cell into an empty string. That string fails to parse,
            // so the old value stays.
            string text = Convert.ToString(dataGridView_Registers.Rows[address].Cells[ColValue].Value).Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);

            byte value;
            // AllowHexSpecifier accepts hex digits only. "05" parses, while "G1" and "100" (which
            // overflows a byte) fail.
            bool valid = byte.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            if (valid)
                RegValue[address] = value;
            // Runs in both cases, so rejected text is replaced by the old value in hex.
            ShowRow(address);

            if (valid)
                RaiseNotify(WhatHappened.NullProcess, address, 0);
        }

        private void dataGridView_Registers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            byte address = (byte)e.RowIndex;

            if (IsBitCell(e))
            {
                byte bit = BitOfColumn(e.ColumnIndex);
                // Clicks on bits that can't be written change nothing and raise nothing.
                if (BitWritable(address, bit))
                {
                    // XOR flips only the clicked bit: 0x00 with bit 2 becomes 0x04.
                    RegValue[address] ^= (byte)(1 << bit);
                    ShowRow(address);
                    RaiseNotify(WhatHappened.W1, address, bit);
                }
            }
            else if (e.ColumnIndex == ColWrite)
            {
                RaiseNotify(WhatHappened.Write_Button, address, 0);
            }
            else if (e.ColumnIndex == ColRead && RegReadEnabled[address])
            {
                RaiseNotify(WhatHappened.Read_Button, address, 0);
            }
        }

        /// <summary>
        /// Only bit cells raise hover events, and each event carries the row and the bit.
        /// </summary>
        private void dataGridView_Registers_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (IsBitCell(e))
                RaiseNotify(WhatHappened.HighLight, (byte)e.RowIndex, BitOfColumn(e.ColumnIndex));
        }

        private void dataGridView_Registers_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (IsBitCell(e))
                RaiseNotify(WhatHappened.DarkLight, (byte)e.RowIndex, BitOfColumn(e.ColumnIndex));
        }

        #endregion
    }
}
