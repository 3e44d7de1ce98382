/*
 * Checks the utility helpers that show popups from other threads and that read settings and images
 * from files beside the library. OnWorker runs a call on a new thread while the test thread keeps
 * processing window messages through Ui.WaitUntil, and fails if the worker takes more than five
 * seconds. OpenForm then finds the newest open form of the requested type so its state can be
 * checked. The settings and image tests write their files under FileHandle.CurrentDirectory and
 * delete them in finally blocks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MintPadCore.UI;
using MintPadCore.Util;
using Xunit;

namespace MintPadCore.Tests
{
    public class UtilTests
    {
        static T OpenForm<T>() where T : Form
        {
            // Takes the last match, so when several forms of one type are open the most recently
            // opened is used; gives null when none is open.
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }

        static void OnWorker(ThreadStart work)
        {
            Thread t = new Thread(work);
            t.Start();
            // Pumps messages while waiting instead of calling Join, so a worker that waits on the
            // UI thread can still finish.
            Assert.True(Ui.WaitUntil(() => !t.IsAlive, 5000));
        }

        [Fact]
        public void UiLoadingFormPopsUpOverTheParentFromAWorker()
        {
            using (PadForm parent = new PadForm())
            {
                parent.Show();
                OnWorker(() => MintPadCore.UI.LoadingForm.ShowLoading(parent));
                MintPadCore.UI.LoadingForm popup = OpenForm<MintPadCore.UI.LoadingForm>();
                Assert.True(popup.Visible);
                // Checked against a 320x240 parent placed at the origin, so the expected point
                // does not depend on the screen.
                Assert.Equal(new Point(85, 90), popup.Location);
                // The popup must hold a single label, and its text must contain the loading
                // message.
                Assert.Contains("로딩중입니다.", popup.Controls.OfType<Label>().Single().Text);
                OnWorker(() => MintPadCore.UI.LoadingForm.HideLoading());
                Assert.False(popup.Visible);
                popup.Dispose();
            }
        }

        [Fact]
        public void UtilLoadingFormPopsUpFromAWorker()
        {
            using (PadForm parent = new PadForm())
            {
                parent.Show();
                // Both modes are shown and hidden in turn on the same parent; only the non-full
                // popup has its position checked.
                foreach (bool full in new[] { true, false })
                {
                    OnWorker(() => MintPadCore.Util.LoadingForm.ShowLoading(parent, full));
                    MintPadCore.Util.LoadingForm popup = OpenForm<MintPadCore.Util.LoadingForm>();
                    Assert.True(popup.Visible);
                    Assert.Contains("로딩중입니다.", popup.Controls.OfType<Label>().Single().Text);
                    if (!full)
                        Assert.Equal(new Point(85, 90), popup.Location);
                    OnWorker(() => MintPadCore.Util.LoadingForm.HideLoading());
                    Assert.False(popup.Visible);
                    popup.Dispose();
                }
            }
        }

        static string BesideLibrary(string name)
        {
            // PropertyHandle and ImageHandle.GetImage resolve their names against
            // FileHandle.CurrentDirectory, so the test writes and deletes its files there.
            return Path.Combine(FileHandle.CurrentDirectory, name);
        }

        [Fact]
        public void PropertyHandleSavesAndLoadsSettings()
        {
            string name = Guid.NewGuid() + ".txt";
            try
            {
                // A settings file that does not exist loads as null.
                Assert.Null(PropertyHandle.LoadProperty(name));
                Hashtable hash = new Hashtable();
                hash["server"] = "example.org";
                hash["name"] = "홍길동";
                Assert.True(PropertyHandle.SaveProperty(name, hash));
                Hashtable loaded = PropertyHandle.LoadProperty(name);
                Assert.Equal("example.org", loaded["server"]);
                Assert.Equal("홍길동", loaded["name"]);

                // Saving over an existing file keeps its comment line, blank line and key order,
                // replaces only the values, and keeps a value that contains a colon whole.
                File.WriteAllText(BesideLibrary(name), "# settings\n\nserver: http://old\nname: old\n");
                hash["server"] = "http://new";
                Assert.True(PropertyHandle.SaveProperty(name, hash));
                Assert.Equal(new[] { "# settings", "", "server: http://new", "name: 홍길동" }, File.ReadAllLines(BesideLibrary(name)));

                // A single line without a colon makes the whole file load as null.
                File.WriteAllText(BesideLibrary(name), "server: a\nno colon here\n");
                Assert.Null(PropertyHandle.LoadProperty(name));
            }
            finally
            {
                File.Delete(BesideLibrary(name));
            }
        }

        [Fact]
        public void ImagesLoadOrGiveNull()
        {
            // ImageHandle.GetImage takes a bare name and looks in this image folder, while the
            // other calls take full paths.
            string dir = BesideLibrary("image");
            Directory.CreateDirectory(dir);
            string png = Path.Combine(dir, "t.png");
            string text = Path.Combine(dir, "t.txt");
            using (Bitmap bmp = new Bitmap(6, 4))
            {
                bmp.SetPixel(0, 0, Color.Red);
                bmp.Save(png, ImageFormat.Png);
            }
            File.WriteAllText(text, "not an image");
            try
            {
                Assert.Equal(new Size(6, 4), ImageUtil.GetImage(png).Size);
                Assert.Equal(new Size(6, 4), ImageHandle.GetImage("t.png").Size);
                Assert.Equal(new Size(6, 4), ImageHandle.GetImageFromPath(png).Size);
                Assert.Null(ImageUtil.GetImage(Path.Combine(dir, "missing.png")));
                Assert.Null(ImageHandle.GetImage("missing.png"));
                Assert.Null(ImageHandle.GetImageFromPath(text));
                Assert.Null(ImageUtil.GetImage(text));
                // A missing file gives null whether or not a key color is passed.
                Assert.Null(ImageUtil.GetImage(Path.Combine(dir, "missing.png"), Color.Red));

                // The pixel that matches the key color must come back as the fixed color
                // 240,255,159.
                Bitmap keyed = ImageUtil.GetImage(png, Color.Red);
                Assert.Equal(Color.FromArgb(240, 255, 159).ToArgb(), keyed.GetPixel(0, 0).ToArgb());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StatusLettersGiveTheSameIcon()
        {
            ImageHandle handle = new ImageHandle();
            handle.StatusImage = new[] { new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1) };
            // O maps to 0, A and M share 2, X maps to 3 and Z to 1; Assert.Same then shows
            // GetStatusImage returns the array element itself rather than a copy.
            Assert.Equal(new[] { 0, 2, 2, 3, 1 }, "OAMXZ".Select(handle.GetStatusImageIndex).ToArray());
            foreach (char c in "OAMXZ")
                Assert.Same(handle.StatusImage[handle.GetStatusImageIndex(c)], handle.GetStatusImage(c));
        }

        class Shared : ShareForm
        {
            /// <summary>
            /// Clicks the close menu item inherited from ShareForm, so the test can drive the
            /// form's own close handling.
            /// </summary>
            public void Close_Click() { closeMenuItem.PerformClick(); }
        }

        [Fact]
        public void ShareFormCloseHidesAndShowsAgainAndDropsItsList()
        {
            using (Shared form = new Shared())
            {
                ComboBox combo = new ComboBox();
                combo.Items.AddRange(new object[] { "a", "b" });
                form.Controls.Add(combo);
                form.Show();
                // DropDown opens the combo's list and DropUp closes it again.
                ShareForm.DropDown(combo);
                Assert.True(combo.DroppedDown);
                ShareForm.DropUp(combo);
                Assert.False(combo.DroppedDown);
                // The close item only hides the form: it stays undisposed and can be shown again.
                form.Close_Click();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
                form.Show();
                Assert.True(form.Visible);
            }
        }
    }
}
