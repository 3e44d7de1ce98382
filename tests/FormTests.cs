/*
 * xUnit tests of the form layer: panel swapping and sliding, the loading overlay, the application
 * start loop, full-screen toggling, screen capture sizes and sound playback from files and bytes.
 * Each test builds its own objects and, where the message loop must run, waits with Ui.WaitUntil
 * or Ui.Pump.
 */
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using MintPadCore.Sound;
using MintPadCore.UI;
using MintPadCore.Util;
using Xunit;

namespace MintPadCore.Tests
{
    public class FormTests
    {
        [Fact]
        public void BaseFormSwapsPanelsAndShowsLoading()
        {
            using (PadForm form = new PadForm())
            {
                form.Show();
                Panel first = new Panel { Size = new Size(320, 240), Location = new Point(5, 5) };
                // Current makes the panel the form's only control and moves it to 0,0, although it
                // was placed at 5,5.
                form.Current(first);
                Assert.Same(first, form.Controls[0]);
                Assert.Single(form.Controls);
                Assert.Equal(Point.Empty, first.Location);

                Panel second = new Panel { Size = new Size(320, 240) };
                form.Slide(first, second, BaseForm.ChangeMethod.LEFT);
                // After a slide, the new panel sits inside CurrentPanel. Its on-form position is
                // the container's location plus its own, and that sum must be 0,0 for it to fill
                // the form.
                Assert.Same(form.CurrentPanel, second.Parent);
                Assert.Equal(Point.Empty, form.CurrentPanel.Location + (Size)second.Location);
                // UP ends on the new panel; UP_NO and DOWN_NO bounce back onto the old one.
                Panel third = new Panel { Size = new Size(320, 240) };
                form.Slide(second, third, BaseForm.ChangeMethod.UP);
                Assert.Equal(Point.Empty, form.CurrentPanel.Location + (Size)third.Location);
                // Each bounce targets a fresh panel, and third must still be the panel at 0,0
                // afterwards.
                foreach (BaseForm.ChangeMethod bounce in new[] { BaseForm.ChangeMethod.UP_NO, BaseForm.ChangeMethod.DOWN_NO })
                {
                    form.Slide(third, new Panel { Size = new Size(320, 240) }, bounce);
                    Assert.Equal(Point.Empty, form.CurrentPanel.Location + (Size)third.Location);
                }

                form.Show_Loading();
                LoadingPanel panel = Assert.IsType<LoadingPanel>(form.Controls[0]);
                // Ticks counts redraws of the loading panel; a positive value shows its thread is
                // running.
                Assert.True(Ui.WaitUntil(() => form.Ticks > 0, 2000));
                // ThreadRun adds a dot to its text on each redraw while the panel shows.
                System.Reflection.FieldInfo text = typeof(LoadingPanel).GetField("str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // The private field "str" is read by reflection, so renaming it in LoadingPanel
                // breaks this test.
                Assert.True(Ui.WaitUntil(() => ((string)text.GetValue(panel)).EndsWith(".."), 2000));
                form.Hide_Loading();
                Assert.DoesNotContain(form.Controls.Cast<Control>(), c => c is LoadingPanel);
                // The first pump lets any redraw already queued finish. Two reads 300 ms apart
                // must then match, showing the dot thread stopped with Hide_Loading.
                Ui.Pump(50);
                string stopped = (string)text.GetValue(panel);
                Ui.Pump(300);
                Assert.Equal(stopped, text.GetValue(panel));
            }
        }

        [Fact]
        public void ProgramStartRunsTheMainFormUntilItCloses()
        {
            PadApplication app = new PadApplication();
            // With no main form set, ProgramStart must return without blocking.
            app.ProgramStart(new string[0]);
            PadForm form = new PadForm();
            // Closing through BeginInvoke once the form is shown lets its message loop end, so
            // ProgramStart returns with the form disposed.
            form.Shown += (s, e) => form.BeginInvoke((MethodInvoker)form.Close);
            app.MainForm = form;
            string[] args = { "a" };
            app.ProgramStart(args);
            // Argument keeps the very array passed, not a copy.
            Assert.Same(args, app.Argument);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ToggleFullHidesMenuAndPutsItBack()
        {
            using (Form form = new Form())
            {
                MainMenu menu = new MainMenu();
                form.Menu = menu;
                Toggle toggle = new Toggle(form);
                // Full screen maximizes the form and removes its menu; the second toggle restores
                // Normal and the same menu instance.
                toggle.ToggleFull();
                Assert.True(toggle.isFull());
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
                Assert.Null(form.Menu);
                toggle.ToggleFull();
                Assert.False(toggle.isFull());
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.Same(menu, form.Menu);
            }
        }

        [Fact]
        public void CaptureGivesBitmapsOfTheSizeAsked()
        {
            // Without arguments DoCapture gives the 320 by 240 screen; with a Graphics and a
            // rectangle, it gives a bitmap of the rectangle's size, here 50 by 40.
            using (Bitmap screen = MintPadCore.UI.Capture.DoCapture())
                Assert.Equal(new Size(320, 240), screen.Size);
            using (Bitmap source = new Bitmap(100, 80))
            using (Graphics g = Graphics.FromImage(source))
            using (Bitmap part = MintPadCore.UI.Capture.DoCapture(g, new Rectangle(10, 10, 50, 40)))
                Assert.Equal(new Size(50, 40), part.Size);
        }

        [Fact]
        public void PlaySoundTakesWavFilesAndBytes()
        {
            // A bare RIFF/WAVE header: its size field of 4 covers only the "WAVE" tag, so it holds
            // no audio yet passes as a WAV.
            byte[] wav = { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 4, 0, 0, 0, (byte)'W', (byte)'A', (byte)'V', (byte)'E' };
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, wav);
            Assert.True(PlaySoundHandle.Play(path));
            Assert.True(PlaySoundHandle.Play(wav));
            File.Delete(path);
            // Once the file is deleted the path no longer plays, and four bytes without a RIFF
            // header are refused.
            Assert.False(PlaySoundHandle.Play(path));
            Assert.False(PlaySoundHandle.Play(new byte[] { 1, 2, 3, 4 }));
        }
    }
}
