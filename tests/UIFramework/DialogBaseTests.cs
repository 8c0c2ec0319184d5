/*
 * Exercises opening and closing dialogs under the frame loop. The first test builds the quit
 * dialog by hand, with its private button fields filled while inactive, and taps No twice.
 * DialogRoot builds a root with the dialog manager, back-key listener and loading menu. It
 * registers a back-event layer list and fills a dialog UI root's fade, background, mask and curve
 * references. It also registers a bare DialogBase prefab under Test/KeptDialog. The other tests
 * open that prefab with CreateDialog and watch OpenDialogCount and the fade panel as dialogs
 * close, reopen or stay through ClearAllDialogs.
 */
using System.Collections.Generic;
using System.Reflection;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UIFramework
{
    [Collection("Engine")]
    public class DialogBaseTests
    {
        public DialogBaseTests() { FrameLoop.Reset(); }

        static Button AddButton(GameObject parent, string name)
        {
            var button = new GameObject(name, typeof(RectTransform)).AddComponent<Button>();
            button.transform.SetParent(parent.transform, false);
            return button;
        }

        [Fact]
        public void NoTappedTwiceClosesTheDialogOnceAndDestroysIt()
        {
            new GameObject("DialogManager").AddComponent<DialogManager>();
            // The prefab as DialogManager would instantiate it; its serialized buttons are set
            // before Awake.
            var go = new GameObject("Dialog_ApplicationQuit", typeof(RectTransform));
            go.SetActive(false);
            var dialog = go.AddComponent<Dialog_ApplicationQuit>();
            // The animation type is set before Setup; the test then waits on IsBtnValid before
            // tapping.
            dialog.animType = PopupAnim.AnimType.scale_normal;
            var fields = typeof(Dialog_ApplicationQuit);
            fields.GetField("m_yesBtn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, AddButton(go, "Yes"));
            var no = AddButton(go, "No");
            fields.GetField("m_noBtn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, no);
            go.SetActive(true);
            int closed = 0;
            dialog.OnCloseCompleteCallback = () => closed++;

            dialog.Setup();
            // The taps come only after IsBtnValid reports true, which must happen within 120
            // frames.
            Assert.True(FrameLoop.RunUntil(() => dialog.IsBtnValid(), 120));
            // Two taps in a row must give one close: the callback counts exactly one, and the
            // object is destroyed, which Unity's overloaded null check shows as dialog == null.
            no.onClick.Invoke();
            no.onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => dialog == null, 120));

            Assert.Equal(1, closed);
        }

        // A Root with DialogManager and the dialog root prefab's references, put in place of the
        // loaded one, and a plain dialog prefab at "Test/KeptDialog".
        static DialogManager DialogRoot()
        {
            var root = new GameObject("Root");
            var dialogs = root.AddComponent<DialogManager>();
            root.AddComponent<Norberex.BaseSystem.Device.DeviceKeyListener>();
            root.AddComponent<Menu_NowLoading>();
            var layers = ScriptableObject.CreateInstance<Scramble.Game.Common.BackEventListenerLayerList>();
            // The layer list is registered under the resource name BackEventListenerLayerList with
            // the single layer UIPopup.
            layers.layers.Add("UIPopup");
            Resources.Register("BackEventListenerLayerList", layers);
            // The dialog root prefab's references, put in place of the loaded one.
            var uiRoot = new GameObject("UIRoot(Dialog)", typeof(RectTransform), typeof(CanvasScaler)).AddComponent<DialogUIRoot>();
            uiRoot.uiAnchor = uiRoot.gameObject.AddComponent<Canvas>();
            uiRoot.fadePanel = new GameObject("Fade", typeof(RectTransform)).AddComponent<CanvasGroup>();
            uiRoot.dialogBgPanel = new GameObject("Bg", typeof(RectTransform)).AddComponent<CanvasGroup>();
            uiRoot.dialogMask = new GameObject("Mask").transform;
            uiRoot.animationCurveTemplate = uiRoot.gameObject.AddComponent<AnimationCurveTweener>();
            // One curve group with an empty curve list gives the tweener a group that holds no
            // curves.
            uiRoot.animationCurveTemplate.tweenCurveGroups = new List<AnimationCurveGroupData> { new AnimationCurveGroupData { tweenCurves = new List<TweenCurveData>() } };
            typeof(DialogManager).GetField("_dialogUIRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialogs, uiRoot);
            // The prefab has only a RectTransform and a DialogBase, so these tests see the base
            // class's own open and close.
            var prefab = GameObject.CreatePrefab("KeptDialog");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<DialogBase>();
            Resources.Register("Test/KeptDialog", prefab);
            return dialogs;
        }

        [Fact]
        public void AKeptDialogReopenedLeavesTheOpenCountOnceWhenClosedTwice()
        {
            var dialogs = DialogRoot();

            // As PauseView keeps its windows: hidden on close, shown again with ExecuteOpenAnime.
            var dialog = dialogs.CreateDialog<DialogBase>("Test/KeptDialog");
            // The flag keeps the object alive after it closes; the callback then hides it, and the
            // loop takes the hidden object as the sign that the close completed.
            dialog.isNotDestroyWhenCompleteClose = true;
            dialog.OnCompleteCloseCallback += () => dialog.gameObject.SetActive(false);
            Assert.Equal(1, dialogs.OpenDialogCount);
            // The first round closes the new dialog; the second shows it again and replays the
            // open animation. OpenDialogCount must be zero after each close, so a reopen counted
            // twice would leave one.
            for (int i = 0; i < 2; i++)
            {
                if (i > 0)
                {
                    dialog.gameObject.SetActive(true);
                    dialog.ExecuteOpenAnime();
                }
                Assert.True(FrameLoop.RunUntil(() => dialog.IsBtnValid(), 120));
                dialog.OnClose();
                Assert.True(FrameLoop.RunUntil(() => !dialog.gameObject.activeSelf, 120));
                Assert.Equal(0, dialogs.OpenDialogCount);
            }
        }

        [Fact]
        public void ADialogKeptThroughASceneChangeHidesTheFadePanelWhenClosed()
        {
            var dialogs = DialogRoot();
            var kept = dialogs.CreateDialog<DialogBase>("Test/KeptDialog");
            // levelloadclear set to false marks this dialog to stay through ClearAllDialogs; the
            // second dialog keeps the default.
            kept.levelloadclear = false;
            dialogs.CreateDialog<DialogBase>("Test/KeptDialog");
            Assert.True(FrameLoop.RunUntil(() => kept.IsBtnValid(), 120));
            // The fade panel is made opaque before the clear, so the last assert shows that
            // closing the kept dialog brings its alpha back to zero.
            dialogs.dialogUIRoot.fadePanel.alpha = 1;

            // A scene change clears the dialogs; one flagged to stay, as Menu_ErrorDialog flags itself, stays open.
            dialogs.ClearAllDialogs();
            // Of the two open dialogs, only the kept one is still counted.
            Assert.Equal(1, dialogs.OpenDialogCount);
            kept.OnClose();
            // The kept dialog does not set isNotDestroyWhenCompleteClose, so closing it destroys
            // the object, which the null check detects.
            Assert.True(FrameLoop.RunUntil(() => kept == null, 120));

            Assert.Equal(0, dialogs.OpenDialogCount);
            Assert.Equal(0, dialogs.dialogUIRoot.fadePanel.alpha);
        }
    }
}
