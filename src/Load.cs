/*
 * Launches the accounting executable that sits beside this loader, after first asking a SOAP
 * update service whether an update exists for that executable's version. If one exists, it
 * downloads an archive with GetFile, writes it to disk and passes it to ExtractZip, which unpacks
 * it into the startup folder through CompressionHelper. Any exception during the update step is
 * swallowed, so the launch still goes ahead. Only failures outside that step reach the outer error
 * box.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace Loader
{
    static class Load
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The outer catch shows the message of any exception from form creation, path
            // derivation or the launch in an error box.
            try
            {
                FrmProgressBar frmProgressBar = new FrmProgressBar();

                // Getting Startup Path
                string sStartupPath = System.Windows.Forms.Application.ExecutablePath.Substring(0, System.Windows.Forms.Application.ExecutablePath.Length - System.IO.Path.GetFileName(System.Windows.Forms.Application.ExecutablePath).Length);

                // The startup path computed above keeps its trailing separator: for
                // C:\App\Loader.exe, removing the 10-character file name leaves C:\App\, so file
                // names can be appended directly.
                try
                {
                    // Checking update
                    Loader.Service.Service webService = new Loader.Service.Service();
                    webService.Url = "http://updates.example/UpdateService/Service.asmx";
                    Loader.Service.CredentialSoapHeader credential = new Loader.Service.CredentialSoapHeader();
                    credential.UserName = "<USERNAME>";
                    credential.PassWord = "<PASSWORD>";
                    webService.CredentialSoapHeaderValue = credential;
                    // The version is read from the executable's assembly metadata. If the file is
                    // missing, this throws, the update is skipped, and the launch branch below
                    // reports the missing file.
                    System.Reflection.AssemblyName assemblyName = System.Reflection.AssemblyName.GetAssemblyName(sStartupPath + "GARRERIAAccounting.exe");
                    bool bHaveNewUpdate = webService.CheckForUpdate(assemblyName.Version.ToString().Trim());
                    if (bHaveNewUpdate)
                    {
                        System.Windows.Forms.MessageBox.Show("Phát hiện thấy phiên bản mới, việc cập nhật có thể mất vài phút!", "Cập nhật", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        // A path of "." means the archive is written into the startup folder
                        // itself; any other value names a subfolder, which is created if it is
                        // absent.
                        Info info = new Info("GARRERIAUpdate.Zip", ".");

                        // Progress has two steps: 1 while downloading, and 2 once the archive has
                        // been extracted.
                        frmProgressBar.MaxValue = 2;
                        frmProgressBar.Show();
                        frmProgressBar.ProgressBarValue = 1;
                        frmProgressBar.ProgressBarText = "Downloading ....." + info.FileName;
                        System.Threading.Thread.Sleep(100);

                        // Getting file from webservice
                        string spath = sStartupPath;
                        byte[] result = webService.GetFile(info.FileName);
                        // A null result skips writing and extraction, but the form still shows
                        // "Done!" and waits.
                        if (result != null)
                        {
                            if (info.Path != ".")
                            {
                                spath = sStartupPath + info.Path;
                                DirectoryInfo di = new DirectoryInfo(spath);
                                if (!di.Exists) di.Create();
                                spath += "\\";
                            }

                            // Deleting old file
                            if (File.Exists(spath + info.FileName))
                                File.Delete(spath + info.FileName);
                            // Write new file
                            FileStream fs = File.Create(spath + info.FileName);
                            // Any existing copy of the archive is deleted first, and then the
                            // downloaded bytes are written in a single call.
                            fs.Write(result, 0, result.Length);
                            fs.Close();

                            // Extract Zip
                            string fullpathfilename = Application.StartupPath + "\\" + info.FileName;
                            ExtractZip(fullpathfilename);

                            frmProgressBar.ProgressBarValue = 2;
                        }
                        frmProgressBar.ProgressBarText = "Done!";
                        // Keeps the finished progress form up for ten seconds before the program
                        // is launched.
                        Thread.Sleep(10000);
                    }
                }
                catch (Exception)
                {
                }

                // Starting program 
                if (File.Exists(sStartupPath + "GARRERIAAccounting.exe"))
                {
                    // The working directory is set to the executable's folder, so relative paths
                    // it uses resolve there rather than in whatever directory the loader was
                    // started from.
                    ProcessStartInfo process = new ProcessStartInfo(sStartupPath + "GARRERIAAccounting.exe");
                    process.WorkingDirectory = Path.GetDirectoryName(sStartupPath + "GARRERIAAccounting.exe");
                    Process.Start(process);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Không thể chạy chương trình vì thiếu file GARRERIAAccounting.exe", "Lỗi", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Lỗi", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the whole archive into memory and hands the bytes to
        /// CompressionHelper.DecompressFiles, with the startup folder plus a trailing separator as
        /// the destination.
        /// </summary>
        public static void ExtractZip(string zipFilename)
        {
            using (FileStream fileStreamIn = new FileStream(zipFilename, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader binaryReader = new BinaryReader(fileStreamIn))
                {
                    byte[] vdata = new byte[fileStreamIn.Length];
                    binaryReader.Read(vdata, 0, (int)fileStreamIn.Length);

                    CompressionHelper.DecompressFiles(vdata, Application.StartupPath + "\\");
                }
            }
        }
    }
}
