using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    partial class FormSengokuMisogi
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

       [DllImport("VcmWrapper.dll", CharSet = CharSet.Unicode)]
        private static extern bool VcmMgrInitialize(ref bool IAzMgrInited,
                                            ref bool INSMgrInited,
                                            ref bool IAsyncInited);
        [DllImport("VcmWrapper.dll", CharSet = CharSet.Unicode)]
        public static extern void VcmMgrRelease();
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSengokuMisogi));
            this.sengokuControl = new Sony.PELVOVAN.Utility.Entertainment.SettingWizard.SengokuControl();
            this.SuspendLayout();
            // 
            // sengokuControl
            // 
            this.sengokuControl.AutoSize = true;
            this.sengokuControl.CurrentStep = 0;
            this.sengokuControl.DisplaySteps = WizardType.ALL;
            this.sengokuControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sengokuControl.Font = new System.Drawing.Font("Meiryo", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sengokuControl.ForceSteps = WizardType.NONE;
            this.sengokuControl.Location = new System.Drawing.Point(0, 0);
            this.sengokuControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sengokuControl.MinimumSize = new System.Drawing.Size(700, 350);
            this.sengokuControl.Name = "sengokuControl";
            this.sengokuControl.Size = new System.Drawing.Size(744, 526);
            this.sengokuControl.StartWithPurview = false;
            this.sengokuControl.TabIndex = 0;
            this.sengokuControl.AppName = "";
            // 
            // FormSengokuMisogi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 526);
            this.Controls.Add(this.sengokuControl);
            this.Font = new System.Drawing.Font("Meiryo", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 400);
            this.Name = "FormSengokuMisogi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.MISOGI_TITLE;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSengokuMisogi_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SengokuControl sengokuControl;

        /// <summary>
        /// ユーザーの音楽フォルダリストを取得/設定する。
        /// </summary>
        public List<string> UserMusicFolder
        {
            get
            {
                return this.sengokuControl.UserMusicFolder;
            }
            set
            {
                this.sengokuControl.UserMusicFolder = value;
            }
        }
        /// <summary>
        /// ユーザーの写真フォルダリストを取得/設定する。
        /// </summary>
        public List<string> UserPhotoFolder
        {
            get
            {
                return this.sengokuControl.UserPhotoFolder;
            }
            set
            {
                this.sengokuControl.UserPhotoFolder = value;
            }
        }
    }
}
