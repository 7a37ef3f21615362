using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Forms;

namespace VelroTro
{
    /// <summary>
    /// The program's message box. It is shown on the UI thread whichever thread asks.
    /// </summary>
    public class FormMessage : FormDialogBase
    {
        private KryptonLabel lblMessage;
        private FlowLayoutPanel flowLayoutButtons;

        internal FormMessage(string text, string caption, params Tuple<string, DialogResult>[] buttons)
        {
            InitializeComponent();
            Text = caption;
            lblMessage.Values.Text = text;
            // The buttons flow from the right, so the last one is added first and stands rightmost.
            for (var i = buttons.Length - 1; i >= 0; i--)
            {
                var kryptonButton = new KryptonButton { AutoSize = true, MinimumSize = new Size(90, 28), DialogResult = buttons[i].Item2 };
                kryptonButton.Values.Text = buttons[i].Item1;
                flowLayoutButtons.Controls.Add(kryptonButton);
            }
        }

        /// <summary>
        /// With more than one button, the last one carries cancelText: OKCancel gives OK and
        /// cancelText (Cancel), YesNo gives Yes and cancelText (No). Closing the window answers as
        /// the last button does.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, string cancelText)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return Show(text, caption, Button("OK", DialogResult.OK), Button(cancelText, DialogResult.Cancel));
                case MessageBoxButtons.YesNo:
                    return Show(text, caption, Button("Yes", DialogResult.Yes), Button(cancelText, DialogResult.No));
                case MessageBoxButtons.YesNoCancel:
                    return Show(text, caption, Button("Yes", DialogResult.Yes), Button("No", DialogResult.No), Button(cancelText, DialogResult.Cancel));
                case MessageBoxButtons.RetryCancel:
                    return Show(text, caption, Button("Retry", DialogResult.Retry), Button(cancelText, DialogResult.Cancel));
                case MessageBoxButtons.AbortRetryIgnore:
                    return Show(text, caption, Button("Abort", DialogResult.Abort), Button("Retry", DialogResult.Retry), Button(cancelText, DialogResult.Ignore));
                default:
                    return Show(text, caption, Button("OK", DialogResult.OK));
            }
        }

        internal static Tuple<string, DialogResult> Button(string text, DialogResult result)
        {
            return Tuple.Create(text, result);
        }

        internal static DialogResult Show(string text, string caption, params Tuple<string, DialogResult>[] buttons)
        {
            var owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.InvokeRequired)
            {
                return (DialogResult) owner.Invoke(new Func<DialogResult>(() => Show(text, caption, buttons)));
            }

            using (var form = new FormMessage(text, caption, buttons))
            {
                var result = form.ShowDialog();
                return result == DialogResult.Cancel && buttons.Length > 0 ? buttons[buttons.Length - 1].Item2 : result;
            }
        }

        private void InitializeComponent()
        {
            lblMessage = new KryptonLabel();
            flowLayoutButtons = new FlowLayoutPanel();
            kryptonPanelContent.SuspendLayout();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = false;
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.Name = "lblMessage";
            lblMessage.Padding = new Padding(20, 10, 20, 10);
            // 
            // flowLayoutButtons
            // 
            flowLayoutButtons.Dock = DockStyle.Bottom;
            flowLayoutButtons.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutButtons.Name = "flowLayoutButtons";
            flowLayoutButtons.Padding = new Padding(10, 5, 10, 5);
            flowLayoutButtons.Size = new Size(480, 45);
            // 
            // kryptonPanelContent
            // 
            kryptonPanelContent.Controls.Add(lblMessage);
            kryptonPanelContent.Controls.Add(flowLayoutButtons);
            // 
            // FormMessage
            // 
            ClientSize = new Size(480, 230);
            Name = "FormMessage";
            kryptonPanelContent.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
