using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Halloween
{
    /// <summary>
    /// The process log: LoggW keeps up to the size given to Initialize entries in memory (the
    /// oldest go first), and Write2file appends them to a file and empties the memory.
    /// </summary>
    public static class Logger
    {
        private const string LogDir = @"\SDMemory\Logs";

        private static readonly object lockObj = new object();
        private static readonly Queue<string> entries = new Queue<string>();
        private static string logName = "";
        private static int logSize = 1024;

        /// <summary>
        /// size is the number of entries kept in memory; in KB it is also the largest size
        /// ManageLogs lets a file in the log folder grow to (1024 gives 1 MB).
        /// </summary>
        public static void Initialize(string name, int size)
        {
            lock (lockObj)
            {
                logName = name;
                logSize = size;
                entries.Clear();
            }
        }

        public static void LoggW(string text)
        {
            lock (lockObj)
            {
                while (entries.Count >= logSize && entries.Count > 0)
                {
                    entries.Dequeue();
                }
                entries.Enqueue(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text);
            }
        }

        /// <summary>
        /// Appends the entries logged since the last call, under a line naming the log.
        /// </summary>
        public static void Write2file(string path)
        {
            lock (lockObj)
            {
                using (StreamWriter file = new StreamWriter(path, true))
                {
                    file.WriteLine("---- " + logName + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ----");
                    foreach (string entry in entries)
                    {
                        file.WriteLine(entry);
                    }
                }
                entries.Clear();
            }
        }

        /// <summary>
        /// Creates the log folder if missing and cuts every file in it that is larger than the
        /// limit down to its newer half, from a line start.
        /// </summary>
        public static void ManageLogs()
        {
            Directory.CreateDirectory(LogDir);
            foreach (string file in Directory.GetFiles(LogDir))
            {
                if (new FileInfo(file).Length <= logSize * 1024L)
                {
                    continue;
                }
                string text = File.ReadAllText(file);
                int cut = text.IndexOf('\n', text.Length / 2);
                File.WriteAllText(file, (cut < 0) ? "" : text.Substring(cut + 1));
            }
        }

        public static void SplashWnd(string text)
        {
            SplashWnd(text, 0u);
        }

        /// <summary>
        /// Shows text full screen in the colour given as a Windows COLORREF (0x0000FF is red) and
        /// runs the window on the calling thread until the process ends.
        /// </summary>
        public static void SplashWnd(string text, uint color)
        {
            Form form = new Form();
            form.FormBorderStyle = FormBorderStyle.None;
            form.WindowState = FormWindowState.Maximized;
            form.TopMost = true;
            form.BackColor = Color.White;
            form.Text = logName;
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Font = new Font("Tahoma", 28F, FontStyle.Bold);
            label.ForeColor = ColorTranslator.FromWin32((int)color);
            label.Text = text;
            form.Controls.Add(label);
            Application.Run(form);
        }
    }
}
