/*
 * Sends a goal-reached alert email by trying each mail exchanger returned for the recipient
 * address in turn, and stops after the first host that accepts the message. SendAlert returns true
 * only when one send succeeded. Any failure while building the message or during the lookup
 * returns false.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Mail;
using System.Windows.Forms;
using System.Drawing.Printing;
using Bdev.Net.Dns;
using System.Data.SqlClient;

namespace mshtml_automation_demo
{
    class Emailing
    {
        #region Send Alert Methods //////////////////////////////////////////////////////////////
        public static bool SendAlert(string pTo, string pAmount)
        {
            bool SendSuccess = false;
            try
            {
                MailMessage message = new MailMessage();
                message.From = new MailAddress("adsense@goalnotifier.example");
                message.To.Add(new MailAddress(pTo));
                message.Subject = "Goal Reached, You've Made " + pAmount + " so far today";
                message.Body = "Congratulations, you've just passed one of your daily Adsense goals, "
                    + "so far today you've made " + pAmount;
                SmtpClient smtp = new SmtpClient();
                // Timeout is in milliseconds, so each attempt is limited to 10 seconds.
                smtp.Timeout = 10000;

                // The lookup is given the whole recipient address as it stands. If it throws, the
                // outer catch returns false.
                MXRecord[] mxRecords = MXLookup.LookupForDomain(pTo);
                foreach (MXRecord mx in mxRecords)
                {
                    // Once a host has accepted the message, the remaining records are skipped, so
                    // the alert goes out at most once.
                    if (!SendSuccess)
                    {
                        try
                        {
                            smtp.Host = mx.DomainName;
                            smtp.Send(message);
                            SendSuccess = true;
                        }
                        catch
                        {
                            // A refused or timed-out host leaves the flag false, so the next
                            // record is tried.
                            SendSuccess = false;
                        }
                    }
                }
                smtp.Dispose();
                message.Dispose();
            }
            catch
            {
                SendSuccess = false;
            }
            return SendSuccess;
        }
        #endregion
    }
        
}
