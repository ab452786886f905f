/*
 * Message window: the caller's heading becomes the title, its text fills the body, and OK closes
 * it.
 */
using System.Windows;

namespace ViewJPK
{
    /// <summary>
    /// Interaction logic for winKominikat.xaml
    /// </summary>
    public partial class winKominikat : Window
    {
        public winKominikat(string sTresc, string sNaglowek)
        {
            InitializeComponent();
            this.Title = sNaglowek;
            // Needs InitializeComponent first, which creates tbkTresc.
            this.tbkTresc.Text = sTresc;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
