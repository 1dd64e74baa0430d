/*
 * Enables visual styles, then runs frmServis as the main form on an STA thread until the
 * application exits.
 */
using System;
using System.Windows.Forms;

namespace Servis
{
    static class Program
    {
        /// <summary>
        /// Uygulamanın ana girdi noktası.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmServis());
        }
    }
}
