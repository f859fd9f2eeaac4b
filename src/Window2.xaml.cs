/*
 * Fills the About window's two text boxes from the running assembly's name and version, and closes
 * the window on OK.
 */
using System.Reflection;
using System.Windows;

namespace Profiles4Lync
{
    /// <summary>
    /// The About window: the program's name and version.
    /// </summary>
    public partial class Window2 : Window
    {
        public Window2()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            txtName.Text = name.Name;
            txtVersion.Text = "Version " + name.Version;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
