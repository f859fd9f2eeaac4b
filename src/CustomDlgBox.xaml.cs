using System.Windows;

namespace Profiles4Lync
{
    /// <summary>
    /// The program's message window: two lines of text under a title of "Info", "Warn" or "Error".
    /// </summary>
    public partial class CustomDlgBox : Window
    {
        public CustomDlgBox(string line1, string line2, string kind)
        {
            InitializeComponent();
            txtLine1.Text = line1;
            txtLine2.Text = line2;
            Title = kind;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Close rather than DialogResult, which only a window opened with ShowDialog accepts.
            Close();
        }
    }
}
