/*
 * Runs the main window of a register editor for an I2C chip, reached through the adapter object
 * u2a. On load it builds a register grid from an embedded XML register map. It then limits the
 * visible rows to the enabled RegisterBlock ranges and loads a control map. Grid events arrive in
 * InfoReceivedFromRegisterGrid, which updates linked controls and, when auto-write is on, sends
 * the register to the chip. Read and write commands move register ranges between grid and chip
 * through FromHardwareToGrid and FromGridToHardware, logging each byte to an activity list. The
 * ReadOrWriteInProgress and _LastReadOperation fields are shared with the auto-read timer, which
 * repeats the last kind of read.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Globalization;

namespace EVTARIX.obvoDex.EVM
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sequence number shown as C= in each activity entry; it starts at 1, keeps counting when
        /// old entries are dropped, and returns to 1 only when the list is cleared.
        /// </summary>
        private long I2c_ActivityCount = 1;

        /// <summary>
        /// Thirteen register blocks; Init_RegisterBlocks fills them, and every read, write and save
        /// loop below walks all of them.
        /// </summary>
        private RegisterBlock[] RegBlock = new RegisterBlock[13];

        private Color ColorControlHighLight = Color.Cyan;

        private Color ComboBoxSavedBackColor = Color.White;

        private Color TrackBarSavedBackColor = SystemColors.Control;

        // This is hardcoded for now but could be added as a UI later
        private byte IntAddrBytes = 1;
        // This is hardcoded for now but could be added as a UI later
        private byte PacketSignature = 0x5A;

        /// <summary>
        /// Stays empty until Connect reads the firmware version; the About box shows it.
        /// </summary>
        private string FirmwareVersion = "";

        /// <summary>
        /// One u2a object serves connect, power setup and every I2C transfer in this form.
        /// </summary>
        private U2A u2a = new U2A();

        // This build is the customer's: it shows the warning and hides the developer's list
        private bool CustomerVersion = true;

        // The application message (WM_APP range) that tells of the adapter plugged or unplugged
        private const int CONNECT_MSG_NUMBER = 0x8000 + 1;

        /// <summary>
        /// Window handle given to u2a so that plug and unplug messages reach this form's WndProc.
        /// </summary>
        private uint hWnd;

        // 7-bit I2C address of the chip
        private byte I2C_Address;

        /// <summary>
        /// Set by the auto-write combo box; when true, edits made in the grid are written to the
        /// chip at once.
        /// </summary>
        private bool AutoWrite;

        /// <summary>
        /// Set for the length of each bulk read or write, so that another bulk button or an
        /// auto-read tick does nothing meanwhile.
        /// </summary>
        private bool ReadOrWriteInProgress;

        /// <summary>
        /// End register of the latest FromHardwareToGrid call; after an R button read it is that
        /// one register, which auto-read then repeats.
        /// </summary>
        private byte LastRegisterRead;

        // What auto-read repeats
        private enum LastReadOperation
        {
            /// <summary>
            /// No read yet, so the timer does nothing.
            /// </summary>
            None,
            /// <summary>
            /// Repeats the read of LastRegisterRead only.
            /// </summary>
            OneRead,
            /// <summary>
            /// Repeats the read of every block, enabled or not.
            /// </summary>
            ReadAll,
            /// <summary>
            /// Repeats the read of enabled blocks only.
            /// </summary>
            ReadShown
        }

        /// <summary>
        /// Set after each read command so the timer knows what to repeat.
        /// </summary>
        private LastReadOperation _LastReadOperation = LastReadOperation.None;

        // The register map's write flags, kept for "All R/W" to restore
        private Write_Flags[] WriteFlags;

        // The control map: each control's register, first bit and width
        private XmlDocument ControlsMapXML;

        /// <summary>
        /// Connects first if the adapter is already plugged in, then asks to be told of later plug
        /// and unplug events.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // Connect to the USB2ANY if it's already plugged in
            Connect();

            // Register for changes in connection state
            hWnd = (uint)this.Handle;
            // Reading Handle creates the window handle if it does not exist yet; the messages then
            // arrive in WndProc as CONNECT_MSG_NUMBER with WParam 1 for connect and 0 for
            // disconnect.
            u2a.EnableDeviceDetectMsg(true, hWnd, CONNECT_MSG_NUMBER);
        }

        /// <summary>
        /// Opens the adapter, reports whether it was found, records its firmware version and
        /// applies the power and bus settings. It runs at start-up and again on every plug-in
        /// message.
        /// </summary>
        private void Connect()
        {
            frmMessageBox message = new frmMessageBox();
            message.MessageIcon = frmMessageBox.WindowsIcon.Warning;
            // The warning tells which registers and bits may be missing or read-only on some chip
            // versions.
            message.Message = "<B>Danger</B> : In this GUI, some registers do not exist in TPS65090<BR>" +
                              "<B>Warning</B> : In this GUI, some registers/bits do not exist in TPS65090 x.3<BR>" +
                              "<B>Caution</B> : In this GUI, some registers/bits are READ ONLY.<BR>";

            // In the customer build the warning appears each time Connect runs, so every plug-in
            // shows it again.
            if (CustomerVersion)
                message.Show();

            // A serial number that is still empty after GetSerialNumber is taken to mean no
            // adapter is present.
            string serialNumber = "";

            // Open the USB2ANY if it's connected
            u2a.Open("");

            // Display the serial number if it's available
            u2a.GetSerialNumber(-1, ref serialNumber);

            byte[] fwVersion = new byte[64];
            // Only the first four bytes of this buffer are used below.
            u2a.FirmwareVersion_Read(ref fwVersion, fwVersion.Length);

            if (serialNumber != "")
                toolStripStatusLabel7.Text = " USB2ANY Detected ";
            else
                toolStripStatusLabel7.Text = " USB2ANY Not Detected ";

            FirmwareVersion = fwVersion[0] + "." + fwVersion[1] + "." + fwVersion[2] + "." + fwVersion[3];

            UpdatePowerAndPullups();
        }

        /// <summary>
        /// Turns the 3.3 V supply on and the 5 V supply off, and sets the bus to 100 kHz with 7-bit
        /// addresses and pull-ups on.
        /// </summary>
        private void UpdatePowerAndPullups()
        {
            // Change the I2C pull-ups if configured in the form
            u2a.Power_WriteControl(Power_3V3.ON,
                                   Power_5V0.OFF);

            // The activity monitor writes "I2C: 100kHz" in the status bar; that label assumes this
            // speed, so change both together.
            u2a.I2C_Control(I2C_Speed.I2C_100, 
                           I2C_AddressLength.i2c7BitAddress, 
                           I2C_PullUps.i2cPullUpsOn);
        }
        
        // Window message handler for connect/disconnect messages
        protected override void WndProc(ref Message m)
        {
            int status;
            
            switch (m.Msg)
            {
                case CONNECT_MSG_NUMBER:

                    // Did we get connected, or disconnected?
                    status = (int)m.WParam;

                    if (status == 0) // CONNECT = 1, DISCONNECT = 0
                    {
                        Disconnect();
                    }
                    else
                    {
                        Connect(); // We just got plugged in.
                    }

                    break;

                default:
                    break;
            }
            
            // Every message, the connect message included, still goes to the base handler so
            // normal window processing goes on.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Closes the adapter and updates the status label; the grid and all other state keep their
        /// values.
        /// </summary>
        private void Disconnect()
        {
            // We were disconnected, so close our device.
            u2a.Close();

            // Update the GUI
            toolStripStatusLabel7.Text = " USB2ANY Not Detected ";
        }

        #region Form Events

        // Events

        private void Form1_Load(object sender, EventArgs e)
        {
            // One entry per possible byte register address, 0 to 255; they must exist before
            // Init_Grid indexes them by address.
            WriteFlags = new Write_Flags[256];

            for (int i = 0; i < WriteFlags.Length; i++)
            {
                WriteFlags[i] = new Write_Flags();
            }

            // The customer build hides the "All R/W" label and combo box.
            if (CustomerVersion)
            {
                toolStripLabel2.Visible = false;
                comboBox_All_Registers_RW.Visible = false;
            }

            // The handler is detached while index 0 is set, so its code does not run during load.
            comboBox_All_Registers_RW.SelectedIndexChanged -= comboBox_All_Registers_RW_SelectedIndexChanged;
            comboBox_All_Registers_RW.SelectedIndex = 0;
            comboBox_All_Registers_RW.SelectedIndexChanged += comboBox_All_Registers_RW_SelectedIndexChanged;

            // Order matters: Init_Grid selects an address item that Init_Form adds and fills
            // WriteFlags, and Init_RegisterBlocks must have filled RegBlock before the read of
            // shown registers below walks it.
            Init_Form();
            Init_Grid();
            Init_RegisterBlocks();
            Init_Controls();

            ControlsMapXML = new XmlDocument();
            // The control map is parsed from an embedded resource string; malformed XML throws
            // here.
            ControlsMapXML.LoadXml(Properties.Resources.ControlMap);



            // ping-pong the buttons to cleanup GUI

            button_ReadShownRegisters_Click(null, null);

            comboBox_All_Registers_RW.SelectedIndex = 0;
            // Selecting each tab page in turn shows every page once, and tabPage1 is left
            // selected.
            tabControl1.SelectedTab = tabPage1;
            tabControl1.SelectedTab = tabPage2;
            tabControl1.SelectedTab = tabPage4;
            tabControl1.SelectedTab = tabPage5;
            tabControl1.SelectedTab = tabPage6;
            tabControl1.SelectedTab = tabPage7;
            tabControl1.SelectedTab = tabPage1;
        }
        
        /// <summary>
        /// Empties the activity list and restarts its count at 1.
        /// </summary>
        private void button_Clear_I2C_Activity_Click(object sender, EventArgs e)
        {
            comboBox_I2C_Activity.Items.Clear();
            comboBox_I2C_Activity.Text = " ";

            I2c_ActivityCount = 1;
        }

        /// <summary>
        /// Adds an entry such as "W I=42 A=05 D=3C C=7" (write, I2C address 0x42, register 0x05,
        /// data 0x3C, seventh entry) and selects it. Any exception from the list is ignored. The
        /// bus label is then set from the connection status.
        /// </summary>
        private void I2C_UpdateActivityMonitor(char RW, byte i2cAddress, byte RegisterAddress, byte Value)
        {
            try
            {
                comboBox_I2C_Activity.Items.Add(RW + " I=" + i2cAddress.ToString("X2") + " A=" + RegisterAddress.ToString("X2") + " D=" + Value.ToString("X2") + " C=" + I2c_ActivityCount.ToString());
                comboBox_I2C_Activity.SelectedIndex = comboBox_I2C_Activity.Items.Count - 1;

                I2c_ActivityCount++;

                // Once the 201st entry is added the first is removed, so the list holds at most
                // 200.
                if (comboBox_I2C_Activity.Items.Count > 200)
                    comboBox_I2C_Activity.Items.RemoveAt(0);
            }
            catch { }

            // The bus speed label depends only on the status text that Connect and Disconnect set.
            if (toolStripStatusLabel7.Text.Contains("USB2ANY Detected"))
            {
                toolStripStatusLabel2.Text = "I2C: 100kHz";
            }
            else
            {
                toolStripStatusLabel2.Text = "";
            }
        }

        #endregion

        #region Relative Register Grid

        // Relative Register Grid

        private void InfoReceivedFromRegisterGrid(StatusObject obj)
        {
            // Init_Grid attaches this method to the grid's Notify event. obj.State tells what
            // happened to obj.RegisterNumber, and obj.BitPosition matters only for the highlight
            // cases.
            switch (obj.State)
            {
                case WhatHappened.Write_Button: // W button          
                    // Writes one register: the first and last register of the range are the same.
                    FromGridToHardware(ref registers, obj.RegisterNumber, obj.RegisterNumber);
                    break;
                case WhatHappened.Read_Button: // R button           
                    FromHardwareToGrid(ref registers, obj.RegisterNumber, obj.RegisterNumber);
                    // Lets the auto-read timer repeat this single read.
                    _LastReadOperation = LastReadOperation.OneRead;
                    break;
                case WhatHappened.NullProcess:
                    // Grid edits (NullProcess, one-bit and eight-bit changes) first refresh the
                    // linked controls and reach the chip only when auto-write is on.
                    UpdateControls(obj.RegisterNumber, registers.GetRegValue(obj.RegisterNumber, false));

                    if (AutoWrite)
                        FromGridToHardware(ref registers, obj.RegisterNumber, obj.RegisterNumber);

                    break;
                case WhatHappened.W1:// 1 bit change
                    UpdateControls(obj.RegisterNumber, registers.GetRegValue(obj.RegisterNumber, false));

                    if (AutoWrite)
                        FromGridToHardware(ref registers, obj.RegisterNumber, obj.RegisterNumber);
                    break;
                case WhatHappened.FromHardwareToGrid: // R all/shown
                    // Values just read are only shown in the controls, never written back.
                    UpdateControls(obj.RegisterNumber, registers.GetRegValue(obj.RegisterNumber, false));
                    break;
                case WhatHappened.W8: // 8 bit change
                    UpdateControls(obj.RegisterNumber, registers.GetRegValue(obj.RegisterNumber, false));

                    if (AutoWrite)
                        FromGridToHardware(ref registers, obj.RegisterNumber, obj.RegisterNumber);
                    break;
                case WhatHappened.HighLight:
                    // The same register and bit are highlighted with true and darkened with false.
                    HighLightControl(obj.RegisterNumber, obj.BitPosition, true);
                    break;
                case WhatHappened.DarkLight:
                    HighLightControl(obj.RegisterNumber, obj.BitPosition, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies registers FirstRegister to LastRegister from the grid into a buffer, sends them
        /// in one write starting at FirstRegister, then logs each byte. The buffer holds 64 bytes,
        /// so a range may span at most 64 registers. For example, 0x00 to 0x18 sends 0x18 - 0x00 +
        /// 1 = 25 bytes.
        /// </summary>
        private void FromGridToHardware(ref Registers _Registers, byte FirstRegister, byte LastRegister)
        {
            // Write value
            byte[] temp = new byte[64];
            byte Register;

            for (Register = FirstRegister; Register <= LastRegister; Register++)
            {
                // The buffer index is the offset from FirstRegister, so register 0x05 in a range
                // starting at 0x03 goes to temp[2].
                temp[Register - FirstRegister] = _Registers.GetRegValue(Register, true);
            }

            // Write to I2C
            u2a.I2C_InternalWrite(I2C_Address, 
                                  FirstRegister, 
                                  IntAddrBytes, 
                                  (ushort)(LastRegister - FirstRegister + 1), 
                                  temp);

            // The log shows the bytes sent above.
            for (Register = FirstRegister; Register <= LastRegister; Register++)
            {
                I2C_UpdateActivityMonitor('W', I2C_Address, Register, temp[Register - FirstRegister]);
            }
        }

        /// <summary>
        /// Reads FirstRegister to LastRegister in one transfer, stores each byte in the grid tagged
        /// Editor.Hardware and logs it. The buffer has the same 64-byte limit as the write.
        /// </summary>
        private void FromHardwareToGrid(ref Registers _Registers, byte FirstRegister, byte LastRegister)
        {
            // Read all registers, even if no shown

            byte[] temp = new byte[64];

            // Read
            u2a.I2C_InternalRead(I2C_Address, 
                                 FirstRegister, 
                                 IntAddrBytes, 
                                 (ushort)(LastRegister - FirstRegister + 1), 
                                 temp);

            // Write to register grid
            for (byte Register = FirstRegister; Register <= LastRegister; Register++)
            {
                byte val = temp[Register - FirstRegister];
                _Registers.SetRegValue(Register, val, Editor.Hardware);
                I2C_UpdateActivityMonitor('R', I2C_Address, Register, val);
            }

            // Any range read moves this value, not only the R button, so it always holds the end
            // of the latest read.
            LastRegisterRead = LastRegister;
        }

        // Read/Write Shown/All Registers

        private void button_WriteShownRegisters_Click(object sender, EventArgs e)
        {
            if (ReadOrWriteInProgress)
                return;

            // Set before the loop, so the timer tick and the other bulk buttons return early until
            // it is cleared.
            ReadOrWriteInProgress = true;

            this.Cursor = Cursors.WaitCursor;

            // Sends each segment of each enabled block as a separate I2C transfer.
            for (int i = 0; i < RegBlock.Length; i++) // for each block
            {
                for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                {
                    if (RegBlock[i].Enabled)
                    {
                        FromGridToHardware(ref registers, RegBlock[i].StartAddress[j], RegBlock[i].EndAddress[j]);
                    }
                }
            }

            this.Cursor = Cursors.Default;

            ReadOrWriteInProgress = false;
        }
        
        private void button_WriteAllRegisters_Click(object sender, EventArgs e)
        {
            if (!ReadOrWriteInProgress)
            {
                ReadOrWriteInProgress = true;
                this.Cursor = Cursors.WaitCursor;

                // Unlike the shown variant, this writes every segment of every block whether
                // enabled or not; blocks with NBlocks 0 add nothing.
                for (int i = 0; i < RegBlock.Length; i++) // for each block
                {
                    for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                    {
                        FromGridToHardware(ref registers, RegBlock[i].StartAddress[j], RegBlock[i].EndAddress[j]);
                    }
                }

                this.Cursor = Cursors.Default;
                ReadOrWriteInProgress = false;
            }
        }

        private void button_ReadShownRegisters_Click(object sender, EventArgs e)
        {
            if (!ReadOrWriteInProgress)
            {
                ReadOrWriteInProgress = true;
                this.Cursor = Cursors.WaitCursor;

                for (int i = 0; i < RegBlock.Length; i++) // for each block
                {
                    for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                    {
                        // Disabled blocks are skipped segment by segment.
                        if (RegBlock[i].Enabled)
                        {
                            FromHardwareToGrid(ref registers, RegBlock[i].StartAddress[j], RegBlock[i].EndAddress[j]);
                        }
                    }
                }

                this.Cursor = Cursors.Default;
                ReadOrWriteInProgress = false;

                // Recorded so that the next timer tick repeats a read of enabled blocks only.
                _LastReadOperation = LastReadOperation.ReadShown;

                // Redraws the form once, after all blocks are read.
                this.Refresh();
            }
        }

        private void button_ReadAllRegisters_Click(object sender, EventArgs e)
        {
            if (!ReadOrWriteInProgress)
            {
                ReadOrWriteInProgress = true;
                this.Cursor = Cursors.WaitCursor;

                for (int i = 0; i < RegBlock.Length; i++) // for each block
                {
                    for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                    {
                        // Reads every segment of every block, ignoring Enabled.
                        FromHardwareToGrid(ref registers, RegBlock[i].StartAddress[j], RegBlock[i].EndAddress[j]);
                    }
                }

                this.Cursor = Cursors.Default;
                ReadOrWriteInProgress = false;

                // Recorded so that the next timer tick repeats a read of all blocks.
                _LastReadOperation = LastReadOperation.ReadAll;

                this.Refresh();
            }
        }

        /// <summary>
        /// Each tick repeats the last kind of read unless a bulk operation is running. The ReadAll
        /// and ReadShown cases go through the button handlers, which set _LastReadOperation to the
        /// same value again.
        /// </summary>
        private void timerAutoRead_Tick(object sender, EventArgs e)
        {
            if (!ReadOrWriteInProgress)
            {
                switch (_LastReadOperation)
                {
                    case LastReadOperation.None:
                        break;
                    case LastReadOperation.OneRead:
                        // Reads just LastRegisterRead, which after an R button press is the
                        // register that was read.
                        FromHardwareToGrid(ref registers, LastRegisterRead, LastRegisterRead);
                        break;
                    case LastReadOperation.ReadAll:
                        button_ReadAllRegisters_Click(null, null);
                        break;
                    case LastReadOperation.ReadShown:
                        button_ReadShownRegisters_Click(null, null);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Index 1 to 4 selects a 1, 5, 10 or 20 second interval and index 0 turns polling off.
        /// Turning polling on also reads once straight away.
        /// </summary>
        private void comboBox_AutoRead_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox_AutoRead.SelectedIndex == 1)
            {
                timerAutoRead.Interval = 1000;
            }
            else if (comboBox_AutoRead.SelectedIndex == 2)
            {
                timerAutoRead.Interval = 5000;
            }
            else if (comboBox_AutoRead.SelectedIndex == 3)
            {
                timerAutoRead.Interval = 10000;
            }
            else if (comboBox_AutoRead.SelectedIndex == 4)
            {
                timerAutoRead.Interval = 20000;
            }

            // The interval is already set when the timer is enabled, so the first period uses the
            // new value.
            if (comboBox_AutoRead.SelectedIndex == 0) //Off
            {
                timerAutoRead.Enabled = false;
            }
            else if (comboBox_AutoRead.SelectedIndex >= 1) //On
            {
                timerAutoRead.Enabled = true;
                // Reads at once so the view updates without waiting a full interval.
                timerAutoRead_Tick(null, null);
            }
        }

        private void comboBox_AutoRead_Click(object sender, EventArgs e)
        {
            // Polling stops while the user opens the list; DropDownClosed or a new choice turns it
            // back on.
            timerAutoRead.Enabled = false;
        }

        private void comboBox_AutoRead_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the drop-down with no new choice resumes polling, unless Off is shown.
            timerAutoRead.Enabled = comboBox_AutoRead.SelectedIndex >= 1;
        }
        
        // Save/Load registers to a text file

        private void button_SaveRegisters_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            saveFileDialog1.Title = "Save Registers";
            saveFileDialog1.RestoreDirectory = true;

            saveFileDialog1.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                TextWriter file = new StreamWriter(saveFileDialog1.FileName);

                // Chooses all blocks or only enabled ones by whether the sender's ToString text
                // contains "All", so one handler serves both save commands.
                if (sender.ToString().Contains("All"))
                {
                    //save all registers
                    for (int i = 0; i < RegBlock.Length; i++) // for each block
                    {
                        for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                        {
                            // Register is an int here and is cast to byte for the grid lookup.
                            for (int Register = RegBlock[i].StartAddress[j]; Register <= RegBlock[i].EndAddress[j]; Register++)
                            {
                                // Address
                                string currAddress = Register.ToString("X2");

                                // Value
                                byte value = registers.GetRegValue((byte)Register, false);
                                string currValue = value.ToString("X2");

                                // Each line is two hex digits, three spaces and two hex digits,
                                // e.g. "0A   3C", the format the loader parses.
                                file.WriteLine(currAddress + "   " + currValue);
                            }
                        }
                    }
                }
                else
                {
                    //save only the registers shown
                    for (int i = 0; i < RegBlock.Length; i++) // for each block
                    {
                        // Only enabled blocks are saved in this branch.
                        if (RegBlock[i].Enabled)
                        {
                            for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                            {
                                for (int Register = RegBlock[i].StartAddress[j]; Register <= RegBlock[i].EndAddress[j]; Register++)
                                {
                                    // Address
                                    string currAddress = Register.ToString("X2");

                                    // Value
                                    byte value = registers.GetRegValue((byte)Register, false);
                                    string currValue = value.ToString("X2");

                                    file.WriteLine(currAddress + "   " + currValue);
                                }
                            }
                        }
                    }
                }

                file.Close();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Reads the file line by line. The first two tokens of each line are parsed as hex
        /// register address and value, and the value is put in the grid tagged Editor.File.
        /// </summary>
        private void button_LoadRegisters_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            openFileDialog1.Title = "Load Registers";
            openFileDialog1.RestoreDirectory = true;

            openFileDialog1.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                string[] lines = System.IO.File.ReadAllLines(openFileDialog1.FileName);

                foreach (string line in lines)
                {
                    try
                    {
                        // Tokens may be split by spaces, commas, periods, colons or tabs, so
                        // "0A,3C" and "0A: 3C" parse like "0A   3C".
                        char[] delimiterChars = { ' ', ',', '.', ':', '\t' };
                        string[] words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                        // HexNumber accepts hex digits only, with no "0x" prefix, so a line such
                        // as "0x0A 3C" fails and is skipped. So is a value above FF or a line with
                        // fewer than two tokens; any tokens after the second are ignored.
                        byte addressToSet = byte.Parse(words[0], NumberStyles.HexNumber);
                        byte valueToSet = byte.Parse(words[1], NumberStyles.HexNumber);

                        registers.SetRegValue(addressToSet, valueToSet, Editor.File);
                    }
                        // Do not process comment lines or lines with incomplete or invalid values.
                    catch { }
                }
                this.Cursor = Cursors.Default;
            }
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // Clears bit 7 of register 0x10 in the grid.
            registers.SetBitValue(0x10, 7, 0, Editor.Code);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Sets bit 7 of register 0x10 in the grid.
            registers.SetBitValue(0x10, 7, 1, Editor.Code);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Sets register 0x9B to 0 in the grid.
            registers.SetRegValue(0x9B, 0, Editor.Code);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Sets register 0x11 to 0xFF in the grid.
            registers.SetRegValue(0x11, 0xFF, Editor.Code);
        }

        private void button5_Click(object sender, EventArgs e)
        {
        }

        #region Menu Events

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void dataSheetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the data sheet web page with the system's default handler.
            Process.Start("http://www.exampledevices.example");
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the GUI version and the firmware version read in Connect; the firmware part is
            // empty before any connect.
            MessageBox.Show("GUI version " + Application.ProductVersion + "\r\n" +
                            "Firmware version " + FirmwareVersion, 
                            "Example Devices TPS65090 EVM", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information);
        }
        
        #endregion

        #region Form Initialization

        // Initialization

        private void comboBox_I2C_Address_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list holds addresses 0x00 to 0x7E in order, so the selected index is the 7-bit
            // address itself.
            I2C_Address = (byte)comboBox_I2C_Address.SelectedIndex;
        }

        /// <summary>
        /// Selects an address item without running the change handler, so the caller must set
        /// I2C_Address itself.
        /// </summary>
        private void ChangeIndexOfToolStripComboBox_I2C_Address(int index)
        {
            comboBox_I2C_Address.SelectedIndexChanged -= comboBox_I2C_Address_SelectedIndexChanged;
            comboBox_I2C_Address.SelectedIndex = index;
            comboBox_I2C_Address.SelectedIndexChanged += comboBox_I2C_Address_SelectedIndexChanged;
        }

        private void comboBox_AutoWrite_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Off; any other index turns auto-write on.
            if (comboBox_AutoWrite.SelectedIndex == 0) //Off
            {
                AutoWrite = false;
            }
            else //On
            {
                AutoWrite = true;
            }
        }

        private void Init_Form()
        {
            // Required to properly display common dialog boxes (like Open/Save)
            Application.EnableVisualStyles();

            this.Text = "Example Devices - TPS65090 EVM - GUI v" + Application.ProductVersion;

            // Fill I2C combo boxes

            for (int i = 0; i < 127; i++)
            {
                // Adds items " 00" to " 7E", 127 entries, each at the index equal to its address.
                comboBox_I2C_Address.Items.Add(" " + i.ToString("X2"));
            }

            // Index 66 is address 0x42. Init_Grid later replaces this default with DeviceAddress
            // from the register map.
            ChangeIndexOfToolStripComboBox_I2C_Address(66);
            I2C_Address = 66; //Same as on board silkscreen (default address)
        }
        
        /// <summary>
        /// Builds the grid from the embedded register map. It takes the device address, then for
        /// each Register element its name, description, read enable and write enable, and does the
        /// same for each Bit child. Write enables are also copied into WriteFlags. The attributes
        /// Address, Name, Description and ReadOnly, plus Number on bits, are required; a missing
        /// one throws.
        /// </summary>
        private void Init_Grid()
        {
            XmlDocument xmlFile = new XmlDocument();
            xmlFile.LoadXml(Properties.Resources.RegisterMap);

            string sXPath;
            string sValue;

            // Set Device Address
            sXPath = "/TestSet/TestProperties/DeviceAddress";
            XmlNode currDeviceAddressNode = xmlFile.SelectSingleNode(sXPath);
            sValue = currDeviceAddressNode.InnerText;
            sValue = sValue.Replace("0x", "");
            // "0x42" becomes "42" and then 66. Setting SelectedIndex runs the change handler,
            // which sets I2C_Address.
            comboBox_I2C_Address.SelectedIndex = int.Parse(sValue, NumberStyles.HexNumber);
            
            // Init all registers and bits
            XmlNodeList regNodeList = xmlFile.GetElementsByTagName("Register");

            foreach (XmlNode currRegNode in regNodeList)
            {
                // Register address
                sValue = currRegNode.Attributes["Address"].InnerText;
                // An address such as "0x1A" becomes "1A" and parses to 26.
                sValue = sValue.Replace("0x", "");
                byte currRegAddress = byte.Parse(sValue, NumberStyles.HexNumber);

                // Register name
                registers.SetRegName(currRegAddress, currRegNode.Attributes["Name"].InnerText);
                // Set Register Description
                registers.SetRegDescription(currRegAddress, currRegNode.Attributes["Description"].InnerText);

                // Enable register for reads
                registers.SetRegReadEnabled(currRegAddress, true);
                
                // Enable register for writes?
                bool writable = !Convert.ToBoolean(currRegNode.Attributes["ReadOnly"].InnerText);
                // A ReadOnly value of "true", in any letter case, makes the register not writable.
                registers.SetRegWriteEnabled(currRegAddress, writable);
                WriteFlags[currRegAddress].Reg = writable;

                // Init bits
                XmlNodeList bitNodeList = currRegNode.ChildNodes;
                foreach (XmlNode currBitNode in bitNodeList)
                {
                    // Child nodes that are not Bit elements, such as XML comments, are skipped.
                    if (currBitNode.Name == "Bit")
                    {
                        // Bit Number
                        byte currBitNumber = byte.Parse(currBitNode.Attributes["Number"].InnerText);

                        // Bit Name
                        registers.SetBitName(currRegAddress, currBitNumber, currBitNode.Attributes["Name"].InnerText);

                        // Enable bit for reads
                        registers.SetBitReadEnabled(currRegAddress, currBitNumber, true);

                        // Enable bit for writes?
                        writable = !Convert.ToBoolean(currBitNode.Attributes["ReadOnly"].InnerText);
                        registers.SetBitWriteEnabled(currRegAddress, currBitNumber, writable);
                        WriteFlags[currRegAddress].Bit[currBitNumber] = writable;
                    }
                }
            }
            
            // Grid events reach this form only from here on, after every register and bit is
            // configured.
            registers.Notify += new Registers.onNotify(InfoReceivedFromRegisterGrid);

            comboBox_AutoRead.SelectedIndex = 0;
            // Auto-write starts on; its change handler sets AutoWrite.
            comboBox_AutoWrite.SelectedIndex = 1;

            registers.setColumnWidthToMedium();

            // The grid fills the form below its top edge, minus the status, menu and tool strips
            // and a 35-pixel margin. Form1_SizeChanged repeats the same sum.
            registers.SetHeight_InPixels(this.Size.Height - statusStrip1.Size.Height - menuStrip1.Size.Height - toolStrip.Size.Height - registers.Location.Y - 35);
        }
        
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            // Must stay the same as the height formula in Init_Grid.
            registers.SetHeight_InPixels(this.Size.Height - statusStrip1.Size.Height - menuStrip1.Size.Height - toolStrip.Size.Height - registers.Location.Y - 35);
        }
        
        /// <summary>
        /// Hides every grid row and allocates all blocks, disabled. It then enables block 0 for
        /// 0x00 to 0x18 (25 registers) and shows the rows of enabled segments only.
        /// </summary>
        private void Init_RegisterBlocks()
        {
            // Initialize all areas
            registers.RowsHide(0, 0xFF);

            // create and init register spaces
            for (int i = 0; i < RegBlock.Length; i++) // create space for all banks
            {
                RegBlock[i] = new RegisterBlock();
            }

            // Disable all register spaces
            for (int i = 0; i < RegBlock.Length; i++) // clear all banks
            {
                RegBlock[i].Enabled = false;
            }

            RegBlock[0].Enabled = true;
            RegBlock[0].StartAddress[0] = 0x00;
            RegBlock[0].EndAddress[0] = 0x18;
            // Only the first segment of block 0 is used; every other block keeps NBlocks 0 and is
            // skipped by every block loop.
            RegBlock[0].NBlocks = 1;

            // Open enabled areas
            for (int i = 0; i < RegBlock.Length; i++) // for each block
            {
                for (int j = 0; j < RegBlock[i].NBlocks; j++) // for each segment of this block
                {
                    if (RegBlock[i].Enabled)
                    {
                        registers.RowsShow(RegBlock[i].StartAddress[j], RegBlock[i].EndAddress[j]);
                    }
                }
            }

            RegBlock[0].Enabled = true;
        }

        #endregion
    }

    // The register map's write flags of one register
    public class Write_Flags
    {
        /// <summary>
        /// Whether the register as a whole is writable.
        /// </summary>
        public bool Reg;
        /// <summary>
        /// Bit[n] holds whether bit n, 0 to 7, is writable.
        /// </summary>
        public bool[] Bit = new bool[8];
    }

    // A block of grid rows: NBlocks ranges StartAddress[j]..EndAddress[j]
    public class RegisterBlock
    {
        /// <summary>
        /// The "shown" commands read, write and save only enabled blocks; the "all" commands ignore
        /// this flag.
        /// </summary>
        public bool Enabled;
        /// <summary>
        /// Room for eight segments, so NBlocks must not exceed 8.
        /// </summary>
        public byte[] StartAddress = new byte[8];
        public byte[] EndAddress = new byte[8];
        /// <summary>
        /// Number of used segments; with 0 the block is skipped.
        /// </summary>
        public int NBlocks;
    }
}
