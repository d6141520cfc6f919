/*
 * Runs as a tray-only vocabulary reminder. On load it reads every line of each .txt file in the
 * program's base folder into one list and shows a balloon with the file and line counts. After
 * that, the one-minute timer, the Show Random Item menu entry and a left click on the tray icon
 * each show a random line as a balloon. If no lines were loaded, they show the not-found message
 * instead. The form stays minimized and off the taskbar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VocabBubble {
    public class frmMain : Form {
        private const string NOLINESFOUNDMESSAGE = "No vocabulary text files were found.\nTo fix this, put at least one .txt file in the same folder as this program.";
        private const string ABOUTTEXT = "Vocab Bubble\nA tool for learning vocabulary.\n\n(c) Sam Example 2008\nhttp://www.vocab-author.example/\n\nTo change your vocabulary lists, reinstall the program.\nAlternatively, you can add and delete TXT files from the Vocab Bubble install folder.";
        private const string APPTITLE = "Vocab Bubble";

        private IContainer components;
        private NotifyIcon systemTray1;
        private Timer popupTimer;
        private Label label1;
        private ContextMenuStrip rightClickMenu;
        private ToolStripMenuItem quitToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem showRandomItemToolStripMenuItem;

        private Random rand = new Random();
        /// <summary>
        /// Holds the lines from all files, blank lines included, in read order. Only Load adds to
        /// it, so a random pick can come from any file.
        /// </summary>
        private List<string> vocabFileLines = new List<string>(500);

        public frmMain() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
                systemTray1.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            systemTray1 = new NotifyIcon(components);
            rightClickMenu = new ContextMenuStrip(components);
            showRandomItemToolStripMenuItem = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            quitToolStripMenuItem = new ToolStripMenuItem();
            popupTimer = new Timer(components);
            label1 = new Label();
            rightClickMenu.SuspendLayout();
            this.SuspendLayout();

            systemTray1.Icon = (Icon)resources.GetObject("systemTray1.Icon");
            systemTray1.Text = APPTITLE;
            systemTray1.Visible = true;
            systemTray1.MouseClick += new MouseEventHandler(systemTray1_MouseClick);
            systemTray1.MouseDoubleClick += new MouseEventHandler(systemTray1_MouseDoubleClick);

            rightClickMenu.Items.AddRange(new ToolStripItem[] {
                showRandomItemToolStripMenuItem,
                aboutToolStripMenuItem,
                quitToolStripMenuItem});
            rightClickMenu.Name = "rightClickMenu";
            rightClickMenu.Size = new Size(179, 92);
            rightClickMenu.Opening += new CancelEventHandler(rightClickMenu_Opening);

            showRandomItemToolStripMenuItem.Name = "showRandomItemToolStripMenuItem";
            showRandomItemToolStripMenuItem.Size = new Size(178, 22);
            showRandomItemToolStripMenuItem.Text = "Show Random Item";
            showRandomItemToolStripMenuItem.Click += new EventHandler(showRandomItemToolStripMenuItem_Click);

            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new Size(178, 22);
            aboutToolStripMenuItem.Text = "About";
            aboutToolStripMenuItem.Click += new EventHandler(aboutToolStripMenuItem_Click);

            quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            quitToolStripMenuItem.Size = new Size(178, 22);
            quitToolStripMenuItem.Text = "Quit";
            quitToolStripMenuItem.Click += new EventHandler(quitToolStripMenuItem_Click);

            popupTimer.Enabled = true;
            popupTimer.Interval = 60000;
            popupTimer.Tick += new EventHandler(popupTimer_Tick);

            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(113, 13);
            label1.TabIndex = 0;
            label1.Text = "You shouldn't see this.";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(214, 108);
            this.Controls.Add(label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmMain";
            this.ShowInTaskbar = false;
            this.Text = APPTITLE;
            this.WindowState = FormWindowState.Minimized;
            this.Load += new EventHandler(frmMain_Load);
            rightClickMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fires every 60000 ms because the timer is created already enabled.
        /// </summary>
        private void popupTimer_Tick(object sender, EventArgs e) {
            showRandomVocabItem();
        }

        private void showRandomVocabItem() {
            string displayMessage = NOLINESFOUNDMESSAGE;
            if (vocabFileLines.Count > 0) {
                // Random.Next(n) returns 0 to n-1, so with 3 lines the index is 0, 1 or 2. The
                // Count check above keeps n above zero.
                int randomIndex = rand.Next(vocabFileLines.Count);
                displayMessage = vocabFileLines[randomIndex];
            }
            showBalloon(displayMessage);
        }

        private void showBalloon(string displayMessage) {
            systemTray1.BalloonTipText = displayMessage;
            systemTray1.ShowBalloonTip(10000);
        }

        private void frmMain_Load(object sender, EventArgs e) {
            DirectoryInfo currentDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] fileInfo = currentDirectory.GetFiles("*.txt");

            TextReader reader;
            string foundLine;
            foreach (FileInfo info in fileInfo) {
                reader = new StreamReader(info.FullName);
                while ((foundLine = reader.ReadLine()) != null) {
                    vocabFileLines.Add(foundLine);
                }
                reader.Close();
            }
            // Counts every .txt file found, even empty ones. So 2 files holding 5 lines in total
            // give "2 text files found. (5 lines loaded.)".
            int fileCount = fileInfo.Length;
            int lineCount = vocabFileLines.Count;
            string displayMessage = NOLINESFOUNDMESSAGE;
            // Text files that hold no lines at all still lead to the not-found message.
            if (vocabFileLines.Count > 0) {
                displayMessage = "Vocab Bubble: \n" + fileCount + " text file" + pluralSuffix(fileCount) + " found. (" + lineCount + " line" + pluralSuffix(lineCount) + " loaded.)";
            }
            showBalloon(displayMessage);
        }

        /// <summary>
        /// Only exactly 1 drops the "s", so 0 gives "lines" and 1 gives "line".
        /// </summary>
        private string pluralSuffix(int value) {
            if (value == 1) {
                return string.Empty;
            } else {
                return "s";
            }
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e) {
            Application.Exit();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            MessageBox.Show(ABOUTTEXT, APPTITLE);
        }

        private void showRandomItemToolStripMenuItem_Click(object sender, EventArgs e) {
            showRandomVocabItem();
        }

        private void systemTray1_MouseDoubleClick(object sender, MouseEventArgs e) {

        }

        private void systemTray1_MouseClick(object sender, MouseEventArgs e) {
            // A right click opens the menu at the cursor. A left click closes any open menu, then
            // shows a random item. Other buttons do nothing.
            if (e.Button == MouseButtons.Right) {
                rightClickMenu.Show(Control.MousePosition);
            } else if (e.Button == MouseButtons.Left) {
                rightClickMenu.Hide();
                showRandomVocabItem();
            }
        }

        private void rightClickMenu_Opening(object sender, CancelEventArgs e) {

        }
    }
}
