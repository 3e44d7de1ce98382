/*
 * Shows a small borderless pop-up with a loading message, centred over a parent form. ShowLoading
 * records the parent in a static field and uses the parent's Invoke to build and show a new pop-up
 * on that parent's UI thread. HideLoading hides and disposes it the same way. The static fields
 * track one pop-up, so a HideLoading is expected between two ShowLoading calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MintPadCore.UI
{
    /// <summary>
    /// LoadingForm에 대한 요약 설명입니다.
    /// </summary>
    public class LoadingForm : MintPadCore.UI.BaseForm
    {
        private System.Windows.Forms.Label label1;
        static private Form parent;
        static private LoadingForm currentForm;
        static private bool isFull;

        public LoadingForm(Form p, bool isFull)
        {
            //
            // 필요한 디자이너 지원이 있습니다.
            //
            ReadyFull();
            InitializeComponent();
            SetFull();

            this.Size = new System.Drawing.Size(150, 60);
            // Size and position are set after ReadyFull and SetFull; a 320x240 parent at (0, 0)
            // puts the 150x60 pop-up at (85, 90).
            this.Location = new Point(p.Location.X + (p.Width - Width) / 2, (p.Height - Height) / 2 + p.Location.Y);
            label1.Text = "\n로딩중입니다.";
            label1.Size = new System.Drawing.Size(150, 60);

            this.Text = p.Text;
        }

        #region Windows Form 디자이너에서 생성한 코드
        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.Name = "LoadingForm";
            this.Load += new System.EventHandler(this.LoadingForm_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void LoadingForm_Load(object sender, System.EventArgs e)
        {

        }

        static void ShowLoading_Event(Object sender, EventArgs e)
        {
            currentForm = new LoadingForm(parent, isFull);
            currentForm.Show();
            currentForm.Refresh();
        }

        static void HideLoading_Event(Object sender, EventArgs e)
        {
            // Each ShowLoading builds a new pop-up, so this one is released once hidden.
            currentForm.Hide();
            currentForm.Dispose();
        }

        static public void ShowLoading(Form parent)
        {
            // The one-argument overload always records isFull as false.
            isFull = false;
            LoadingForm.parent = parent;
            parent.Invoke(new EventHandler(ShowLoading_Event));
        }

        static public void ShowLoading(Form parent, bool isFull)
        {
            LoadingForm.isFull = isFull;
            LoadingForm.parent = parent;
            parent.Invoke(new EventHandler(ShowLoading_Event));
        }

        static public void HideLoading()
        {
            // Uses the parent from the last ShowLoading, so it must follow one.
            parent.Invoke(new EventHandler(HideLoading_Event));
        }
    }

}
