/*
 * Hosts a SengokuControl and passes nearly every property and call through to it, so the form
 * itself holds almost no state. The constructor starts the native VCM manager from VcmWrapper.dll
 * and stores its three init flags on the control. Those flags decide whether ReleaseVCM calls the
 * native release. On closing, the form either lets the control's own exit through or asks the
 * control whether the window may close. It releases VCM only when the close goes ahead.
 */
using System;
using System.Windows.Forms;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 戦国禊のメインフォーム。
    /// </summary>
    public partial class FormSengokuMisogi : Form
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormSengokuMisogi()
        {
            InitializeComponent();
            // The flags start as true and are passed by ref, so the native call sets the values
            // the control receives. If the call throws, for example because the DLL cannot be
            // loaded, the catch sets all three to false instead.
            bool IAzMgrInit = true, INSMgrInit = true, IAsync = true;
            try
            {
                VcmMgrInitialize(ref IAzMgrInit, ref INSMgrInit, ref IAsync);

                sengokuControl.IAzMgrInit = IAzMgrInit;
                sengokuControl.INSMgrInit = INSMgrInit;
                sengokuControl.IAsyncInit = IAsync;
            }
            catch (Exception)
            {
                sengokuControl.IAzMgrInit = false;
                sengokuControl.INSMgrInit = false;
                sengokuControl.IAsyncInit = false;
            }
        }

        /// <summary>
        /// VCM解放処理。
        /// </summary>
        public void ReleaseVCM()
        {
            // The native release runs if any one of the three managers reported success. When
            // initialization threw, all flags are false and VcmMgrRelease is never called.
            if (sengokuControl.IAzMgrInit || sengokuControl.INSMgrInit || sengokuControl.IAsyncInit)
            {
                VcmMgrRelease();
            }
        }

        /// <summary>
        /// サブコントロールの取得
        /// </summary>
        public SengokuControl SubSengokuControl
        {
            get { return sengokuControl; }
        }

        /// <summary>
        /// 設定するタイトルを取得/設定する。
        /// </summary>
        public string AppName
        {
            get
            {
                return sengokuControl.AppName;
            }
            set
            {
                // A null value is ignored, so the control keeps its earlier name. An empty string
                // is still passed through.
                if (null != value)
                {
                    sengokuControl.AppName = value;
                }
            }
        }

        /// <summary>
        /// ユーザー名を設定する。
        /// </summary>
        public string UserName
        {
            set
            {
                if (null != value)
                {
                    // The same null rule as AppName applies. There is no getter, so the name can
                    // only be read back through the control.
                    sengokuControl.UserName = value;
                }
            }
        }

        /// <summary>
        /// 表示する設定画面。
        /// </summary>
        public WizardType DisplaySteps
        {
            get
            {
                return sengokuControl.DisplaySteps;
            }
            set
            {
                sengokuControl.DisplaySteps = value;
            }
        }
        /// <summary>
        /// 強制的に表示する設定画面。
        /// </summary>
        public WizardType ForceSteps
        {
            get
            {
                return sengokuControl.ForceSteps;
            }
            set
            {
               sengokuControl.ForceSteps = value;
            }
        }
        /// <summary>
        /// 現在開いている設定画面。
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return sengokuControl.CurrentStep;
            }
            set
            {
                sengokuControl.CurrentStep = value;
            }
        }

        /// <summary>
        /// 起動直後に権限設定ウィンドウを表示するかどうか
        /// </summary>
        public bool StartWithPurview
        {
            get
            {
                return sengokuControl.StartWithPurview;
            }
            set
            {
                sengokuControl.StartWithPurview = value;
            }
        }

        /// <summary>
        /// 二度目起動かどうか。
        /// </summary>
        public Boolean Twice
        {
            // This is read-only here. It exposes the control's field directly, so the value is
            // whatever the control last stored.
            get { return sengokuControl.m_Twice; }
        }
        /// <summary>
        /// ウィンドウハンドル。
        /// </summary>
        public IntPtr Handles
        {
            get { return sengokuControl.m_Handle; }
            set { sengokuControl.m_Handle = value; }
        }

        /// <summary>
        /// 設定値結果を取得/設定する。
        /// </summary>
        public ReturnValue RvCode
        {
            get { return sengokuControl.m_rvCode; }
            set { sengokuControl.m_rvCode = value; }
        }



        /// <summary>
        /// 戦国禊の設定結果を戻り値として返す。
        /// </summary>
        /// <param name="strAppName">
        /// タイトル名。
        /// </param>
        /// <returns>
        /// 戦国禊の結果情報。
        /// </returns>
        public ReturnValue GetSengokuMisogiSettingResult(string strAppName)
        {
            return sengokuControl.GetSengokuMisogiSettingResult(strAppName);
        }

        /// <summary>
        /// 戦国禊を起動する。
        /// </summary>
        /// <param name="strAppName">
        /// タイトル名。
        /// </param>
        public void SetSengokuMisogi(string strAppName)
        {
            sengokuControl.SetSengokuMisogi(strAppName);
        }

        /// <summary>
        /// 終了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormSengokuMisogi_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // When the control itself started the exit, the close is never cancelled and RvCode is
            // left unchanged. Only VCM is released.
            if (sengokuControl.ControlExit)
            {
                ReleaseVCM();
                return;
            }
            // The control decides whether the close proceeds. Setting e.Cancel to the negation
            // stops the form from closing when the control refuses.
            bool canClose = sengokuControl.CloseParentWindow();
            e.Cancel = !canClose;
            // 閉じていいという返事ならVCMを解放する
            if (canClose)
            {
                ReleaseVCM();
                // A close the control did not start is a cancel; a refused close keeps the result.
                RvCode = ReturnValue.VA_SETTING_CANCEL;
            }
            return;
        }

        /// <summary>
        /// The integer goes to the control unchanged. This form does not check its range.
        /// </summary>
        public void WriteReturnValueToRegistry(int nRetValue)
        {
            sengokuControl.WriteReturnValueToRegistry(nRetValue);
        }
    }
}
