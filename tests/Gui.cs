/*
 * Creates and shows Form1, pumps its messages once, then reaches private fields and methods of the
 * form and of its Registers grid by reflection. Click runs a handler directly with a null sender,
 * and GridEvent runs the DataGridView's protected On methods, so the grid's own handlers fire.
 * AnswerFileDialog answers a modal dialog from a timer that presses its accept button. ChipRead
 * and ChipWrite open a new U2A on each call; every U2A object shares one target memory, so they
 * see what the form wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace EVTARIX.obvoDex.EVM.Tests
{
    // Starts Form1 as Program does, reaches its private members, and reads and writes the chip
    // through a second adapter object.
    public sealed class Gui : IDisposable
    {
        /// <summary>
        /// Only non-public instance members are searched. Any other name finds nothing, and the
        /// call that follows throws.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public readonly Form1 Form;

        public Gui()
        {
            Application.EnableVisualStyles();
            Form = new Form1();
            Form.Show();
            // Lets the form's load and show processing run before a test inspects it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Copies the list first because disposing forms changes OpenForms. The message box the
            // form opens is disposed too.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, Private).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(Form1).GetMethod(method, Private).Invoke(Form, args);
        }

        // Runs a click handler as its button would
        public void Click(string handler)
        {
            // Passes a null sender; a handler that reads its sender needs Call instead.
            Call(handler, null, EventArgs.Empty);
        }

        public Registers Grid
        {
            get { return Get<Registers>("registers"); }
        }

        public DataGridView GridView
        {
            get { return (DataGridView)typeof(Registers).GetField("dataGridView_Registers", Private).GetValue(Grid); }
        }

        // Raises the grid's own cell event, as the mouse does
        public void GridEvent(string onEvent, int column, int register)
        {
            // Invokes protected methods such as OnCellClick, so the grid raises its event and the
            // handlers in Registers run.
            typeof(DataGridView).GetMethod(onEvent, Private).Invoke(GridView, new object[] { new DataGridViewCellEventArgs(column, register) });
        }

        public static int BitColumn(int bit)
        {
            // The same mapping the grid uses: bit 7 in column 3, bit 0 in column 10.
            return 3 + 7 - bit;
        }

        public List<string> Log
        {
            get { return Get<ComboBox>("comboBox_I2C_Activity").Items.Cast<string>().ToList(); }
        }

        public void ClearLog()
        {
            Click("button_Clear_I2C_Activity_Click");
        }

        // Runs open, which shows the file dialog, and answers the dialog with OK for path; gives
        // the dialog's title
        public string AnswerFileDialog(FileDialog dialog, string path, Action open)
        {
            string title = null;
            dialog.FileName = path;
            // The timer ticks on the UI thread while the dialog's modal loop runs inside open. It
            // looks for an open modal form, takes its text as the title and presses its accept
            // button.
            using (Timer timer = new Timer() { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                    if (shown != null)
                    {
                        timer.Stop();
                        title = shown.Text;
                        ((IButtonControl)shown.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
                open();
            }
            return title;
        }

        public static byte[] ChipRead(int register, int count, int address = 0x48)
        {
            U2A chip = new U2A();
            chip.Open("");
            byte[] data = new byte[count];
            // Uses a one-byte register address; the I2C address defaults to 0x48.
            chip.I2C_InternalRead((ushort)address, (uint)register, 1, (ushort)count, data);
            return data;
        }

        public static void ChipWrite(int register, params byte[] values)
        {
            U2A chip = new U2A();
            chip.Open("");
            // Always writes to I2C address 0x48.
            chip.I2C_InternalWrite(0x48, (uint)register, 1, (ushort)values.Length, values);
        }
    }
}
