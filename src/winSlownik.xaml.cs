/*
 * Shows and maintains a dictionary of codes (Skrot), each tied to a table name (Tablica) and a
 * description, kept as an XML file with embedded schema under the user's application data folder.
 * On opening, LoadXMLSlownik reads that file, or builds and writes the default set when the file
 * is missing or its WersjaSlownika is not 2, then binds the sorted SkrotyJPK view to the grid. Add
 * and edit open winSlownikPozycja on a row of the shared dataset and, when the dialog returns
 * true, accept changes and rewrite the whole file. Import replaces the file and reloads it, export
 * copies it elsewhere, and the filter box narrows the view by code.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.IO;

namespace ViewJPK
{
    /// <summary>
    /// Interaction logic for winSlownik.xaml
    /// </summary>
    public partial class winSlownik : Window
    {
        /// <summary>
        /// Base folder only; LoadXMLSlownik appends "\ViewJPK" to this field in place, so before
        /// a second run the field must be set back to the base folder, as btnImport_Click does.
        /// </summary>
        private string pathSlownikJPK = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VelriRel";
        /// <summary>
        /// Full path of the dictionary XML file, set by LoadXMLSlownik; save, import and export all
        /// use it, so it is null until that method has run.
        /// </summary>
        private string fileSlownikJPK;
        /// <summary>
        /// Shared dataset behind the grid: table 0 is Opis, one metadata row holding
        /// WersjaSlownika, and table 1 is SkrotyJPK, the code entries. Methods reach the tables
        /// both by index and by name, so that order must hold in any file that is read.
        /// </summary>
        private DataSet dsSlownikJPK = new DataSet();

        /// <summary>
        /// The file is loaded and the grid bound during construction, so the window opens already
        /// populated.
        /// </summary>
        public winSlownik()
        {
            InitializeComponent();

            LoadXMLSlownik();

            dgSlownik.Focus();
        }

        /// <summary>
        /// Makes sure the base folder and its ViewJPK subfolder exist, then either builds the
        /// default dictionary or reads the existing file, checks its version and binds the result
        /// to the grid.
        /// </summary>
        private void LoadXMLSlownik()
        {
            if (!System.IO.Directory.Exists(this.pathSlownikJPK))
            {
                System.IO.Directory.CreateDirectory(this.pathSlownikJPK);
            }
            this.pathSlownikJPK += "\\ViewJPK";
            if (!System.IO.Directory.Exists(this.pathSlownikJPK))
            {
                System.IO.Directory.CreateDirectory(this.pathSlownikJPK);
            }
            // With the default base folder this gives ...\VelriRel\ViewJPK\SlownikJPK.xml under
            // application data.
            this.fileSlownikJPK = this.pathSlownikJPK + "\\SlownikJPK.xml";

            // A missing file is built from the defaults in code, and CreateSlownikJPK also writes
            // it to disk.
            if (!System.IO.File.Exists(this.fileSlownikJPK))
            {
                CreateSlownikJPK();
            }
            else
            {
                // ReadSchema restores the column types written by WriteXml, so WersjaSlownika
                // comes back as Int16 and the cast in SprawdzWersjeSlownika holds.
                this.dsSlownikJPK.ReadXml(this.fileSlownikJPK, System.Data.XmlReadMode.ReadSchema);
                // Marks the loaded rows as unchanged, the same state a freshly built dataset is
                // left in.
                this.dsSlownikJPK.AcceptChanges();
            }

            // Runs after either branch, so a file of any other version is discarded and rebuilt
            // before anything is bound.
            SprawdzWersjeSlownika();

            // Sorting and binding come after the version check because that check may Reset the
            // dataset and build new tables; a view set up on the old table would not be the one
            // shown. Rows are ordered by Tablica and then Skrot, replacing the Skrot-only sort set
            // in CreateSlownikJPK.
            this.dsSlownikJPK.Tables["SkrotyJPK"].DefaultView.Sort = "Tablica, Skrot";
            this.dgSlownik.ItemsSource = this.dsSlownikJPK.Tables["SkrotyJPK"].DefaultView;

            // Selects the row at position 1, the second one in sorted order.
            this.dgSlownik.SelectedIndex = 1;
        }

        /// <summary>
        /// Reads WersjaSlownika from the first row of table 0. Any value other than 2 deletes the
        /// file, clears the dataset and rebuilds and rewrites the defaults, so every row the user
        /// added or imported is dropped. The unboxing cast to short needs the column to be Int16,
        /// which CreateSlownikJPK declares and the written schema carries.
        /// </summary>
        private void SprawdzWersjeSlownika()
        {
            if ((short)this.dsSlownikJPK.Tables[0].Rows[0]["WersjaSlownika"] != 2)
            {
                if (File.Exists(fileSlownikJPK)) File.Delete(fileSlownikJPK);
                // Reset removes both tables, so CreateSlownikJPK can add Opis and SkrotyJPK again
                // at indexes 0 and 1 without clashing with the old table names.
                this.dsSlownikJPK.Reset();
                CreateSlownikJPK();
            }
        }

        /// <summary>
        /// Opens the entry dialog on a new, still detached row of SkrotyJPK, prefilled with the
        /// Tablica of the selected row, or with an empty string when nothing is selected. The row
        /// joins the table only when the dialog returns true; on cancel it is dropped. After
        /// adding, AcceptChanges and WriteXml save the whole dataset, schema included.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataRowView zaznaczony = this.dgSlownik.SelectedValue as DataRowView;
            // SelectedValue is a DataRowView because the grid is bound to the table's DefaultView.
            string tablica = zaznaczony != null ? (string)zaznaczony.Row["Tablica"] : "";

            winSlownikPozycja win = new winSlownikPozycja(this.dsSlownikJPK.Tables[1].NewRow(), "Add", tablica);
            win.Owner = this;

            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? dlgResult = win.ShowDialog();
            if (dlgResult == true)
            {
                this.dsSlownikJPK.Tables[1].Rows.Add(win.EditedRow);
                this.dsSlownikJPK.AcceptChanges();

                // The whole file is rewritten with schema on each save, so the next ReadXml with
                // ReadSchema restores the same tables and types.
                this.dsSlownikJPK.WriteXml(this.fileSlownikJPK, XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>
        /// Edits the selected row in place: winSlownikPozycja writes straight into the DataRow it
        /// is given, so there is nothing to add afterwards, only AcceptChanges and a rewrite of the
        /// file. With no selection a message is shown and no dialog opens.
        /// </summary>
        private void btnUpd_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgSlownik.SelectedValue == null)
            {
                this.MessageMy("Zaznacz wiersz do edycji.", "Komunikat");
            }
            else
            {
                DataRow wiersz = ((DataRowView)this.dgSlownik.SelectedValue).Row;

                winSlownikPozycja win = new winSlownikPozycja(wiersz, "Upd", "");
                win.Owner = this;

                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                bool? dlgResult = win.ShowDialog();
                if (dlgResult == true)
                {
                    // Commits the values the dialog wrote; on cancel the dialog leaves the row
                    // untouched, so nothing needs undoing.
                    this.dsSlownikJPK.AcceptChanges();

                    this.dsSlownikJPK.WriteXml(this.fileSlownikJPK, XmlWriteMode.WriteSchema);
                }
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the text raises TextChanged, which removes the row filter.
            this.tbxFiltr.Text = "";
        }

        /// <summary>
        /// Applies a contains-match on Skrot: typing K_1 gives the filter Skrot like '%K_1%', which
        /// keeps K_10 through K_19. An empty box sets RowFilter to null and all rows show again.
        /// The typed text passes through EscapeLike first, so characters special in DataColumn
        /// expressions are matched literally.
        /// </summary>
        private void tbxFiltr_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.tbxFiltr.Text.Length > 0)
            {
                this.dsSlownikJPK.Tables["SkrotyJPK"].DefaultView.RowFilter = "Skrot like '%" + EscapeLike(this.tbxFiltr.Text) + "%'";
            }
            else
            {
                this.dsSlownikJPK.Tables["SkrotyJPK"].DefaultView.RowFilter = null;
            }
        }

        /// <summary>
        /// Escapes text for a LIKE pattern in a DataColumn expression: the wildcards * and % and
        /// the brackets [ and ] are each wrapped in brackets, and a single quote is doubled so it
        /// cannot end the quoted literal. For example 5% becomes 5[%] and O'K becomes O''K; every
        /// other character passes through unchanged.
        /// </summary>
        private static string EscapeLike(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Overwrites the local dictionary file with the chosen one and reloads the dataset from
        /// it, so the grid and any later add or edit work on the imported rows. The reload also
        /// runs the version check on the imported file.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // The filter lists only files named exactly SlownikJPK.xml.
            dlg.Filter = "Slownik skrótów JPK (*.xml)|SlownikJPK.xml";
            dlg.FileName = "SlownikJPK.xml";
            dlg.ShowReadOnly = true;

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                if (File.Exists(dlg.FileName))
                {
                    // Overwrites the local dictionary file; the copy comes before the dataset is
                    // reset, so if copying throws, the loaded data is left as it was.
                    File.Copy(dlg.FileName, this.fileSlownikJPK, true);

                    // Strips the \ViewJPK that LoadXMLSlownik appended, taking
                    // ...\VelriRel\ViewJPK back to ...\VelriRel, so the reload builds the same
                    // file path instead of ...\ViewJPK\ViewJPK.
                    this.pathSlownikJPK = Path.GetDirectoryName(this.pathSlownikJPK);
                    // Drops the current tables first, so ReadXml loads the imported file as the
                    // whole dataset instead of adding its rows to the old tables. If the imported
                    // file's WersjaSlownika is not 2, the version check replaces it with the
                    // built-in defaults.
                    this.dsSlownikJPK.Reset();
                    LoadXMLSlownik();
                    // The new view starts unfiltered, so the text in the filter box is applied again.
                    tbxFiltr_TextChanged(this.tbxFiltr, null);

                    this.MessageMy("Plik " + dlg.FileName + " został zaimportowany.", "Komunikat");
                }
            }
        }

        /// <summary>
        /// Copies the local dictionary file to a path the user chooses, starting in the Documents
        /// folder. Nothing is copied and no message appears when the local file does not exist. The
        /// copy matches the dataset, because every add, edit and import writes the file at once.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.Filter = "Slownik skrótów JPK (*.xml)|SlownikJPK.xml";
            dlg.FileName = "SlownikJPK.xml";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                if (File.Exists(this.fileSlownikJPK))
                {
                    // The true argument overwrites any existing file at the chosen path.
                    File.Copy(this.fileSlownikJPK, dlg.FileName, true);

                    this.MessageMy("Plik " + dlg.FileName + " został zapisany.", "Komunikat");
                }
            }
        }

        /// <summary>
        /// Builds the default dataset from scratch and writes it to fileSlownikJPK with its schema.
        /// It expects an empty dataset, either fresh or just Reset, and adds Opis first and
        /// SkrotyJPK second, because other methods address them as Tables[0] and Tables[1].
        /// </summary>
        private void CreateSlownikJPK()
        {
            DataRow foo;

            DataTable dtOpis = new DataTable();
            dtOpis.Columns.Add("NazwaSlownika", Type.GetType("System.String"));
            // Int16 here matches the short cast in SprawdzWersjeSlownika.
            dtOpis.Columns.Add("WersjaSlownika", Type.GetType("System.Int16"));
            dtOpis.Columns.Add("DataUtworzenia", Type.GetType("System.DateTime"));
            dtOpis.Columns.Add("Copyright", Type.GetType("System.String"));

            this.dsSlownikJPK.Tables.Add(dtOpis);
            this.dsSlownikJPK.Tables[0].TableName = "Opis";

          
            foo=this.dsSlownikJPK.Tables[0].NewRow();

            foo["NazwaSlownika"]="Skróty w JPK";
            // Boxed as short to fit the Int16 column. The number 2 is the value
            // SprawdzWersjeSlownika accepts, so changing both together makes existing files with
            // the old number get rebuilt on next load.
            foo["WersjaSlownika"] =   (short)2;
            // Only the date part is stored; the time of day is dropped.
            foo["DataUtworzenia"] = DateTime.Now.Date;
            foo["Copyright"] = "VelriRel.example";

            this.dsSlownikJPK.Tables[0].Rows.Add(foo);



            DataTable dtSkrotyJPK = new DataTable();
            dtSkrotyJPK.Columns.Add("Skrot", Type.GetType("System.String"));
            dtSkrotyJPK.Columns.Add("Tablica", Type.GetType("System.String"));
            dtSkrotyJPK.Columns.Add("Opis", Type.GetType("System.String"));

            this.dsSlownikJPK.Tables.Add(dtSkrotyJPK);
            this.dsSlownikJPK.Tables[1].TableName = "SkrotyJPK";
            // This sort is replaced by Tablica, Skrot once LoadXMLSlownik binds the grid.
            this.dsSlownikJPK.Tables[1].DefaultView.Sort = "Skrot";



            // Thirty default entries follow, K_10 through K_39, all in table SprzedazWiersz, each
            // with its description.
            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_10";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, zwolnione od podatk";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_11";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług poza terytorium kraju";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_12";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - w tym świadczenie usług, o których mowa w art. 100 ust. 1 pkt 4 ustaw";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_13";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 0%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_14";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - w tym dostawa towarów, o której mowa w art. 129 ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_15";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_16";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_17";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_18";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_19";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%<";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_20";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_21";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Wewnątrzwspólnotowa dostawa towarów";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_22";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Eksport towarów";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_23";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Wewnątrzwspólnotowe nabycie towarów";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_24";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Wewnątrzwspólnotowe nabycie towarów";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_25";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_26";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_27";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_28";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_29";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_30";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_31";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia dostawca";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_32";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wypełnia nabywca)";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_33";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wypełnia nabywca";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_34";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota netto - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia nabywca)";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_35";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia nabywca)";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_36";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego od towarów i usług objętych spisem z natury, o którym mowa w art. 14 ust. 5 ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_37";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Zwrot odliczonej lub zwróconej kwoty wydatkowanej na zakup kas rejestrujących, o którym mowa w art. 111 ust. 6 ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_38";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku należnego od wewnątrzwspólnotowego nabycia środków transportu, wykazanego w elemencie K_24, podlegająca wpłacie w terminie, o którym mowa w art. 103 ust. 3, w związku z ust. 4 ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            foo = this.dsSlownikJPK.Tables[1].NewRow();
            foo["Skrot"] = "K_39";
            foo["Tablica"] = "SprzedazWiersz";
            foo["Opis"] = "Kwota podatku od wewnątrzwspólnotowego nabycia paliw silnikowych, podlegająca wpłacie w terminach,o których mowa w art. 103 ust. 5a i 5b ustawy";
            this.dsSlownikJPK.Tables[1].Rows.Add(foo);

            // Marks the built rows as unchanged, so the dataset starts in the same state as one
            // read from the file.
            this.dsSlownikJPK.AcceptChanges();

            // Writing with the schema keeps the column types, so the next start reads
            // WersjaSlownika back as Int16.
            this.dsSlownikJPK.WriteXml(this.fileSlownikJPK, XmlWriteMode.WriteSchema);

        }

        /// <summary>
        /// Shows a modal winKominikat message that stays topmost and is centred on this window. It
        /// returns true in every case, so its result carries no information.
        /// </summary>
        private bool MessageMy(string sTresc, string sNaglowek)
        {
            winKominikat win = new winKominikat(sTresc, sNaglowek);
            win.Topmost = true;

            win.Owner = this;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowDialog();

            return true;
        }
    }
}
