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
            dialog.animType = PopupAnim.AnimType.scale_normal;
            var fields = typeof(Dialog_ApplicationQuit);
            fields.GetField("m_yesBtn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, AddButton(go, "Yes"));
            var no = AddButton(go, "No");
            fields.GetField("m_noBtn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, no);
            go.SetActive(true);
            int closed = 0;
            dialog.OnCloseCompleteCallback = () => closed++;

            dialog.Setup();
            Assert.True(FrameLoop.RunUntil(() => dialog.IsBtnValid(), 120));
            no.onClick.Invoke();
            no.onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => dialog == null, 120));

            Assert.Equal(1, closed);
        }
    }
}
