/*
 * Collects a user's name and email and confirms the address with a one-time code before the dialog
 * closes with a true result. One command runs twice. The first run checks the inputs, makes a
 * 20-character code and hands the mail sending to a background operation. The second run compares
 * the code the user typed with the generated one and closes the window, passed as the command
 * parameter, only on a match. Messages and the email body come from GetInterfaceWord, so they
 * follow the interface language.
 */
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace Torvitor.ViewModel
{
    public class SendUpdateViewModel : WorkspaceViewModel
    {
        #region Fields
        private string _username;
        private string _email;
        /// <summary>
        /// Switches SendUpdate from the sending step to the checking step. Nothing in this class
        /// sets it back to false, so a code is generated at most once per instance.
        /// </summary>
        private bool _verificationCodeSent;
        private RelayCommand _sendUpdateCommand;
        #endregion

        #region Contructors
        public SendUpdateViewModel()
        {
        }
        #endregion

        #region Properties
        public string UserName
        {
            get { return _username; }
            set
            {
                _username = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged("Email");
            }
        }

        public bool VerificationCodeSent
        {
            get { return _verificationCodeSent; }
            set
            {
                _verificationCodeSent = value;
                RaisePropertyChanged("VerificationCodeSent");
            }
        }

        public bool ToSend { get; set; }

        /// <summary>
        /// Private storage behind VerificationCode, which holds what the user typed.
        /// </summary>
        string verificationCode { get; set; }

        public string VerificationCode
        {
            get { return verificationCode; }
            set
            {
                verificationCode = value;
                RaisePropertyChanged("VerificationCode");
            }
        }

        /// <summary>
        /// Set in the first step and formatted into the email body, then compared as an exact,
        /// case-sensitive string in the second step.
        /// </summary>
        public string GeneratedVerificationCode { get; set; }
        #endregion

        #region Commands
        public ICommand SendUpdateCommand
        {
            get
            {
                if (_sendUpdateCommand == null)
                {
                    _sendUpdateCommand = new RelayCommand(
                        (param) => SendUpdate(param),
                        param => CanSendUpdate
                    );
                }

                return _sendUpdateCommand;
            }
        }

        /// <summary>
        /// Checks only that both fields are non-empty. The address format is checked when the
        /// command runs, so the button is enabled even for an address the regex will reject.
        /// </summary>
        private bool CanSendUpdate
        {
            get
            {
                return !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(UserName);
            }
        }

        private void SendUpdate(object param)
        {
            Window currentWindow = (Window)param;

            var emailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");

            if (!emailRegex.IsMatch(Email))
            {
                MessageBox.Show(GetInterfaceWord("ErrorMessage_SendUpdateInvalidEmail"), GetInterfaceWord("ErrorMessageTitle_SendUpdateInvalidEmail"));
                return;
            }

            if (string.IsNullOrEmpty(UserName))
            {
                MessageBox.Show(GetInterfaceWord("ErrorMessage_SendUpdateInvalidName"), GetInterfaceWord("ErrorMessageTitle_SendUpdateInvalidName"));
                return;
            }

            if (VerificationCodeSent)
            {
                // A null entry, or one differing only in letter case, never equals the generated
                // code. The dialog then stays open for another try.
                if (GeneratedVerificationCode != VerificationCode)
                {
                    MessageBox.Show(GetInterfaceWord("SendUpdate_VerificationCodeInvalid"), string.Empty);
                    return;
                }

                currentWindow.DialogResult = true;
                currentWindow.Close();
            }
            else
            {
                // The flag is set and the message shown right after starting the background work,
                // without this method checking that the mail was actually sent.
                GeneratedVerificationCode = RandomPassword.Generate(20);
                StartBackgroundOperation(executeSendVerificationCode, null);
                VerificationCodeSent = true;
                MessageBox.Show(GetInterfaceWord("SendUpdate_VerificationCodeSent"), string.Empty);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs as the background work started by SendUpdate and reads Email and
        /// GeneratedVerificationCode from this instance, so both must be set before it starts. The
        /// localized template needs a {0} placeholder for the code. The message and the SMTP client
        /// are disposed whether the send succeeds or throws.
        /// </summary>
        private void executeSendVerificationCode(object param)
        {
            using (MailMessage mailMessage = new MailMessage())
            {
                mailMessage.From = new MailAddress("dictionary.user@mail.example", "Torvitor");
                mailMessage.To.Add(new MailAddress(Email));
                mailMessage.Subject = "Verification Code";
                mailMessage.Body = string.Format(GetInterfaceWord("SendUpdate_VerificationCodeEmail"), GeneratedVerificationCode);

                using (SmtpClient smtpClient = new SmtpClient
                {
                    Host = "mail.example",
                    Port = 25,
                    UseDefaultCredentials = false,
                    EnableSsl = true,
                    Credentials = new NetworkCredential("dictionary.user@mail.example", "YOUR_SMTP_PASSWORD")
                })
                {
                    smtpClient.Send(mailMessage);
                }
            }
        }
        #endregion
    }
}
