/*
 * Shows a modal platform message box for callers and reports which button was pressed. "InfoBox"
 * offers OK only and "QuestionBox" offers OK and Cancel. The result goes to the given callback as
 * BUTTON (0 for the first button, 1 for the second) and BUTTONTEXT, which echoes the matching text
 * the caller sent in.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quatalia.Plugins
{
    public class MessageBoxPlugin : QuataliaPlugin
    {
        public MessageBoxPlugin()
            : base("MessageBox")
        {
            
        }


        public override void init()
        {
            
        }


        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {
            if (name == "InfoBox" || name == "QuestionBox")
            {
                MessageBoxButton mbButton = MessageBoxButton.OK;

                int callbackid = (int)parameters["callbackid"];
                string title = (string)parameters["title"];
                string message = (string)parameters["message"];
                string firstButtonText = (string)parameters["firstbuttontext"];
                // Both button texts only travel back in the result; the dialog itself shows the
                // platform's own OK and Cancel labels.
                string secondButtonText = (string)parameters["secondbuttontext"];

                if (name == "QuestionBox")
                {
                    mbButton = MessageBoxButton.OKCancel;
                }

                MessageBoxResult result = MessageBox.Show(message, title, mbButton);

                int resultBtn = 0;
                string resultBtnTxt = "";

                // An OK-only box always reports button 0, whatever the result. For a QuestionBox,
                // only Cancel maps to button 1.
                if (mbButton == MessageBoxButton.OK)
                {
                    resultBtn = 0;
                    resultBtnTxt = firstButtonText;
                }
                else if(result == MessageBoxResult.OK)
                {
                    resultBtn = 0;
                    resultBtnTxt = firstButtonText;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    resultBtn = 1;
                    resultBtnTxt = secondButtonText;
                }
                
                JContainer obj = new JObject();
                obj["BUTTON"] = resultBtn;
                obj["BUTTONTEXT"] = resultBtnTxt;

                callCallback(callbackid, obj);
            }

        }
    }
}
