/*
 * Sends an unhandled exception as a crash report by email over SMTP with SSL on port 587. If the
 * sending itself fails, it logs that failure as fatal and shows the user a message box with both
 * errors.
 */
using System;
using NLog;
using CrashReporterDotNET;
using System.Windows.Forms;

namespace Prolog
{
    public class CrashReporter
    {
        private static string str1 = "<PASSWORD_PART1>";
        private static string str2 = "<PASSWORD_PART2>";

        public static void ReportCrash(Exception mainException, Logger logger)
        {
            try {
                ReportCrash r = new ReportCrash("crashbot@reports.example") {
                    AnalyzeWithDoctorDump = false,
                    DeveloperMessage = mainException.Message,
                    FromEmail = "crashbot@reports.example",
                    ToEmail = "crashbot@reports.example",
                    SmtpHost = "smtp.mail.ru",
                    Port = 587,
                    EnableSSL = true,
                    UserName = "crashbot@reports.example",
                    Password = (str1+str2).Replace("q","").Replace("2","QA")
                };
                r.Send(mainException);
                return;
            } catch (Exception ex) {
                string msg = "Cбой отправки отчёта об ошибке: " + ex.Message;
                logger.Fatal(ex, msg);
                // This message box is the user's only notice when the report cannot be sent; after
                // a successful send the method returns without showing anything.
                MessageBox.Show("Необработанное исключение: " + mainException.Message + "\r\n" + msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
