using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace WPFUtils.Licensing
{
    /// <summary>
    /// Shows the gateway's installation codes (the machine ID) and saves them to a text file to
    /// send to support.
    /// </summary>
    public partial class SaveMachineIdWin : Window
    {
        private string Host_;

        public SaveMachineIdWin(string installationCodes, string host)
        {
            InitializeComponent();
            Host_ = host;
            tb_Codes.Text = installationCodes;
        }

        private void bt_Save_Click(object sender, RoutedEventArgs e)
        {
            // The file is named after the gateway host the codes belong to.
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.FileName = Host_ + "_MachineId.txt";
            if (saveFileDlg.ShowDialog(this) == true)
            {
                File.WriteAllText(saveFileDlg.FileName, tb_Codes.Text);
            }
        }
    }
}
