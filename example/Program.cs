/*
 * Builds a 320 by 240 form with two panels. The first holds a touch list of rows, taken from the
 * command-line arguments when any are given. The second is a white panel with a centred label.
 * Picking a row writes its text to the console, copies text and subtext into the label and slides
 * to the second panel; a sideways stroke on the list slides there too. A click on the label or its
 * panel slides back. The list's threads are stopped before each slide away from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MintPadCore.UI;

namespace MintPadExample
{
    /// <summary>
    /// A pad program's part: starts PadApplication with a form that lists rows, prints the row
    /// picked and slides to a second panel showing it.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            PadApplication app = new PadApplication();
            // The main form is set before ProgramStart, which shows it and, as the tests check,
            // returns only once it has closed.
            app.MainForm = new ListForm(args);
            app.ProgramStart(args);
        }
    }

    public class ListForm : BaseForm
    {
        /// <summary>
        /// A row with a '|' carries a subtext after it; rows without one have a null subtext.
        /// </summary>
        static readonly string[] Rows =
        {
            "Inbox|3 new messages",
            "Music",
            "A row that is far too wide for the 320 pixel screen, so its text runs as a ticker",
            "Settings|Sound, screen and network",
            "Photos",
            "Weather|Seoul",
            "Calendar"
        };

        Panel listPanel = new Panel();
        Panel pickedPanel = new Panel();
        Label pickedLabel = new Label();
        ListBoxControl list;

        public ListForm(string[] args)
        {
            // The form is pinned at the top-left corner at 320 by 240, between ReadyFull and
            // SetFull.
            ReadyFull();
            StartPosition = FormStartPosition.Manual;
            Location = Point.Empty;
            ClientSize = new Size(320, 240);
            SetFull();

            listPanel.Size = ClientSize;
            list = new ListBoxControl(this);
            // Arguments, when present, replace the sample rows, one row per argument.
            list.SetItems(args.Length > 0 ? args : Rows);
            list.Select += list_Select;
            list.MouseGestureList += list_MouseGestureList;
            listPanel.Controls.Add(list);

            pickedPanel.Size = ClientSize;
            pickedPanel.BackColor = Color.White;
            pickedLabel.Dock = DockStyle.Fill;
            pickedLabel.TextAlign = ContentAlignment.MiddleCenter;
            pickedLabel.Click += picked_Click;
            pickedPanel.Controls.Add(pickedLabel);
            pickedPanel.Click += picked_Click;

            SetCurrentPanel(listPanel);
        }

        void list_Select(object sender, EventArgs e)
        {
            // The event args carry the index into list.Items; when SubText is null the label shows
            // the text alone, with no blank second line.
            MPListBoxItem item = list.Items[((MPListBoxSelectEventArgs)e).Index];
            Console.WriteLine(item.Text);
            pickedLabel.Text = item.Text + (item.SubText == null ? "" : "\n" + item.SubText);
            // The list's threads, such as a running ticker, are stopped before its panel slides
            // away.
            list.AllThreadStop();
            PlayAnimation(listPanel, pickedPanel, ChangeMethod.LEFT);
        }

        /// <summary>
        /// A sideways stroke on the list slides over to the last row picked.
        /// </summary>
        void list_MouseGestureList(object sender, EventArgs e)
        {
            list.AllThreadStop();
            PlayAnimation(listPanel, pickedPanel, ChangeMethod.RIGHT);
        }

        void picked_Click(object sender, EventArgs e)
        {
            // Both the label and the panel under it are wired here; the label fills the panel, so
            // it takes most clicks.
            PlayAnimation(pickedPanel, listPanel, ChangeMethod.RIGHT);
        }
    }
}
