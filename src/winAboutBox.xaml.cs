/*
 * About dialog showing the running assembly's version; OK closes it.
 */
using System.Reflection;
using System.Windows;

namespace ViewJPK
{
    /// <summary>
    /// Interaction logic for winAboutBox.xaml
    /// </summary>
    public partial class winAboutBox : Window
    {
        public winAboutBox()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates lblWersja; shows this assembly's
            // version in dotted form.
            this.lblWersja.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
