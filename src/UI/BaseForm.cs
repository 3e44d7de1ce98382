/*
 * Base window for full-screen screens that show one panel at a time. SetCurrentPanel swaps all
 * child controls for a single panel at the origin. PlayAnimation wraps the old and new panels in a
 * temporary holder panel, makes that holder current, and slides or resizes them frame by frame
 * with synchronous Refresh calls and a sound. ReadyFull strips the window frame before SetFull
 * hands the form to FullScreen. ShowLoading and HideLoading work as a pair around a loading panel,
 * a 100 ms timer and a thread.
 */
namespace MintPadCore.UI
{
    using System;
    using System.Drawing;
    using MintPadCore.UI;
    using System.Windows.Forms;
    using System.Threading;
    using QuateLix.Util.Sound;
    using QuateLix.Util.FullScreen;


    public class BaseForm : Form
    {
        /// <summary>
        /// Milliseconds between frames, used only by the two resize effects; the slide effects are
        /// paced by Refresh alone.
        /// </summary>
        const int SLEEP_TIME = 30;

        /// <summary>
        /// Transitions for PlayAnimation. NONE, SHOW_FROM_TOP_RIGHT, SHOW_FROM_BOTTOM_LEFT and
        /// SHOW_FROM_BOTTOM_RIGHT match no branch there, so they swap in the holder panel with no
        /// movement or sound.
        /// </summary>
        public enum ChangeMethod
        {
            NONE,
            DOWN,
            UP,
            RIGHT,
            LEFT,
            DOWN_NO,
            UP_NO,
            SHOW_FROM_TOP_LEFT,
            SHOW_FROM_TOP_RIGHT,
            SHOW_FROM_BOTTOM_LEFT,
            SHOW_FROM_BOTTOM_RIGHT,
            HIDE_TO_TOP_LEFT
        }

        //현재 보여지고 있는 패널
        public Panel CurrentPanel;

        //로딩 판낼
        LoadingPanel loadingPanel;

        /// <summary>
        /// Runs the loading panel's ThreadRun; set by ShowLoading, aborted and cleared by
        /// HideLoading.
        /// </summary>
        Thread loadingThread;
         
        //정지 버튼딜레이시 딜레이를 주기위함
        System.Windows.Forms.Timer myTimer;


        public BaseForm()
        {
            //커서를 안보이게 하기위해서 커서의 핸들을 null로 설정
            PlatformAPIs.SetCursor(IntPtr.Zero);
        }

        /// <summary>
        /// 전체화면 시키기전에 타이틀바를 날림.
        /// </summary>
        protected void ReadyFull()
        {
            // Menu, control box and border go before the form is maximized, leaving only the
            // client area; LoadingForm calls this before SetFull.
            Menu = null;
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            //폼 타이틀 초기화
            this.Text = String.Empty;
        }

        /// <summary>
        /// 전체화면 불러오기.
        /// </summary>
        protected void SetFull()
        {
            FullScreen.StartFullScreen(this);
        }

        /// <summary>
        /// 현재 패널을 바꾼다.
        /// </summary>
        protected void SetCurrentPanel(Panel panel)
        {
            // Clear detaches every child control without disposing it, including a loading panel
            // from ShowLoading, so afterwards the form holds only this panel.
            this.Controls.Clear();
            this.Controls.Add(panel);
            CurrentPanel = panel;
            panel.Location= new Point(0, 0);
        }

        /// <summary>
        /// 새로운 패널을 애니매이션 효과를 준다.
        /// </summary>
        protected void PlayAnimation(Panel oldPanel, Panel newPanel, ChangeMethod method)
        {
            // After the animation CurrentPanel is this holder, not newPanel; newPanel stays inside
            // it wherever the chosen branch left it, e.g. at y=240 in a holder at y=-240 after UP.
            Panel animaterPanel = new Panel();
            this.SetCurrentPanel(animaterPanel);

            // newPanel goes in first, so it lies in front of oldPanel in the z-order; LEFT and
            // HIDE_TO_TOP_LEFT call BringToFront to reverse that.
            animaterPanel.Controls.Add(newPanel);
            animaterPanel.Controls.Add(oldPanel);
            if (method == ChangeMethod.UP)    //위로 올라간다.
            {
                SoundManager.instance.USE_WMPMove();
                // Panels stack 240 pixels apart in a 320x480 holder, oldPanel on top and newPanel
                // below; after i=10 the holder sits at -240, putting newPanel at screen y 0.
                animaterPanel.Size = new Size(320, 480);
                oldPanel.Location = new Point(0, 0);
                newPanel.Location = new Point(0, 240);

                animaterPanel.Location = new Point(0, 0);
                // Moves up 24 pixels per frame, from 0 to -240.
                for (int i = 1; i < 11; i++)
                {
                    animaterPanel.Location = new Point(0, -24 * i);
                    animaterPanel.Refresh();
                }
            }
            else if (method == ChangeMethod.UP_NO)    //위로 올라간다.
            {
                SoundManager.instance.USE_WMPMove();
                animaterPanel.Size = new Size(320, 480);
                oldPanel.Location = new Point(0, 0);
                newPanel.Location = new Point(0, 240);

                animaterPanel.Location = new Point(0, 0);
                // Rises 96 pixels, then drops back to 0, so the move bounces instead of
                // switching screens.
                for (int i = 1; i < 5; i++)
                {
                    animaterPanel.Location = new Point(0, -24 * i);
                    animaterPanel.Refresh();
                }
                for (int i = 3; i >= 0; i--)
                {
                    animaterPanel.Location = new Point(0, -24 * i);
                    animaterPanel.Refresh();
                }


            }
            else if (method == ChangeMethod.DOWN)	//아래로 내려간다.
            {
                SoundManager.instance.USE_WMPMove();
                animaterPanel.Size = new Size(320, 480);
                // Reverse of UP: newPanel on top, oldPanel below, and the holder starts at -240 so
                // oldPanel shows; i=0..10 steps it by 24 to 0, bringing newPanel down into view.
                newPanel.Location = new Point(0, 0);
                oldPanel.Location = new Point(0, 240);

                animaterPanel.Location = new Point(0, -240);

                for (int i = 0; i < 11; i++)
                {
                    animaterPanel.Location = new Point(0, -240 + 24 * i);
                    animaterPanel.Refresh();
                }
            }
            else if (method == ChangeMethod.DOWN_NO)	//아래로 내려간다.
            {
                SoundManager.instance.USE_WMPMove();
                animaterPanel.Size = new Size(320, 480);
                newPanel.Location = new Point(0, 0);
                oldPanel.Location = new Point(0, 240);

                animaterPanel.Location = new Point(0, -240);

                // Bounce version: it goes from -240 to -144, then back to -240.
                for (int i = 1; i < 5; i++)
                {
                    animaterPanel.Location = new Point(0, -240 + 24 * i);
                    animaterPanel.Refresh();
                }
                for (int i = 3; i >= 0; i--)
                {
                    animaterPanel.Location = new Point(0, -240 + 24 * i);
                    animaterPanel.Refresh();
                }
            }
            else if (method == ChangeMethod.LEFT)	//왼쪽으로 
            {
                oldPanel.BringToFront();
                SoundManager.instance.USE_WMPMove();

                // A 640x240 holder with newPanel on the left and oldPanel on the right starts at
                // -320, showing oldPanel; i=0..10 moves it right by 32 to x=0, so newPanel enters
                // from the left.
                animaterPanel.Size = new Size(640, 240);
                newPanel.Location = new Point(0, 0);
                oldPanel.Location = new Point(320, 0);

                animaterPanel.Location = new Point(-320, 0);
                for (int i = 0; i < 11; i++)
                {
                    animaterPanel.Location = new Point(-320 + 32 * i, 0);
                    animaterPanel.Refresh();
                }
            }
            else if (method == ChangeMethod.RIGHT)		//오른쪽으로 내려간다.
            {
                SoundManager.instance.USE_WMPMove();
                // Mirror of LEFT: newPanel on the right, and the holder moves from 0 to -320 (i=10
                // gives -320), leaving newPanel at screen x 0.
                animaterPanel.Size = new Size(640, 240);
                newPanel.Location = new Point(320, 0);
                oldPanel.Location = new Point(0, 0);

                animaterPanel.Location = new Point(0, 0);

                for (int i = 0; i < 11; i++)
                {
                    animaterPanel.Location = new Point(-(32 * i), 0);
                    animaterPanel.Refresh();
                }
            }
            else if (method == ChangeMethod.SHOW_FROM_TOP_LEFT)		//왼쪽에서 오른쪽으로 내용의 크기가 커지면 보여짐.
            {
                SoundManager.instance.USE_WMPClick();

                animaterPanel.Size = new Size(320, 240);
                animaterPanel.Location = new Point(0, 0);
                // newPanel, in front of oldPanel, grows from 0x0 to 320x240 out of the top-left
                // corner; i=5 gives 160x120.
                newPanel.Size = new Size(0, 0);
                oldPanel.Location = new Point(0, 0);
                newPanel.Location = new Point(0, 0);

                for (int i = 0; i < 11; i++)
                {
                    newPanel.Size = new Size(32 * i, 24 * i);
                    animaterPanel.Refresh();
                    Thread.Sleep(SLEEP_TIME);
                }
            }
            else if (method == ChangeMethod.HIDE_TO_TOP_LEFT)		//왼쪽 위로 내용의 크기가 작아지며 사라짐.
            {
                SoundManager.instance.USE_WMPClick();

                animaterPanel.Size = new Size(320, 240);
                animaterPanel.Location = new Point(0, 0);
                oldPanel.Location = new Point(0, 0);
                newPanel.Location = new Point(0, 0);
                // oldPanel is brought in front and shrinks from 320x240 to 0x0 toward the top-left
                // corner, uncovering newPanel.
                oldPanel.BringToFront();
                for (int i = 0; i < 11; i++)
                {
                    oldPanel.Size = new Size(320 - 32 * i, 240 - 24 * i);
                    animaterPanel.Refresh();
                    Thread.Sleep(SLEEP_TIME);
                }
            }
        }

        /// <summary>
        /// 폼에 로딩 패널을 보여준다.
        /// </summary>
        protected void ShowLoading()
        {
            // Each call makes a new timer, panel and thread and keeps them in the fields
            // HideLoading reads, so each ShowLoading is paired with one HideLoading.
            myTimer = new System.Windows.Forms.Timer();
            myTimer.Tick += new EventHandler(myTimer_Tick);
            myTimer.Interval = 100;
            myTimer.Enabled = true;

            loadingPanel = new LoadingPanel();
            this.Controls.Add(loadingPanel);
            loadingPanel.BringToFront();
            // The form is repainted so the panel appears before its thread starts.
            this.Refresh();
            loadingThread = new Thread(new ThreadStart(loadingPanel.ThreadRun));
            loadingThread.Start();
        }

        /// <summary>
        /// Ticks every 100 ms on the UI thread while the loading timer runs; empty here so derived
        /// forms can override it.
        /// </summary>
        protected virtual void myTimer_Tick(object sender, EventArgs e)
        {        
        }

                   
        /// <summary>
        /// 로딩 중지
        /// </summary>
        protected void HideLoading()
        {
            // Disposing the timer stops its ticks, and the loading thread is stopped with Abort
            // rather than left to finish.
            if(myTimer != null)
                myTimer.Dispose();
            if(loadingThread != null)
                loadingThread.Abort();
            loadingThread = null;
            loadingPanel.Dispose();
            loadingPanel = null;
            this.Controls.Remove(loadingPanel);
        }

    }
}
