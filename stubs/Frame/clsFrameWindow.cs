// Part of stubs/Frame, the plain stand-in for the frame application: the window that holds a
// plug-in control. Once shown it prints its texts and takes typed window commands from standard
// input (pick N, press BUTTON) until it closes; the end of input closes it.
using PWID;
using System;
using System.Windows.Forms;

namespace Frame
{
    public class clsFrameWindow : Form, IPACTwareWindow, IPACTwareControlEvents
    {
        public clsFrameWindow(Control control)
        {
            ClientSize = control.Size;
            Controls.Add(control);
            Shown += new EventHandler(OnWindowShown);
        }

        string IPACTwareWindow.Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        void IPACTwareControlEvents.OnUnload()
        {
        }

        private void OnWindowShown(object sender, EventArgs e)
        {
            string line;
            Refresh();
            Console.WriteLine("window: " + Text);
            PrintControls(this);
            Application.DoEvents();
            while (DialogResult == DialogResult.None && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new char[] { ' ' }, 2);
                Control control = (words.Length == 2) ? FindControl(this, words[1]) : null;
                ListView list = FindControl(this, "") as ListView;
                if (words[0] == "pick" && list != null)
                {
                    list.Items[int.Parse(words[1]) - 1].Selected = true;
                }
                else if (words[0] == "press" && control is Button)
                {
                    ((Button)control).PerformClick();
                }
                else
                {
                    Console.WriteLine("window commands: pick N, press BUTTON");
                }
                Application.DoEvents();
            }
            if (DialogResult == DialogResult.None)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// The control with this name; with an empty name the first list view.
        /// </summary>
        private static Control FindControl(Control parent, string name)
        {
            foreach (Control child in parent.Controls)
            {
                Control found = (name == "" ? child is ListView : child.Name == name) ? child : FindControl(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void PrintControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ListView)
                {
                    ListView list = (ListView)child;
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        string row = "";
                        foreach (ListViewItem.ListViewSubItem cell in list.Items[i].SubItems)
                        {
                            row += (row == "" ? "" : " | ") + cell.Text;
                        }
                        Console.WriteLine((i + 1).ToString() + ": " + row);
                    }
                }
                else if (child is Label || child is TextBox || child is Button)
                {
                    Console.WriteLine(child.Name + ": " + child.Text);
                }
                PrintControls(child);
            }
        }
    }
}
