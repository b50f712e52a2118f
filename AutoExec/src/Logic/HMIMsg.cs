/*
 * Bridges worker logic and the user interface: each method packs a request into
 * UserActionEventArgs and raises TriggerCallbackHandler, and the prompting methods then block the
 * calling thread until HMIResponse stores the user's button text. responseReceived and
 * receivedResponse are the state shared between the waiting thread and the caller of HMIResponse;
 * each prompt clears the flag before raising its event, so an earlier answer cannot satisfy it.
 * sendStatus also appends each message to the log writer passed to the constructor.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace AutoExec.Logic
{
    public class HMIMsg
    {
        public System.IO.StreamWriter logFile;
        public const string TEXT_BUTTON_YES = "YES";
        public const string TEXT_BUTTON_NO = "NO";
        public const string TEXT_BUTTON_OK = "OK";
        public const string TEXT_BUTTON_EXIT = "EXIT";
        public const string TEXT_FETCH_FTP_DATA = "Fetching upgrade data from the FTP server";
        public const string TEXT_END_UPGRADE = "Please remove USB-stick \r\n and power cycle...";
        /// <summary>
        /// Button text from the last HMIResponse call, compared against the TEXT_BUTTON constants.
        /// </summary>
        private String receivedResponse;
        private Boolean responseReceived;

        // Event to trigger user response
        public event UserActionEventHandler TriggerCallbackHandler;

        // Constructor

        public HMIMsg(System.IO.StreamWriter logFile) {
            this.logFile = logFile;
        }

        // Exit application
        public void ExitApplication(bool normalStart) {
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_EXIT);
                // Msg is "start" only when normalStart is true; otherwise it keeps whatever the
                // event-args constructor set.
                if (normalStart)
                    myArgs.Msg = "start";
                TriggerCallbackHandler(this, myArgs);
            }            
        }

        // Set display progress bar
        public void enableProgressBar(bool enable) {
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_PROGRESS_BAR);
                myArgs.displayProgressBar = enable;
                TriggerCallbackHandler(this, myArgs);
            }
        }

        // Send extra info (data)
        public void trxInfo(List<UInt32> infoList) {
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_INFO);
                myArgs.dataList = infoList;
                TriggerCallbackHandler(this, myArgs);
            }
        }

        // Send status string, no user response needed
        public void sendStatus(String msg) {
            if (TriggerCallbackHandler != null) /** control that mainForm was created before using it! of*/
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_SENDSTATUS);
                myArgs.Msg = msg;
                TriggerCallbackHandler(this, myArgs);
            }
            // Logging happens even when nothing is subscribed, and Flush pushes each line out at
            // once.
            logFile.WriteLine(msg);
            logFile.Flush();
        }

        // Ask question and get user response (and Yes or No), boolean true = Yes false = No
        public Boolean getUserResponse(String statusString, Boolean OKbutton)
        {
            // Defaults to a YES/NO prompt; OKbutton swaps in a single OK button.
            List<String> myButtonList = new List<string> { TEXT_BUTTON_YES, TEXT_BUTTON_NO };
            int typeOfResponse = UserActionEventArgs.RESPONSETYPE_YESNO;
            if (OKbutton)
            {
                typeOfResponse = UserActionEventArgs.RESPONSETYPE_OK;
                myButtonList = new List<string> { TEXT_BUTTON_OK };
            }
            // Cleared before the event is raised, so a reply given while the handler runs is not
            // wiped out.
            responseReceived = false;
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_RESPONSE,
                                                    typeOfResponse, statusString, myButtonList);
                TriggerCallbackHandler(this, myArgs);
            }
            // Polls every 100 ms with no timeout; if nothing is subscribed, the loop still waits
            // until some caller invokes HMIResponse.
            while (!responseReceived)
                Thread.Sleep(100); // Wait for user response
            // Returns true for YES or OK, and false for NO or any other text.
            if (receivedResponse.Equals(TEXT_BUTTON_YES) || receivedResponse.Equals(TEXT_BUTTON_OK))
                return true;
            return false;
        }

        // Exit application and get user response "EXIT"
        public Boolean exitApplication()
        {
            // Shows two EXIT prompts in turn, an error prompt with no text and then the
            // end-of-upgrade notice, and waits for a reply to each; the method always returns
            // true.
            responseReceived = false;
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_ERROR,
                                                UserActionEventArgs.RESPONSETYPE_ERROR, null, new List<string> { TEXT_BUTTON_EXIT });
                TriggerCallbackHandler(this, myArgs);
            }
            while (!responseReceived)
                Thread.Sleep(100); // Wait for user response
            responseReceived = false;
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_FAILED_AI,
                                                UserActionEventArgs.RESPONSETYPE_ERROR, TEXT_END_UPGRADE, 
                                                new List<string> { TEXT_BUTTON_EXIT });
                TriggerCallbackHandler(this, myArgs);
            }
            while (!responseReceived)
                Thread.Sleep(100); // Wait for user response
            return true;
        }

        // Save user response
        public void HMIResponse(String response)
        {
            // Releases whichever prompt method is currently polling on another thread.
            responseReceived = true;
            receivedResponse = response;
        }

        public void getFtpData()
        {
            responseReceived = false;
            if (TriggerCallbackHandler != null)
            {
                UserActionEventArgs myArgs = new UserActionEventArgs(UserActionEventArgs.ACTIONTYPE_RESPONSE,
                                                UserActionEventArgs.RESPONSETYPE_YESNO, "Upgrade from FTP-server?", 
                                                new List<string> { TEXT_BUTTON_YES, TEXT_BUTTON_NO});
                TriggerCallbackHandler(this, myArgs);
            }
            while (!responseReceived)
                Thread.Sleep(100); // Wait for user response
            // Any answer but YES skips the fetch message; on YES the message goes to this log
            // through sendStatus and to Program.logFile as well.
            if (receivedResponse.Equals(TEXT_BUTTON_YES))
            {
                sendStatus(TEXT_FETCH_FTP_DATA);
                Program.logFile.WriteLine(TEXT_FETCH_FTP_DATA);
            }
        }

    }
}
