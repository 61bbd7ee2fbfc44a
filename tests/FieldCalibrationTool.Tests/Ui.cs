using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FieldCalibrationTool.View;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FieldCalibrationTool.Tests
{
    /// <summary>
    /// Starts the tool through Program.Main on its own STA thread, with the stand-in sensor, and
    /// works its windows from the test thread as a user would: types into boxes and clicks buttons.
    /// </summary>
    internal sealed class Ui : IDisposable
    {
        private const int TimeoutMs = 20000;
        private readonly Thread _thread;

        public Form Main { get; }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "fct-" + Guid.NewGuid().ToString("N"));

        public static string Reports => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports");

        /// <summary>
        /// Starts the tool, from its own folder or from another; answer answers the windows that
        /// open before the main one.
        /// </summary>
        public Ui(Action<Ui> answer = null, bool fromElsewhere = false)
        {
            // The presenter of an earlier start saves the settings from its finalizer: it runs now,
            // so that it does not write them at the same time as this start.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Reports of earlier tests would pass for this one's.
            if (Directory.Exists(Reports))
            {
                Directory.Delete(Reports, true);
            }
            Directory.CreateDirectory(Folder);
            // Started from its own folder, as the README starts it, the tool writes Reports there.
            Directory.SetCurrentDirectory(fromElsewhere ? Folder : AppDomain.CurrentDomain.BaseDirectory);
            _thread = new Thread(() => typeof(MainView).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            answer?.Invoke(this);
            Main = Wait(f => f is MainView && f.Visible);
        }

        /// <summary>
        /// Closes what a test left open, the newest window first, then the main window.
        /// </summary>
        public void Dispose()
        {
            for (var open = OpenForms(); open.Length > 0; open = OpenForms())
            {
                var form = open.Last();
                form.BeginInvoke(new Action(form.Close));
                Until(() => !OpenForms().Contains(form), "window stays open");
            }
            _thread.Join(TimeoutMs);
            Directory.Delete(Folder, true);
        }

        public string File(string name, string content = null)
        {
            var path = Path.Combine(Folder, name);
            if (content != null)
            {
                System.IO.File.WriteAllText(path, content);
            }
            return path;
        }

        public static void Until(Func<bool> condition, string what)
        {
            for (var waited = 0; !condition(); waited += 50)
            {
                if (waited > TimeoutMs)
                {
                    throw new TimeoutException(what + ": " + string.Join(", ", OpenForms().Select(f => f.GetType().Name + " '" + f.Text + "' " + f.Visible)));
                }
                Thread.Sleep(50);
            }
        }

        public static Form Wait(Func<Form, bool> match)
        {
            Form found = null;
            Until(() => (found = OpenForms().FirstOrDefault(match)) != null, "no such window");
            return found;
        }

        public static Form Wait(string title) => Wait(f => f.Visible && f.Text == title);

        private static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return new Form[0];
            }
        }

        public static T On<T>(Form form, Func<T> read) => (T)form.Invoke(read);

        public static void Type(Form form, string box, string text) => On(form, () => Control(form, box).Text = text);

        public static string Read(Form form, string control) => On(form, () => Control(form, control).Text);

        public static Control Control(Form form, string name) => form.Controls.Find(name, true).Single();

        /// <summary>
        /// Clicks without waiting, since a click may open a modal window.
        /// </summary>
        public static void Click(Form form, string button) => form.BeginInvoke(new Action(((Button)Control(form, button)).PerformClick));

        public static void ClickText(Form form, string text) =>
            form.BeginInvoke(new Action(() => All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick()));

        private static Control[] All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();

        /// <summary>
        /// The text of the message box with this caption, which is then closed with OK.
        /// </summary>
        public static string Message(string caption)
        {
            var box = Wait(caption);
            var text = On(box, () => (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
            ClickText(box, "OK");
            Until(() => !OpenForms().Contains(box), "message stays open");
            return text;
        }

        /// <summary>
        /// Answers the setup dialog with these files, then OK.
        /// </summary>
        public static void Setup(string title, string z, string x, string intensity = null)
        {
            var setup = Wait(title);
            Type(setup, "textBoxZ", z);
            Type(setup, "textBoxX", x);
            if (intensity != null)
            {
                Type(setup, "textBoxIntensity", intensity);
            }
            Click(setup, "buttonOK");
        }

        /// <summary>
        /// Types a file name into the save dialog with this title, then Save.
        /// </summary>
        public static void SaveAs(string title, string fileName)
        {
            var dialog = Wait(title);
            On(dialog, () => All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName);
            ClickText(dialog, "Save");
        }

        /// <summary>
        /// Walks the folder dialog's tree from the file system's root down to the folder, then OK.
        /// </summary>
        public static void ChooseFolder(string folder)
        {
            var dialog = Wait("Browse For Folder");
            On(dialog, () =>
            {
                var tree = All(dialog).OfType<TreeView>().Single();
                var path = typeof(TreeNode).Assembly.GetType("System.Windows.Forms.FolderBrowserDialog+FBTreeNode").GetField("realPath", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<TreeNode, string, TreeNode> child = (parent, wanted) =>
                {
                    parent.Expand();
                    return parent.Nodes.Cast<TreeNode>().First(n => (string)path.GetValue(n) == wanted);
                };
                // Expanding a shown tree scrolls it, and Mono's X11 driver can wait for ever for the
                // scroll's expose event; within an update the tree does not scroll.
                tree.BeginUpdate();
                var node = child(child(tree.Nodes[0], "MyComputer://"), "/");
                var real = "";
                foreach (var part in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    real += "/" + part;
                    node = child(node, real);
                }
                tree.EndUpdate();
                tree.SelectedNode = node;
                return node;
            });
            ClickText(dialog, "OK");
        }
    }
}
