// Stands in for CrashReporter.NET's ReportCrash: mails the exception report over SMTP. A failed send
// throws to the caller, which logs it and shows the error itself.
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace CrashReporterDotNET
{
    public class ReportCrash
    {
        public ReportCrash(string toEmail)
        {
            ToEmail = toEmail;
        }

        public bool AnalyzeWithDoctorDump { get; set; }
        public string DeveloperMessage { get; set; }
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public string SmtpHost { get; set; }
        public int Port { get; set; }
        public bool EnableSSL { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public void Send(Exception exception)
        {
            using (var smtp = new SmtpClient(SmtpHost, Port) { EnableSsl = EnableSSL, Credentials = new NetworkCredential(UserName, Password) })
            using (var mail = new MailMessage(FromEmail, ToEmail, "Отчёт о сбое: " + exception.GetType().FullName,
                DeveloperMessage + "\r\n\r\n" + exception) { BodyEncoding = Encoding.UTF8 })
                smtp.Send(mail);
        }
    }
}
