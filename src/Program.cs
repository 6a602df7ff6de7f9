/*
 * Starts the desktop application: it enables visual styles, sets the default text rendering for
 * controls, then runs main_Form's message loop until that window closes.
 */
using System;
using System.Windows.Forms;
namespace brivalio
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new main_Form());
        }
    }
}
