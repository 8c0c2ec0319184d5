/*
 * Creates, stacks and counts dialogs under one dialog canvas. CreateDialog loads a prefab from
 * Resources or an asset bundle and places it below the lowest open dialog in z. It wraps the
 * children in a scaling parent, adds background, fade, touch mask, tween and back-key parts, and
 * sets the sibling order so the error dialog comes last. The error dialog is kept after it is
 * first created and reused without raising the open count. RemoveDialog and ClearAllDialogs lower
 * that count, and when it reaches zero the shared fade panel's alpha is set to 0.
 */
using UnityEngine;
using System;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;

namespace CommonLib.UI.UGUILibrary{
    public class DialogManager : MonoBehaviour{

        /// <summary>
        /// Resources paths of the common dialog prefab and of the root prefab that holds the dialog
        /// canvas and the shared templates.
        /// </summary>
        public static string Prefab_Path_DialogCommon = "Prefab/Common/Dialog/DialogCommon";
        public static string Prefab_Path_DialogUIRoot = "Prefab/Common/Dialog/DialogUIRoot";

        public const float PRIORITY_DIALOG = 0f;
        /// <summary>
        /// Gap in z between stacked dialogs: each new dialog is placed this much lower in z than
        /// the lowest dialog found.
        /// </summary>
        public const float Dialog_Distance = 2;
        /// <summary>
        /// Sibling index given to the kept error dialog so it comes after the other dialogs.
        /// </summary>
        public const int Dialog_MaxCount = 50;

        /// <summary>
        /// Raised by each new dialog other than the reused error dialog and lowered by
        /// RemoveDialog; CreateDialog also uses it as the new dialog's sibling index.
        /// </summary>
        int openDialogCount = 0;

        public int OpenDialogCount{
            get { return openDialogCount; }
        }

        /// <summary>
        /// Lowest local z among open dialogs; FindDialogRoot recomputes it before each creation.
        /// </summary>
        private float _maxZorder = 0;

        private static DialogManager instance;
        /// <summary>
        /// Returns the instance set in Awake, or searches the scene for one when Awake has not run
        /// yet.
        /// </summary>
        public static DialogManager Instance {
            get {
                if(instance == null) {
                    instance = FindObjectOfType<DialogManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Dialogs whose local z is exactly minus this value are left out of the z search in
        /// FindDialogRoot.
        /// </summary>
        public float Dialog_LayeMaxDepth{
             get { return 100; }
        }

        public float maxZorder{
            get { return _maxZorder; }
        }
        
        private DialogUIRoot _dialogUIRoot;
        /// <summary>
        /// Loaded from its prefab on first use, at the scene root with no parent.
        /// </summary>
        public DialogUIRoot dialogUIRoot{
            get{
                if(_dialogUIRoot == null && _dialogUIRoot == null) {
                    _dialogUIRoot = LoadInstance<DialogUIRoot>(Prefab_Path_DialogUIRoot, null, Vector3.zero, Vector3.one, Vector3.zero);
                    _dialogUIRoot.name = "UIRoot(Dialog)";
                }
                return _dialogUIRoot;
            }
        }

        void Awake(){
            instance = this;
        }

        /// <summary>
        /// 場合によっては１回しか表示できない時がある。
        /// ダイアログを複数の箇所で参照し、
        /// </summary>
        public Menu_ErrorDialog errorDialog{
            get;
            private set;
        }

        /// <summary>
        /// The path must equal "Common/Menu_ErrorDialog" exactly for the kept error dialog to be
        /// reused. A reused dialog keeps its background panel and touch mask, is not counted again,
        /// and restarts through ResetStart. Every other call instantiates a new copy. With open
        /// dialogs at z -2 and -4, FindDialogRoot yields -4 and the new dialog is placed at z -6.
        /// </summary>
        public Type CreateDialog<Type>(string prefabPath, bool isAssetBundle = false) where Type : DialogBase{

            // Called first because it refreshes _maxZorder, which the position below depends on.
            GameObject parent = FindDialogRoot();
            Vector3 position = new Vector3(0, 0 , _maxZorder - Dialog_Distance);

            Type window = null;
            var errorDialogFlag = (prefabPath.Equals("Common/Menu_ErrorDialog") && errorDialog != null);
            if(errorDialogFlag){
                window = errorDialog as Type;
            } else {
                if(!isAssetBundle){
                    window = LoadInstance<Type>(prefabPath, parent.transform, position, Vector3.one, Vector3.zero);
                } else {
                    window = LoadAssetInstance<Type>(prefabPath, parent.transform, position, Vector3.one, Vector3.zero);
                }
            }
            // Open and close animation times come from the root's shared settings and replace the
            // prefab's own values.
            window.animTimeShow = dialogUIRoot.dialogAnimTime_Open;
            window.animTimeHide = dialogUIRoot.dialogAnimTime_Close;

            if(!errorDialogFlag){
                openDialogCount++;
            }
            GameObject popupAnimParent;
            RectTransform popupAnimParentRect;
            // A dialog that already has an animation parent, such as a reused one, keeps it;
            // otherwise a new one is created.
            if ( window.popupAnimParent != null ) {
                popupAnimParent = window.popupAnimParent;
                popupAnimParentRect = popupAnimParent.GetComponent<RectTransform>();
            } else {
                popupAnimParent = new GameObject( "popupAnimParent" );
                popupAnimParentRect = popupAnimParent.AddComponent<RectTransform>();
            }
            popupAnimParentRect.anchoredPosition = Vector3.zero;
            popupAnimParent.transform.SetParent( window.transform );
            popupAnimParent.transform.localScale = Vector3.one;
            popupAnimParent.transform.localPosition = Vector3.zero;
            popupAnimParent.transform.localEulerAngles = Vector3.zero;

            // Moves every direct child of the dialog, inactive ones included, under the animation
            // parent and skips the parent itself. Scaling that one object then scales all the
            // dialog's content.
            Transform [] children = window.GetComponentsInChildren <Transform>(true);
            for ( int i = 0; i < children.Length; ++i ) {
                if ( children[i] == popupAnimParent.transform ) continue;
                if ( children[i].parent == window.transform ) {
                    children[i].SetParent( popupAnimParent.transform );
                }
            }
            // The content starts at 1% of its size, and the animation parent's RectTransform
            // becomes the dialog's rectTransform.
            popupAnimParent.transform.localScale = Vector3.one * 0.01f;
            window.popupAnimParent = popupAnimParent;
            window.rectTransform = popupAnimParentRect;
            //-- Show bg panel.
            if(Instance.dialogUIRoot.dialogBgPanel){
                CanvasGroup bgPanel = null;
                if(!errorDialogFlag){
                    bgPanel = UnityEngine.Object.Instantiate(Instance.dialogUIRoot.dialogBgPanel) as CanvasGroup;
                } else {
                    bgPanel = window.bgPanel;
                }
                bgPanel.gameObject.SetActive(true);
                bgPanel.transform.SetParent(window.transform);
                bgPanel.transform.SetParent(window.transform);
                bgPanel.transform.localPosition = Vector3.zero;
                bgPanel.transform.localScale = Vector3.one;
                bgPanel.transform.localEulerAngles = Vector3.zero;
                bgPanel.transform.SetAsFirstSibling();
                window.bgPanel = bgPanel;
            }

            // Reuses a CanvasGroup already on the dialog or adds one; an alpha of 0 hides the
            // whole dialog until it is shown.
            CanvasGroup fadePanel = window.gameObject.GetComponent<CanvasGroup>();
            if (fadePanel == null)
            fadePanel = window.gameObject.AddComponent<CanvasGroup>();

            window.fadePanel = fadePanel;
            window.fadePanel.alpha = 0;

            // Only new dialogs get a fresh instance of the touch mask; the reused error dialog
            // keeps the one it got before.
            if(!errorDialogFlag){
                Transform dialogMask = UnityEngine.Object.Instantiate(Instance.dialogUIRoot.dialogMask) as Transform;
                dialogMask.gameObject.SetActive(true);

                window.touchMask = dialogMask;
            }
            window.touchMask.SetParent(window.transform);

            // The tweener is added once per dialog and takes its curve groups from the root's
            // template.
            if(window.animationCurveTweener == null){
                window.animationCurveTweener = window.gameObject.AddComponent<AnimationCurveTweener>();
                window.animationCurveTweener.tweenCurveGroups = Instance.dialogUIRoot.animationCurveTemplate.GetTweenCurveGroupsClone();
                window.animationCurveTweener.RefreshData();
            }

            window.animType = DialogBase.AnimType.animation_Curve;

            // New dialogs are ordered by the open count, so a later dialog comes after earlier
            // ones. The loading menu is then put at index 49 and the error dialog at 50.
            window.transform.SetSiblingIndex(openDialogCount);

            Menu_NowLoading.Instance.transform.SetSiblingIndex(49);

            if(window is Menu_ErrorDialog){
                errorDialog = window as Menu_ErrorDialog;
            }

            // Keeps the shared fade panel first among its siblings.
            Instance.dialogUIRoot.fadePanel.transform.SetAsFirstSibling();

            if(errorDialog != null){
                errorDialog.transform.SetSiblingIndex(Dialog_MaxCount);
            }

            window.BackEventOptionBase = window.GetComponent<ObjectBackEventOption>();
            if(window.BackEventOptionBase == null){
                window.BackEventOptionBase = window.gameObject.AddComponent<ObjectBackEventOption>();
            }
            // Back-key priority is the dialog's sibling index plus 20, so dialogs later in the
            // order get higher values.
            window.BackEventOptionBase.SetPriority("UIPopup", window.transform.GetSiblingIndex() + 20);

            // Back-key handling is added only when no listener was set up in the inspector, and
            // never for the reused error dialog, which got it when first created. For
            // AbstractDialog types the back key acts only on an error dialog whose buttons are
            // valid and calls its OnClickAndroidBackKey. Any other dialog simply closes.
            if(!errorDialogFlag && (window.BackEventOptionBase.onTapBack == null || 
               window.BackEventOptionBase.onTapBack.GetPersistentEventCount() == 0)){
                if(window is AbstractDialog){
                    window.BackEventOptionBase.onTapBack.AddListener(()=>{
                        if((window is Menu_ErrorDialog) && window.IsBtnValid()){
                            var dialog = window as Menu_ErrorDialog;

                            if(dialog.OnClickAndroidBackKey != null){
                                dialog.OnClickAndroidBackKey();
                            }
                        }
                    });
                } else {
                    window.BackEventOptionBase.onTapBack.AddListener(()=>{
                        window.OnClose(null);
                    });
                }
            }

            // The reused error dialog is not newly instantiated, so it is restarted here.
            if(errorDialogFlag){
                StartCoroutine(window.ResetStart(true));
            }
            return window;
        }

        /// <summary>
        /// タイトル戻る時なの処理的に呼ぶ感じ
        /// </summary>
        public void ClearAllDialogs(){
            GameObject root = FindDialogRoot();
            var dialogs = root.transform.GetComponentsInChildren<DialogBase>();
            // Only dialogs flagged levelloadclear are destroyed, and the count is then set to the
            // number of dialogs that remain.
            int remaining = 0;
            // Without the inactive flag the search above finds only active dialogs. With three
            // found and two flagged, RemoveDialog runs twice and the count ends at 1, whatever it
            // was before.
            for(int i = dialogs.Length - 1;i >= 0;i--){
                if(!dialogs[i].levelloadclear){
                    remaining++;
                    continue;
                }
                // Deactivated first because Destroy only takes effect at the end of the frame, and
                // this way the dialog disappears at once.
                dialogs[i].gameObject.SetActive(false);
                Destroy(dialogs[i].gameObject);

                RemoveDialog(dialogs[i]);
            }

            openDialogCount = remaining;
        }
        /// <summary>
        /// Dialog is  removed with OnClose animation.
        /// </summary>
        /// <param name="dialBase"></param>
        public void RemoveDialog(DialogBase dialBase) {
            // Does nothing to the dialog itself. Each call lowers the count by one, and the fade
            // panel is hidden only when the count reaches exactly zero.
            openDialogCount--;
            if(openDialogCount == 0){
                dialogUIRoot.fadePanel.alpha = 0;
            }
        }

        /// <summary>
        /// Cancel takes the left slot and confirm the right. Each button closes the dialog before
        /// calling its optional callback.
        /// </summary>
        public DialogCommon ShowCommonDialog(string pTitle, string pMessage, string btnConfirmText, Action<GameObject> onConfirm, string btnCancelText, Action<GameObject> onCancel ) {
            DialogCommon dlg = CreateDialog<DialogCommon>( Prefab_Path_DialogCommon );
            dlg.SetTitle(pTitle);
            dlg.SetMessage(pMessage);
            dlg.SetTwoButtons(btnCancelText, (btn) => {
                dlg.OnClose(btn);
                if ( onCancel != null ) {
                    onCancel( btn );
                }
            }, btnConfirmText, (btn) => {
                dlg.OnClose(btn);
                if ( onConfirm != null ) {
                    onConfirm( btn );
                }
            });

            return dlg;
        }

        // 小さい確認ダイアログを引数に閉じて処理を行いたい場合使用
        public DialogCommon ShowCommonDialog(string pTitle, string pMessage, Action onCloseDialog
                                             = null) {
            DialogCommon dlg = CreateDialog<DialogCommon>( DialogManager.Prefab_Path_DialogCommon );
            dlg.SetTitle(pTitle);
            dlg.SetMessage(pMessage);
            // Disables a BoxCollider on the button if it has one, then closes the dialog, then
            // runs the optional callback.
            dlg.SetOneButton("ＯＫ", btn => {
                var collider = btn.GetComponent<BoxCollider>();
                if(collider != null){
                    collider.enabled = false;
                }

                dlg.OnClose(btn);
                if (onCloseDialog != null) {
                    onCloseDialog();
                }
            });

            return dlg;
        }

        /// <summary>
        /// Resets _maxZorder and then lowers it to the smallest local z among the canvas's active
        /// dialogs, skipping those at exactly -100; when none is found it stays 0. Returns the
        /// canvas object that dialogs are parented to.
        /// </summary>
        public GameObject FindDialogRoot(){
            Canvas canvas = dialogUIRoot.uiAnchor;
            _maxZorder = 0;

            DialogBase[] nguis = canvas.GetComponentsInChildren<DialogBase>();
            if (nguis != null){
                for (int i = 0; i < nguis.Length; i++){
                    if(nguis[i].transform.localPosition.z != -Dialog_LayeMaxDepth){
                        _maxZorder = nguis[i].transform.localPosition.z < _maxZorder
                            ? nguis[i].transform.localPosition.z : _maxZorder;
                        }
                    }
                }

                return canvas.gameObject;
            }

            /// <summary>
            /// Instantiates a Resources prefab, parents it when a parent is given, then sets scale,
            /// position and rotation in that order. Returns the requested component, or null when
            /// the prefab has none. setParentLayer needs a non-null parent.
            /// </summary>
            public Type LoadInstance<Type>(string loadPath, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles, bool setParentLayer = false) where Type : UnityEngine.Component{
                GameObject tryingGameObj = (UnityEngine.GameObject.Instantiate(Resources.Load(loadPath)) as GameObject);

                if (tryingGameObj == null) {
                    return null;
                }

                if (parent != null){
                    tryingGameObj.transform.SetParent(parent);
                }

                tryingGameObj.transform.localScale    = localScale;
                tryingGameObj.transform.localPosition = localPosition;
                tryingGameObj.transform.localEulerAngles = localEulerAngles;

                if(setParentLayer){
                    SetLayerSameWithParent(tryingGameObj, parent);
                }
                Type childComponent = tryingGameObj.GetComponent<Type>();
                return childComponent;
            }

            /// <summary>
            /// Same steps as LoadInstance, but the prefab comes from AssetManager under the path
            /// prefixed with "singleassets/".
            /// </summary>
            public Type LoadAssetInstance<Type>(string loadPath, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles, bool setParentLayer = false) where Type : UnityEngine.Component{

                var assetManager = AssetManager.Instance;
                var dialog = assetManager.GetAsset( "singleassets/" + loadPath, typeof(GameObject)) as GameObject;
                var tryingGameObj = GameObject.Instantiate( dialog ) as GameObject;
                if (tryingGameObj == null) {
                    return null;
                }

                if (parent != null){
                    tryingGameObj.transform.SetParent(parent);
                }

                tryingGameObj.transform.localScale    = localScale;
                tryingGameObj.transform.localPosition = localPosition;
                tryingGameObj.transform.localEulerAngles = localEulerAngles;

                if(setParentLayer){
                    SetLayerSameWithParent(tryingGameObj, parent);
                }
                Type childComponent = tryingGameObj.GetComponent<Type>();
                return childComponent;
            }
            /// <summary>
            /// ロードしたオブジェクトの子供オブジェクトのレイヤーをパレントのレイヤーと同じにする。
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="parent"></param>
            public void SetLayerSameWithParent(GameObject obj, Transform parent){
                // Without the inactive flag only active objects are visited, and the list includes
                // obj itself. The last line sets the root's layer in any case.
                Transform[] tfs = obj.GetComponentsInChildren<Transform>();
                foreach(var tf in tfs){
                    tf.gameObject.layer = parent.gameObject.layer;
                }

                obj.gameObject.layer = parent.gameObject.layer;
            }

            /// <summary>
            /// Inspector context-menu entries that open sample dialogs for testing by hand.
            /// </summary>
            [ContextMenu("Test Show Dialog My PlayerProfile")]
            public void ShowDialog_MyPlayerProfile(){
                ScrambleDialogUtil.ShowDialog_MyPlayerProfile();
            }

            [ContextMenu("Test Add confirm Dialog 1")]
            public void TestAddShowCommonDialog1(){
                ShowCommonDialog("Confirm","This is a confirm Dialog.",null);
            }

            [ContextMenu("Test Add Common Dialog 2")]
            public void TestAddShowCommonDialog2(){
                ShowCommonDialog("Confirm","This is a confirm Dialog."
                                 ,"Button 1"
                                 ,obj=>{
                    if(obj){
                    }
                }
                                 ,"Button 2"
                                 ,obj=>{
                    if(obj){
                    }
                });
            }

            /// <summary>
            /// Shows a yes/no dialog of the older system. A positive answer opens the one-button
            /// sample, anything else opens the two-button one, and the old dialog then closes
            /// itself.
            /// </summary>
            [ContextMenu("Test Old System Menu Common Dialog")]
            public void TestOldSystemMenuCommonDialog2(){

                Menu_CommonDialog.CreateInstance.Setup_YesNo("ギルドを作成しますか？", (value,dlg)=>{
                    if(value > 0){
                        TestAddShowCommonDialog1();
                    }else{
                        TestAddShowCommonDialog2();
                    }
                    dlg.CloseSelf();
                }, TextAnchor.MiddleCenter);

            }

            [ContextMenu("Test Old System Error Dialog")]
            public void TestOldSystemSystemErrorDialog(){
            }
        }
}
