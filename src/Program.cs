/*
 * Starts the Windows Forms message loop with a new frmMain as its main window.
 */
using System;
using System.Windows.Forms;

namespace VocabBubble {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new frmMain());
        }
    }
}
