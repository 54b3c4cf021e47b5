/*
 * Shows a lazily filled folder tree and keeps it in step with the SelectedPath dependency property
 * in both directions. Choosing a tree item writes its path tag to SelectedPath, and setting
 * SelectedPath from outside opens and selects the matching item. Each change also raises the
 * bubbling SelectedPathChanged event. The top level is built when the control loads and again on
 * WM_DEVICECHANGE, while subfolders are read only when their item is first expanded.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// A folder tree (the drives, or the folder Root names) whose selected folder is SelectedPath.
    /// Folders are listed as they are opened; a drive or medium coming or going refreshes it.
    /// </summary>
    public class FolderBrowser : UserControl
    {
        private const int WM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// Binds two-way by default, so a plain binding receives paths the user picks in the tree.
        /// </summary>
        public static readonly DependencyProperty SelectedPathProperty = DependencyProperty.Register(
            "SelectedPath", typeof(string), typeof(FolderBrowser),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedPathChanged));

        public static readonly RoutedEvent SelectedPathChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedPathChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(FolderBrowser));

        private readonly System.Windows.Controls.TreeView _tree = new System.Windows.Controls.TreeView();

        public FolderBrowser()
        {
            Content = _tree;
            // Changing SelectedPath here runs OnSelectedPathChanged, whose ShowPath finds and
            // selects this same item again.
            _tree.SelectedItemChanged += (s, e) =>
            {
                var item = e.NewValue as TreeViewItem;
                if (null != item)
                {
                    SelectedPath = (string)item.Tag;
                }
            };
            Loaded += (s, e) => Refresh(true);
        }

        public event RoutedPropertyChangedEventHandler<string> SelectedPathChanged
        {
            add { AddHandler(SelectedPathChangedEvent, value); }
            remove { RemoveHandler(SelectedPathChangedEvent, value); }
        }

        /// <summary> The folder the tree starts at; empty for all drives. </summary>
        public string Root { get; set; }

        public string SelectedPath
        {
            get { return (string)GetValue(SelectedPathProperty); }
            set { SetValue(SelectedPathProperty, value); }
        }

        /// <summary> Lists the tree again (in_reload) or only opens it down to SelectedPath. </summary>
        public void Refresh(bool in_reload)
        {
            // An empty tree is filled even without in_reload, so the first call always lists
            // something.
            if (in_reload || 0 == _tree.Items.Count)
            {
                _tree.Items.Clear();
                // Drives that are not ready, such as an empty card reader, are left out.
                var roots = string.IsNullOrEmpty(Root)
                          ? DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory.FullName)
                          : new[] { Root };
                foreach (string root in roots)
                {
                    _tree.Items.Add(CreateItem(root, root));
                }
            }
            ShowPath(SelectedPath);
        }

        /// <summary> Window messages of the owner: a device change lists the drives again. </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // This matches the HwndSourceHook signature, and it leaves handled as it was, so other
            // hooks still see the message.
            if (WM_DEVICECHANGE == msg)
            {
                Refresh(true);
            }
            return IntPtr.Zero;
        }

        private static void OnSelectedPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = (FolderBrowser)d;
            browser.ShowPath((string)e.NewValue);
            browser.RaiseEvent(new RoutedPropertyChangedEventArgs<string>((string)e.OldValue, (string)e.NewValue, SelectedPathChangedEvent));
        }

        private TreeViewItem CreateItem(string in_header, string in_path)
        {
            var item = new TreeViewItem { Header = in_header, Tag = in_path };
            // A placeholder child makes the folder openable until it is listed.
            item.Items.Add(null);
            item.Expanded += (s, e) =>
            {
                // Only an item still holding just its placeholder is listed, so it is read once.
                // An unreadable folder ends up with no children.
                if (1 == item.Items.Count && null == item.Items[0])
                {
                    item.Items.Clear();
                    try
                    {
                        foreach (string dir in Directory.GetDirectories(in_path).OrderBy(p => p))
                        {
                            item.Items.Add(CreateItem(Path.GetFileName(dir), dir));
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex);
                    }
                }
            };
            return item;
        }

        /// <summary> Opens the tree down to in_path and selects it, where the tree holds it. </summary>
        private void ShowPath(string in_path)
        {
            if (string.IsNullOrEmpty(in_path))
            {
                return;
            }
            // This walks down one level at a time. Setting IsExpanded runs the Expanded handler,
            // which lists the children before the next pass. For example, with "C:\Photos\2020"
            // the walk expands "C:\", then "C:\Photos", and selects "C:\Photos\2020". If a level
            // has no match, the walk stops without selecting anything.
            ItemsControl parent = _tree;
            while (null != parent)
            {
                var next = parent.Items.OfType<TreeViewItem>().FirstOrDefault(i => IsOnPath((string)i.Tag, in_path));
                if (null == next)
                {
                    return;
                }
                // Trailing separators are trimmed, and the comparison ignores case.
                if (string.Equals(((string)next.Tag).TrimEnd(Path.DirectorySeparatorChar), in_path.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                {
                    next.IsSelected = true;
                    next.BringIntoView();
                    return;
                }
                next.IsExpanded = true;
                parent = next;
            }
        }

        private static bool IsOnPath(string in_folder, string in_path)
        {
            // The added separator keeps "C:\Photo" from matching "C:\Photos\x", because
            // "C:\Photo\" is not a prefix of "C:\Photos\x\".
            string folder = in_folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return (in_path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }
    }
}
