/*
 * Edits a single dictionary row for winSlownik in a modal dialog. The mode string "Upd" fills the
 * boxes from the row; any other value starts with an empty code and description and a preset
 * Tablica. Save writes the three boxes into the very DataRow passed in and closes with
 * DialogResult true; adding the row to its table and saving are the caller's job.
 */
using System.Windows;
using System.Windows.Controls;

namespace ViewJPK
{
    /// <summary>
    /// Interaction logic for winSlownikPozycja.xaml
    /// </summary>
    public partial class winSlownikPozycja : Window
    {
        private System.Data.DataRow m_oDR;
        private string sAddUpd;
        private string sTablica;

        public System.Data.DataRow EditedRow
        {
            get { return m_oDR; }
            set { m_oDR = value; }
        }


        public winSlownikPozycja(System.Data.DataRow  oDR, string AddUpd, string tablica = "")
        {
            InitializeComponent();
            this.sAddUpd = AddUpd;
            this.m_oDR = oDR;
            this.sTablica = tablica;

            this.SetInit();
        }

        private void SetInit()
        {
            if (this.sAddUpd == "Upd")
            {
                this.tbxSkrot.Text = (string)this.m_oDR["Skrot"];
                this.tbxOpis.Text = (string)this.m_oDR["Opis"];
                this.tbxTablica.Text = (string)this.m_oDR["Tablica"];
            }
            else
            {
                this.tbxSkrot.Text = "";
                this.tbxOpis.Text = "";
                this.tbxTablica.Text = this.sTablica;
            }

            this.tbxSkrot.Focus();
        }

        /// <summary>
        /// Saves only when Skrot and Opis are both filled; Tablica may stay empty. BeginEdit and
        /// EndEdit apply the three values as one edit, and cancelling never touches the row.
        /// </summary>
        private void btnZapisz_Click(object sender, RoutedEventArgs e)
        {
            if (this.tbxSkrot.Text.Length > 0 & this.tbxOpis.Text.Length > 0)
            {
                this.m_oDR.BeginEdit();

                this.m_oDR["Skrot"] = this.tbxSkrot.Text;
                this.m_oDR["Opis"] = this.tbxOpis.Text;
                this.m_oDR["Tablica"] = this.tbxTablica.Text;

                this.m_oDR.EndEdit();

                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show("Nie wszystkie pola są wypełnione.", "Komunikat", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        private void btnAnuluj_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
