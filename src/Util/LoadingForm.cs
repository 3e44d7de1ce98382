/*
 * Shows and hides a small borderless form with a loading message, centered over a parent form, on
 * platforms other than desktop Windows. The static ShowLoading overloads store the parent and the
 * full-screen flag in static fields. They then Invoke the show handler on the parent's UI thread,
 * which builds a new form, shows it and paints it. HideLoading reaches the UI thread through the
 * same stored parent, so it relies on an earlier ShowLoading. Only the most recent form is held in
 * currentForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MintPadCore.Util
{
    public class LoadingForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Shared by every call: set by each ShowLoading and used by HideLoading to reach the UI
        /// thread.
        /// </summary>
        private static System.Windows.Forms.Form parent;
        private static LoadingForm currentForm;
        private static bool isFull = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;

        public LoadingForm(Form p, bool isFull)
        {
            if (isFull)
            {
                new Toggle(this).ToggleFull();
            }
            //
            // Required for Windows Form Designer support
            //

            InitializeComponent();

            // Size, position and text are set after InitializeComponent, so they replace the
            // designer values.
            this.Size = new System.Drawing.Size(150, 60);
            this.StartPosition = FormStartPosition.Manual;
            // Centers the form over the parent: a parent at (0, 0) sized 240 by 320 puts the 150
            // by 60 form at (45, 130).
            this.Location = new System.Drawing.Point(p.Location.X + ((p.Width - this.Width) / 2), ((p.Height - this.Height) / 2) + p.Location.Y);
            this.label1.Text = "\n로딩중입니다.";
            this.label1.Size = new System.Drawing.Size(150, 60);
            this.Text = p.Text;
        }




        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(150, 60);
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// LoadingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(150, 60);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Menu = this.mainMenu1;
			this.Name = "LoadingForm";
			this.Load += new System.EventHandler(this.LoadingForm_Load);
			this.ResumeLayout(false);

        }

        
        #endregion

        private void LoadingForm_Load(object sender, System.EventArgs e)
        {
          
        }

        private static void ShowLoading_Event(object sender, EventArgs e)
        {
            if (!Util.Platform.IsDesktopWindows)
            {
                currentForm = new LoadingForm(parent, isFull);
                currentForm.Show();
                // Refresh paints the form at once instead of waiting for a queued paint.
                currentForm.Refresh();
            }
        }

        private static void HideLoading_Event(object sender, EventArgs e)
        {
            if (!Util.Platform.IsDesktopWindows)
            {
                // Requires an earlier ShowLoading; otherwise currentForm is null. The form is
                // hidden and released, since the next ShowLoading builds a new one.
                currentForm.Hide();
                currentForm.Dispose();
            }
        }

        public static void ShowLoading(Form parent)
        {
            // Resets the flag so a full-screen request from an earlier call does not carry over.
            LoadingForm.isFull = false;
            LoadingForm.parent = parent;
            // Invoke blocks until the handler has run on the parent's thread, so this can be
            // called from worker threads.
            parent.Invoke(new EventHandler(ShowLoading_Event));
        }

        public static void ShowLoading(Form parent, bool isFull)
        {
            LoadingForm.isFull = isFull;
            LoadingForm.parent = parent;
            parent.Invoke(new EventHandler(ShowLoading_Event));
        }

        public static void HideLoading()
        {
            parent.Invoke(new EventHandler(HideLoading_Event));

        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
