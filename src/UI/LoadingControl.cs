/*
 * Shows a small animated spinner centred on a BaseForm while a caller-supplied function runs on a
 * worker thread. Start places one shared 50x50 instance on the form, starts the worker, captures
 * the form's pixels under the spinner as a backdrop and enables a 100 ms timer. Each tick draws
 * the backdrop, the base image and the current one of seven frames, then moves to the next frame.
 * When the function returns or throws, the worker calls End. Every field but function is static,
 * so all Starts share one instance, frame counter, owner and timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;

namespace MintPadCore.UI
{
    /// <summary>
    /// LoadingControl에 대한 요약 설명입니다.
    /// </summary>
    public class LoadingControl : BaseControl
    {
        public ThreadFunction function;

        static Bitmap preView = null;
        static Bitmap baseLoad = null;
        static System.Windows.Forms.Timer timer = null;
        static LoadingControl instance = null;
        /// <summary>
        /// Filled by LoadImage each time the constructor runs; index picks the frame Draw paints.
        /// </summary>
        static Bitmap[] img = new Bitmap[7];
        static int index = 0;
        static BaseForm owner;

        public delegate void ThreadFunction();

        static EventHandler am = null;

        public LoadingControl()
        {
            LoadImage();          
        }

        protected override void Draw()
        {
            base.Draw();

            // Draws no layers until Start captures the backdrop, and none after End frees it, so
            // the Refresh in a first Start, which comes before the capture, skips them.
            if (preView == null)
                return;

            DrawImage(preView);
            DrawImageTrans(baseLoad, Color.White);
            DrawImageTrans(img[index], Color.White);

            onGraphics.DrawImage(OffImage, 0, 0);            
        }

        static void LoadImage()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            for (int i = 0; i < 7; i++)
                img[i] = new Bitmap(asm.GetManifestResourceStream("MintPadCore.img.loading.Loading_0"+(i+1)+".png"));

            baseLoad = new Bitmap(asm.GetManifestResourceStream("MintPadCore.img.loading.Loading_base.png"));
        }

        public static void Start(BaseForm form,ThreadFunction function)
        {
            if (instance == null)
                instance = new LoadingControl();
            index = 0;
            owner = form;

            // Centred on the owner: a 320x240 client area puts the spinner at (135, 95).
            instance.Size = new Size(50, 50);

            //가운데에 그림을 보여줌.
            instance.Location = new Point((owner.ClientRectangle.Width - instance.Width) / 2, (owner.ClientRectangle.Height - instance.Height) / 2);
            owner.Controls.Add(instance);
            instance.BringToFront();
            instance.Refresh();
            instance.function = function;
            // When Start is called on the owner's UI thread, even a worker that finishes at once
            // has its End wait in Invoke until Start returns, so the capture and timer setup come
            // first.
            Thread t = new Thread(new ThreadStart(instance.func));
            t.Start();

            using (Graphics ownerGraphics = owner.CreateGraphics())
                preView = MintPadCore.UI.Capture.DoCapture(ownerGraphics,
                    new Rectangle(instance.Location.X, instance.Location.Y, instance.Width, instance.Height));

            // Created and subscribed once; later Starts only re-enable it, so timer_Tick is never
            // attached twice.
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Interval = 100;
            }
            
            index = 0;
            timer.Enabled = true;
        }

        public static void End()
        {
            // End is called from the worker thread, so stopping the timer, removing the control and
            // releasing the capture are marshalled onto the owner's UI thread, where Draw runs.
            owner.Invoke(new EventHandler(delegate(Object o, EventArgs e)
                   {
                       if (timer != null)
                       {
                           timer.Enabled = false;
                       }
                       owner.Controls.Remove(instance);
                       owner.Refresh();
                       preView.Dispose();
                       preView = null;
                   }));
        }

        private static void timer_Tick(object sender, System.EventArgs e)
        {
            instance.Draw();
            // After the seventh frame, index 6, it wraps back to 0.
            index++;
            if (index == img.Length)
                index = 0;
            if (index < 0)
                index = img.Length - 1;
        }
        /// <summary>
        /// Runs on the worker thread and always ends the spinner once the function returns or
        /// throws.
        /// </summary>
        public void func()
        {
            try
            {
                function.Invoke();
            }
            catch (Exception)
            {
                // A failing function ends the spinner too, and does not end the program.
            }
            End();
        }
    }
}
