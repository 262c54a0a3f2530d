/*
 * A small window with a progress bar above a status label, updated through write-only properties.
 */
using System.Windows.Forms;

namespace Loader
{
    public class FrmProgressBar : Form
    {
        private ProgressBar progressBar = new ProgressBar();
        private Label label = new Label();

        public FrmProgressBar()
        {
            label.Dock = DockStyle.Fill;
            progressBar.Dock = DockStyle.Top;
            // The fill label goes in before the Top bar so the bar keeps its strip.
            Controls.Add(label);
            Controls.Add(progressBar);
            Height = 100;
        }

        // Main has no message loop: each setter paints the window at once.
        public int MaxValue { set { progressBar.Maximum = value; } }
        /// <summary>
        /// Set MaxValue first: values outside 0 to Maximum throw.
        /// </summary>
        public int ProgressBarValue { set { progressBar.Value = value; Application.DoEvents(); } }
        public string ProgressBarText { set { label.Text = value; Application.DoEvents(); } }
    }
}
