/*
 * Loads a JPK XML file chosen by the user, strips its namespaces and shows its content in grids:
 * three fixed Field/Value tables (Naglowek, Podmiot1, Ctrl), plus one added tab for each element
 * group that FillData selects for the detected form code and variant. GenerujDS builds a fresh
 * pl-PL DataSet of fixed-schema tables at startup and before every load, so each file starts from
 * empty tables. Loading runs in a strict order. FillTbNaglowek reads the form code and variant
 * into fields. FillTbPodmiot1 and FillTbCtrl fill the fixed tables. FillData then calls CreateGrup
 * for each group; CreateGrup fills the table named code_group_variant and builds its read-only
 * DataGrid and tab. Button handlers act on the DataGrids found in tabJPK's visual tree: hiding
 * empty columns, selecting all cells, copying to the clipboard and exporting semicolon-separated
 * files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ViewJPK
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Full path of the last file confirmed in the open dialog. It is shown in tbxFileJPK and
        /// passed to XDocument.Load.
        /// </summary>
        string fileJPK;
        /// <summary>
        /// Holds every table the grids bind to. GenerujDS replaces it with a new instance at
        /// startup and before each load, so a grid still bound to the old instance keeps showing
        /// old rows until it is rebound or its tab is removed.
        /// </summary>
        DataSet oDataSet;
        /// <summary>
        /// The loaded file after RemoveNamespace. Every lookup by plain element name, such as
        /// Descendants("Naglowek"), depends on that stripping.
        /// </summary>
        XDocument oXDocument;
        /// <summary>
        /// Set by FillTbNaglowek from the KodFormularza and WariantFormularza header elements.
        /// FillTbCtrl switches on the code, FillData tests both, and CreateGrup builds table names
        /// from them, so they must be set before those run. They are not cleared between loads.
        /// </summary>
        string kodFormularza;
        string wariantFormularza;

        /// <summary>
        /// Column-description source. It starts as an empty DataSet and GenerujDS replaces it only
        /// when SlownikJPK.xml exists, so DisplayWithSlownik checks the same file before it queries
        /// the SkrotyJPK table.
        /// </summary>
        DataSet dsSlownikJPK = new DataSet();

        /// <summary>
        /// InitializeComponent must run first so the named XAML controls exist. GenerujDS then
        /// creates oDataSet, which the button handlers read even before any file has been opened.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            GenerujDS();
        }

        /// <summary>
        /// Opens a file, then resets the data set and the added tabs, then loads and strips the
        /// XML, fills the fixed tables and, if all of that succeeds, the per-group tabs. Each Fill
        /// step returns false after showing its own message, and that stops the chain, so no later
        /// step runs with a form code that was never read.
        /// </summary>
        private void btnPobierzJPK_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Jednolity Plik Kontroli (*.xml)|*.xml";
            // Starts the dialog in the directory stored in the PathJPK setting, when one has been
            // stored.
            if (ViewJPK.Properties.Settings.Default.PathJPK.Length > 0) ofd.InitialDirectory = ViewJPK.Properties.Settings.Default.PathJPK;
            if (ofd.ShowDialog() == true)
            {
                fileJPK = ofd.FileName;
                // Stores the directory, not the file, so the next open dialog and the CSV save
                // dialog both start there.
                ViewJPK.Properties.Settings.Default.PathJPK = Path.GetDirectoryName(fileJPK);

                tbxFileJPK.Text = fileJPK;

                // Rebuilds oDataSet from scratch so that rows from a previously opened file do not
                // mix with the new ones.
                GenerujDS();
                // Removes the added tabs from the end down to index 2, so each RemoveAt leaves the
                // indexes of the remaining tabs unchanged; indexes 0 and 1 are the fixed tabs.
                // With 5 tabs, i runs 4, 3, 2 and leaves 2 tabs.
                if (tabJPK.Items.Count > 2)
                {
                    for (int i = tabJPK.Items.Count -1; i > 1; i--)
                    {
                        tabJPK.Items.RemoveAt(i);
                    }
                }

                try
                {
                    oXDocument = XDocument.Load(fileJPK);
                    // Namespaces are stripped right after loading. Every later Descendants and
                    // Elements call uses names without a namespace, and those calls would match
                    // nothing in a namespaced file.
                    oXDocument = RemoveNamespace(oXDocument);
                    // The header must be read first because it sets kodFormularza and
                    // wariantFormularza, which FillTbCtrl and FillData depend on.
                    if (FillTbNaglowek())
                    {
                        dgNaglowek.ItemsSource = oDataSet.Tables["Naglowek"].DefaultView;
                        if (FillTbPodmiot1())
                        {
                            dgPodmiot1.ItemsSource = oDataSet.Tables["Podmiot1"].DefaultView;
                            if (FillTbCtrl())
                            {
                                dgCtrl.ItemsSource = oDataSet.Tables["Ctrl"].DefaultView;

                                // FillData returns false only when no branch matches the code and
                                // variant pair, for example JPK_VAT with variant 3. Structural
                                // errors inside a group are reported by CreateGrup itself and do
                                // not reach this branch.
                                if (FillData())
                                {

                                }
                                else
                                {
                                    MessageMy("Program nie obsługuje formularza: " + kodFormularza + " w wersji: " + wariantFormularza + ".", "Komunikat");
                                }
                            }
                        }
                    }
                }
                
                catch (Exception ex)
                {
                    // Catches failures from loading or parsing the file, such as a missing file or
                    // malformed XML. It also catches exceptions thrown by the fill steps outside
                    // CreateGrup's own handler.
                    MessageBox.Show(ex.Message, "Błąd otwarcja pliku.", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Chooses which element groups become tables and tabs for the current code and variant.
        /// The call order is the order in which tabs are appended after the two fixed ones. Each
        /// group name must match an element name in the file and, combined as code_group_variant, a
        /// table created in GenerujDS.
        /// </summary>
        private bool FillData()
        {
            bool result = true;
            // The non-short-circuit & evaluates both comparisons; for two plain string equalities
            // this gives the same result as &&.
            if (kodFormularza == "JPK_VAT" & wariantFormularza == "2")
            {
                
                // For JPK_VAT variant 2 these calls build JPK_VAT_SprzedazWiersz_2 and
                // JPK_VAT_ZakupWiersz_2, tables 3 and 4 in GenerujDS.
                CreateGrup("SprzedazWiersz", "");
                CreateGrup("ZakupWiersz", "");
            }
            else if (kodFormularza == "JPK_FA" & wariantFormularza == "1")
            {
                CreateGrup("Faktura", "");
                CreateGrup("FakturaWiersz", "");
            }
            else if (kodFormularza == "JPK_MAG" & wariantFormularza == "1")
            {
                // The warehouse groups pass a parent element name as the second argument. Only
                // PZWartosc and PZWiersz elements sitting directly under a PZ element are read,
                // and the same holds for WZ, RW and MM.
                CreateGrup("PZWartosc", "PZ");
                CreateGrup("PZWiersz", "PZ");

                CreateGrup("WZWartosc", "WZ");
                CreateGrup("WZWiersz", "WZ");

                CreateGrup("RWWartosc", "RW");
                CreateGrup("RWWiersz", "RW");

                CreateGrup("MMWartosc", "MM");
                CreateGrup("MMWiersz", "MM");
            }
            else if (kodFormularza == "JPK_PKPIR" & wariantFormularza == "2")
            {
                // Tabs appear in this call order, Info, Spis, then Wiersz. The order in which
                // GenerujDS created the tables does not affect tab order.
                CreateGrup("PKPIRInfo", "");
                CreateGrup("PKPIRSpis", "");
                CreateGrup("PKPIRWiersz", "");
            }
            else if (kodFormularza == "JPK_WB" & wariantFormularza == "1")
            {
                CreateGrup("Salda", "");
                CreateGrup("WyciagWiersz", "");
            }
            else if (kodFormularza == "JPK_KR" & wariantFormularza == "1")
            {
                CreateGrup("ZOiS", "");
                CreateGrup("Dziennik", "");
                CreateGrup("KontoZapis", "");
            }
            else if (kodFormularza == "JPK_EWP" & wariantFormularza == "1")
            {
                CreateGrup("EWPWiersz", "");
            }
            else if (kodFormularza == "JPK_??" & wariantFormularza == "1")
            {
                CreateGrup("", "");
                CreateGrup("", "");
            }
            else result = false;
            return result;
        }

        /// <summary>
        /// Fills the table kodFormularza_nameGrup_wariantFormularza with one row per matching
        /// element, then builds a read-only DataGrid over it and appends it to tabJPK as a new tab.
        /// With an empty nameUpGrup, every element named nameGrup anywhere in the document becomes
        /// a row. Otherwise only nameGrup elements that are direct children of a nameUpGrup element
        /// do.
        /// </summary>
        private void CreateGrup(string nameGrup, string nameUpGrup)
        {
            DataRow row;
            // Declared outside the try so the catch block can report which element name was being
            // processed when a lookup or conversion failed.
            string kolumn = "";
            try
            {
                // Example: code JPK_MAG, group PZWiersz and variant 1 give JPK_MAG_PZWiersz_1. If
                // no table has that name, Tables returns null and the first use of it throws,
                // which the catch reports.
                string nameTable = kodFormularza + "_" + nameGrup + "_" + wariantFormularza;
                if (nameUpGrup == "")
                {
                    // When no matching element exists the table stays empty, but the grid and tab
                    // are still created below, so the tab shows headers only.
                    if (oXDocument.Descendants(nameGrup).Any())
                    {
                        IEnumerable<XElement> wiersze = oXDocument.Descendants(nameGrup);
                        foreach (var wiersz in wiersze)
                        {
                            row = oDataSet.Tables[nameTable].NewRow();

                            // Descendants walks every nested level of the row element, so each
                            // element's local name must be a column of the table. An unknown name
                            // makes Columns[...] return null and the DataType access throw. That
                            // ends the whole group: rows already added stay in the table, but no
                            // tab is built.
                            foreach (var kolumna in wiersz.Descendants())
                            {
                                // After RemoveNamespace the XName converts to just its local name,
                                // so it can serve as the column key.
                                string nazwaKolumny = Convert.ToString(kolumna.Name);
                                kolumn = nazwaKolumny;

                                // The column type declared in GenerujDS decides how the text is
                                // stored. Decimal and DateTime get special handling; every other
                                // type receives the raw text and relies on the DataRow's own
                                // conversion.
                                if (oDataSet.Tables[nameTable].Columns[nazwaKolumny].DataType == typeof(decimal))
                                {
                                    // The data set uses the pl-PL locale, where the decimal
                                    // separator is a comma, so the dot from the file is swapped
                                    // before the string is converted into the decimal column. For
                                    // example, "1234.56" becomes "1234,56" and is stored as
                                    // 1234.56.
                                    row[nazwaKolumny] = kolumna.Value.Replace(".", ",");
                                }
                                else if (oDataSet.Tables[nameTable].Columns[nazwaKolumny].DataType == typeof(DateTime))
                                {
                                    // .Date drops any time part. When ConvertToDate fails, it has
                                    // already shown its own message and the cell receives
                                    // DateTime.MinValue.
                                    row[nazwaKolumny] = ConvertToDate( kolumna.Value).Date;
                                }
                                else row[nazwaKolumny] = kolumna.Value;
                            }

                            // The row is added only after all its elements are set. A failure
                            // part-way through leaves that row out, while earlier rows remain.
                            oDataSet.Tables[nameTable].Rows.Add(row);
                        }
                    }
                }
                else
                {
                    // Same per-row loop as above, restricted to nameGrup elements whose parent is
                    // a nameUpGrup element.
                    if (oXDocument.Descendants(nameUpGrup).Elements(nameGrup).Any())
                    {
                        IEnumerable<XElement> wiersze = oXDocument.Descendants(nameUpGrup).Elements(nameGrup);
                        foreach (var wiersz in wiersze)
                        {
                            row = oDataSet.Tables[nameTable].NewRow();

                            foreach (var kolumna in wiersz.Descendants())
                            {
                                string nazwaKolumny = Convert.ToString(kolumna.Name);
                                kolumn = nazwaKolumny;

                                if (oDataSet.Tables[nameTable].Columns[nazwaKolumny].DataType == typeof(decimal))
                                {
                                    row[nazwaKolumny] = kolumna.Value.Replace(".", ",");
                                }
                                else if (oDataSet.Tables[nameTable].Columns[nazwaKolumny].DataType == typeof(DateTime))
                                {
                                    row[nazwaKolumny] = ConvertToDate(kolumna.Value).Date;
                                }
                                else row[nazwaKolumny] = kolumna.Value;
                            }

                            oDataSet.Tables[nameTable].Rows.Add(row);
                        }
                    }
                }

                // Marks the filled rows as unchanged, so the table starts with no pending edits.
                oDataSet.Tables[nameTable].AcceptChanges();

                // The grid is named dg plus the table name. The button handlers recover the table
                // with Name.Substring(2), so this prefix must stay exactly two characters.
                DataGrid dg = new DataGrid();
                dg.Name = "dg" + nameTable;
                dg.Margin = new Thickness(10);
                dg.VerticalAlignment = VerticalAlignment.Stretch;
                dg.HorizontalAlignment = HorizontalAlignment.Stretch;
                dg.IsReadOnly = true;
                dg.CanUserSortColumns = true;
                // Columns are created by hand below, one per data column in table order, so grid
                // column i matches data column i. btnUsunPusteKolumny_Click depends on this when
                // it hides columns by index.
                dg.AutoGenerateColumns = false;
                dg.AlternatingRowBackground = System.Windows.Media.Brushes.AliceBlue;
                dg.Background = System.Windows.Media.Brushes.White;

                foreach (DataColumn column in oDataSet.Tables[nameTable].Columns)
                {
                    Style headerStyle = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
                    // Each header gets its own style whose tooltip is the description
                    // DisplayWithSlownik finds for that column, or its fallback text when there is
                    // no entry.
                    headerStyle.Setters.Add(new Setter(ToolTipService.ToolTipProperty, DisplayWithSlownik(nameTable, column.ColumnName)));


                    dg.Columns.Add(new DataGridTextColumn()
                    {
                        Header = column.ColumnName,
                        Binding = new Binding(column.ColumnName),
                        Width = new DataGridLength(0, DataGridLengthUnitType.Auto),
                        HeaderStyle = headerStyle
                    });
                }

                foreach (DataGridColumn col in dg.Columns)
                {
                    string name = (string)col.Header;
                    // Any header containing Data, such as DataSprzedazy or DataPZ, gets a
                    // day.month.year format. DateTime columns without that text in their name,
                    // such as P_1 or K_2, keep the default date format.
                    if (name.Contains("Data"))
                    {
                        var t = col as DataGridTextColumn;
                        // The binding is changed before ItemsSource is set and before the grid is
                        // shown, while it has not yet been applied to any cell.
                        t.Binding.StringFormat = "dd.MM.yyyy";
                    }
                }

                dg.ItemsSource = oDataSet.Tables[nameTable].DefaultView;

                TabItem ti = new TabItem();
                // Underscores become spaces in the tab caption, for example JPK MAG PZWiersz 1,
                // while the element name keeps the underscore form.
                ti.Header = nameTable.Replace("_", " ");
                ti.Name = "ti" + nameTable;
                ti.Content = dg;

                // The tab is appended after the existing tabs, so the FillData call order sets the
                // tab order.
                tabJPK.Items.Add(ti);
            }
            catch (Exception ex)
            {
                // The message names the table and the last element name tried, which points at the
                // element that does not fit the table definition.
                MessageBox.Show("Błąd struktury dokumentu.\n" + "Tablica: " + kodFormularza + "_" + nameGrup + "_" + wariantFormularza + "\nKolumna: " + kolumn + "\n" + ex.Message, "Komunikat", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns the description of a column from the SkrotyJPK table, matching the group part of
        /// the table name and the column name. It returns a fixed fallback text when the file is
        /// missing or has no matching row.
        /// </summary>
        private string DisplayWithSlownik(string tablicaName, string columnName)
        {
            string odpowiedz = "Kolumna nie jest zdefiniowna w słowniku.";

            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VelriRel\\ViewJPK\\SlownikJPK.xml";

            // Checks the same path GenerujDS loads from, since SkrotyJPK exists in dsSlownikJPK
            // only when that file was present at the last GenerujDS call.
            if (File.Exists(filePath))
            {
                // The table name is split on underscores and field 2 is the group.
                // JPK_VAT_SprzedazWiersz_2 gives JPK, VAT, SprzedazWiersz, 2, so SprzedazWiersz is
                // looked up. The group names passed by FillData contain no underscore, which keeps
                // the group at index 2.
                string[] fields = tablicaName.Split(new[] { "_" }, StringSplitOptions.None);
                // The filter expression is built by string concatenation with single quotes around
                // both values. Tablica is matched to the group name and Skrot to the column name.
                DataRow[] rows = dsSlownikJPK.Tables["SkrotyJPK"].Select("[Tablica] = '" + fields[2] + "' and [Skrot] = '" + columnName + "'");
                // When several rows match, the first row returned by Select supplies the
                // description.
                if (rows.Count() > 0) odpowiedz = (string)rows[0]["Opis"];
            }
            return odpowiedz;
        }

        /// <summary>
        /// Reads a date from fixed character positions of a yyyy-MM-dd string rather than through a
        /// culture-aware parser.
        /// </summary>
        private DateTime ConvertToDate(string data)
        {
            try
            {
                // Takes the year from characters 0 to 3, the month from 5 to 6 and the day from 8
                // to 9; the separator characters themselves are not checked. A value in
                // yyyy-MM-ddThh:mm:ss form gives the same date as its first ten characters,
                // because everything after position 9 is ignored.
                DateTime dt = new DateTime(Convert.ToInt32(data.Substring(0, 4)), Convert.ToInt32(data.Substring(5, 2)), Convert.ToInt32(data.Substring(8, 2)));
                return dt;
            }
            catch(Exception)
            {
                MessageBox.Show("Błąd formatu daty. Jest " + data + ".\nFormat obowiązujacy w plika JPK to: yyyy-MM-dd.", "Komunikat", MessageBoxButton.OK, MessageBoxImage.Error);
                // Lands here on a string shorter than ten characters, non-digit parts, or an
                // out-of-range month or day. The caller stores the returned DateTime.MinValue in
                // the cell.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// For grids that generate their columns automatically, replaces the generated binding of
        /// any DateTime property with one formatted as day/month/year; non-text columns are left
        /// unchanged. The / in the format stands for the date separator of the culture the binding
        /// formats with, not a literal slash.
        /// </summary>
        private void newDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.PropertyType == typeof(DateTime))
            {
                var column = e.Column as DataGridTextColumn;
                if (column != null)
                    column.Binding = new Binding(e.PropertyName) { StringFormat = "dd/MM/yyyy" };
            }
        }

        /// <summary>
        /// Fills the Ctrl table from the control elements of the detected form code. Unlike
        /// FillData, it ignores the variant. Returning false for an unknown code stops the load
        /// before FillData runs.
        /// </summary>
        private bool FillTbCtrl()
        {
            bool result = true;
            switch (kodFormularza)
            {
                case "JPK_VAT":
                    CtrlJPK_VAT();
                    break;
                case "JPK_MAG":
                    CtrlJPK_MAG();
                    break;
                case "JPK_FA":
                    CtrlJPK_FA();
                    break;
                case "JPK_EWP":
                    CtrlJPK_EWP();
                    break;
                case "JPK_KR":
                    CtrlJPK_KR();
                    break;
                case "JPK_PKPIR":
                    CtrlJPK_PKPIR();
                    break;
                case "JPK_WB":
                    CtrlJPK_WB();
                    break;
                // Covers every code not listed, including a null code when the header has no
                // KodFormularza element and no earlier file set one.
                default:
                    MessageBox.Show("Ten plik nie jest plikiem obsługiwanym przez ten program.");
                    result = false;
                    break;
            }

            return result;

        }
        /// <summary>
        /// Each control method follows the same pattern. For every element with the given name
        /// anywhere in the document, each direct child becomes one Field/Value row, in document
        /// order. When the element is absent, nothing is added and no message is shown.
        /// </summary>
        private void CtrlJPK_WB()
        {
            if (oXDocument.Descendants("WyciagCtrl").Any())
            {
                DataRow row;
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("WyciagCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    // Value is a string column, so swapping the dot for a comma only changes the
                    // text: "1500.00" is shown as "1500,00". Dots in non-numeric children are
                    // replaced as well.
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }
        private void CtrlJPK_PKPIR()
        {
            if (oXDocument.Descendants("PKPIRCtrl").Any())
            {
                DataRow row;
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("PKPIRCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Adds DziennikCtrl children first and KontoZapisCtrl children after them, all into the
        /// single Ctrl table.
        /// </summary>
        private void CtrlJPK_KR()
        {
            DataRow row;
            if (oXDocument.Descendants("DziennikCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("DziennikCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }

            if (oXDocument.Descendants("KontoZapisCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("KontoZapisCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        private void CtrlJPK_EWP()
        {
            if (oXDocument.Descendants("EWPCtrl").Any())
            {
                DataRow row;
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("EWPCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Rows from FakturaCtrl come before those from FakturaWierszCtrl in the one Ctrl table;
        /// nothing else separates the two sets.
        /// </summary>
        private void CtrlJPK_FA()
        {
            DataRow row;
            if (oXDocument.Descendants("FakturaCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("FakturaCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }

            if (oXDocument.Descendants("FakturaWierszCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("FakturaWierszCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// The four control sections are appended in PZ, WZ, RW, MM order into the same two-column
        /// table, so a field name repeated across sections appears once per section.
        /// </summary>
        private void CtrlJPK_MAG()
        {
            DataRow row;
            if (oXDocument.Descendants("PZCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("PZCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }

            if (oXDocument.Descendants("WZCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("WZCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }

            if (oXDocument.Descendants("RWCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("RWCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }

            if (oXDocument.Descendants("MMCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("MMCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// SprzedazCtrl children are added before ZakupCtrl children. Either section may be missing
        /// without affecting the other.
        /// </summary>
        private void CtrlJPK_VAT()
        {
            DataRow row;
            if (oXDocument.Descendants("SprzedazCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("SprzedazCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
            
            if (oXDocument.Descendants("ZakupCtrl").Any())
            {
                IEnumerable<XElement> CtrlEl = oXDocument.Descendants("ZakupCtrl").Elements();
                foreach (var d in CtrlEl)
                {
                    row = oDataSet.Tables["Ctrl"].NewRow();
                    row["Field"] = d.Name;
                    row["Value"] = d.Value.Replace(".", ",");
                    oDataSet.Tables["Ctrl"].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Fills Podmiot1 with the children of IdentyfikatorPodmiotu followed by those of
        /// AdresPodmiotu. Only those two child elements are read, so other elements under Podmiot1
        /// are not shown. Returns false with a message when no Podmiot1 element exists, which stops
        /// the load.
        /// </summary>
        private bool FillTbPodmiot1()
        {
            bool rezult = oXDocument.Descendants("Podmiot1").Any();
            if (rezult)
            {
                
                // Elements selects direct children only, so each row holds one child of
                // IdentyfikatorPodmiotu or AdresPodmiotu and its text. Values are copied
                // unchanged, without the dot-to-comma swap used for Ctrl.
                IEnumerable<XElement> IdentyfPodmiotu = oXDocument.Descendants("Podmiot1").Elements("IdentyfikatorPodmiotu").Elements();
                IEnumerable<XElement> AdresPodmiotu = oXDocument.Descendants("Podmiot1").Elements("AdresPodmiotu").Elements();

                DataRow row;
                foreach (var naglowek in IdentyfPodmiotu)
                {
                    row = oDataSet.Tables["Podmiot1"].NewRow();
                    row["Field"] = naglowek.Name;
                    row["Value"] = naglowek.Value;
                    oDataSet.Tables["Podmiot1"].Rows.Add(row);
                }

                foreach (var naglowek in AdresPodmiotu)
                {
                    row = oDataSet.Tables["Podmiot1"].NewRow();
                    row["Field"] = naglowek.Name;
                    row["Value"] = naglowek.Value;
                    oDataSet.Tables["Podmiot1"].Rows.Add(row);
                }
            }
            else MessageBox.Show("Plik nie ma poprawnej struktury JPK.");

            return rezult;
        }

        /// <summary>
        /// Reads the header into the Naglowek table and, in the same pass, captures the form code
        /// and variant that every later step needs. Returns false with a message when no Naglowek
        /// element exists.
        /// </summary>
        private bool FillTbNaglowek()
        {
            bool rezult = oXDocument.Descendants("Naglowek").Any();
            if (rezult)
            {
                
                IEnumerable<XElement> Naglowki = oXDocument.Descendants("Naglowek").Elements();

                DataRow row;
                foreach (var naglowek in Naglowki)
                {
                    // Name is compared as a string, which after namespace stripping is the plain
                    // local name. If either element is missing, the field keeps whatever value it
                    // had before this call.
                    if (Convert.ToString(naglowek.Name) == "KodFormularza") kodFormularza = naglowek.Value; 
                    if (Convert.ToString(naglowek.Name) == "WariantFormularza") wariantFormularza = naglowek.Value;

                    row = oDataSet.Tables["Naglowek"].NewRow();
                    row["Field"] = naglowek.Name;
                    // CelZlozenia is shown as text instead of its code: the value 1 becomes
                    // Złożenie, and any other value, including an empty one, becomes Korekta.
                    if (naglowek.Name == "CelZlozenia")
                    {
                        if (naglowek.Value == "1")
                        {
                            row["Value"] = "Złożenie";
                        }
                        else
                        {
                            row["Value"] = "Korekta";
                        }
                        
                    }
                    else
                    {
                        row["Value"] = naglowek.Value;
                    }
                    oDataSet.Tables["Naglowek"].Rows.Add(row);
                }
            }
            else MessageBox.Show("Plik nie ma poprawnej struktury JPK.");

            return rezult;
        }

        /// <summary>
        /// Creates a fresh DataSet with a fixed set of tables. Three Field/Value tables come first,
        /// then typed tables named code_group_variant whose column names equal the element names
        /// CreateGrup will meet. The column types chosen here decide how CreateGrup converts each
        /// value. It also reloads dsSlownikJPK when its file exists.
        /// </summary>
        private void GenerujDS()
        {
            CultureInfo ci = new CultureInfo("pl-PL");
            oDataSet = new DataSet();
            // Tables added to the set take on its locale, so string-to-decimal conversions in the
            // group tables read a comma as the decimal separator.
            oDataSet.Locale = ci;

            DataTable oDataTable;
            //////// Naglowek
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Field", Type.GetType("System.String"));
            oDataTable.Columns.Add("Value", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            // Each block renames the table at a hard-coded index, which is right only while the
            // blocks run in this order. Inserting or removing a block means renumbering every
            // later index.
            oDataSet.Tables[0].TableName = "Naglowek";

            //////// Podmiot1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Field", Type.GetType("System.String"));
            oDataTable.Columns.Add("Value", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[1].TableName = "Podmiot1";

            //////// Ctrl
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Field", Type.GetType("System.String"));
            oDataTable.Columns.Add("Value", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[2].TableName = "Ctrl";

            //////// JPK_VAT_SprzedazWiersz_2
            oDataTable = new DataTable();
            oDataTable.Columns.Add("LpSprzedazy", Type.GetType("System.String"));
            oDataTable.Columns.Add("NrKontrahenta", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaKontrahenta", Type.GetType("System.String"));
            oDataTable.Columns.Add("AdresKontrahenta", Type.GetType("System.String"));
            oDataTable.Columns.Add("DowodSprzedazy", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataWystawienia", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("DataSprzedazy", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("K_10", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_11", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_12", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_13", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_14", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_15", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_16", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_17", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_18", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_19", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_20", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_21", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_22", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_23", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_24", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_25", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_26", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_27", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_28", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_29", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_30", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_31", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_32", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_33", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_34", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_35", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_36", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_37", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_38", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_39", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[3].TableName = "JPK_VAT_SprzedazWiersz_2";

            //////// JPK_VAT_ZakupWiersz_2
            oDataTable = new DataTable();
            oDataTable.Columns.Add("LpZakupu", Type.GetType("System.String"));
            oDataTable.Columns.Add("NrDostawcy", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaDostawcy", Type.GetType("System.String"));
            oDataTable.Columns.Add("AdresDostawcy", Type.GetType("System.String"));
            oDataTable.Columns.Add("DowodZakupu", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataZakupu", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("DataWplywu", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("K_43", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_44", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_45", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_46", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_47", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_48", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_49", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_50", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[4].TableName = "JPK_VAT_ZakupWiersz_2";

            //////// JPK_FA_Faktura_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("P_1", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("P_2A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_3A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_3B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_3C", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_3D", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_4A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_4B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_5A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_5B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_6", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("P_13_1", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_14_1", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_2", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_14_2", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_3", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_14_3", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_4", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_14_4", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_5", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_14_5", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_6", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_13_7", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_15", Type.GetType("System.Decimal"));
            // Boolean columns take the raw element text, which the DataRow converts. Text other
            // than true or false, in any letter case, throws and ends the group in CreateGrup.
            oDataTable.Columns.Add("P_16", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_17", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_18", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_19", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_19A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_19B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_19C", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_20", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_20A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_20B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_21", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_21A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_21B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_21C", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_22A", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("P_22B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_22C", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_23", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_106E_2", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_106E_3", Type.GetType("System.Boolean"));
            oDataTable.Columns.Add("P_106E_3A", Type.GetType("System.String"));
            oDataTable.Columns.Add("RodzajFaktury", Type.GetType("System.String"));
            oDataTable.Columns.Add("PrzyczynaKorekty", Type.GetType("System.String"));
            oDataTable.Columns.Add("NrFaKorygowanej", Type.GetType("System.String"));
            oDataTable.Columns.Add("OkresFaKorygowanej", Type.GetType("System.String"));
            oDataTable.Columns.Add("ZALZaplata", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("ZALPodatek", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[5].TableName = "JPK_FA_Faktura_1";

            //////// JPK_FA_FakturaWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("P_2B", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_7", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_8A", Type.GetType("System.String"));
            oDataTable.Columns.Add("P_8B", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_9A", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_9B", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_10", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_11", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_11A", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_12", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[6].TableName = "JPK_FA_FakturaWiersz_1";

            //////// JPK_EWP_EWPWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("K_1", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_2", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("K_3", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("K_4", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_5", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_6", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_7", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_8", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_9", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_10", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_11", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_12", Type.GetType("System.DateTime"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[7].TableName = "JPK_EWP_EWPWiersz_1";

            //////// JPK_KR_ZOiS_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("KodKonta", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisKonta", Type.GetType("System.String"));
            oDataTable.Columns.Add("TypKonta", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodZespolu", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisZespolu", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodKategorii", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisKategorii", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodPodkategorii", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisPodkategorii", Type.GetType("System.String"));
            oDataTable.Columns.Add("BilansOtwarciaWinien", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("BilansOtwarciaMa", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("ObrotyWinien", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("ObrotyMa", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("ObrotyWinienNarast", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("ObrotyMaNarast", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("SaldoWinien", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("SaldoMa", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[8].TableName = "JPK_KR_ZOiS_1";

            //////// JPK_KR_Dziennik_1
            oDataTable = new DataTable();
            // Int32 columns also receive the raw text. A non-integer value such as 12.5 fails
            // conversion and is reported by CreateGrup.
            oDataTable.Columns.Add("LpZapisuDziennika", Type.GetType("System.Int32"));
            oDataTable.Columns.Add("NrZapisuDziennika", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisDziennika", Type.GetType("System.String"));
            oDataTable.Columns.Add("NrDowoduKsiegowego", Type.GetType("System.String"));
            oDataTable.Columns.Add("RodzajDowodu", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataOperacji", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("DataDowodu", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("DataKsiegowania", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("KodOperatora", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisOperacji", Type.GetType("System.String"));
            oDataTable.Columns.Add("DziennikKwotaOperacji", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[9].TableName = "JPK_KR_Dziennik_1";

            //////// JPK_KR_KontoZapis_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("LpZapisu", Type.GetType("System.Int32"));
            oDataTable.Columns.Add("NrZapisu", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodKontaWinien", Type.GetType("System.String"));
            oDataTable.Columns.Add("KwotaWinien", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("KwotaWinienWaluta", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("KodWalutyWinien", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisZapisuWinien", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodKontaMa", Type.GetType("System.String"));
            oDataTable.Columns.Add("KwotaMa", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("KwotaMaWaluta", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("KodWalutyMa", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisZapisuMa", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[10].TableName = "JPK_KR_KontoZapis_1";

            //////// JPK_PKPIR_PKPIRWiersz_2
            oDataTable = new DataTable();
            oDataTable.Columns.Add("K_1", Type.GetType("System.Int32"));
            oDataTable.Columns.Add("K_2", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("K_3", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_4", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_5", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_6", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_7", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_8", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_9", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_10", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_11", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_12", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_13", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_14", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_15", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_16A", Type.GetType("System.String"));
            oDataTable.Columns.Add("K_16B", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("K_17", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[11].TableName = "JPK_PKPIR_PKPIRWiersz_2";

            //////// JPK_PKPIR_PKPIRInfo_2
            oDataTable = new DataTable();
            oDataTable.Columns.Add("P_1", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_2", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_3", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("P_4", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[12].TableName = "JPK_PKPIR_PKPIRInfo_2";

            //////// JPK_PKPIR_PKPIRSpis_2
            oDataTable = new DataTable();
            oDataTable.Columns.Add("P_5A", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("P_5B", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[13].TableName = "JPK_PKPIR_PKPIRSpis_2";

            //////// JPK_WB_WyciagWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerWiersza", Type.GetType("System.Int32"));
            oDataTable.Columns.Add("DataOperacji", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("NazwaPodmiotu", Type.GetType("System.String"));
            oDataTable.Columns.Add("OpisOperacji", Type.GetType("System.String"));
            oDataTable.Columns.Add("KwotaOperacji", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("SaldoOperacji", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[14].TableName = "JPK_WB_WyciagWiersz_1";

            //////// JPK_WB_Salda_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("SaldoPoczatkowe", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("SaldoKoncowe", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[15].TableName = "JPK_WB_Salda_1";

            //////// JPK_WB_NumerRachunku_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerRachunku", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[16].TableName = "JPK_WB_NumerRachunku_1";

            //////// JPK_MAG_PZWartosc_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerPZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataPZ", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("WartoscPZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("DataOtrzymaniaPZ", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("Dostawca", Type.GetType("System.String"));
            oDataTable.Columns.Add("NumerFaPZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataFaPZ", Type.GetType("System.DateTime"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[17].TableName = "JPK_MAG_PZWartosc_1";

            //////// JPK_MAG_WZWartosc_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataWZ", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("WartoscWZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("DataWydaniaWZ", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("OdbiorcaWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("NumerFaWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataFaWZ", Type.GetType("System.DateTime"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[18].TableName = "JPK_MAG_WZWartosc_1";

            //////// JPK_MAG_RWWartosc_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerRW", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataRW", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("WartoscRW", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("DataWydaniaRW", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("SkadRW", Type.GetType("System.String"));
            oDataTable.Columns.Add("DokadRW", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[19].TableName = "JPK_MAG_RWWartosc_1";

            //////// JPK_MAG_MMWartosc_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("NumerMM", Type.GetType("System.String"));
            oDataTable.Columns.Add("DataMM", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("WartoscMM", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("DataWydaniaMM", Type.GetType("System.DateTime"));
            oDataTable.Columns.Add("SkadMM", Type.GetType("System.String"));
            oDataTable.Columns.Add("DokadMM", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[20].TableName = "JPK_MAG_MMWartosc_1";

            //////// JPK_MAG_Magazyn_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Magazyn", Type.GetType("System.String"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[21].TableName = "JPK_MAG_Magazyn_1";

            //////// JPK_MAG_PZWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Numer2PZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodTowaruPZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaTowaruPZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("IloscPrzyjetaPZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("JednostkaMiaryPZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("CenaJednPZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("WartoscPozycjiPZ", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[22].TableName = "JPK_MAG_PZWiersz_1";

            //////// JPK_MAG_WZWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Numer2WZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodTowaruWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaTowaruWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("IloscWydanaWZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("JednostkaMiaryWZ", Type.GetType("System.String"));
            oDataTable.Columns.Add("CenaJednWZ", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("WartoscPozycjiWZ", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[23].TableName = "JPK_MAG_WZWiersz_1";

            //////// JPK_MAG_RWWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Numer2RW", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodTowaruRW", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaTowaruRW", Type.GetType("System.String"));
            oDataTable.Columns.Add("IloscWydanaRW", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("JednostkaMiaryRW", Type.GetType("System.String"));
            oDataTable.Columns.Add("CenaJednRW", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("WartoscPozycjiRW", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[24].TableName = "JPK_MAG_RWWiersz_1";

            //////// JPK_MAG_MMWiersz_1
            oDataTable = new DataTable();
            oDataTable.Columns.Add("Numer2MM", Type.GetType("System.String"));
            oDataTable.Columns.Add("KodTowaruMM", Type.GetType("System.String"));
            oDataTable.Columns.Add("NazwaTowaruMM", Type.GetType("System.String"));
            oDataTable.Columns.Add("IloscWydanaMM", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("JednostkaMiaryMM", Type.GetType("System.String"));
            oDataTable.Columns.Add("CenaJednMM", Type.GetType("System.Decimal"));
            oDataTable.Columns.Add("WartoscPozycjiMM", Type.GetType("System.Decimal"));
            oDataSet.Tables.Add(oDataTable);
            oDataSet.Tables[25].TableName = "JPK_MAG_MMWiersz_1";

            //////// SLownik

            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VelriRel\\ViewJPK\\SlownikJPK.xml";

            // Loaded on every GenerujDS call, including each file open, so edits to SlownikJPK.xml
            // appear in the tooltips of the next file opened.
            if (File.Exists(filePath))
            {
                dsSlownikJPK = new DataSet();
                // ReadSchema applies the schema stored inside the file. This creates the SkrotyJPK
                // table that DisplayWithSlownik queries, along with its rows.
                dsSlownikJPK.ReadXml(filePath, XmlReadMode.ReadSchema);
                dsSlownikJPK.AcceptChanges();
            }
        }

        /// <summary>
        /// Strips namespaces from the whole document in place and returns the same instance, so
        /// elements and attributes can be found by bare local names.
        /// </summary>
        private XDocument RemoveNamespace(XDocument xdoc)
        {
            // Only names change during the loop, not the tree's structure, so renaming while
            // iterating DescendantsAndSelf does not disturb the enumeration.
            foreach (var e in xdoc.Root.DescendantsAndSelf())
            {
                if (e.Name.Namespace != XNamespace.None)
                {
                    // For example, a Naglowek element in the file's default namespace becomes an
                    // element named Naglowek with no namespace.
                    e.Name = XNamespace.None.GetName(e.Name.LocalName);
                }
                if (e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Any())
                {
                    // Namespace declarations map to null, which ReplaceAttributes skips, so they
                    // are dropped. Namespaced attributes are recreated without a namespace and
                    // keep their value; all other attributes are kept as they are.
                    e.ReplaceAttributes(e.Attributes().Select(a => a.IsNamespaceDeclaration ? null : a.Name.Namespace != XNamespace.None ? new XAttribute(XNamespace.None.GetName(a.Name.LocalName), a.Value) : a));
                }
            }
            return xdoc;
        }

        /// <summary>
        /// Hides the columns that hold no value in any row of each grid found in tabJPK's visual
        /// tree, and rebinds each grid to a copied table without those columns. oDataSet itself is
        /// not changed, so running it again gives the same result.
        /// </summary>
        private void btnUsunPusteKolumny_Click(object sender, RoutedEventArgs e)
        {
            // FindChildren sees only elements in the visual tree, which for a TabControl is
            // normally the selected tab's content, so in practice this acts on the grid of the
            // current tab.
            foreach (DataGrid dataGrid in FindChildren<DataGrid>(tabJPK))
            {
                // The whole data set, rows included, is copied for each grid; only the table named
                // after the grid is used.
                DataSet ds = oDataSet.Copy();
                int count = 0;

                // Walks the columns from last to first, so removing column i does not shift the
                // indexes of columns still to be checked. With five columns where only index 1 is
                // empty, i runs 4 down to 0 and only index 1 is removed.
                for (int i = ds.Tables[dataGrid.Name.Substring(2)].Columns.Count - 1; i >= 0; i--)
                {
                    bool pusta = true;
                    foreach (DataRow row in ds.Tables[dataGrid.Name.Substring(2)].Rows)
                    {
                        // DBNull converts to an empty string, so cells never set from the file
                        // count as empty. A table with no rows marks every column as empty.
                        string myString = row[i].ToString();
                        if (!string.IsNullOrEmpty(myString))
                        {
                            pusta = false;
                            break;
                        }
                    }
                    if (pusta)
                    {
                        ds.Tables[dataGrid.Name.Substring(2)].Columns.RemoveAt(i);
                        // Hides the grid column at the same index, which relies on CreateGrup
                        // having created grid columns in data-column order. The grid column is
                        // only collapsed, not removed, so indexes stay aligned with oDataSet's
                        // table on the next pass.
                        dataGrid.Columns[i].Visibility = Visibility.Collapsed;
                        count++;
                    }
                }

                ds.Tables[dataGrid.Name.Substring(2)].AcceptChanges();
                dataGrid.ItemsSource = null;
                // ItemsSource is cleared and then set to the trimmed copy's view, so the grid no
                // longer shows oDataSet's table.
                dataGrid.ItemsSource = ds.Tables[dataGrid.Name.Substring(2)].DefaultView;

                // One message is shown per grid processed, reporting how many columns that grid
                // lost.
                MessageMy("Ilość skasowanych kolumn: " + count, "Komunikat");
            }
        }

        /// <summary>
        /// Collects descendants of type T in the visual tree, depth first in child order. When a
        /// child matches, its own children are not searched. Returns an empty list when nothing
        /// matches and null only for a null parent.
        /// </summary>
        public static List<T> FindChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            List<T> list = new List<T>();
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T tChild = child as T;
                if (tChild == null)
                {
                    // Non-matching children are searched recursively, and their matches are
                    // appended in order.
                    list.AddRange(FindChildren<T>(child));
                }
                else
                {
                    list.Add(tChild);
                }
            }
            return list;
        }

        /// <summary>
        /// Selects every cell in each grid found, ready for the copy and CSV buttons.
        /// </summary>
        private void btnZaznaczWszysko_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataGrid dataGrid in FindChildren<DataGrid>(tabJPK))
            {
                dataGrid.SelectAllCells();
            }
        }

        /// <summary>
        /// Copies the selection of each found grid to the clipboard, with headers. Each Copy call
        /// replaces the clipboard content, so with several grids the last one copied is what
        /// remains.
        /// </summary>
        private void btnKopiuj_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataGrid dataGrid in FindChildren<DataGrid>(tabJPK))
            {

                // SelectedValue is null when no row is selected; the message is then shown for
                // that grid and copying is skipped.
                if (dataGrid.SelectedValue == null)
                {
                    MessageMy("Zaznacz przynajmniej jeden wiersz.", "Komunikat");
                }
                else
                {
                    dataGrid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                    // Runs the standard Copy command with the grid as target, which puts the
                    // selected cells on the clipboard as tab-separated text, header row included.
                    ApplicationCommands.Copy.Execute(null, dataGrid);
                    MessageMy("Dane z tablicy " + dataGrid.Name.Substring(2) + " skopiowane do pamięci komputera.\nMożesz skopiowane dane wklejć np. do MS Excell.", "Komunikat");
                }
            }
        }

        /// <summary>
        /// Exports each found grid's selected cells to a semicolon-separated file by copying them
        /// through the clipboard and replacing tabs with semicolons.
        /// </summary>
        private void btnExportCSV_Click(object sender, RoutedEventArgs e)
        {
            
            foreach (DataGrid dataGrid in FindChildren<DataGrid>(tabJPK))
            {
                if (dataGrid.SelectedValue == null)
                {
                    MessageMy("Zaznacz przynajmnie jeden wiersz.", "Komunikat");
                    // break ends the loop over all grids, so once a grid without a selection is
                    // reached, no later grid is exported.
                    break;
                }

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Plik tekstwy danych (*.csv)|*.csv";
                if (ViewJPK.Properties.Settings.Default.PathJPK.Length > 0) sfd.InitialDirectory = ViewJPK.Properties.Settings.Default.PathJPK;
                // The suggested file name is the table name, recovered by removing the dg prefix
                // from the grid name.
                sfd.FileName = dataGrid.Name.Substring(2);

                if (sfd.ShowDialog() == true)
                {
                    string filename = sfd.FileName;

                    dataGrid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                    ApplicationCommands.Copy.Execute(null, dataGrid);
                    // The clipboard text has tabs between cells and line breaks between rows.
                    // Replacing the tabs gives semicolons, so NumerPZ, a tab and DataPZ become
                    // NumerPZ;DataPZ.
                    string daneCSV = Clipboard.GetData(DataFormats.UnicodeText).ToString().Replace("\t", ";");
                    // The clipboard is emptied afterwards, so whatever it held before the export,
                    // including the copied selection, is gone.
                    Clipboard.Clear();

                    try
                    {
                        // The using block closes the file even when the write fails.
                        using (StreamWriter SW = new StreamWriter(filename))
                        {
                            // StreamWriter given only a path overwrites an existing file and
                            // writes UTF-8 without a byte-order mark. WriteLine adds one more line
                            // break after the copied text.
                            SW.WriteLine(daneCSV);
                        }

                        MessageMy("Dane skopiowane do pliku: " + filename, "Komunikat");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Błąd zapisu pliku.", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the empty-column button only on tabs added by CreateGrup, index 2 and up. Index
        /// -1, when no tab is selected, also hides it.
        /// </summary>
        private void tabJPK_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabJPK.SelectedIndex <= 1)
            {
                btnUsunPusteKolumny.Visibility = Visibility.Hidden;
            }
            else
            {
                btnUsunPusteKolumny.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens winSlownik without blocking, with this window as owner, so it stays above the main
        /// window and closes with it while the main window remains usable.
        /// </summary>
        private void btnSlownik_Click(object sender, RoutedEventArgs e)
        {

            winSlownik oSlownikWindow = new winSlownik();
            oSlownikWindow.Owner = this;
            oSlownikWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            oSlownikWindow.Show();
        }

        /// <summary>
        /// Shows a message in the modal winKominikat window, kept topmost and centred on this
        /// window; ShowDialog blocks until it is closed. The result is always true, and the shown
        /// callers ignore it.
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

        /// <summary>
        /// Opens winAboutBox modally without setting an owner.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            winAboutBox oAboutWindow = new winAboutBox();
            oAboutWindow.ShowDialog();
        }
    }
}
