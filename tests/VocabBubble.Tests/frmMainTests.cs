/*
 * Tests frmMain by creating it and then reading or triggering its private controls through
 * reflection. Each test writes vocabulary text files into the test host's base directory before
 * calling Start, so the form finds them when it loads. The file paths are recorded so that Dispose
 * can delete them and dispose the form afterwards. Assertions mostly read the tray icon's balloon
 * text, which the form sets on start and on each random-line action. Menu clicks, tray clicks and
 * timer ticks are raised directly in code instead of through user input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace VocabBubble.Tests {
    /// <summary>
    /// Drives the real frmMain through the components InitializeComponent wires, with the
    /// vocabulary files in the program's folder under the test host.
    /// </summary>
    public class frmMainTests : IDisposable {
        /// <summary>
        /// Three sample lines that tests pass whole or in subsets, so the expected counts and
        /// random picks are known.
        /// </summary>
        private static readonly string[] Lines = { "der Hund - the dog", "die Katze - the cat", "das Haus - the house" };
        /// <summary>
        /// These are deleted in Dispose so that later tests, which count the files in the same
        /// folder, never see stale lists.
        /// </summary>
        private readonly List<string> files = new List<string>();
        private frmMain form;

        public void Dispose() {
            if (form != null) {
                form.Dispose();
            }
            foreach (string path in files) {
                File.Delete(path);
            }
        }

        private void WriteList(string name, params string[] lines) {
            // Files go beside the program, not into the working directory, because the first test
            // checks that this is where the form looks.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            File.WriteAllLines(path, lines);
            files.Add(path);
        }

        private void Start() {
            form = new frmMain();
            form.Show();
        }

        /// <summary>
        /// Reads a private instance field of the form by its designer name; a wrong name makes
        /// GetField return null, and the GetValue call then throws.
        /// </summary>
        private T Field<T>(string name) {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Reads a private static field, passing null as the target, for the form's string
        /// constants.
        /// </summary>
        private static string Const(string name) {
            return (string)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private string Balloon {
            get { return Field<NotifyIcon>("systemTray1").BalloonTipText; }
        }

        /// <summary>
        /// Invokes NotifyIcon's protected OnMouseClick so the form's click handler runs as though
        /// the icon were clicked once at position 0,0.
        /// </summary>
        private void ClickTrayIcon(MouseButtons button) {
            typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Field<NotifyIcon>("systemTray1"), new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
        }

        [Fact]
        public void StartFromAnotherFolderLoadsTheListsBesideTheProgram() {
            WriteList("vocab-test-a.txt", Lines[0], Lines[1]);
            WriteList("vocab-test-b.txt", Lines[2]);
            string workingDirectory = Environment.CurrentDirectory;
            // Moving the current directory to the temp folder shows that the lists are found by
            // base directory; the finally block restores it even if construction throws.
            Environment.CurrentDirectory = Path.GetTempPath();
            try {
                Start();
            } finally {
                Environment.CurrentDirectory = workingDirectory;
            }
            Assert.True(Field<NotifyIcon>("systemTray1").Visible);
            // Two files holding 2 lines and 1 line give the plural wording and a total of 3.
            Assert.Equal("Vocab Bubble: \n2 text files found. (3 lines loaded.)", Balloon);
        }

        [Fact]
        public void StartWithOneFileOfOneLineCountsInTheSingular() {
            WriteList("vocab-test-a.txt", Lines[0]);
            Start();
            Assert.Equal("Vocab Bubble: \n1 text file found. (1 line loaded.)", Balloon);
        }

        [Fact]
        public void NoFilesGiveTheNoLinesMessageOnStartAndFromShowRandomItem() {
            Start();
            Assert.Equal(Const("NOLINESFOUNDMESSAGE"), Balloon);
            // Clearing the balloon first makes the next assertion show that the menu click set the
            // message again.
            Field<NotifyIcon>("systemTray1").BalloonTipText = string.Empty;
            Field<ToolStripMenuItem>("showRandomItemToolStripMenuItem").PerformClick();
            Assert.Equal(Const("NOLINESFOUNDMESSAGE"), Balloon);
        }

        [Fact]
        public void ShowRandomItemShowsEveryLoadedLineInTurn() {
            WriteList("vocab-test-a.txt", Lines);
            Start();
            HashSet<string> shown = new HashSet<string>();
            // With three lines and 100 uniform picks, the chance that some line is never shown is
            // at most 3 × (2/3)^100, so the set should hold all three.
            for (int i = 0; i < 100; i++) {
                Field<ToolStripMenuItem>("showRandomItemToolStripMenuItem").PerformClick();
                shown.Add(Balloon);
            }
            Assert.Equal(new HashSet<string>(Lines), shown);
        }

        [Fact]
        public void LeftClickHidesTheMenuAndShowsARandomLine() {
            WriteList("vocab-test-a.txt", Lines[1]);
            Start();
            ContextMenuStrip menu = Field<ContextMenuStrip>("rightClickMenu");
            // Opening the menu first lets the test check that a left click closes it.
            menu.Show(Control.MousePosition);
            ClickTrayIcon(MouseButtons.Left);
            Assert.False(menu.Visible);
            Assert.Equal(Lines[1], Balloon);
        }

        [Fact]
        public void RightClickOpensTheMenuAtTheMouse() {
            Start();
            ContextMenuStrip menu = Field<ContextMenuStrip>("rightClickMenu");
            ClickTrayIcon(MouseButtons.Right);
            Assert.True(menu.Visible);
            Assert.Equal(Control.MousePosition, menu.Location);
            Assert.Equal(new[] { "Show Random Item", "About", "Quit" }, new[] { menu.Items[0].Text, menu.Items[1].Text, menu.Items[2].Text });
        }

        [Fact]
        public void PopupTimerShowsARandomLineEverySixtySeconds() {
            WriteList("vocab-test-a.txt", Lines[2]);
            Start();
            Timer timer = Field<Timer>("popupTimer");
            Assert.True(timer.Enabled);
            Assert.Equal(60000, timer.Interval);
            // Raising Tick through the protected OnTick runs the form's handler without waiting
            // sixty seconds.
            typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
            Assert.Equal(Lines[2], Balloon);
        }

        [Fact]
        public void AboutShowsTheAboutTextTitledWithTheAppTitle() {
            Start();
            string text = null, title = null;
            // The message box blocks inside PerformClick, and its own loop pumps this timer. The
            // timer finds the box among the open forms, reads its title and private text field,
            // then closes it so the click can return.
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += delegate {
                foreach (Form open in Application.OpenForms) {
                    if (open.GetType().Name == "MessageBoxForm") {
                        closer.Stop();
                        title = open.Text;
                        text = (string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
                        open.Close();
                        return;
                    }
                }
            };
            closer.Start();
            Field<ToolStripMenuItem>("aboutToolStripMenuItem").PerformClick();
            closer.Dispose();
            Assert.Equal(Const("ABOUTTEXT"), text);
            Assert.Equal(Const("APPTITLE"), title);
        }

        [Fact]
        public void QuitEndsTheProgramAndDisposesTheTrayIcon() {
            // The form is not shown here because Application.Run shows it and pumps the messages
            // that let the quitter timer fire.
            form = new frmMain();
            int ticks = 0;
            Timer quitter = new Timer { Interval = 200 };
            quitter.Tick += delegate {
                // The first tick clicks Quit. A second tick happens only if Quit left the loop
                // running; closing the form then ends Run, so ticks reaches 2 and the test fails
                // instead of hanging.
                if (ticks++ == 0) {
                    Field<ToolStripMenuItem>("quitToolStripMenuItem").PerformClick();
                } else {
                    form.Close();
                }
            };
            quitter.Start();
            Application.Run(form);
            quitter.Dispose();
            Assert.Equal(1, ticks);
            Assert.True(form.IsDisposed);
            // The test takes a null Icon as the sign that the tray icon was disposed.
            Assert.Null(Field<NotifyIcon>("systemTray1").Icon);
        }
    }
}
