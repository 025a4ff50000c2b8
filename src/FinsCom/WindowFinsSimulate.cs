/*
 * Windows Forms front end for the FinsSimulate singleton. Each handler writes a value or a
 * one-shot flag straight into that instance, which it fetches with GetInstance(false) on every
 * call. On load, the form restores the wafer ID and the three times from application settings and
 * pushes the starting values into the simulator. UDP Error, EL Invalid and Loop Trigger are radio
 * buttons with automatic checking off, toggled by hand in their click handlers. EL Invalid and
 * Loop Trigger exclude each other, and while either is on, ButtonEnableCheck locks the manual
 * trigger inputs.
 */
using System;
using System.Windows.Forms;

namespace FinsCom {
    public partial class WindowFinsSimulate : Form {
        public WindowFinsSimulate() {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the simulator flag only after the wafer ID text passes Check. The other trigger
        /// buttons and Loop Trigger use the same guard.
        /// </summary>
        private void btnInspectionTrigger_Click(object sender, EventArgs e) {
            if (!Check()) {
                return;
            }
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetInspectionTrigger = true;
        }

        private void btnPositionTrigger_Click(object sender, EventArgs e) {
            if (!Check()) {
                return;
            }
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetLocationTrigger = true;
        }

        private void btnSingleTrigger_Click(object sender, EventArgs e) {
            if (!Check()) {
                return;
            }
            //先触发拍照在触发识别
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetLocationTrigger = true;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetInspectionTrigger = true;
        }

        /// <summary>
        /// AutoCheck is off, so the click flips Checked itself. The new state goes to the simulator
        /// and is also shown in the window title.
        /// </summary>
        private void rdoUDPError_Click(object sender, EventArgs e) {
            rdoUDPError.Checked = !rdoUDPError.Checked;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).UDPError = rdoUDPError.Checked;
            Text = rdoUDPError.Checked ? "Fins 模拟器UDP链接异常" : "Fins 模拟器";
        }

        private void rdoUDPError_CheckedChanged(object sender, EventArgs e) {

        }

        /// <summary>
        /// Turning EL Invalid on turns Loop Trigger off. Both states are written afterwards, so the
        /// simulator also receives the cleared one.
        /// </summary>
        private void rdoELInval_Click(object sender, EventArgs e) {
            rdoELInval.Checked = !rdoELInval.Checked;
            //模拟数据优先
            if (rdoELInval.Checked) {
                rdoLoopTrigger.Checked = false;
            }
            ((FinsSimulate)FinsSimulate.GetInstance(false)).ELInval = rdoELInval.Checked;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).LoopTrigger = rdoLoopTrigger.Checked;
            ButtonEnableCheck();
        }

        private void rdoELInval_CheckedChanged(object sender, EventArgs e) {
            
        }

        /// <summary>
        /// Unlike EL Invalid, starting or stopping the loop requires a valid wafer ID, because
        /// Check runs before the toggle.
        /// </summary>
        private void rdoLoopTrigger_Click(object sender, EventArgs e) {
            if (!Check()) {
                return;
            }
            rdoLoopTrigger.Checked = !rdoLoopTrigger.Checked;
            //模拟数据优先
            if (rdoLoopTrigger.Checked) {
                rdoELInval.Checked = false;
            }
            ((FinsSimulate)FinsSimulate.GetInstance(false)).LoopTrigger = rdoLoopTrigger.Checked;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).ELInval = rdoELInval.Checked;
            ButtonEnableCheck();
        }

        private void rdoLoopTrigger_CheckedChanged(object sender, EventArgs e) {
           
        }

        /// <summary>
        /// Disables the manual trigger buttons, the wafer ID box and the three time inputs while
        /// either mode is on. The bin selector and the OK, NG1 and NG2 buttons stay usable.
        /// </summary>
        private void ButtonEnableCheck() {
            if (rdoELInval.Checked||rdoLoopTrigger.Checked) {
                btnInspectionTrigger.Enabled = false;
                btnPositionTrigger.Enabled = false;
                txtWaferID.Enabled = false;
                numCV1Time.Enabled = false;
                numPhotoTime.Enabled = false;
                numCV2Time.Enabled = false;
                btnSingleTrigger.Enabled = false;
            } else {
                btnInspectionTrigger.Enabled = true;
                btnPositionTrigger.Enabled = true;
                txtWaferID.Enabled = true;
                numCV1Time.Enabled = true;
                numPhotoTime.Enabled = true;
                numCV2Time.Enabled = true;
                btnSingleTrigger.Enabled = true;
            }
        }

        private void txtWaferID_TextChanged(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).WaferIdStr = txtWaferID.Text;
        }

        /// <summary>
        /// Every close request is cancelled, so the user cannot close this window.
        /// </summary>
        private void WindowFinsSimulate_FormClosing(object sender, FormClosingEventArgs e) {
            e.Cancel = true;
        }

        private void WindowFinsSimulate_Load(object sender, EventArgs e) {
            // Assigning Text raises TextChanged, which already pushes the ID to the simulator. A
            // blank saved value falls back to the default string.
            txtWaferID.Text = FinsTCP.Properties.Settings.Default.WaferIDStr;
            if (txtWaferID.Text.Trim() == "") {
                txtWaferID.Text = "30 30 30 30 30 30 30 30 30 30";
            }
            // NumericUpDown throws ArgumentOutOfRangeException if a saved time lies outside 100 to
            // 32767. Values inside that range fit the short casts below.
            numCV1Time.Value = FinsTCP.Properties.Settings.Default.CV1Time;
            numPhotoTime.Value = FinsTCP.Properties.Settings.Default.PhotoTime;
            numCV2Time.Value = FinsTCP.Properties.Settings.Default.CV2Time;

            //初始化模拟数据
            ((FinsSimulate)FinsSimulate.GetInstance(false)).WaferIdStr = txtWaferID.Text;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).BinNumber = (short)numericUpDown1.Value;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).CV1Time = (short)numCV1Time.Value;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).PhotoTime = (short)numPhotoTime.Value;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).CV2Time = (short)numCV2Time.Value;
        }

        private bool Check() {
            // Requires exactly ten two-digit hex bytes separated by single whitespace characters.
            // For example, "0A 1B 2C 3D 4E 5F 60 71 82 93" is 29 characters, which matches the
            // text box's MaxLength of 29.
            bool bOK = System.Text.RegularExpressions.Regex.IsMatch(txtWaferID.Text,@"^([0-9A-Fa-f]{2}\s){9}[0-9A-Fa-f]{2}$");
            if (!bOK) {
                MessageBox.Show("Wafer ID Error!");
            }
            return bOK;
        }

        /// <summary>
        /// These three buttons only set one-shot flags and skip the wafer ID check.
        /// </summary>
        private void btnNG1_Click(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetNG1 = true;
        }

        private void btnNG2_Click(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetNG2 = true;
        }

        private void btnOK_Click(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).GetOK = true;
        }

        /// <summary>
        /// Each change is cast to short and copied to the simulator at once.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).BinNumber = (short)numericUpDown1.Value;
        }

        private void numCV1Time_ValueChanged(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).CV1Time = (short)numCV1Time.Value;
        }

        private void numPhotoTime_ValueChanged(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).PhotoTime = (short)numPhotoTime.Value;
        }

        private void numCV2Time_ValueChanged(object sender, EventArgs e) {
            ((FinsSimulate)FinsSimulate.GetInstance(false)).CV2Time = (short)numCV2Time.Value;
        }

        /// <summary>
        /// Public so that code outside the form can switch Loop Trigger off. It updates the button,
        /// the simulator flag and the enabled controls together.
        /// </summary>
        public void StopLoop() {
            rdoLoopTrigger.Checked = false;
            ((FinsSimulate)FinsSimulate.GetInstance(false)).LoopTrigger = rdoLoopTrigger.Checked;
            ButtonEnableCheck();
        }
    }
}
