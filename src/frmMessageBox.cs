using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EVTARIX.obvoDex.EVM
{
    /// <summary>
    /// A message box that stays beside the main window. The message is marked up with <B>..</B>
    /// for bold and <BR> for a line break.
    /// </summary>
    public class frmMessageBox : Form
    {
        public enum WindowsIcon
        {
            Warning
        }

        private PictureBox pictureBox_Icon = new PictureBox();

        private RichTextBox richTextBox_Message = new RichTextBox();

        private Button button_OK = new Button();

        private WindowsIcon _MessageIcon;

        private string _Message = "";

        public frmMessageBox()
        {
            this.Text = "Warning";
            this.ClientSize = new Size(620, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // It opens before the main window: it stays above it, at the bottom of the screen
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Left, Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);

            pictureBox_Icon.Location = new Point(12, 12);
            pictureBox_Icon.Size = new Size(32, 32);

            richTextBox_Message.Location = new Point(56, 12);
            richTextBox_Message.Size = new Size(552, 64);
            richTextBox_Message.ReadOnly = true;
            richTextBox_Message.BorderStyle = BorderStyle.None;
            richTextBox_Message.BackColor = SystemColors.Control;

            button_OK.Text = "OK";
            button_OK.Location = new Point(533, 85);
            button_OK.Click += new EventHandler(button_OK_Click);

            this.Controls.Add(pictureBox_Icon);
            this.Controls.Add(richTextBox_Message);
            this.Controls.Add(button_OK);
            this.AcceptButton = button_OK;
        }

        public WindowsIcon MessageIcon
        {
            get { return _MessageIcon; }
            set
            {
                _MessageIcon = value;
                // Warning is the only icon there is
                pictureBox_Icon.Image = SystemIcons.Warning.ToBitmap();
            }
        }

        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                ShowMessage();
            }
        }

        // The window's creation drops the text's formatting, so it is laid out again on Load
        protected override void OnLoad(EventArgs e)
        {
            ShowMessage();
            base.OnLoad(e);
        }

        private void ShowMessage()
        {
            // The parts between <B> and </B> are bold: the odd parts of each split line
            string[] lines = _Message.Split(new string[] { "<BR>" }, StringSplitOptions.RemoveEmptyEntries);
            List<int[]> boldParts = new List<int[]>();
            StringBuilder text = new StringBuilder();
            foreach (string line in lines)
            {
                string[] parts = line.Split(new string[] { "<B>", "</B>" }, StringSplitOptions.None);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i % 2 == 1)
                        boldParts.Add(new int[] { text.Length, parts[i].Length });
                    text.Append(parts[i]);
                }
                text.Append('\n');
            }

            richTextBox_Message.Text = text.ToString().TrimEnd('\n');
            foreach (int[] part in boldParts)
            {
                richTextBox_Message.Select(part[0], part[1]);
                richTextBox_Message.SelectionFont = new Font(richTextBox_Message.Font, FontStyle.Bold);
            }
            richTextBox_Message.Select(0, 0);
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
